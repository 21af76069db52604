// Stand-in for the Unity engine: the scripts name the UnityEngine.Audio namespace and use none of its types.
namespace UnityEngine.Audio
{
    internal static class AudioNamespace
    {
    }
}
