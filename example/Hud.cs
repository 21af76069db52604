using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The level HUD: the "HUD" object with UIController, EndLevel, PauseOptions and HighScores, and the
/// panels, texts and images they find by name or need with a component. Panels that a scene keeps
/// hidden until the game shows them start inactive; the rest of the art is left to blanks.
/// </summary>
public static class Hud
{
    public static GameObject Build(Prefabs prefabs, GameObject player, SpawnManager spawnManager, Background background, LevelIntro levelIntro)
    {
        GameObject hud = Make("HUD");
        hud.AddComponent<RectTransform>();
        hud.AddComponent<AudioSource>();
        UIController uiController = hud.AddComponent<UIController>();
        EndLevel endLevel = hud.AddComponent<EndLevel>();
        PauseOptions pauseOptions = hud.AddComponent<PauseOptions>();
        HighScores highScores = hud.AddComponent<HighScores>();

        // What UIController finds by name or tag
        Ui<Image>("PlayerPowerImage", hud);
        Text score = Ui<Text>("PlayerScore", hud);
        score.text = "0";
        score.tag = "PlayerScore";
        Ui<Text>("LevelUpText", Ui<Image>("LevelUpPanel", hud).gameObject);
        Set(uiController, "spawnManager", spawnManager);
        Set(uiController, "points", prefabs.points);
        Set(uiController, "explosion", prefabs.explosion);
        Set(uiController, "lightning", prefabs.lightning);
        Set(uiController, "playerLifeText", Ui<Text>("PlayerLifeText", hud).gameObject);
        foreach (string beam in new[] { "laserBeam", "laserBeam2", "laserBeam3" })
        {
            LaserBeam laserBeam = Get<GameObject>(player.GetComponent<PlayerProjectiles>(), beam).GetComponent<LaserBeam>();
            Set(laserBeam, "uiController", uiController);
            Set(uiController, beam, laserBeam);
        }
        Set(uiController, "levelUpParticles", GameObject.Find("LevelUpParticles"));
        Set(uiController, "topCutscenePanel", Panel("Cutscene1TopPanel", hud));
        Set(uiController, "bottomCutscenePanel", Panel("Cutscene1BottomPanel", hud));

        // The end of level panel and its tally, in the order EndLevel reveals it
        GameObject endLevelPanel = Panel("EndOfLevelPanel", hud);
        Set(uiController, "endLevelPanel", endLevelPanel);
        Set(endLevel, "EndOfLevelPanel", endLevelPanel);
        Set(uiController, "levelCompleteText", Panel("LevelCompleteText", hud));
        Text endText = Ui<Text>("EndText", hud);
        endText.gameObject.SetActive(false);
        Set(endLevel, "endText", endText);
        Set(endLevel, "background", background);
        Set(endLevel, "npc", prefabs.npc);
        Set(endLevel, "continueButton", Panel("ContinueButton", endLevelPanel));
        Set(endLevel, "epilogueText", Ui<Text>("EpilogueText", hud).gameObject);
        string[] rows = { "first", "second", "third", "fourth", "fifth", "sixth" };
        string[] icons = { "First", "Second", "Third", "Fourth", "Fifth", "Sixth" };
        for (int i = 0; i < rows.Length; i++)
        {
            Set(endLevel, rows[i] + "PositionRenderer", Tally<Image>(icons[i] + "Icon", endLevelPanel));
            Set(endLevel, rows[i] + "XText", Tally<Text>(icons[i] + "XText", endLevelPanel).gameObject);
            Set(endLevel, rows[i] + "PositionKillCount", Tally<Text>(icons[i] + "IconCountText", endLevelPanel).gameObject);
            Set(endLevel, rows[i] + "EqualText", Tally<Text>(icons[i] + "EqualText", endLevelPanel).gameObject);
            Set(endLevel, rows[i] + "PositionKillScore", Tally<Text>("TotalT" + (i + 1) + "PointsText", endLevelPanel).gameObject);
        }
        Set(endLevel, "missionTotalText", Tally<Text>("MissionTotalText", endLevelPanel).gameObject);
        Set(endLevel, "totalPointsText", Tally<Text>("MissionTotalPointsText", endLevelPanel).gameObject);
        Image fadePanel = Ui<Image>("FadePanel", hud);
        Set(endLevel, "fadePanel", fadePanel);
        Set(levelIntro, "fadePanel", fadePanel);
        Set(levelIntro, "introText", Ui<Text>("IntroText", hud));
        Set(pauseOptions, "levelIntro", levelIntro);

        // The game over panel with the high-score table; the pause menu and its sub-panels
        GameObject highScorePanel = Panel("HighScorePanel", hud);
        GameObject mainMenuButton = Panel("HighScoreMainMenuButton", highScorePanel);
        Set(uiController, "highScorePanel", highScorePanel);
        Set(uiController, "highScoreMainMenuButton", mainMenuButton);
        Set(endLevel, "highScorePanel", highScorePanel);
        Set(pauseOptions, "highScorePanel", highScorePanel);
        Set(pauseOptions, "highScoreMainMenuButton", mainMenuButton);
        HighScoreTable(highScores, highScorePanel);
        Set(highScores, "mainMenuButton", mainMenuButton);
        foreach (string panel in new[] { "inputNamePanel", "inputField", "deleteConfirmPanel" })
            Set(highScores, panel, Panel(panel, highScorePanel));
        // The name field's hint, which PlaceHolderFocus clears when the field is selected
        GameObject inputField = Get<GameObject>(highScores, "inputField");
        Text placeholder = Ui<Text>("Placeholder", inputField);
        placeholder.text = "Enter name...";
        Set(inputField.AddComponent<PlaceHolderFocus>(), "placeHolderText", placeholder);
        foreach (string panel in new[] { "pauseText", "pausePanel", "controlsPanel", "optionsPanel", "quitConfirmPanel", "mainMenuConfirmPanel" })
            Set(pauseOptions, panel, Panel(panel, hud));
        return hud;
    }

    /// <summary>The ten name and score texts of a high-score table, under the panel.</summary>
    public static void HighScoreTable(HighScores highScores, GameObject panel)
    {
        GameObject[] names = new GameObject[10], scores = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            names[i] = Ui<Text>("HighScoreName" + (i + 1), panel).gameObject;
            scores[i] = Ui<Text>("HighScoreText" + (i + 1), panel).gameObject;
        }
        Set(highScores, "highScoreNames", names);
        Set(highScores, "highScoreTexts", scores);
    }

    /// <summary>A tally entry: hidden until EndLevel enables it, counting up from "0".</summary>
    private static T Tally<T>(string name, GameObject panel) where T : Graphic
    {
        T graphic = Ui<T>(name, panel);
        graphic.enabled = false;
        if (graphic is Text text)
            text.text = "0";
        return graphic;
    }
}
