// Stand-in for the Unity engine: scenes are built by the builders the host registers on Engine.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;

        public string name => sceneName;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { sceneName = Engine.activeScene };

        /// <summary>The scene loads at the start of the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.RequestScene(sceneName);
            return new AsyncOperation();
        }
    }
}
