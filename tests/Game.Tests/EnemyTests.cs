using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Jobs 30 to 40: the enemies, their fire, the allies, the Level 1 cutscene and the effects. Each
/// enemy comes from the spawner's own wiring, placed at its node and turned as SpawnManager turns it.
/// </summary>
public class EnemyTests
{
    private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    private static Vector3 Node(string name) => GameObject.Find(name).transform.position;

    private static int Count(string name) => Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name);

    private static string Score => GameObject.FindGameObjectWithTag("PlayerScore").GetComponent<Text>().text;

    /// <summary>What the points pop-ups on screen add up to, skill bonuses included.</summary>
    private static int Popups => Texts<Points>().Sum(p => int.Parse(p.Replace("Skill Bonus: ", "")));

    /// <summary>The texts on screen of the objects with that script.</summary>
    private static IEnumerable<string> Texts<T>()
    {
        return Object.FindObjectsOfType(typeof(T)).Select(p => ((Component)p).GetComponent<TextMesh>().text);
    }

    /// <summary>A prefab as one of the spawner's enemies holds it wired, in the field of its script T.</summary>
    private static GameObject Wired<T>(SpawnManager spawner, string enemy, string field) where T : MonoBehaviour
    {
        return Build.Get<GameObject>(Build.Get<GameObject>(spawner, enemy).GetComponent<T>(), field);
    }

    /// <summary>
    /// Loads the level and runs its intro out, so the ship has control; returns the spawner, its
    /// waves held back so that only what a test places comes in.
    /// </summary>
    private static SpawnManager Play(string scene)
    {
        Scenes.Start(scene);
        SpawnManager spawner = Find<SpawnManager>("SpawnManager");
        spawner.enabled = false;
        Engine.Run(3.5f);
        return spawner;
    }

    /// <summary>A prefab from the spawner's wiring, placed and turned as SpawnManager places it.</summary>
    private static GameObject Spawn(SpawnManager spawner, string prefab, Vector3 at, float angle = 0f)
    {
        return Object.Instantiate(Build.Get<GameObject>(spawner, prefab), at, Quaternion.Euler(0f, 0f, angle));
    }

    /// <summary>Runs frames while the condition holds; returns what came meanwhile under those names (space separated).</summary>
    private static List<GameObject> Appearing(string names, Func<bool> running)
    {
        List<GameObject> appeared = new List<GameObject>();
        HashSet<Transform> seen = new HashSet<Transform>(Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>());
        while (running())
        {
            Engine.Step();
            foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
                if (names.Split(' ').Contains(t.name) && seen.Add(t))
                    appeared.Add(t.gameObject);
        }
        return appeared;
    }

    /// <summary>Steers the ship under the target, holding fire if asked, until it is gone or the time is up.</summary>
    private static void Chase(GameObject target, float seconds, bool fire = true)
    {
        Transform ship = GameObject.Find("Player1").transform;
        Engine.SetAxis("Fire", fire ? 1f : 0f);
        for (int frame = 0; frame < seconds * 60f && target; frame++)
        {
            Engine.SetAxis("Horizontal", Math.Clamp(target.transform.position.x - ship.position.x, -1f, 1f));
            Engine.Step();
        }
        Engine.SetAxis("Horizontal", 0f);
        Engine.SetAxis("Fire", 0f);
    }

    /// <summary>An enemy shot: when and where it left the gun, the ship that fired it, where the player was, its flight.</summary>
    private sealed class Fired
    {
        public GameObject shot, by;
        public Vector3 from, player, flight;
        public int frame;

        /// <summary>True when it flies from where it was fired straight at the target.</summary>
        public bool FliesAt(Vector3 target)
        {
            Vector3 aim = (target - from).normalized, way = flight.normalized;
            return aim.x * way.x + aim.y * way.y > 0.999f;
        }

        /// <summary>True when it flies at where the player was as it was fired.</summary>
        public bool Aimed => FliesAt(player);
    }

    /// <summary>
    /// Runs frames until the shots fired so far are enough or the time is up, and one more; each
    /// shot is put down to the ship given, if any, that has a gun where it appeared.
    /// </summary>
    private static List<Fired> Shots(float seconds, Func<List<Fired>, bool> enough, params GameObject[] ships)
    {
        List<Fired> shots = new List<Fired>();
        HashSet<GameObject> seen = new HashSet<GameObject>();
        for (int frame = 0; frame <= seconds * 60f && !enough(shots); frame++)
        {
            Engine.Step();
            Aim(shots);
            foreach (GameObject shot in GameObject.FindGameObjectsWithTag("EnemyBullet"))
                if (seen.Add(shot))
                    shots.Add(new Fired { shot = shot, from = shot.transform.position, frame = frame, player = Node("Player1"),
                        by = ships.FirstOrDefault(e => e && e.GetComponentsInChildren<Transform>().Any(g => g.position == shot.transform.position)) });
        }
        Engine.Step();
        Aim(shots);
        return shots;
    }

    /// <summary>Notes the flight of the last frame's shots, as their Start has launched them.</summary>
    private static void Aim(List<Fired> shots)
    {
        for (int i = shots.Count - 1; i >= 0 && shots[i].flight == Vector3.zero; i--)
            if (shots[i].shot)
                shots[i].flight = shots[i].shot.GetComponent<Rigidbody2D>().velocity;
    }

    /// <summary>The ship's shots split into bursts, a burst ending at a pause of over a second.</summary>
    private static List<List<Fired>> Bursts(List<Fired> shots, GameObject ship)
    {
        List<List<Fired>> bursts = new List<List<Fired>>();
        foreach (Fired fired in shots.Where(f => f.by == ship))
        {
            if (bursts.Count == 0 || fired.frame - bursts[^1][^1].frame > 60)
                bursts.Add(new List<Fired>());
            bursts[^1].Add(fired);
        }
        return bursts;
    }

    [Fact]
    public void EnemyType1_HopsFiresAimedShotsAndPaysOutOnDeath()
    {
        SpawnManager spawner = Play("Level2");
        UIController ui = Find<UIController>("HUD");
        GameObject enemy = Spawn(spawner, "enemyType1", Node("SpawnNode3"), 270f);
        // It fires on reaching a node, waits, and hops to another; its gun is 1.5 below it.
        List<Fired> shots = Shots(7f, s => s.Count == 2);
        Vector3[] firedAt = shots.Select(s => s.from + new Vector3(0f, 1.5f, 0f)).ToArray();
        GameObject[] nodes = GameObject.FindGameObjectsWithTag("Node");
        GameObject[] stops = firedAt.Select(p => nodes.Single(n => Vector3.Distance(n.transform.position, p) < 0.2f)).ToArray();
        Assert.NotEqual(stops[0], stops[1]);
        Assert.All(shots, s => Assert.True(s.Aimed));

        float overdrive = ui.GetCurrentOverdriveAmount();
        Chase(enemy, 10f);
        Assert.False(enemy);
        Assert.Equal(1, Count("Explosion(Clone)"));
        Assert.Equal(overdrive + 10f, ui.GetCurrentOverdriveAmount());
        // The hits grew its damage circle past 3, so a skill bonus pops up beside the 300.
        string[] popups = Texts<Points>().ToArray();
        Assert.Contains("300", popups);
        int bonus = int.Parse(popups.Single(p => p.StartsWith("Skill Bonus: ")).Substring(13));
        Assert.True(bonus >= 240 && bonus % 60 == 0);
        Engine.Run(2.5f);
        Assert.Equal((300 + bonus).ToString(), Score);
    }

    [Fact]
    public void EnemyType2_ThreeMovesEachWithItsBursts()
    {
        SpawnManager spawner = Play("Level2");
        // As SpawnManager brings them in: plain, with animation 1 and with animation 2.
        GameObject hopper = Spawn(spawner, "enemyType2", Node("SpawnNode2"), 270f);
        Vector3 animNode = Node("T3Anim1Node");
        GameObject animated = Spawn(spawner, "enemyType2", animNode - new Vector3(13f, 0f, 0f), 270f);
        animated.GetComponent<EnemyType2>().SetUseAnimation(1);
        animated.GetComponent<EnemyType2>().SetTargetPosition(animNode);
        GameObject strafer = Spawn(spawner, "enemyType2", Node("SpawnNode4"), 270f);
        strafer.GetComponent<EnemyType2>().SetUseAnimation(2);
        List<Fired> shots = Shots(10f, s => false, hopper, animated, strafer);

        // Plain: a burst of 7 to 10 aimed shots from a node, then the same from another node.
        List<List<Fired>> bursts = Bursts(shots, hopper);
        Assert.True(bursts.Count >= 2);
        Assert.All(bursts.Take(2), b => Assert.InRange(b.Count, 7, 10));
        Assert.All(bursts.Take(2), b => Assert.All(b, f => Assert.Equal(b[0].from, f.from)));
        Assert.NotEqual(bursts[0][0].from, bursts[1][0].from);
        Assert.All(bursts.Take(2).SelectMany(b => b), f => Assert.True(f.Aimed));
        // Animation 1: in at its node, the animator takes over and fires bursts of 6 straight down.
        Assert.True(Vector3.Distance(animNode, animated.transform.position) < 0.25f);
        Assert.True(animated.GetComponent<Animator>().enabled);
        bursts = Bursts(shots, animated);
        Assert.True(bursts.Count >= 2);
        Assert.All(bursts.Take(2), b => Assert.Equal(6, b.Count));
        Assert.All(bursts.SelectMany(b => b), f => Assert.True(f.FliesAt(f.from + Vector3.down)));
        // Animation 2: at one of its three anchors, strafing 4 either side while it fires.
        EnemyType2 script = strafer.GetComponent<EnemyType2>();
        Vector3 at = strafer.transform.position;
        Vector3 anchor = new[] { "T2Anim2Node1", "T2Anim2Node2", "T2Anim2Node3" }.Select(n => Build.Get<GameObject>(script, n).transform.position)
            .Single(a => Math.Abs(a.x - at.x) <= 4.1f && Math.Abs(a.y - at.y) < 0.25f);
        float[] xs = shots.Where(f => f.by == strafer).Select(f => f.from.x).ToArray();
        Assert.True(xs.Length >= 10);
        Assert.True(xs.Max() - xs.Min() > 4f && xs.All(x => Math.Abs(x - anchor.x) < 4.1f));
    }

    [Fact]
    public void EnemyType3_FiresSpreadsAndAimedShots()
    {
        SpawnManager spawner = Play("Level2");
        GameObject enemy = Spawn(spawner, "enemyType3", Node("SpawnNode5"));
        Func<Fired, bool> missile = f => f.shot.name == "EnemyBullet2(Clone)";
        List<Fired> shots = Shots(15f, s => s.Any(missile) && s.Count(f => !missile(f)) >= 20, enemy).Where(f => f.by == enemy).ToList();
        // The spread: ten shots from each side gun at once, fanning from 190 degrees in steps of 15.
        List<Fired> spread = shots.Where(f => !missile(f)).GroupBy(f => f.frame).First().ToList();
        Assert.Equal(20, spread.Count);
        int[] angles = spread.Select(f => (int)Math.Round(Math.Atan2(f.flight.y, f.flight.x) * 180.0 / Math.PI + 360.0) % 360).Order().ToArray();
        Assert.Equal(Enumerable.Range(0, 20).Select(i => 190 + 15 * (i / 2)), angles);
        // The missiles fly at the ship.
        List<Fired> missiles = shots.Where(missile).ToList();
        Assert.NotEmpty(missiles);
        Assert.All(missiles, f => Assert.True(f.Aimed));
    }

    [Fact]
    public void Transport_BrokenCageFreesThePrisonerWhoBringsAnAlly()
    {
        SpawnManager spawner = Play("Level2");
        GameObject transport = Spawn(spawner, "enemyTransport", Node("TransportNode2"), 90f);
        GameObject cage = transport.GetComponentInChildren<Cage>().gameObject;
        Prisoner prisoner = transport.GetComponentInChildren<Prisoner>();
        Engine.Run(1f);
        Assert.True(transport.transform.position.y > Node("TransportNode2").y + 5f);
        Chase(cage, 8f);
        Assert.False(cage);
        Assert.True(Build.Get<GameObject>(prisoner, "thankPanel").activeSelf);
        int cagePoints = Popups;
        Assert.True(cagePoints >= 25000);
        // Shot down with the prisoner still aboard, the transport lets it go.
        Chase(transport, 5f);
        Assert.False(transport);
        Assert.True(prisoner);
        int points = Popups;
        Assert.True(points - cagePoints >= 7500);
        Engine.Run(2.5f);
        Assert.Equal(points.ToString(), Score);
        for (int frame = 0; frame < 360 && prisoner; frame++)
            Engine.Step();
        Assert.False(prisoner);
        Assert.Equal(1, spawner.GetAllyCount());
        Assert.Single(GameObject.FindGameObjectsWithTag("NPC"));
    }

    [Fact]
    public void TurretAndAsteroids_TurretFiresDiesIntoARockAndRocksHitTheShip()
    {
        SpawnManager spawner = Play("Level2");
        UIController ui = Find<UIController>("HUD");
        Transform ship = GameObject.Find("Player1").transform;
        // As SpawnAsteroids sends a turret in from the TopLeft node.
        GameObject turret = Spawn(spawner, "asteroidTurret", Node("TopLeft"));
        turret.GetComponent<Turret>().SetDirection(new Vector3(4f, -1f, 0f));
        GameObject muzzle = turret.GetComponentsInChildren<Transform>().Single(t => t.name == "BulletPos1").gameObject;
        // Once in past the side wall, which stops shots, it fires at the ship every second, from its muzzle.
        Engine.Run(3f);
        List<Fired> shots = Shots(2f, s => false, muzzle).Where(f => f.by == muzzle).ToList();
        Assert.Equal(2, shots.Count);
        Assert.All(shots, f => Assert.True(f.Aimed));
        Assert.Equal(1.5f, shots[0].shot.transform.localScale.x);
        Vector3 facing = turret.transform.right, toShip = (ship.position - turret.transform.position).normalized;
        Assert.True(facing.x * toShip.x + facing.y * toShip.y > 0.999f);

        Chase(turret, 6f);
        Assert.False(turret);
        Assert.Equal(1, Count("Explosion(Clone)"));
        Assert.True(Popups >= 900);
        GameObject rock = GameObject.Find("Asteroid(Clone)");
        Engine.Step();
        Vector3 drift = rock.GetComponent<Rigidbody2D>().velocity;
        Assert.True(drift.x > 0f && drift.y < 0f);

        // A rock aimed at the ship shrugs off its fire and costs it 20 health.
        Engine.Run(3f);
        GameObject aimed = Spawn(spawner, "asteroid", Node("UpperLeftLeast"));
        aimed.GetComponent<Asteroid>().SetPointAtPlayer(true);
        Engine.SetAxis("Fire", 1f);
        while (Vector3.Distance(aimed.transform.position, ship.position) > 5f)
            Engine.Step();
        float health = Build.Get<float>(ui, "playerCurrentHealth");
        Engine.Run(0.5f);
        Engine.SetAxis("Fire", 0f);
        Assert.True(aimed);
        Assert.Equal(health - 20f, Build.Get<float>(ui, "playerCurrentHealth"));
    }

    [Fact]
    public void EnemyType4Boss_ShieldedEntryThenPhasesByHealth()
    {
        SpawnManager spawner = Play("Level2");
        GameObject boss = Spawn(spawner, "enemyType4", Node("BossSpawnNode"));
        EnemyType4 script = boss.GetComponent<EnemyType4>();
        Image health = boss.GetComponentsInChildren<Image>().Single(i => i.name == "EnemyHealthImage");
        GameObject shield = Build.Get<GameObject>(script, "shield");
        // Behind its shield it glides to the middle node; then the shield drops, the ship's shots
        // land and it opens with a spread: 30 shots from each side gun.
        Engine.Run(8.9f);
        Assert.True(shield.activeSelf);
        Assert.True(Vector3.Distance(Node("MiddleNode"), boss.transform.position) < 0.5f);
        Chase(boss, 1f);
        Assert.False(shield.activeSelf);
        Assert.True(health.fillAmount < 1f);
        List<Fired> shots = Shots(2f, s => false, boss);
        Assert.Equal(60, shots.Count(f => f.shot.name == "EnemyBullet1(Clone)"));

        // The rest of its 60000 health, as the ship's shots would take it: below half is phase 2,
        // with aimed pairs, chain pairs straight down, and smoke.
        while (Build.Get<float>(script, "currentHealth") >= 30000f)
            script.DamageEnemy(1000f);
        shots = Shots(16f, s => false, boss).Where(f => f.shot.name == "EnemyBullet2(Clone)").ToList();
        Assert.Contains(shots, f => f.Aimed);
        Assert.Contains(shots, f => f.FliesAt(f.from + Vector3.down));
        int frames = 0;
        Assert.InRange(Appearing("Smoke(Clone)", () => frames++ < 120).Count, 4, 5);
        // Below a quarter is phase 3, with smoke every 0.3 s.
        while (Build.Get<float>(script, "currentHealth") >= 15000f)
            script.DamageEnemy(1000f);
        frames = 0;
        Assert.InRange(Appearing("Smoke(Clone)", () => frames++ < 120).Count, 6, 7);

        // Shot down, it shrinks and bursts for 7 s, an explosion every 0.8 s, then blows up three times as big.
        while (Build.Get<float>(script, "currentHealth") > 0f)
            script.DamageEnemy(1000f);
        Assert.True(spawner.GetBossDefeated());
        List<GameObject> explosions = Appearing("Explosion(Clone)", () => boss);
        Assert.InRange(explosions.Count, 9, 10);
        Assert.Equal(9f, explosions.Last().transform.localScale.x);
        Engine.Run(2f);
        Assert.Equal("150000", Score);
    }

    [Fact]
    public void EnemyType5Boss_OrbCannonsPhasesLasersAndAHealingFinale()
    {
        SpawnManager spawner = Play("Level3");
        UIController ui = Find<UIController>("HUD");
        Transform ship = GameObject.Find("Player1").transform;
        Vector3 node = Node("BossSpawnNode");
        GameObject boss = Spawn(spawner, "enemyType5", node);
        EnemyType5 script = boss.GetComponent<EnemyType5>();
        GameObject[] orbs = Enumerable.Range(1, 7).Select(i => Build.Get<GameObject>(script, "orbCannon" + i)).ToArray();
        Func<GameObject, bool> open = orb => orb.GetComponent<CircleCollider2D>().enabled;
        Func<float> health = () => Build.Get<float>(ui, "playerCurrentHealth");
        // It comes down 12 and opens its two lower orb cannons, which the ship's shots hurt.
        while (!open(orbs[1]))
            Engine.Step();
        Assert.Equal(node.y - 12f, boss.transform.position.y, 0.5f);
        Assert.True(orbs.Take(2).All(o => o.tag == "Enemy") && !orbs.Skip(2).Any(open));
        Image orbHealth = orbs[0].GetComponentsInChildren<Image>().Single(i => i.name == "EnemyHealthImage");
        Chase(orbs[0], 1f);
        Assert.True(orbHealth.fillAmount < 1f);
        // The orbs fire spreads; 10 s in, the bottom laser charges and fires. A shield from a
        // pickup stops the shots, not the beam.
        int frames = 0;
        int spreadShots = Appearing("EnemyBullet1(Clone)", () => frames++ < 180).Count;
        Object.Instantiate(Wired<EnemyType2>(spawner, "enemyType2", "shieldPickup"), ship.position, Quaternion.identity);
        GameObject beam = Build.Get<GameObject>(script, "T5LaserBeam3");
        spreadShots += Appearing("EnemyBullet1(Clone)", () => !beam.activeSelf).Count;
        Assert.True(spreadShots >= 60);
        Chase(beam, 1f, false);
        float unhurt = health();
        Engine.Run(0.5f);
        Assert.InRange(unhurt - health(), 29f, 30f);
        // The beam's sound plays as one clip, not a fresh copy each frame.
        Assert.Equal(1, Build.Get<int>(Build.Get<AudioSource>(script, "laserAudioSource"), "oneShots"));
        Engine.SetAxis("Horizontal", 1f);
        Engine.Run(0.6f);
        Engine.SetAxis("Horizontal", 0f);

        // Two orbs down is phase 2: it sinks 13 more and opens the other five.
        foreach (GameObject orb in orbs)
        {
            while (!open(orb))
                Engine.Step();
            if (orb == orbs[2])
                Assert.Equal(node.y - 25f, boss.transform.position.y, 0.5f);
            OrbCannon cannon = orb.GetComponent<OrbCannon>();
            while (orb)
            {
                cannon.DamageEnemy(1000f);
                Engine.Step();
            }
        }
        // All seven down is phase 3: once its laser is off, its diamond opens as the weak point,
        // and smoke rises where the orbs were.
        BoxCollider2D diamond = Build.Get<BoxCollider2D>(script, "diamondCollider2D");
        while (!diamond.enabled)
            Engine.Step();
        Assert.Equal("Enemy", boss.tag);
        Assert.True(Count("Smoke(Clone)") > 0);

        // Shot down, it bursts for 14 s, once every 1.8 s, and its final blast heals the ship.
        while (Build.Get<float>(script, "currentHealth") > 0f)
            script.DamageEnemy(1000f);
        Assert.True(spawner.GetBossDefeated());
        Assert.True(health() < 100f);
        Assert.InRange(Appearing("Explosion(Clone)", () => boss).Count, 8, 9);
        Assert.Equal(100f, health());
        Engine.Run(2f);
        Assert.Equal("563000", Score);
    }

    [Fact]
    public void EnemyFire_HitsTheShipAndPodsAndTheBossShieldStopsShots()
    {
        SpawnManager spawner = Play("Level2");
        UIController ui = Find<UIController>("HUD");
        Transform ship = GameObject.Find("Player1").transform;
        GameObject bullet = Wired<EnemyType3>(spawner, "enemyType3", "enemyBullet1");
        GameObject missile = Wired<EnemyType3>(spawner, "enemyType3", "enemyBullet2");
        GameObject pod = Object.Instantiate(Build.Get<GameObject>(spawner, "rescuePod"), Node("PodNode1"), Quaternion.identity);
        GameObject boss = Spawn(spawner, "enemyType4", Node("BossSpawnNode"));
        // Shots aimed at the ship take 6 and 24 off its health.
        float health = Build.Get<float>(ui, "playerCurrentHealth");
        Object.Instantiate(bullet, ship.position + new Vector3(5f, 10f, 0f), Quaternion.identity);
        Object.Instantiate(missile, ship.position + new Vector3(-5f, 10f, 0f), Quaternion.identity);
        Engine.Run(1.5f);
        Assert.Equal(health - 30f, Build.Get<float>(ui, "playerCurrentHealth"));
        // Shots fired down at a pod in view make it cry out; enough of them shoot it down, at a cost.
        Engine.Run(1f);
        Text help = Build.Get<GameObject>(pod.GetComponent<RescuePod>(), "helpText").GetComponent<Text>();
        Assert.Equal("Help!", help.text);
        Fire(bullet, pod, 1);
        Assert.True(pod);
        Assert.Equal("Don't shoot!", help.text);
        Fire(missile, pod, 6);
        Assert.False(pod);
        Assert.Contains(Object.FindObjectsOfType(typeof(Points)), p => ((Points)p).GetComponent<TextMesh>().text == "-50000");
        // Coming in, the boss's shield stops the ship's shots short of its hull.
        Assert.True(Build.Get<GameObject>(boss.GetComponent<EnemyType4>(), "shield").activeSelf);
        Engine.SetAxis("Fire", 1f);
        float highest = float.MinValue;
        for (int frame = 0; frame < 90; frame++)
        {
            Engine.Step();
            float edge = boss.transform.position.y - boss.transform.localScale.y * 0.625f;
            foreach (GameObject shot in GameObject.FindGameObjectsWithTag("PlayerBullet"))
                highest = Math.Max(highest, shot.transform.position.y - edge);
        }
        Assert.InRange(highest, -0.7f, 0.4f);
        // The escorts gone, a shot at the allies, with none about, flies on the way it faces.
        EnemyBullet2 stray = Object.Instantiate(missile, ship.position + new Vector3(0f, 8f, 0f), Quaternion.Euler(0f, 0f, 90f)).GetComponent<EnemyBullet2>();
        stray.SetPointAtPlayer(false);
        stray.SetTargetNPC(true);
        Engine.Step();
        Assert.Equal(19f, stray.GetComponent<Rigidbody2D>().velocity.y, 3);
    }

    [Fact]
    public void Allies_EscortTheShipFireItsWeaponAndHeal()
    {
        SpawnManager spawner = Play("Level2");
        Transform ship = GameObject.Find("Player1").transform;
        // Held still at y -9, where the start's run holds it and the allies' last step once overshot.
        ship.position = new Vector3(0f, -9f, ship.position.z);
        Object.Instantiate(Wired<EnemyType1>(spawner, "enemyType1", "photonUpgrade"), ship.position, Quaternion.identity);
        spawner.SpawnAllies();
        spawner.SpawnAllies();
        Engine.Run(2f);
        // They fly up into their places beside the ship and follow it.
        GameObject[] allies = GameObject.FindGameObjectsWithTag("NPC").OrderBy(n => n.transform.position.x).ToArray();
        Assert.Equal(2, allies.Length);
        Engine.SetAxis("Horizontal", 1f);
        Engine.Run(0.5f);
        Engine.SetAxis("Horizontal", 0f);
        Assert.Equal(new[] { -2.5f, 2.5f }, allies.Select(a => (float)Math.Round(a.transform.position.x - ship.position.x, 2)));
        // They take the ship's weapon and level, photon 2 from its pickup, and fire it with the ship.
        Assert.All(allies, a => Assert.Equal(2, Build.Get<int>(a.GetComponent<npcProjectiles>(), "bulletLevel")));
        Engine.SetAxis("Fire", 1f);
        List<GameObject> shots = Appearing("PhotonBullet(Clone)", () => Time.time < 7f);
        Engine.SetAxis("Fire", 0f);
        Assert.All(allies, a => Assert.Contains(shots, s => Math.Abs(s.transform.position.x - a.transform.position.x) < 1f));
        // Two missiles leave an escort 2 of its 50; healed by the ship's health pickup, it takes a third.
        GameObject missile = Wired<EnemyType3>(spawner, "enemyType3", "enemyBullet2");
        Fire(missile, allies[0], 2);
        Object.Instantiate(Wired<EnemyType1>(spawner, "enemyType1", "healthPickup"), ship.position, Quaternion.identity);
        Engine.Step();
        Fire(missile, allies[0], 1);
        Assert.True(allies[0]);
        Fire(missile, allies[0], 1);
        Assert.False(allies[0]);
    }

    [Fact]
    public void Level1Cutscene_BackgroundShipsFightWhileTheHudHidesBehindBorders()
    {
        Scenes.Start("Level1");
        SpawnManager spawner = Find<SpawnManager>("SpawnManager");
        UIController ui = Find<UIController>("HUD");
        // As the wave script reaches it once wave 3 is cleared.
        Build.Set(spawner, "level1CurrWaveCount", 4);
        Text score = GameObject.FindGameObjectWithTag("PlayerScore").GetComponent<Text>();
        GameObject top = Build.Get<GameObject>(ui, "topCutscenePanel"), bottom = Build.Get<GameObject>(ui, "bottomCutscenePanel");
        float topRest = top.transform.position.y, bottomRest = bottom.transform.position.y;
        // Hidden and shown again while the level fades in, the HUD leaves the fade panel black.
        Image fade = Find<Image>("FadePanel");
        Color fading = fade.color;
        ui.HideHUD(true);
        ui.HideHUD(false);
        Assert.Equal(fading, fade.color);
        Engine.Run(3.5f);
        // The HUD fades out, the borders close in, and small grey allies fly down behind the field.
        Assert.Equal(Color.clear, score.color);
        Assert.True(top.activeSelf && bottom.activeSelf);
        Assert.True(top.transform.position.y < topRest && bottom.transform.position.y > bottomRest);
        int cutscene = LayerMask.NameToLayer("Cutscene");
        GameObject[] allies = GameObject.FindGameObjectsWithTag("NPC").Where(n => n.layer == cutscene).ToArray();
        Assert.Equal(3, allies.Length);
        Assert.All(allies, a => Assert.True(a.transform.position.z == 5f && a.GetComponent<Rigidbody2D>().velocity.y < 0f));
        // Small grey type 3s come up from below, firing at the allies, who fire back; neither
        // side's shots touch the ship.
        List<GameObject> shots = Appearing("CannonBullet(Clone) EnemyBullet2(Clone)", () => Time.time < 8f);
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("CutsceneEnemy");
        Assert.Equal(3, enemies.Length);
        Assert.All(allies.Where(a => a).Concat(enemies), s => Assert.Equal(Color.gray, s.GetComponent<SpriteRenderer>().color));
        Assert.All(enemies, e => Assert.True(e.layer == cutscene && e.GetComponent<Rigidbody2D>().velocity.y > 0f));
        Assert.Contains(shots, b => b.name == "CannonBullet(Clone)" && b.transform.localScale.x < 0.5f);
        Assert.Contains(shots, b => b.name == "EnemyBullet2(Clone)" && b.transform.localScale.x < 0.2f);
        Assert.Equal(100f, Build.Get<float>(ui, "playerCurrentHealth"));
        // Four seconds after the last type 3 the HUD returns and wave 5 begins; the borders open.
        Engine.Run(5f);
        Assert.Equal(Color.yellow, score.color);
        Assert.Equal(5, spawner.GetLevel1CurrWave());
        Engine.Run(4f);
        Assert.False(top.activeSelf || bottom.activeSelf);
        Assert.Equal(topRest, top.transform.position.y, 0.01f);
    }

    [Fact]
    public void Effects_ExplosionSmokeParticlesThrustersAndTheirHelpers()
    {
        SpawnManager spawner = Play("Level2");
        UIController ui = Find<UIController>("HUD");
        PlayerController player = Find<PlayerController>("Player1");
        // The thrusters flicker through their flames, the last as well, and through the fast ones
        // when flying fast.
        Thrusters centre = Find<Thrusters>("CentreThruster");
        SpriteRenderer flame = centre.GetComponent<SpriteRenderer>();
        HashSet<Sprite> flames = new HashSet<Sprite>();
        for (int frame = 0; frame < 600; frame++)
        {
            Engine.Step();
            flames.Add(flame.sprite);
        }
        Sprite[] normal = Build.Get<Sprite[]>(centre, "normalThrusters");
        Assert.True(flames.Count > 3 && flames.All(normal.Contains) && flames.Contains(normal[^1]));
        player.EnableThrusters(true);
        Engine.Run(0.1f);
        Assert.Contains(flame.sprite, Build.Get<Sprite[]>(centre, "flyThrusters"));

        // The overdrive beam scatters particles where it cuts an enemy, each its own way.
        GameObject enemy = Spawn(spawner, "enemyType1", Node("SpawnNode3"), 270f);
        Chase(enemy, 2f, false);
        ui.AddToPlayerOverdrive(100f);
        Engine.SetAxis("Overdrive", 1f);
        float end = Time.time + 2f;
        List<GameObject> scattered = Appearing("LaserBeamParticles(Clone)", () => enemy && Time.time < end);
        scattered.RemoveAll(p => !p);
        Engine.SetAxis("Overdrive", 0f);
        Assert.False(enemy);
        Vector3[] from = scattered.Select(p => p.transform.position).ToArray();
        Engine.Run(0.1f);
        Vector3[] ways = scattered.Select((p, k) => (p.transform.position - from[k]).normalized).ToArray();
        Assert.True(ways.Length >= 2 && ways.All(w => w != Vector3.zero) && ways.Distinct().Count() == ways.Length);
        // The enemy's explosion, a boss's smoke and a pickup's burst play out, hide and go; the
        // burst turns its flares.
        GameObject explosion = GameObject.Find("Explosion(Clone)");
        Vector3 above = Node("Player1") + new Vector3(0f, 6f, 0f);
        GameObject smoke = Object.Instantiate(Wired<EnemyType4>(spawner, "enemyType4", "smoke"), above, Quaternion.identity);
        Object.Instantiate(Wired<EnemyType1>(spawner, "enemyType1", "healthPickup"), Node("Player1"), Quaternion.identity);
        Engine.Step();
        GameObject burst = GameObject.Find("PickupParticles(Clone)");
        Quaternion turn = burst.transform.rotation;
        Sprite[] frames = { explosion.GetComponent<SpriteRenderer>().sprite, smoke.GetComponent<SpriteRenderer>().sprite };
        Engine.Run(0.5f);
        Assert.NotEqual(turn, burst.transform.rotation);
        Assert.NotSame(frames[0], explosion.GetComponent<SpriteRenderer>().sprite);
        Assert.NotSame(frames[1], smoke.GetComponent<SpriteRenderer>().sprite);
        Engine.Run(0.6f);
        Assert.False(burst);
        Engine.Run(0.6f);
        Assert.True(explosion.GetComponent<Explosion>().ExplosionDone() && smoke.GetComponent<Smoke>().SmokeDone());
        Engine.Run(1f);
        Assert.False(explosion || smoke);

        // Down to its last points of health, the ship throws sparks that spin and drift off; each
        // plays its effect from waking until it is stopped after 2.5 s, and is then removed.
        GameObject beam = Build.Get<GameObject>(player.GetComponent<PlayerProjectiles>(), "laserBeam");
        while (beam.activeSelf)
            Engine.Step();
        Fire(Wired<EnemyType3>(spawner, "enemyType3", "enemyBullet2"), player.gameObject, 4);
        GameObject spark = ((Component)Object.FindObjectsOfType(typeof(CFX_AutoRotate))[^1]).gameObject;
        CFX_Demo_Translate drift = spark.GetComponent<CFX_Demo_Translate>();
        Vector3 at = spark.transform.position;
        float angle = spark.transform.eulerAngles.z;
        Engine.Run(0.1f);
        Assert.True(spark.transform.position != at && spark.transform.eulerAngles.z != angle);
        Engine.Run(1.7f);
        Assert.True(spark && drift.enabled);
        Engine.Run(1f);
        Assert.False(spark || drift.enabled);
        // The beam's particles, over 5 s since they scattered, are gone.
        Assert.DoesNotContain(scattered, p => p);
    }

    /// <summary>Fires that many enemy shots down at the target from just above, as chain shots fly, and lets them land.</summary>
    private static void Fire(GameObject shot, GameObject target, int count)
    {
        for (int i = 0; i < count; i++)
        {
            Vector3 above = target.transform.position + new Vector3(0f, 3f, 0f);
            GameObject fired = Object.Instantiate(shot, above, Quaternion.Euler(0f, 0f, 270f));
            fired.GetComponent<EnemyBullet1>()?.SetPointAtPlayer(false);
            fired.GetComponent<EnemyBullet2>()?.SetPointAtPlayer(false);
        }
        Engine.Run(0.5f);
    }
}
