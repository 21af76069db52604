using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 3, 8 and 10 to 19: options and music, and a level from the menu's button to its end.</summary>
public class LevelFlowTests
{
    private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    private static bool Shown(string name) => GameObject.Find(name) != null;

    private static string Text(string name) => Find<Text>(name).text;

    private static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>Starts the scene and runs its intro out, so the player has control.</summary>
    private static UIController PlayFrom(string scene)
    {
        Scenes.Start(scene);
        Engine.Run(3.5f);
        return Find<UIController>("HUD");
    }

    /// <summary>Opens a level as the previous level's end does, with the score and lives it saved.</summary>
    private static UIController Carry(string scene, int score, int lives)
    {
        Scenes.Start("MainMenu");
        PlayerPrefs.SetInt("CurrentScore", score);
        PlayerPrefs.SetInt("CurrentLives", lives);
        SceneManager.LoadSceneAsync(scene);
        Engine.Run(3.5f);
        return Find<UIController>("HUD");
    }

    /// <summary>Presses a control for one frame and lets it go.</summary>
    private static void Tap(System.Action<bool> control)
    {
        control(true);
        Engine.Step();
        control(false);
    }

    private static void Escape() => Tap(held => Engine.SetKey(KeyCode.Escape, held));

    /// <summary>Drops a pickup of the item crate's on the ship, as a shot crate does.</summary>
    private static void PickUp(string item)
    {
        GameObject crate = Build.Get<GameObject>(Find<SpawnManager>("SpawnManager"), "itemCrate");
        Object.Instantiate(Build.Get<GameObject>(crate.GetComponent<ItemCrate>(), item), GameObject.Find("Player1").transform.position, Quaternion.identity);
        Engine.Step();
    }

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
    public void MouseMovement_SavedAndTheShipFollowsTheMouseAxes()
    {
        Scenes.Start("MainMenu");
        MainMenu menu = Find<MainMenu>("MainMenu");
        menu.DisplayOptions();
        Find<Toggle>("MouseMoveToggle").isOn = true;
        Find<PauseOptions>("MainMenu").SetMouseMoveTogglePref();
        Assert.Equal(1, PlayerPrefs.GetInt("MouseMovement"));
        menu.LoadLevel1();
        Engine.Run(3.6f);
        Transform ship = GameObject.Find("Player1").transform;
        float x = ship.position.x;
        Engine.SetAxis("Mouse X", 1f);
        Engine.Run(0.5f);
        Assert.True(ship.position.x > x + 5f);
        // Back to the default from the pause menu's options: saved as 0, and the mouse no longer steers.
        Escape();
        PauseOptions options = Find<PauseOptions>("HUD");
        options.DisplayOptions();
        options.UseDefaultMouseToggle();
        Escape();
        Assert.Equal(0, PlayerPrefs.GetInt("MouseMovement", -1));
        x = ship.position.x;
        Engine.Run(0.5f);
        Assert.Equal(x, ship.position.x);
    }

