using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EffectTests
{
    [Fact]
    public void Effects_AutoDestructRemovesAFinishedEffect()
    {
        Engine.Reset();
        GameObject effect = null;
        Engine.RegisterScene("Effects", () =>
        {
            effect = new GameObject("Explosion");
            effect.AddComponent<CFX_AutoDestructShuriken>();
        });
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Effects");
        ParticleSystem particles = null;
        Engine.Step();
        particles = effect.GetComponent<ParticleSystem>();
        particles.Play();
        Engine.Run(1f);
        Assert.True(effect);
        particles.Stop();
        Engine.Run(0.6f);
        Assert.False(effect);
    }
}
