/*
 * Drives the main menu scene through its public handlers and checks what the player would see:
 * which panel is open, which button holds focus, the score table text, the screen settings and the
 * audio volumes. Each test starts the scene with Scenes.Start, writes PlayerPrefs, calls menu
 * handlers, then reads back state from components found by GameObject name. Reopen reloads the
 * scene so its start-up code runs again against prefs the test has just written. Engine.Step and
 * Engine.Run advance frames wherever a load or a timed effect must finish before the asserts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
    /// <summary>
    /// GameObject.Find returns null for a missing or inactive object, so the GetComponent call
    /// fails there; use this only on objects the test expects to be shown.
    /// </summary>
    private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    private static string Text(string name) => Find<Text>(name).text;

    /// <summary>
    /// GameObject.Find skips inactive objects, so this is false both for a deactivated panel and
    /// for one that does not exist.
    /// </summary>
    private static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>Opens the menu again, as a level does when it returns to it.</summary>
    private static MainMenu Reopen()
    {
        // The load is asynchronous; one Engine.Step lets it finish, so the MainMenu returned
        // belongs to the reloaded scene.
        SceneManager.LoadSceneAsync("MainMenu");
        Engine.Step();
        return Find<MainMenu>("MainMenu");
    }

    [Fact]
    public void MenuOpens_WipesTheRunAndShowsSavedOrDefaultScores()
    {
        Scenes.Start("MainMenu");
        // These prefs are written after the first start, so only the reopened menu reads them.
        PlayerPrefs.SetInt("CurrentScore", 42000);
        PlayerPrefs.SetInt("MouseMovement", 1);
        PlayerPrefs.SetInt("HighScore1", 2000000);
        PlayerPrefs.SetString("HighScoreName1", "Ace");
        Reopen().DisplayHighScores();
        // Reopening deletes the run keys CurrentScore and MouseMovement, while the saved slot 1
        // survives and the slots never saved show their default names and scores.
        Assert.False(PlayerPrefs.HasKey("CurrentScore"));
        Assert.False(PlayerPrefs.HasKey("MouseMovement"));
        Assert.Equal("Ace", Text("HighScoreName1"));
        Assert.Equal("2000000", Text("HighScoreText1"));
        Assert.Equal("Mira Vance", Text("HighScoreName2"));
        Assert.Equal("150000", Text("HighScoreText10"));
    }

    [Fact]
    public void Panels_OpenOneAtATimeAndFocusFollows()
    {
        Scenes.Start("MainMenu");
        MainMenu menu = Find<MainMenu>("MainMenu");
        // Focus starts on the high score button, and each Display call moves focus into the panel
        // it opens and closes the panel that was open before.
        Assert.Equal("HighScoreButton", Engine.Selected.name);
        menu.DisplayOptions();
        Assert.Equal("OptionsBackButton", Engine.Selected.name);
        menu.DisplayControls();
        Assert.False(Shown("OptionsPanel"));
        Assert.Equal("ControlsButton", Engine.Selected.name);
        menu.DisplayCredits();
        Assert.False(Shown("ControlsPanel"));
        Assert.Equal("CreditsButton", Engine.Selected.name);
        menu.DisplayHighScores();
        Assert.False(Shown("CreditsPanel"));
        Assert.Equal("DeleteHighScoresButton", Engine.Selected.name);
        menu.DisplayOptions();
        // Options opened straight from the high score panel still hide it, so only one panel is
        // open whichever was shown first.
        Assert.True(Shown("OptionsPanel"));
        Assert.False(Shown("HighScorePanel"));
        menu.OptionsBack();
        Assert.False(Shown("OptionsPanel"));
        Assert.Equal("OptionsButton", Engine.Selected.name);
    }

    [Fact]
    public void DeleteHighScores_AsksThenRestoresTheDefaults()
    {
        Scenes.Start("MainMenu");
        PlayerPrefs.SetInt("HighScore1", 2000000);
        PlayerPrefs.SetString("HighScoreName1", "Ace");
        Reopen().DisplayHighScores();
        HighScores highScores = Find<HighScores>("MainMenu");
        // Revealing the confirm panel hides the delete button and focuses No, so deleting takes a
        // deliberate move to Yes.
        highScores.RevealDeleteConfirmPanel();
        Assert.False(Shown("DeleteHighScoresButton"));
        Assert.Equal("DeleteConfirmNoButton", Engine.Selected.name);
        // Declining leaves the saved slot 1 score in place.
        highScores.HideDeleteConfirmPanel();
        Assert.False(Shown("DeleteConfirmPanel"));
        Assert.Equal("2000000", Text("HighScoreText1"));
        highScores.RevealDeleteConfirmPanel();
        // Resetting removes the saved keys, so the table falls back to its defaults, and focus
        // returns to the delete button.
        highScores.ResetHighScores();
        Assert.False(PlayerPrefs.HasKey("HighScore1"));
        Assert.Equal("Alan Pike", Text("HighScoreName1"));
        Assert.Equal("1500000", Text("HighScoreText1"));
        Assert.Equal("DeleteHighScoresButton", Engine.Selected.name);
    }

    [Fact]
    public void Quit_AsksThenQuitsOnYesOnly()
    {
        Scenes.Start("MainMenu");
        MainMenu menu = Find<MainMenu>("MainMenu");
        menu.DisplayCredits();
        // QuitGame also closes whatever panel was open, credits here, and focuses No.
        menu.QuitGame();
        Assert.False(Shown("CreditsPanel"));
        Assert.Equal("QuitConfirmNoButton", Engine.Selected.name);
        menu.QuitNoConfirm();
        // A frame is stepped after declining, so a quit deferred to a later frame would also be
        // caught.
        Engine.Step();
        Assert.False(Engine.HasQuit);
        Assert.False(Shown("QuitConfirmPanel"));
        Assert.Equal("HighScoreButton", Engine.Selected.name);
        menu.QuitGame();
        // HasQuit is checked with no step in between, so Yes quits at once.
        menu.QuitYesConfirm();
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void NewMainMenu_ChangesMusicShipAndBackground()
    {
        Scenes.Start("MainMenu");
        AudioManager audio = Find<AudioManager>("AudioManager");
        // Build.Get reads a serialized field by name, so the clip is compared with the exact asset
        // assigned to the AudioManager.
        Assert.Same(Build.Get<AudioClip>(audio, "mainMenuMusic"), Find<AudioSource>("AudioManager").clip);
        // The flag only takes effect when the menu starts, hence the reopen, and half a second
        // lets the new music start playing.
        PlayerPrefs.SetInt("NewMainMenu", 1);
        Reopen();
        Engine.Run(0.5f);
        audio = Find<AudioManager>("AudioManager");
        AudioSource music = Find<AudioSource>("AudioManager");
        Assert.Same(Build.Get<AudioClip>(audio, "newMainMenuMusic"), music.clip);
        Assert.True(music.isPlaying);
        Assert.Same(Build.Get<Sprite>(audio, "level3Ship"), Find<Image>("Ship1Image").sprite);
        Thrusters centre = Find<Thrusters>("CentreThruster");
        // The centre thruster is expected at double width, with a sprite taken from its
        // flyThrusters set.
        Assert.Equal(2f, centre.transform.localScale.x);
        Assert.Contains(Find<Image>("CentreThruster").sprite, Build.Get<Sprite[]>(centre, "flyThrusters"));
        Sprite nebula = Build.Get<Sprite>(Find<Background>("Background"), "redNebula");
        Assert.Same(nebula, Find<SpriteRenderer>("Background1").sprite);
        Assert.Same(nebula, Find<SpriteRenderer>("Background2").sprite);
    }

    [Fact]
    public void ResolutionAndFullScreen_SetTheScreen()
    {
        Scenes.Start("MainMenu");
        Find<MainMenu>("MainMenu").DisplayOptions();
        PauseOptions options = Find<PauseOptions>("MainMenu");
        // Dropdown index 3 is expected to give 1366 by 768, with full screen kept on.
        Find<Dropdown>("ResolutionDropdown").value = 3;
        options.ChangeResolution();
        Assert.Equal((1366, 768, true), (Screen.width, Screen.height, Screen.fullScreen));
        Find<Toggle>("FullScreenToggle").isOn = false;
        options.ToggleFullScreen();
        // Leaving full screen sets 1136 by 640 windowed and moves the dropdown back to index 0, so
        // the earlier resolution choice is not kept.
        Assert.Equal((1136, 640, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(0, Find<Dropdown>("ResolutionDropdown").value);
        Find<Toggle>("FullScreenToggle").isOn = true;
        options.ToggleFullScreen();
        // Going back to full screen keeps 1136 by 640.
        Assert.Equal((1136, 640, true), (Screen.width, Screen.height, Screen.fullScreen));
        // Escape in the menu is not a pause: the options stay open and time runs.
        Engine.SetKey(KeyCode.Escape, true);
        Engine.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown("OptionsPanel"));
    }

    [Fact]
    public void VolumeSliders_SetMusicAndSounds()
    {
        Scenes.Start("MainMenu");
        Find<MainMenu>("MainMenu").DisplayOptions();
        AudioManager audio = Find<AudioManager>("AudioManager");
        AudioSource music = Find<AudioSource>("AudioManager");
        AudioSource buttons = Find<AudioSource>("MainMenu");
        // Music starts at 0.15 before any slider is moved.
        Assert.Equal(0.15f, music.volume);
        Find<Slider>("MusicVolumeSlider").value = 0.8f;
        audio.UpdateMusicVolume();
        Assert.Equal(0.8f, music.volume);
        Find<Slider>("SoundVolumeSlider").value = 0.5f;
        audio.UpdateSoundVolume();
        // The sound slider sets only the button source on MainMenu; music stays at 0.8.
        Assert.Equal((0.5f, 0.8f), (buttons.volume, music.volume));
        audio.UseDefaultAudioVolumes();
        // The defaults are 0.3 for sound and 0.6 for music, and the music slider is moved to
        // match.
        Assert.Equal((0.3f, 0.6f), (buttons.volume, music.volume));
        Assert.Equal(0.6f, Find<Slider>("MusicVolumeSlider").value);
        // A level opened from the menu starts at the defaults; the sliders in its options panel change them.
        Find<MainMenu>("MainMenu").LoadLevel1();
        // Three and a half seconds covers the load and the level intro; the AudioManager is looked
        // up again after the load.
        Engine.Run(3.5f);
        audio = Find<AudioManager>("AudioManager");
        // The HUD source follows the sound volume.
        Assert.Equal((0.3f, 0.6f, 0.3f), (audio.GetSoundVolume(), audio.GetMusicVolume(), Find<AudioSource>("HUD").volume));
        Find<PauseOptions>("HUD").DisplayOptions();
        Find<Slider>("SoundVolumeSlider").value = 0.5f;
        audio.UpdateSoundVolume();
        Find<Slider>("MusicVolumeSlider").value = 0.8f;
        audio.UpdateMusicVolume();
        Assert.Equal((0.5f, 0.8f, 0.5f), (audio.GetSoundVolume(), Find<AudioSource>("AudioManager").volume, Find<AudioSource>("HUD").volume));
    }
}