    [Fact]
    public void Music_PerSceneThenBossAndCreditsTracks()
    {
        (string scene, string clip)[] tracks =
        {
            ("Level1", "level1Music"), ("Level3", "level3Music"), ("TestLevel4", "boss1Music"), ("TestLevel5", "boss2Music"),
            ("Level2", "level2Music")
        };
        AudioManager audio = null;
        AudioSource music = null;
        foreach ((string scene, string clip) in tracks)
        {
            Scenes.Start(scene);
            Engine.Step();
            audio = Find<AudioManager>("AudioManager");
            music = Build.Get<AudioSource>(audio, "musicAudioSource");
            Assert.Same(Build.Get<AudioClip>(audio, clip), music.clip);
            Assert.True(music.isPlaying);
        }
        // As SpawnManager calls it for Level 2's boss: a fade out, then the boss track at the same volume.
        audio.SetBossMusic(1);
        Engine.Run(0.6f);
        Assert.InRange(music.volume, 0.01f, 0.5f);
        Engine.Run(1f);
        Assert.Same(Build.Get<AudioClip>(audio, "boss1Music"), music.clip);
        Assert.Equal(0.6f, music.volume);
        audio.SetBossMusic(3);
        Engine.Run(1.5f);
        Assert.Same(Build.Get<AudioClip>(audio, "creditsMusic"), music.clip);
        audio.SetBossMusic(0);
        Engine.Run(1.5f);
        Assert.Same(Build.Get<AudioClip>(audio, "level2Music"), music.clip);
        Assert.True(music.isPlaying);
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
        SpriteRenderer[] escorts = GameObject.FindGameObjectsWithTag("NPC").Select(n => n.GetComponent<SpriteRenderer>()).ToArray();
        Assert.Equal(2, escorts.Length);
        Assert.False(player.GetPlayerHasControl());
        Engine.Run(1.5f);
        Assert.Equal("Go!", intro.text);
        Assert.True(player.GetPlayerHasControl());
        Engine.SetAxis("Fire", 1f);
        Engine.Run(0.5f);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("PlayerBullet"));
        Assert.NotNull(GameObject.Find("Asteroid(Clone)"));
        // The escorts swing off the screen before they go.
        bool[] onScreen = { true };
        while (escorts.Any(e => e))
        {
            onScreen = escorts.Select(e => e.isVisible).ToArray();
            Engine.Step();
        }
        Assert.DoesNotContain(true, onScreen);
    }

    [Fact]
    public void Level1ControlHints_AppearWhenRelevantAndFadeOnceUsed()
    {
        UIController ui = PlayFrom("Level1");
        Assert.True(Shown("moveCanvas"));
        Assert.False(Shown("fireCanvas"));
        Engine.SetAxis("Horizontal", 0.2f);
        Engine.Run(1f);
        Assert.True(Shown("moveCanvas"));
        Engine.Run(2f);
        Assert.False(Shown("moveCanvas"));
        Engine.SetAxis("Horizontal", 0f);
        // The fire hint waits for the first enemies, the overdrive hint for a full meter.
        Engine.Run(3.5f);
        Assert.True(Shown("fireCanvas"));
        Assert.False(Shown("overdriveCanvas"));
        ui.AddToPlayerOverdrive(100f); // as kills fill it
        Engine.Step();
        Assert.True(Shown("overdriveCanvas"));
        Engine.SetAxis("Fire", 1f);
        Engine.SetAxis("Overdrive", 1f);
        Engine.Run(3f);
        Assert.False(Shown("fireCanvas"));
        Assert.False(Shown("overdriveCanvas"));
    }

    [Fact]
    public void Waves_EachSceneRunsItsOwnScript()
    {
        // Level 1: an asteroid first; 6 s later three EnemyType1, the two flanking ones held on the
        // Cutscene layer until a 4 s watchdog makes them enemies.
        PlayFrom("Level1");
        Assert.NotNull(GameObject.Find("Asteroid(Clone)"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        Engine.Run(6.2f);
        GameObject[] flanks = GameObject.FindGameObjectsWithTag("CutsceneEnemy");
        Assert.Equal(2, flanks.Length);
        Assert.All(flanks, e => Assert.Equal(LayerMask.NameToLayer("Cutscene"), e.layer));
        Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));
        Engine.Run(4f);
        Assert.All(flanks, e => Assert.Equal((LayerMask.NameToLayer("Enemy"), "Enemy"), (e.layer, e.tag)));
        // Level 2 opens with two rescue pods and no enemies; Level 3 with two EnemyType1, then a
        // type 2, a type 3 and two pods.
        PlayFrom("Level2");
        Engine.Run(0.5f);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("RescuePod").Length);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        PlayFrom("Level3");
        Engine.Run(1f);
        string[] enemies = GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.name).OrderBy(n => n).ToArray();
        Assert.Equal(new[] { "EnemyType1(Clone)", "EnemyType1(Clone)", "EnemyType2(Clone)", "EnemyType3(Clone)" }, enemies);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("RescuePod").Length);
        // Test levels: TestLevel2 all at once, none at the boss's node; TestLevel5 the EnemyType4 boss
        // alone, from its node.
        Scenes.Start("TestLevel2");
        GameObject[] spawned = { };
        while (spawned.Length == 0)
        {
            Engine.Step();
            spawned = GameObject.FindGameObjectsWithTag("Enemy");
        }
        enemies = spawned.Select(e => e.name).ToArray();
        Assert.Equal((7, 4), (enemies.Count(n => n == "EnemyType1(Clone)"), enemies.Count(n => n == "EnemyType2(Clone)")));
        float bossNode = Find<Transform>("BossSpawnNode").position.y;
        Assert.All(spawned, e => Assert.True(e.transform.position.y < bossNode - 1f, e.name + " came in at the boss node"));
        PlayFrom("TestLevel5");
        GameObject boss = GameObject.Find("EnemyType4(Clone)");
        Assert.True(boss.transform.position.y > 20f);
        Assert.Equal(new[] { boss }, GameObject.FindGameObjectsWithTag("Enemy"));
        // Any other scene runs endless waves, each with up to two asteroids and a turret.
        Engine.RegisterScene("Endless", LevelScene.Build);
        SceneManager.LoadSceneAsync("Endless");
        Engine.Run(3.5f);
        SpawnManager spawner = Find<SpawnManager>("SpawnManager");
        int[] rocks = new int[8], turrets = new int[8];
        for (int wave = 0; wave < 8; wave++)
        {
            int rocksBefore = Object.FindObjectsOfType(typeof(Asteroid)).Length, turretsBefore = Object.FindObjectsOfType(typeof(Turret)).Length;
            Build.Set(spawner, "waveSpawnDelay", 0f);
            Engine.Step();
            rocks[wave] = Object.FindObjectsOfType(typeof(Asteroid)).Length - rocksBefore;
            turrets[wave] = Object.FindObjectsOfType(typeof(Turret)).Length - turretsBefore;
        }
        Assert.Equal((2, 1), (rocks.Max(), turrets.Max()));
    }

    [Fact]
    public void CrateAssist_AWeakWeaponBringsACourierWhoDropsACrate()
    {
        UIController ui = PlayFrom("Level1");
        PlayerProjectiles weapon = Find<PlayerProjectiles>("Player1");
        // Electro picked up (level 2), then a death takes it back to level 1.
        PickUp("electroUpgrade");
        Assert.Equal(("Electro Burst", 2), (weapon.GetBulletType(), weapon.GetBulletLevel()));
        Engine.Run(1f);
        Assert.Null(GameObject.Find("Prisoner(Clone)"));
        ui.DamagePlayer(1000f);
        Engine.Step();
        Assert.Equal(1, weapon.GetBulletLevel());
        Engine.Step();
        Transform courier = GameObject.Find("Prisoner(Clone)").transform;
        Assert.True(Mathf.Abs(courier.position.x) > 35f);
        Engine.Run(3f);
        Assert.InRange(GameObject.Find("ItemCrate(Clone)").transform.position.x, -10f, 10f);
    }

    [Fact]
    public void Pause_ByButtonEscapeOrMiddleMouse_WithSubMenusAndMainMenuConfirm()
    {
        PlayFrom("Level1");
        Transform ship = GameObject.Find("Player1").transform;
        Tap(held => Engine.SetButton("Pause", held));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown("pausePanel") && Shown("pauseText"));
        Vector3 at = ship.position;
        Engine.SetAxis("Horizontal", 1f);
        Engine.Run(0.5f);
        Assert.Equal(at, ship.position);
        Escape();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("pausePanel"));
        Engine.Run(0.1f);
        Assert.True(ship.position.x > at.x);
        Engine.SetAxis("Horizontal", 0f);
        // Sub-menus open over the pause menu; resuming closes them all.
        Tap(held => Engine.SetMouseButton(2, held));
        PauseOptions pause = Find<PauseOptions>("HUD");
        pause.DisplayControls();
        pause.DisplayOptions();
        Assert.True(Shown("controlsPanel") && Shown("optionsPanel"));
        Tap(held => Engine.SetMouseButton(2, held));
        Assert.False(Shown("controlsPanel") || Shown("optionsPanel") || Shown("pausePanel"));
        // Back to the main menu, asked first.
        Escape();
        pause.MainMenu();
        Assert.True(Shown("mainMenuConfirmPanel"));
        pause.MainMenuNoConfirm();
        Assert.False(Shown("mainMenuConfirmPanel"));
        Assert.Equal("Level1", Scene);
        pause.MainMenu();
        pause.MainMenuYesConfirm();
        Engine.Step();
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EndOfLevel_TallyContinueFlyOffAndTheNextLevelCarriesTheRun()
    {
        UIController ui = PlayFrom("Level1");
        // Two kills, seven pods (ship level 2), an extra life and an electro weapon to carry.
        GameObject type1 = Build.Get<GameObject>(Find<SpawnManager>("SpawnManager"), "enemyType1");
        EnemyType1[] kills = new[] { -10f, 10f }.Select(x => Object.Instantiate(type1, new Vector3(x, 10f, 0f), Quaternion.Euler(0f, 0f, 270f)).GetComponent<EnemyType1>()).ToArray();
        Engine.Step();
        foreach (EnemyType1 kill in kills)
            kill.DamageEnemy(1000f);
        ui.AddToPlayerRescuePods(7);
        ui.AddToPlayerLives();
        PickUp("electroUpgrade");
        Engine.Run(1f);
        string score = Text("PlayerScore");
        // As SpawnManager ends the level once the last wave is cleared.
        EndLevel end = Find<EndLevel>("HUD");
        end.SetEndOfLevel(true);
        Engine.Step();
        Assert.Equal("Mission Complete!", Text("EndText"));
        Assert.False(Find<PlayerController>("Player1").GetPlayerHasControl());
        Engine.Run(4.2f);
        Assert.True(Shown("EndOfLevelPanel"));
        Assert.Equal("2", Text("FirstIconCountText"));
        Assert.Equal("0", Text("MissionTotalPointsText"));
        Assert.False(Shown("ContinueButton"));
        // Fire skips the tally.
        Engine.SetAxis("Fire", 1f);
        Engine.Run(1f);
        Assert.True(Shown("ContinueButton"));
        Assert.NotEqual("0", Text("MissionTotalPointsText"));
        Assert.Equal(Text("TotalT1PointsText"), Text("MissionTotalPointsText"));
        end.DisablePointsPanel();
        Engine.Run(2f);
        Assert.False(Shown("EndOfLevelPanel"));
        Assert.True(GameObject.Find("Player1").transform.position.y > 20f);
        Assert.True(Find<Background>("Background").GetScrollSpeed() > 10f);
        Assert.True(Find<Image>("FadePanel").color.a > 0.5f);
        Engine.Run(2f);
        Assert.Equal("Level2", Scene);
        // Five seconds in, the carried level 2 ship at full health has added nothing to the score.
        Engine.SetAxis("Fire", 0f);
        Engine.Run(5f);
        ui = Find<UIController>("HUD");
        PlayerProjectiles weapon = Find<PlayerProjectiles>("Player1");
        Assert.Equal((score, "6"), (Text("PlayerScore"), Text("PlayerLifeText")));
        Assert.Equal((2, 7), (ui.GetCurrentShipLevel(), Build.Get<int>(ui, "playerCurrentPods")));
        Assert.Equal(("Electro Burst", 2), (weapon.GetBulletType(), weapon.GetBulletLevel()));
    }

    [Fact]
    public void Level3Epilogue_ThenHighScoreEntryAndTheNewMainMenu()
    {
        Carry("Level3", 1450000, 3);
        Engine.Run(0.5f);
        // As SpawnManager ends the level: its enemies gone.
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            Object.Destroy(enemy);
        Engine.Step();
        EndLevel end = Find<EndLevel>("HUD");
        end.SetEndOfLevel(true);
        Engine.SetAxis("Fire", 1f);
        Engine.Run(3.5f);
        end.DisablePointsPanel();
        Engine.Run(2f);
        // The HUD hides and the epilogue scrolls up over a half-faded screen.
        Assert.Equal(Color.clear, Find<Text>("PlayerScore").color);
        float y = Find<Transform>("EpilogueText").localPosition.y;
        Engine.Run(1f);
        Assert.True(Find<Transform>("EpilogueText").localPosition.y > y + 150f);
        Assert.False(Shown("HighScorePanel"));
        Engine.Run(7f);
        Assert.True(Shown("HighScorePanel") && Shown("inputField"));
        Assert.Equal(1, PlayerPrefs.GetInt("NewMainMenu"));
        Find<HighScores>("HUD").SetName("Ace");
        Assert.Equal(("Ace", "1450000"), (Text("HighScoreName2"), Text("HighScoreText2")));
        Assert.Equal("Ace", PlayerPrefs.GetString("HighScoreName2"));
        Assert.True(Shown("HighScoreMainMenuButton"));
    }

    [Fact]
    public void GameOver_ScoreCheckedNameEnteredAndTableSaved()
    {
        // On the last life, the next death ends the run.
        Carry("Level2", 500000, 0).DamagePlayer(1000f);
        Engine.Run(4.1f);
        Assert.True(Shown("HighScorePanel"));
        Assert.False(Shown("HighScoreMainMenuButton"));
        // No pause over the table.
        Escape();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Enter name...", Text("Placeholder"));
        EventSystem.current.SetSelectedGameObject(GameObject.Find("inputField"));
        Assert.Equal("", Text("Placeholder"));
        // An empty name keeps "Player"; the score takes seventh place and the table is saved.
        Find<HighScores>("HUD").SetName("");
        Assert.False(Shown("inputField"));
        Assert.True(Shown("HighScoreMainMenuButton"));
        Assert.Equal(("Player", "500000", "Felix Dunn"), (Text("HighScoreName7"), Text("HighScoreText7"), Text("HighScoreName8")));
        Assert.Equal(("Player", 500000), (PlayerPrefs.GetString("HighScoreName7"), PlayerPrefs.GetInt("HighScore7")));
        // A score below the table shows no name field.
        Carry("Level2", 1000, 0).DamagePlayer(1000f);
        Engine.Run(4.1f);
        Assert.True(Shown("HighScoreMainMenuButton"));
        Assert.False(Shown("inputField"));
    }

    [Fact]
    public void Backdrop_ScrollsWithParallax_WallsFitTheView_CameraShakesAndSettles()
    {
        Scenes.Start("Level1");
        Transform[] tiles = { Find<Transform>("Background1"), Find<Transform>("SmallStars1"), Find<Transform>("BigStars1") };
        float[] from = tiles.Select(t => t.localPosition.y).ToArray();
        Engine.Run(1f);
        Assert.Equal(new[] { 10f, 15f, 30f }, tiles.Select((t, i) => (float)System.Math.Round(from[i] - t.localPosition.y, 2)));
        // Walls just outside the 71 by 40 view, the side ones 8 units in for the HUD strips.
        float halfWidth = 20f * 1920f / 1080f;
        Assert.Equal(halfWidth - 6f, Find<Transform>("rightBoundary").position.x, 3);
        Assert.Equal(-halfWidth + 6f, Find<Transform>("leftBoundary").position.x, 3);
        Assert.Equal((22f, -22f), (Find<Transform>("topBoundary").position.y, Find<Transform>("bottomBoundary").position.y));
        Assert.Equal((40f, 2f * halfWidth), (Find<Transform>("rightBoundary").localScale.y, Find<Transform>("topBoundary").localScale.x));
        // The tiles wrap: none drifts a tile's height below.
        Engine.Run(2.5f);
        Assert.All(GameObject.Find("Background").GetComponentsInChildren<SpriteRenderer>(), r => Assert.InRange(r.transform.localPosition.y, -81.92f, 81.92f));
        // The overdrive laser shakes the camera; a pause holds it at rest; then it settles.
        Transform camera = GameObject.Find("Main Camera").transform;
        Vector3 rest = camera.position;
        Find<UIController>("HUD").AddToPlayerOverdrive(100f);
        Engine.SetAxis("Overdrive", 1f);
        Engine.Run(0.5f);
        Engine.SetAxis("Overdrive", 0f);
        Assert.NotEqual(rest, camera.position);
        Escape();
        Engine.Step();
        Assert.Equal(rest, camera.position);
        Escape();
        Engine.Run(0.5f);
        Assert.NotEqual(rest, camera.position);
        Engine.Run(2f);
        Assert.Equal(rest, camera.position);
    }
}
