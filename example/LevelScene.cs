using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using static Build;

/// <summary>
/// The level scenes (Level1..3, TestLevel2..5): camera, background, walls, the player's ship, the
/// spawn manager and its nodes, the HUD, the intro and, in Level1, the control hints. The view is 40
/// units high and 71 wide; enemies enter from above, asteroids from the sides, pods and crates drift.
/// </summary>
public static class LevelScene
{
    public static void Build()
    {
        Prefabs prefabs = Prefabs.Build();

        GameObject camera = Make("Main Camera", tag: "MainCamera");
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraShake>();
        Make("EventSystem").AddComponent<EventSystem>();
        AudioManager audioManager = Music();

        Background background = Backdrop();
        Boundary boundary = Make("Boundary").AddComponent<Boundary>();
        foreach (string wall in new[] { "leftBoundary", "rightBoundary", "topBoundary", "bottomBoundary" })
        {
            GameObject go = Make(wall, boundary.gameObject);
            Body(go, rigidbody: false, trigger: false);
            Set(boundary, wall, go);
        }

        GameObject player = MakePlayer(prefabs);
        SpawnManager spawnManager = MakeSpawnManager(prefabs);
        LevelIntro levelIntro = Make("LevelIntro").AddComponent<LevelIntro>();
        Set(levelIntro, "npc", prefabs.npc);
        // The escorts' pivots, 40 below where the escorts stop: turning, they swing the escorts off
        // the screen to either side.
        Set(levelIntro, "emptyLeftNPCParent", Make("EmptyLeftNPCParent", x: -2f, y: -48f));
        Set(levelIntro, "emptyRightNPCParent", Make("EmptyRightNPCParent", x: 2f, y: -48f));
        GameObject hud = Hud.Build(prefabs, player, spawnManager, background, levelIntro);
        Set(spawnManager, "uiController", hud.GetComponent<UIController>());
        PauseOptions pauseOptions = hud.GetComponent<PauseOptions>();
        Options(Get<GameObject>(pauseOptions, "optionsPanel"), pauseOptions, audioManager);

        if (SceneManager.GetActiveScene().name == "Level1")
        {
            Level1Controls controls = Make("Level1Controls").AddComponent<Level1Controls>();
            foreach (string canvas in new[] { "moveCanvas", "fireCanvas", "overdriveCanvas", "pauseCanvas" })
            {
                GameObject go = Make(canvas, hud);
                Ui<UnityEngine.UI.Image>(canvas + "Image", go);
                go.SetActive(false);
                Set(controls, canvas, go);
            }
        }
    }

    /// <summary>
    /// "Player1" below the screen, where the intro flies it in from: a 2.5 unit ship with its bullet
    /// spawn points, the three overdrive beams (hidden), the shield, thrusters and the escorts' slots.
    /// </summary>
    private static GameObject MakePlayer(Prefabs prefabs)
    {
        GameObject player = Make("Player1", tag: "Player", y: -25f);
        player.transform.localScale = new Vector3(2.5f, 2.5f, 1f);
        player.AddComponent<SpriteRenderer>();
        // Switched off until the intro ends (LevelIntro), so the ship flies in through the bottom wall.
        Body(player, trigger: false).enabled = false;
        PlayerController controller = player.AddComponent<PlayerController>();
        PlayerProjectiles projectiles = player.AddComponent<PlayerProjectiles>();
        Set(controller, "rb2D", player.GetComponent<Rigidbody2D>());
        Set(controller, "damageParticles", Make("DamageParticles", player).AddComponent<ParticleSystem>());
        GameObject shield = Make("Shield", player, "Shield");
        shield.transform.localScale = new Vector3(1.6f, 1.6f, 1f);
        shield.AddComponent<SpriteRenderer>();
        shield.AddComponent<Shield>();
        Engine.SetTrigger(shield.AddComponent<BoxCollider2D>());
        Set(controller, "shield", shield);
        foreach (string side in new[] { "Left", "Centre", "Right" })
        {
            GameObject thruster = Make(side + "Thruster", player, x: side == "Left" ? -0.1f : side == "Right" ? 0.1f : 0f, y: -0.3f);
            thruster.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            thruster.AddComponent<SpriteRenderer>();
            thruster.AddComponent<Thrusters>();
        }
        Make("P1BulletSpawnPos1", player, y: 0.6f);
        Make("P1BulletSpawnPos2", player, x: -0.3f, y: 0.4f);
        Make("P1BulletSpawnPos3", player, x: 0.3f, y: 0.4f);
        Make("P1BulletSpawnPos4", player, y: 0.4f);
        Set(projectiles, "points", prefabs.points);
        Set(projectiles, "fullPowerAnimation", prefabs.fullPowerAnimation);
        Set(projectiles, "cannonBullet", prefabs.cannonBullet);
        Set(projectiles, "photonBullet", prefabs.photonBullet);
        Set(projectiles, "electroBullet", prefabs.electroBullet);
        Set(projectiles, "plasmaBullet", prefabs.plasmaBullet);
        foreach (string name in new[] { "laserBeam", "laserBeam2", "laserBeam3" })
        {
            // Named as LaserBeam.Start expects; 104 units long, reaching from the ship up past the screen.
            GameObject beam = Make(char.ToUpper(name[0]) + name.Substring(1), player, y: 52f);
            beam.transform.localScale = new Vector3(1.2f, 104f, 1f);
            beam.AddComponent<SpriteRenderer>();
            Engine.SetTrigger(beam.AddComponent<BoxCollider2D>());
            Set(beam.AddComponent<LaserBeam>(), "laserBeamParticles", prefabs.laserBeamParticles);
            beam.SetActive(false);
            Set(projectiles, name, beam);
            if (name == "laserBeam")
                Set(controller, "laserBeam", beam.GetComponent<LaserBeam>());
        }
        Make("LevelUpParticles", player).AddComponent<ParticleSystem>();
        Make("FullPowerParticles", player).AddComponent<ParticleSystem>();
        Make("LeftNPCPosition", player, x: -1f, y: -0.4f);
        Make("RightNPCPosition", player, x: 1f, y: -0.4f);
        return player;
    }

