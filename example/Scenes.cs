using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Registers a builder for every scene name the scripts load, as Unity's build settings list them.
/// The level scenes share one builder.
/// </summary>
public static class Scenes
{
    public static readonly string[] levelNames = { "Level1", "Level2", "Level3", "TestLevel2", "TestLevel3", "TestLevel4", "TestLevel5" };

    public static void Register()
    {
        Engine.RegisterScene("MainMenu", MainMenuScene.Build);
        foreach (string level in levelNames)
            Engine.RegisterScene(level, LevelScene.Build);
    }

    /// <summary>Starts afresh: a reset engine, the scenes registered, a seed, and the scene loaded and started.</summary>
    public static void Start(string scene, int seed = 1)
    {
        Engine.Reset();
        Register();
        Engine.Seed(seed);
        SceneManager.LoadSceneAsync(scene);
        Engine.Step();
    }
}
