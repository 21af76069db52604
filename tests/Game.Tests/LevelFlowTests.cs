using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 3 and 10 to 19: a level from the menu's button to its end.</summary>
public class LevelFlowTests
{
    private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    [Fact]
    public void StartALevel_EachMenuButtonLoadsItsScene()
    {
        string[] scenes = { "Level1", "Level2", "Level3", "TestLevel4", "TestLevel5" };
        for (int i = 0; i < scenes.Length; i++)
        {
            Scenes.Start("MainMenu");
            MainMenu menu = Find<MainMenu>("MainMenu");
            typeof(MainMenu).GetMethod("LoadLevel" + (i + 1)).Invoke(menu, null);
            Engine.Step();
            Assert.Equal(scenes[i], SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("Player1"));
        }
    }

    [Fact]
    public void LevelIntro_ReadyGoThenControlFireAndSpawns()
    {
        Scenes.Start("Level1");
        PlayerController player = Find<PlayerController>("Player1");
        Text intro = Find<Text>("IntroText");
        Assert.False(player.GetPlayerHasControl());
        Engine.Run(1.5f);
        Assert.Equal("Ready?", intro.text);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("NPC").Length);
        Assert.False(player.GetPlayerHasControl());
        Engine.Run(1.5f);
        Assert.Equal("Go!", intro.text);
        Assert.True(player.GetPlayerHasControl());
        Engine.SetAxis("Fire", 1f);
        Engine.Run(0.5f);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("PlayerBullet"));
        Assert.NotNull(GameObject.Find("Asteroid(Clone)"));
    }
}
