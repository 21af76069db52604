/*
 * Builds the main menu scene in code: a camera, an event system and the backdrop, then a 1920 by
 * 1080 canvas that holds the ship and its three thrusters, four menu buttons and the options, high
 * score, controls, credits and confirm panels. The MainMenu, HighScores and PauseOptions
 * behaviours all sit on that canvas. Each is given, under the names shown, the objects it acts on,
 * so several panels and buttons are shared by two behaviours. The UI controller comes from a HUD
 * prefab, not from a scene object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The MainMenu scene: camera, event system, audio manager, scrolling background, the ship image
/// with its three thrusters, and the "MainMenu" canvas with MainMenu, HighScores and PauseOptions
/// (which serves the options panel), its buttons and its hidden panels.
/// </summary>
public static class MainMenuScene
{
    public static void Build()
    {
        Make("Main Camera", tag: "MainCamera").AddComponent<Camera>();
        Make("EventSystem").AddComponent<EventSystem>();

        Backdrop();

        // The canvas is the root of the menu hierarchy, with no parent, and every panel and button
        // below hangs from it or from one of its panels.
        GameObject canvas = Ui<RectTransform>("MainMenu", null, 1920f, 1080f).gameObject;
        GameObject ship = Ui<Image>("Ship1Image", canvas, 100f, 100f).gameObject;
        // Each thruster is a separate 10 by 20 child of the ship and gets its own Thrusters
        // component.
        foreach (string side in new[] { "LeftThruster", "CentreThruster", "RightThruster" })
            Ui<Image>(side, ship, 10f, 20f).gameObject.AddComponent<Thrusters>();

        GameObject highScoreButton = Ui<Image>("HighScoreButton", canvas).gameObject;
        GameObject optionsButton = Ui<Image>("OptionsButton", canvas).gameObject;
        GameObject controlsButton = Ui<Image>("ControlsButton", canvas).gameObject;
        GameObject creditsButton = Ui<Image>("CreditsButton", canvas).gameObject;

        GameObject optionsPanel = Panel("OptionsPanel", canvas);
        GameObject optionsBackButton = Ui<Image>("OptionsBackButton", optionsPanel).gameObject;

        GameObject highScorePanel = Panel("HighScorePanel", canvas);
        GameObject deleteButton = Panel("DeleteHighScoresButton", highScorePanel);
        GameObject deleteConfirmPanel = Panel("DeleteConfirmPanel", highScorePanel);
        GameObject deleteNoButton = Ui<Image>("DeleteConfirmNoButton", deleteConfirmPanel).gameObject;

        GameObject quitConfirmPanel = Panel("QuitConfirmPanel", canvas);
        GameObject quitNoButton = Ui<Image>("QuitConfirmNoButton", quitConfirmPanel).gameObject;

        GameObject uiPrefab = Engine.MakePrefab("HUD", root => root.AddComponent<UIController>());
        canvas.AddComponent<AudioSource>();
        MainMenu mainMenu = canvas.AddComponent<MainMenu>();
        // MainMenu gets the UIController on the prefab asset itself, not on a copy placed in the
        // scene.
        Set(mainMenu, "uiController", uiPrefab.GetComponent<UIController>());
        Set(mainMenu, "optionsPanel", optionsPanel);
        Set(mainMenu, "highScorePanel", highScorePanel);
        // The controls and credits panels are made inline because only MainMenu refers to them.
        Set(mainMenu, "controlsPanel", Panel("ControlsPanel", canvas));
        Set(mainMenu, "creditsPanel", Panel("CreditsPanel", canvas));
        Set(mainMenu, "quitConfirmPanel", quitConfirmPanel);
        Set(mainMenu, "deleteConfirmPanel", deleteConfirmPanel);
        Set(mainMenu, "highScoreButton", highScoreButton);
        Set(mainMenu, "deleteHighScoresButton", deleteButton);
        Set(mainMenu, "quitConfirmNoButton", quitNoButton);
        Set(mainMenu, "optionsBackButton", optionsBackButton);
        Set(mainMenu, "optionsButton", optionsButton);
        Set(mainMenu, "controlsButton", controlsButton);
        Set(mainMenu, "creditsButton", creditsButton);

        HighScores highScores = canvas.AddComponent<HighScores>();
        // These are the same delete panel and button objects given to MainMenu above, so both
        // behaviours act on one pair of instances.
        Set(highScores, "deleteConfirmPanel", deleteConfirmPanel);
        Set(highScores, "deleteHighScoresButton", deleteButton);
        Set(highScores, "noButton", deleteNoButton);
        Hud.HighScoreTable(highScores, highScorePanel);

        PauseOptions pauseOptions = canvas.AddComponent<PauseOptions>();
        // The options panel and its back button are the same instances MainMenu holds, shared
        // between the two behaviours.
        Set(pauseOptions, "optionsPanel", optionsPanel);
        Set(pauseOptions, "optionsBackButton", optionsBackButton);
        Options(optionsPanel, pauseOptions, Music());
    }
}
