using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 20 to 29: the player's ship, its weapons, pickups, overdrive, shield, lives, score, pods
/// and crates, played in Level2, whose first wave holds off for some seconds after the intro.
/// </summary>
public class PlayerTests
{
    private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    private static GameObject Player => GameObject.Find("Player1");

    private static IEnumerable<Transform> All(string name) => Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name == name);

    private static int Count(string name) => All(name).Count();

    private static float Health(UIController ui) => Build.Get<float>(ui, "playerCurrentHealth");

    private static int Lives(UIController ui) => Build.Get<int>(ui, "playerCurrentLives");

    private static string Score => GameObject.FindGameObjectWithTag("PlayerScore").GetComponent<Text>().text;

    /// <summary>A prefab the spawn manager holds.</summary>
    private static GameObject Prefab(string field) => Build.Get<GameObject>(Find<SpawnManager>("SpawnManager"), field);

    /// <summary>A prefab that an enemy the spawn manager holds drops or fires.</summary>
    private static GameObject Loot<T>(string enemy, string field) where T : Component => Build.Get<GameObject>(Prefab(enemy).GetComponent<T>(), field);

    /// <summary>Places a copy of the prefab at the given offset from the ship.</summary>
    private static GameObject Drop(GameObject prefab, float x, float y)
    {
        return Object.Instantiate(prefab, Player.transform.position + new Vector3(x, y, 0f), Quaternion.identity);
    }

    /// <summary>Enemy shots fired from above at the ship, aimed as an enemy aims them.</summary>
    private static void Shoot(int shots)
    {
        for (int i = 0; i < shots; i++)
            Drop(Loot<EnemyType1>("enemyType1", "enemyBullet1"), 0f, 5f);
    }

    /// <summary>An EnemyType1 coming in from the top to a place, as the Level1 wave sends one.</summary>
    private static EnemyType1 Enemy(float x, float y)
    {
        EnemyType1 enemy = Object.Instantiate(Prefab("enemyType1"), new Vector3(x, 28f, 0f), Quaternion.Euler(0f, 0f, 270f)).GetComponent<EnemyType1>();
        enemy.SetShouldMove(false);
        enemy.SetTargetPosition(new Vector3(x, y, 0f));
        return enemy;
    }

    /// <summary>
    /// Level2 after its intro, with the given stats carried in from an earlier level (as EndLevel
    /// saves them), so the ship has control and can fire.
    /// </summary>
    private static UIController Play(params (string key, object value)[] carried)
    {
        Scenes.Start("Level2");
        if (carried.Length > 0)
        {
            foreach ((string key, object value) in carried)
            {
                if (value is int i)
                    PlayerPrefs.SetInt(key, i);
                else
                    PlayerPrefs.SetFloat(key, (float)value);
            }
            SceneManager.LoadSceneAsync("Level2");
            Engine.Step();
        }
        Engine.Run(3.5f);
        return Find<UIController>("HUD");
    }

    /// <summary>
    /// Holds fire for the given number of volleys of the named shot from the ship (or ally) given;
    /// returns each volley's frame and size. Shots count as the ship's when they start within 1.25
    /// units of it across.
    /// </summary>
    private static List<(int frame, int size)> Volleys(string shot, int volleys, GameObject ship)
    {
        HashSet<Transform> seen = new HashSet<Transform>(All(shot));
        List<(int, int)> found = new List<(int, int)>();
        Engine.SetAxis("Fire", 1f);
        for (int frame = 0; found.Count < volleys && frame < 120; frame++)
        {
            Engine.Step();
            int size = All(shot).Where(t => seen.Add(t)).Count(t => Mathf.Abs(t.position.x - ship.transform.position.x) < 1.25f);
            if (size > 0)
                found.Add((frame, size));
        }
        Engine.SetAxis("Fire", 0f);
        return found;
    }

    [Fact]
    public void Move_WithTheAxesOnlyUnderControl()
    {
        Scenes.Start("Level2");
        PlayerController ship = Find<PlayerController>("Player1");
        Engine.SetAxis("Horizontal", 1f);
        Engine.SetAxis("Vertical", 1f);
        Engine.Run(2.5f);
        Assert.False(ship.GetPlayerHasControl());
        Assert.Equal(0f, Player.transform.position.x);
        Assert.Equal(Vector3.zero, ship.GetPlayerVelocity());
        Engine.Run(1f);
        Assert.True(ship.GetPlayerHasControl());
        Vector3 start = Player.transform.position;
        Engine.Run(0.5f);
        Vector3 moved = Player.transform.position - start;
        Assert.InRange(moved.x, 8f, 8.7f);
        Assert.InRange(moved.y, 5.3f, 5.9f);
        Engine.SetAxis("Horizontal", 0f);
        Engine.SetAxis("Vertical", 0f);
        Engine.Step();
        start = Player.transform.position;
        Engine.Run(0.5f);
        Assert.Equal(start, Player.transform.position);
        Assert.Equal(Vector3.zero, ship.GetPlayerVelocity());
        // Held against each wall, the 2.5 unit ship stops at its inner face.
        foreach (float way in new[] { -1f, 1f })
        {
            Engine.SetAxis("Horizontal", way);
            Engine.SetAxis("Vertical", way);
            Engine.Run(4f);
            Vector3 wall = new Vector3(GameObject.Find(way < 0f ? "leftBoundary" : "rightBoundary").transform.position.x,
                GameObject.Find(way < 0f ? "bottomBoundary" : "topBoundary").transform.position.y, 0f);
            Assert.Equal((wall.x - way * 3.25f, wall.y - way * 3.25f), (Player.transform.position.x, Player.transform.position.y));
        }
    }

    [Fact]
    public void Fire_EachWeaponsVolleyAndRateAtLevelsOneToFour()
    {
        Play();
        PlayerProjectiles weapon = Find<PlayerProjectiles>("Player1");
        (string type, string name, int frames)[] weapons =
        {
            ("Cannon", "CannonBullet(Clone)", 4), ("Photon Blast", "PhotonBullet(Clone)", 5),
            ("Electro Burst", "ElectroBullet(Clone)", 3), ("Plasma Beam", "PlasmaBullet(Clone)", 14)
        };
        foreach ((string type, string name, int frames) in weapons)
        {
            weapon.SetCurrentBulletType(type);
            for (int level = 1; level <= 4; level++)
            {
                weapon.SetBulletLevel(level);
                List<(int frame, int size)> volleys = Volleys(name, 2, Player);
                Assert.Equal(new[] { 4 * level - 2, 4 * level - 2 }, volleys.Select(v => v.size));
                Assert.Equal(frames, volleys[1].frame - volleys[0].frame);
            }
        }

        // A plasma shot, fired as a level 2 volley fires it, pierces: two enemies in a row each take
        // the level's damage times their damage circle's multiplier, and the shot still ends.
        weapon.SetBulletLevel(2);
        EnemyType1[] enemies = { Enemy(10f, 0f), Enemy(10f, 6f) };
        Engine.Run(2f);
        GameObject plasma = Build.Get<GameObject>(weapon, "plasmaBullet");
        GameObject shot = Object.Instantiate(plasma, new Vector3(10f, -6f, 0f), Quaternion.Euler(0f, 0f, 90f));
        shot.GetComponent<PlasmaBeam>().SetBulletDamage(2);
        foreach (EnemyType1 enemy in enemies)
        {
            float before = Build.Get<float>(enemy, "currentHealth");
            for (int frame = 0; Build.Get<float>(enemy, "currentHealth") == before && frame < 60; frame++)
                Engine.Step();
            float multiplier = Build.Get<DamageCircle>(enemy, "damageCircle").GetDamageMultiplier();
            Assert.InRange(before - Build.Get<float>(enemy, "currentHealth"), 20.8f * (1f + multiplier) - 0.1f, 20.8f * (1f + multiplier) + 0.1f);
        }
        Assert.True(shot);
        Engine.Run(1.6f);
        Assert.False(shot);
    }

    [Fact]
    public void WeaponPickups_SwitchAndRaiseThePlayersAndFightingAlliesWeapon()
    {
        Play();
        PlayerProjectiles weapon = Find<PlayerProjectiles>("Player1");
        Find<SpawnManager>("SpawnManager").SpawnAllies();
        Engine.Run(2.5f);
        npcProjectiles ally = GameObject.FindGameObjectWithTag("NPC").GetComponent<npcProjectiles>();
        Assert.True(ally.GetFightingWithPlayer());

        // The ally flies into a photon pickup: both switch and go up a level.
        GameObject pickup = Object.Instantiate(Loot<EnemyType1>("enemyType1", "photonUpgrade"), ally.transform.position + new Vector3(0f, 1.5f, 0f), Quaternion.identity);
        Engine.Run(0.1f);
        Assert.False(pickup);
        Assert.Equal(("Photon Blast", 2), (weapon.GetBulletType(), weapon.GetBulletLevel()));
        foreach ((string field, string type) in new[] { ("electroUpgrade", "Electro Burst"), ("plasmaUpgrade", "Plasma Beam") })
        {
            pickup = Drop(Loot<EnemyType1>("enemyType1", field), 0f, 3f);
            Engine.Run(1f);
            Assert.False(pickup);
            Assert.Equal(type, weapon.GetBulletType());
        }
        Assert.Equal(4, weapon.GetBulletLevel());
        Assert.Equal(14, Volleys("PlasmaBullet(Clone)", 1, Player)[0].size);
        Assert.Equal(14, Volleys("PlasmaBullet(Clone)", 1, ally.gameObject)[0].size);

        // At level 4 a pickup still switches the weapon, and gives 5000 points instead of a level.
        Drop(Loot<EnemyType1>("enemyType1", "cannonUpgrade"), 0f, 3f);
        Engine.Run(1f);
        Assert.Equal(("Cannon", 4), (weapon.GetBulletType(), weapon.GetBulletLevel()));
        Engine.Run(2f);
        Assert.Equal("5000", Score);

        // While a second ally still flies in, the first flies into a cannon pickup: the player
        // switches with it, the second, not fighting yet, is left as it is.
        Drop(Loot<EnemyType1>("enemyType1", "plasmaUpgrade"), 0f, 3f);
        Engine.Run(1f);
        Find<SpawnManager>("SpawnManager").SpawnAllies();
        Engine.Step();
        npcProjectiles incoming = GameObject.FindGameObjectsWithTag("NPC").Select(n => n.GetComponent<npcProjectiles>()).Single(n => n != ally);
        pickup = Object.Instantiate(Loot<EnemyType1>("enemyType1", "cannonUpgrade"), ally.transform.position + new Vector3(0f, 1.5f, 0f), Quaternion.identity);
        Engine.Run(0.1f);
        Assert.False(pickup);
        Assert.Equal("Cannon", weapon.GetBulletType());
        Assert.Equal(1, Build.Get<int>(incoming, "bulletLevel"));
    }

    [Fact]
    public void Overdrive_AKillFillsTheMeterThenOneToThreeBeamsWithAShieldUntilDrained()
    {
        // Carried in at 90, one kill by the ship's fire fills the first segment.
        UIController ui = Play(("CurrentOverdrive", 90f));
        EnemyType1 enemy = Enemy(0f, 7f);
        Engine.SetAxis("Fire", 1f);
        for (int frame = 0; enemy && frame < 300; frame++)
            Engine.Step();
        Engine.SetAxis("Fire", 0f);
        Assert.False(enemy);
        Assert.Equal(100f, ui.GetCurrentOverdriveAmount());
        Assert.True(ui.CanUseOverDrive());
        // While the meter is full, charge flashes spawn about the ship; firing the overdrive ends them.
        Engine.Run(0.5f);
        Assert.NotEmpty(All("FullPower(Clone)"));
        Assert.All(All("FullPower(Clone)"), f => Assert.True(Vector3.Distance(f.position, Player.transform.position) < 1.5f));
        string[] all = { "LaserBeam", "LaserBeam2", "LaserBeam3" };
        string[][] beams = { new[] { "LaserBeam" }, new[] { "LaserBeam2", "LaserBeam3" }, all };
        for (int level = 1; level <= 3; level++)
        {
            if (level > 1)
                ui = Play(("CurrentShipLevel", level), ("CurrentOverdrive", 100f * level));
            Engine.SetAxis("Overdrive", 1f);
            Engine.Step();
            Engine.SetAxis("Overdrive", 0f);
            Engine.Step();
            Assert.Equal(beams[level - 1], all.Where(b => GameObject.Find(b) != null));
            Assert.NotNull(GameObject.Find("Shield"));
            float life = level * 100f / 60f;
            if (level == 3)
            {
                // A beam cuts down what it touches.
                enemy = Enemy(0f, 7f);
                Engine.Run(0.5f);
                Assert.False(enemy);
                life -= 0.5f;
            }
            // The shield lasts the beams' life, as the meter drains; then the beams fade out.
            Engine.Run(life - 0.3f);
            Assert.NotNull(GameObject.Find("Shield"));
            Assert.Empty(All("FullPower(Clone)"));
            // The beams' sound plays as one clip, not a fresh copy each frame.
            Assert.Equal(1, Build.Get<int>(Build.Get<AudioSource>(Find<PlayerProjectiles>("Player1"), "laserAudioSource"), "oneShots"));
            Assert.InRange(ui.GetCurrentOverdriveAmount(), 10f, 30f);
            Engine.Run(0.4f);
            Assert.Null(GameObject.Find("Shield"));
            Engine.Run(1.6f);
            Assert.All(all, b => Assert.Null(GameObject.Find(b)));
            Assert.Equal(0f, ui.GetCurrentOverdriveAmount());
            Assert.False(ui.CanUseOverDrive());
        }
    }

    [Fact]
    public void Shield_FromPickupForTenSecondsAndStopsBullets()
    {
        UIController ui = Play();
        Shoot(1);
        Engine.Run(0.5f);
        Assert.Equal(94f, Health(ui));
        Drop(Loot<EnemyType2>("enemyType2", "shieldPickup"), 0f, 3f);
        for (int frame = 0; GameObject.Find("Shield") == null && frame < 60; frame++)
            Engine.Step();
        Shoot(1);
        Engine.Run(0.5f);
        Assert.Equal(94f, Health(ui));
        Assert.Equal(0, Count("EnemyBullet1(Clone)"));
        Engine.Run(9.3f);
        Assert.NotNull(GameObject.Find("Shield"));
        Engine.Run(0.3f);
        Assert.Null(GameObject.Find("Shield"));
    }

    [Fact]
    public void DamageAndLives_DeathRespawnWithShieldThenGameOver()
    {
        // Three lives carried in show three icons.
        UIController ui = Play(("CurrentLives", 3));
        Assert.Equal(new[] { true, true, true, false }, new[] { 1, 2, 3, 4 }.Select(i => Build.Get<GameObject>(ui, "playerLife" + i).activeSelf));
        // Carried in with one life: the first death spends it on the respawn, the second ends the game.
        ui = Play(("CurrentLives", 1));
        PlayerController ship = Find<PlayerController>("Player1");
        Shoot(1);
        Engine.Run(0.5f);
        Assert.Equal(94f, Health(ui));
        Assert.True(Find<ParticleSystem>("DamageParticles").isPlaying);
        Shoot(16);
        Engine.Run(0.5f);
        Assert.False(Player.GetComponent<SpriteRenderer>().enabled);
        Assert.False(ship.GetPlayerHasControl());
        Assert.Equal(1, Count("Explosion(Clone)"));
        Engine.Run(3.5f);
        Assert.False(ship.GetPlayerHasControl());
        for (int frame = 0; !ship.GetPlayerHasControl() && frame < 30; frame++)
            Engine.Step();
        Assert.True(ship.GetPlayerHasControl());
        Assert.Equal(0, Lives(ui));
        Assert.Equal(100f, Health(ui));
        Assert.Equal(new Vector3(-6f, -2.8f, -0.03f), Player.transform.position);
        Engine.Run(7.9f);
        Assert.NotNull(GameObject.Find("Shield"));
        Engine.Run(0.2f);
        Assert.Null(GameObject.Find("Shield"));
        Shoot(17);
        Engine.Run(4.5f);
        Assert.NotNull(GameObject.Find("HighScorePanel"));
        Assert.False(ship.GetPlayerHasControl());
    }

    [Fact]
    public void Score_PointsPopUpsAddUpAndBringCratesAndALife()
    {
        Play();
        Drop(Loot<EnemyType1>("enemyType1", "points"), 0f, 0f).GetComponent<Points>().SetPoints(150000);
        TextMesh points = Drop(Loot<EnemyType1>("enemyType1", "points"), 0f, 1.5f).GetComponent<TextMesh>();
        points.GetComponent<Points>().SetIsBonus(true);
        points.text = "Skill Bonus: 100000";
        Engine.Run(1f);
        Assert.Equal("0", Score);
        Engine.Run(1.2f);
        Assert.Equal("250000", Score);
    }

    [Fact]
    public void RescuePods_CountedLevelTheShipUpAndCostPointsWhenShot()
    {
        // Seven pods drift onto the ship at a time; each is also worth 10000 points.
        UIController ui = Play();
        SpriteRenderer hull = Player.GetComponent<SpriteRenderer>();
        Transform leftThruster = GameObject.Find("LeftThruster").transform;
        for (int level = 2; level <= 3; level++)
        {
            Vector3 thrusterWas = leftThruster.localPosition;
            for (int i = 0; i < 7; i++)
                Drop(Prefab("rescuePod"), 0f, 3f);
            Engine.Run(2f);
            Assert.Equal(7 * (level - 1), Build.Get<int>(ui, "playerCurrentPods"));
            Assert.Equal(level, ui.GetCurrentShipLevel());
            Assert.Same(Build.Get<Sprite>(ui, "level" + level + "ShipSprite"), hull.sprite);
            Assert.Equal(100f * level, Health(ui));
            Assert.Equal(100f * level, Build.Get<float>(ui, "playerCurrentMaxOverdrive"));
            Assert.NotEqual(thrusterWas, leftThruster.localPosition);
        }
        Engine.Run(2f);
        Assert.Equal("140000", Score);
        GameObject pod = Drop(Prefab("rescuePod"), 0f, 12f);
        Engine.SetAxis("Fire", 1f);
        Engine.Run(1f);
        Engine.SetAxis("Fire", 0f);
        Assert.False(pod);
        Engine.Run(2f);
        Assert.Equal("90000", Score);
    }

    [Fact]
    public void HealthAndLife_PickupsHealAndAddALife()
    {
        UIController ui = Play();
        Shoot(7);
        Engine.Run(0.5f);
        Assert.Equal(58f, Health(ui));
        Drop(Loot<EnemyType1>("enemyType1", "healthPickup"), 0f, 3f);
        Engine.Run(0.5f);
        Assert.Equal(98f, Health(ui));
        Drop(Prefab("extraLife"), 0f, 3f);
        Engine.Run(0.5f);
        Assert.Equal(6, Lives(ui));
        Assert.Equal("6", Find<Text>("PlayerLifeText").text);
    }

    [Fact]
    public void ItemCrate_ShotDropsAPickupThatDriftsToANearShip()
    {
        Play();
        string[] pickups = { "CannonUpgrade(Clone)", "PhotonUpgrade(Clone)", "ElectroUpgrade(Clone)", "PlasmaUpgrade(Clone)", "HealthPickup(Clone)", "ShieldPickup(Clone)" };
        GameObject crate = Drop(Prefab("itemCrate"), 0f, 8f);
        crate.GetComponent<ItemCrate>().SetNoDrift(true);
        Engine.SetAxis("Fire", 1f);
        for (int frame = 0; crate && frame < 120; frame++)
            Engine.Step();
        Engine.SetAxis("Fire", 0f);
        Assert.False(crate);
        Assert.Equal(1, pickups.Sum(Count));
        Assert.Equal(1, Count("Explosion(Clone)"));

        // A pickup passing near the ship is drawn in; one farther off keeps its drift.
        GameObject near = Drop(Loot<EnemyType1>("enemyType1", "healthPickup"), 3f, 1f);
        GameObject far = Drop(Loot<EnemyType1>("enemyType1", "healthPickup"), -8f, 1f);
        float farX = far.transform.position.x;
        Engine.Run(1f);
        Assert.False(near);
        Assert.Equal(farX, far.transform.position.x);
    }
}