    /// <summary>The spawn manager with its prefabs, and the nodes it finds by tag and name.</summary>
    private static SpawnManager MakeSpawnManager(Prefabs prefabs)
    {
        SpawnManager spawnManager = Make("SpawnManager").AddComponent<SpawnManager>();
        foreach (string field in new[] { "enemyType1", "enemyType2", "enemyType3", "enemyType4", "enemyType5", "enemyTransport",
            "asteroid", "asteroidTurret", "rescuePod", "prisoner", "extraLife", "itemCrate", "npc", "npcWithPanel" })
            Set(spawnManager, field, typeof(Prefabs).GetField(field).GetValue(prefabs));

        GameObject nodes = Make("Nodes");
        for (int i = 0; i < 5; i++)
        {
            float x = -20f + 10f * i;
            Make("Node" + (2 * i + 1), nodes, "Node", x, 14f);
            Make("Node" + (2 * i + 2), nodes, "Node", x, 6f);
            Make("SpawnNode" + (i + 1), nodes, "Spawn", x, 24f);
            Make("BelowScreenNode" + (i + 1), nodes, null, x - 5f, -24f);
        }
        Make("BelowScreenNode6", nodes, null, 25f, -24f);
        for (int i = 0; i < 3; i++)
        {
            Make("CS1AboveScreenNode" + (i + 1), nodes, "CS1AboveScreenNode", -10f + 10f * i, 24f);
            Make("TransportNode" + (i + 1), nodes, "TransportNode", -15f + 15f * i, -26f);
        }
        GameObject[] pods = new GameObject[4];
        for (int i = 0; i < 4; i++)
            pods[i] = Make("PodNode" + (i + 1), nodes, "PodSpawnNode", -18f + 12f * i, 24f);
        Set(spawnManager, "podNode1", pods[0]);
        Set(spawnManager, "podNode4", pods[3]);
        Set(spawnManager, "bossNode", Make("BossSpawnNode", nodes, null, 0f, 28f));
        Make("TopLeftSpawnNode1", nodes, null, -14f, 26f);
        Make("TopRightSpawnNode1", nodes, null, 14f, 26f);
        Make("LeftSpawnNode1", nodes, null, -40f, 10f);
        Make("RightSpawnNode1", nodes, null, 40f, 10f);
        Make("RightSpawnNode2", nodes, null, 38f, 14f);
        Make("T3Anim1Node", nodes, null, -24f, 12f);
        // Where the bosses move between.
        Make("LeftNode", nodes, null, -15f, 10f);
        Make("MiddleNode", nodes, null, 0f, 10f);
        Make("RightNode", nodes, null, 15f, 10f);

        // Asteroid nodes: each name sets the direction SpawnManager.SpawnAsteroids gives its rocks.
        string[] sides = { "TopLeft", "MiddleLeft", "BottomLeft", "TopRight", "MiddleRight", "BottomRight" };
        for (int i = 0; i < sides.Length; i++)
            Make(sides[i], nodes, "AsteroidSpawn", i < 3 ? -38f : 38f, 12f - 12f * (i % 3));
        string[] tops = { "LeftCorner", "UpperLeftMost", "UpperLeftMiddle", "UpperLeftLeast", "UpperRightLeast", "UpperRightMiddle", "UpperRightMost", "RightCorner" };
        for (int i = 0; i < tops.Length; i++)
            Make(tops[i], nodes, "AsteroidSpawn", -35f + 10f * i, 26f);
        return spawnManager;
    }
}
