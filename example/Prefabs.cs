using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs the scripts instantiate, made afresh for each level scene. Field names follow the
/// script fields they fill. A collider is the object's own scale, so each root is scaled to the
/// size it is hit at: ships 2 to 4 units, bosses 9, pickups 1.5, pods 2, bullets about 0.5.
/// </summary>
public sealed class Prefabs
{
    public GameObject enemyType1, enemyType2, enemyType3, enemyType4, enemyType5;
    public GameObject enemyTransport, asteroid, asteroidTurret, rescuePod, prisoner, itemCrate;
    public GameObject npc, npcWithPanel;
    public GameObject cannonBullet, photonBullet, electroBullet, plasmaBullet, enemyBullet1, enemyBullet2;
    public GameObject cannonUpgrade, photonUpgrade, electroUpgrade, plasmaUpgrade;
    public GameObject healthPickup, shieldPickup, extraLife;
    public GameObject explosion, smoke, points, pickupParticles;
    public GameObject lightning, fullPowerAnimation, laserBeamParticles;

    private const int enemyLayer = 9;
    private const float bossSize = 9f;

    /// <summary>
    /// Stands for the player's overdrive laser on the enemies' laserBeam fields: a prefab cannot
    /// point into the scene, and the laser rests inactive, so kills grant overdrive.
    /// </summary>
    private GameObject restingLaser;

    public static Prefabs Build()
    {
        Prefabs prefabs = new Prefabs();
        prefabs.BuildEffects();
        prefabs.BuildShots();
        prefabs.BuildPickups();
        prefabs.BuildCarriers();
        prefabs.BuildEnemies();
        prefabs.npc = prefabs.Ally("NPC", false);
        prefabs.npcWithPanel = prefabs.Ally("NPCWithPanel", true);
        return prefabs;
    }

    private void BuildEffects()
    {
        explosion = Engine.MakePrefab("Explosion", go =>
        {
            go.transform.localScale = new Vector3(3f, 3f, 1f);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<Explosion>();
        });
        smoke = Engine.MakePrefab("Smoke", go =>
        {
            go.transform.localScale = new Vector3(2f, 2f, 1f);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<Smoke>();
        });
        points = Engine.MakePrefab("Points", go =>
        {
            go.AddComponent<TextMesh>();
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<Points>();
        });
        // The pickup burst turns its flares; a spark spins and drifts off along its heading until its
        // effect is stopped; the beam's particles scatter in a random direction. The spark's and the
        // beam particles' systems play on awake, and their objects go once the systems end.
        pickupParticles = Engine.MakePrefab("PickupParticles", go =>
        {
            go.AddComponent<PickupParticles>();
            go.AddComponent<RotateFlareHolder>();
        });
        lightning = Engine.MakePrefab("Lightning", go =>
        {
            go.AddComponent<CFX_AutoDestructShuriken>();
            go.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0f, 0f, 360f);
            go.AddComponent<CFX_AutoStopLoopedEffect>();
            CFX_Demo_Translate drift = go.AddComponent<CFX_Demo_Translate>();
            drift.axis = new Vector3(1f, 0f, 0f);
            drift.speed = 2f;
            ParticleSystem.MainModule main = go.GetComponent<ParticleSystem>().main;
            main.playOnAwake = true;
        });
        laserBeamParticles = Engine.MakePrefab("LaserBeamParticles", go =>
        {
            go.AddComponent<CFX_AutoDestructShuriken>();
            go.AddComponent<CFX_Demo_RandomDir>().max = new Vector3(0f, 0f, 360f);
            CFX_Demo_RandomDirectionTranslate scatter = go.AddComponent<CFX_Demo_RandomDirectionTranslate>();
            scatter.axis = new Vector3(1f, 1f, 0f);
            scatter.speed = 4f;
            ParticleSystem.MainModule main = go.GetComponent<ParticleSystem>().main;
            main.playOnAwake = true;
        });
        fullPowerAnimation = Engine.MakePrefab("FullPower", go =>
        {
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<FullPower>();
        });
        restingLaser = Engine.MakePrefab("LaserBeam", go => go.SetActive(false));
    }

    private void BuildShots()
    {
        cannonBullet = Shot<Bullet1>("CannonBullet", "PlayerBullet", 0.5f);
        photonBullet = Shot<PhotonBlast>("PhotonBullet", "PlayerBullet", 0.5f);
        electroBullet = Shot<ElectroBurst>("ElectroBullet", "PlayerBullet", 0.5f);
        plasmaBullet = Shot<PlasmaBeam>("PlasmaBullet", "PlasmaBullet", 1f);
        enemyBullet1 = Shot<EnemyBullet1>("EnemyBullet1", "EnemyBullet", 0.5f);
        // It grows to 0.6 as it flies; SetFiredFromCutsceneEnemy greys its sprite.
        enemyBullet2 = Engine.MakePrefab("EnemyBullet2", go =>
        {
            Shape(go, "EnemyBullet", 0.4f, 0.4f);
            global::Build.Body(go);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<EnemyBullet2>();
        });
    }

    /// <summary>A bullet: a trigger body of the given tag, as long as given along its flight.</summary>
    private static GameObject Shot<T>(string name, string tag, float length) where T : MonoBehaviour
    {
        return Engine.MakePrefab(name, go =>
        {
            Shape(go, tag, length, 0.5f);
            global::Build.Body(go);
            go.AddComponent<T>();
        });
    }

    private void BuildPickups()
    {
        cannonUpgrade = Pickup("CannonUpgrade", "Upgrade", go => Particles(go.AddComponent<CannonUpgrade>()));
        photonUpgrade = Pickup("PhotonUpgrade", "Upgrade", go => Particles(go.AddComponent<PhotonUpgrade>()));
        electroUpgrade = Pickup("ElectroUpgrade", "Upgrade", go => Particles(go.AddComponent<ElectroUpgrade>()));
        plasmaUpgrade = Pickup("PlasmaUpgrade", "Upgrade", go => Particles(go.AddComponent<PlasmaUpgrade>()));
        healthPickup = Pickup("HealthPickup", "HealthPickup", go => Particles(go.AddComponent<HealthPickup>()));
        shieldPickup = Pickup("ShieldPickup", "ShieldPickup", go => Particles(go.AddComponent<ShieldPickup>()));
        extraLife = Pickup("ExtraLife", "ExtraLife", go => Particles(go.AddComponent<ExtraLife>()));
    }

    /// <summary>
    /// A drifting pickup. Its script comes before PickupMagnet, whose Start keeps the drift the
    /// script's Start has set.
    /// </summary>
    private static GameObject Pickup(string name, string tag, Action<GameObject> script)
    {
        return Engine.MakePrefab(name, go =>
        {
            Shape(go, tag, 1.5f, 1.5f);
            global::Build.Body(go);
            go.AddComponent<SpriteRenderer>();
            script(go);
            go.AddComponent<PickupMagnet>();
        });
    }

    private void Particles(MonoBehaviour pickup)
    {
        global::Build.Set(pickup, "pickupParticles", pickupParticles);
    }

    /// <summary>The item crate, the prisoner who brings one, and the rescue pod.</summary>
    private void BuildCarriers()
    {
        itemCrate = Engine.MakePrefab("ItemCrate", go =>
        {
            // ItemCrate grows its scale to 0.35, so it is hit through a larger child box.
            Shape(go, "ItemCrate", 0.2f, 0.2f);
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<SpriteRenderer>();
            GameObject hitBox = global::Build.Make("HitBox", go, "ItemCrate");
            hitBox.transform.localScale = new Vector3(6f, 6f, 1f);
            global::Build.Body(hitBox, rigidbody: false);
            Wire(go.AddComponent<ItemCrate>(),
                "explosion cannonUpgrade electroUpgrade photonUpgrade plasmaUpgrade healthPickup shieldpickup",
                explosion, cannonUpgrade, electroUpgrade, photonUpgrade, plasmaUpgrade, healthPickup, shieldPickup);
        });
        prisoner = Engine.MakePrefab("Prisoner", go =>
        {
            go.transform.localScale = new Vector3(2.5f, 2.5f, 1f);
            AddPrisoner(go);
        });
        rescuePod = Engine.MakePrefab("RescuePod", go =>
        {
            Shape(go, "RescuePod", 2f, 2f);
            global::Build.Body(go);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<AudioSource>();
            GameObject helpCanvas = global::Build.Make("HelpCanvas", go, y: 1f);
            RectTransform helpPanel = global::Build.Ui<RectTransform>("HelpPanel", helpCanvas, 50f, 20f);
            Text helpText = global::Build.Ui<Text>("HelpText", helpPanel.gameObject, 50f, 20f);
            Wire(go.AddComponent<RescuePod>(), "points pickupParticles explosion helpCanvas helpText helpPanelRectTransform",
                points, pickupParticles, explosion, helpCanvas, helpText.gameObject, helpPanel);
            go.AddComponent<PickupMagnet>();
        });
    }

    /// <summary>
    /// A prisoner's parts: it is seen (it leaves when off screen) but has no collider. Only the one
    /// held in a transport is tagged, as EnemyTransport finds its prisoner by tag.
    /// </summary>
    private Prisoner AddPrisoner(GameObject go)
    {
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        go.AddComponent<SpriteRenderer>();
        GameObject thankPanel = global::Build.Make("ThankPanel", go, y: 0.8f);
        thankPanel.SetActive(false);
        Prisoner script = go.AddComponent<Prisoner>();
        Wire(script, "thankPanel itemCrate rb2D", thankPanel, itemCrate, body);
        return script;
    }

    private void BuildEnemies()
    {
        GameObject t1Anim1Node = Node("T1Anim1Node", 14f, 8f);
        GameObject[] t2Anim2Nodes =
        {
            Node("T2Anim2Node1", -14f, 10f), Node("T2Anim2Node2", 0f, 12f), Node("T2Anim2Node3", 14f, 10f)
        };

        // Types 1 and 2 spawn turned 270 degrees, so their local +x points down the screen.
        enemyType1 = Engine.MakePrefab("EnemyType1", go =>
        {
            EnemyType1 script = Ship<EnemyType1>(go, 3f);
            Loot(script);
            Wire(script, "rb2D animator enemyBullet1 anim1Node enemyBulletPos1",
                go.GetComponent<Rigidbody2D>(), Resting(go), enemyBullet1, t1Anim1Node, Mark("BulletPos1", go, 0.5f, 0f));
            AddCutsceneAI(go);
        });
        enemyType2 = Engine.MakePrefab("EnemyType2", go =>
        {
            EnemyType2 script = Ship<EnemyType2>(go, 3f);
            Loot(script);
            Wire(script, "rb2D animator shieldPickup enemyBullet1 enemyBulletPos1 T2Anim2Node1 T2Anim2Node2 T2Anim2Node3",
                go.GetComponent<Rigidbody2D>(), Resting(go), shieldPickup, enemyBullet1, Mark("BulletPos1", go, 0.5f, 0f),
                t2Anim2Nodes[0], t2Anim2Nodes[1], t2Anim2Nodes[2]);
            AddCutsceneAI(go);
        });
        // Types 3 to 5 spawn unturned: their bullets leave from the bottom edge.
        enemyType3 = Engine.MakePrefab("EnemyType3", go =>
        {
            EnemyType3 script = Ship<EnemyType3>(go, 4f);
            Loot(script);
            Wire(script, "rb2D animator shieldPickup enemyBullet1 enemyBullet2",
                go.GetComponent<Rigidbody2D>(), Resting(go), shieldPickup, enemyBullet1, enemyBullet2);
            Wire(script, "enemyBulletPos1 enemyBulletPos2 enemyBulletPos3",
                Mark("BulletPos1", go, -0.3f, -0.5f), Mark("BulletPos2", go, 0.3f, -0.5f),
                Mark("BulletPos3", go, 0f, -0.5f));
            AddCutsceneAI(go);
        });
        enemyType4 = Engine.MakePrefab("EnemyType4", go =>
        {
            Shape(go, "Enemy", bossSize, bossSize).layer = enemyLayer;
            global::Build.Body(go, rigidbody: false);
            go.AddComponent<SpriteRenderer>();
            DamageNodes(go);
            EnemyType4 script = go.AddComponent<EnemyType4>();
            Arm(script, go);
            GameObject shield = global::Build.Make("Shield", go);
            shield.transform.localScale = new Vector3(1.25f, 1.25f, 1f);
            shield.AddComponent<AudioSource>();
            global::Build.Body(shield, rigidbody: false);
            shield.AddComponent<EnemyShield>();
            Wire(script, "shield enemyBullet1 enemyBullet2 smoke", shield, enemyBullet1, enemyBullet2, smoke);
            Wire(script, "enemyBulletPos1 enemyBulletPos2 enemyBulletPos3 enemyBulletPos4 enemyBulletPos5 enemyBulletPos6",
                Mark("BulletPos1", go, -0.3f, -0.4f), Mark("BulletPos2", go, 0.3f, -0.4f),
                Mark("BulletPos3", go, -0.2f, -0.5f), Mark("BulletPos4", go, -0.1f, -0.5f),
                Mark("BulletPos5", go, 0.1f, -0.5f), Mark("BulletPos6", go, 0.2f, -0.5f));
        });
        enemyType5 = Engine.MakePrefab("EnemyType5", BuildType5);
        asteroid = Engine.MakePrefab("Asteroid", go =>
        {
            Shape(go, "Asteroid", 2f, 2f);
            global::Build.Body(go);
            go.AddComponent<AudioSource>();
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<Asteroid>();
        });
        // DamageCircle reads the kind from the parent's name ("Turret"); the turret gives its own
        // scale to the bullets it fires from its muzzle, on the side (+x) it turns to the player.
        asteroidTurret = Engine.MakePrefab("AsteroidTurret", go =>
        {
            Turret script = Ship<Turret>(go, 1.5f, "HealthBarImage");
            Loot(script);
            Wire(script, "asteroid enemyBullet1 enemyBulletPos1", asteroid, enemyBullet1, Mark("BulletPos1", go, 0.5f, 0f));
        });
        // Spawned turned 90 degrees and drifting up; the cage hangs below it (local -x) with the
        // prisoner inside, a sibling so that it outlives a broken cage.
        enemyTransport = Engine.MakePrefab("EnemyTransport", go =>
        {
            EnemyTransport script = Ship<EnemyTransport>(go, 3.5f);
            go.AddComponent<AudioSource>();
            Loot(script);
            GameObject held = global::Build.Make("Prisoner", go, "Prisoner", -0.7f);
            held.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
            Prisoner heldPrisoner = AddPrisoner(held);
            GameObject cage = global::Build.Make("Cage", go, "Cage", -0.7f);
            cage.transform.localScale = new Vector3(0.45f, 0.45f, 1f);
            global::Build.Body(cage, rigidbody: false);
            cage.AddComponent<SpriteRenderer>();
            cage.AddComponent<AudioSource>();
            Cage cageScript = cage.AddComponent<Cage>();
            Bars(cageScript, cage);
            Circle(cageScript, cage);
            Wire(cageScript, "explosion points prisoner", explosion, points, heldPrisoner);
        });
    }

    /// <summary>
    /// The last boss: seven orb cannons to open and destroy, then its own box (off until then) as
    /// the weak point. The beams hang from a holder that undoes the boss's scale, so the local
    /// places EnemyLaserBeam sets are world units below the boss.
    /// </summary>
    private void BuildType5(GameObject go)
    {
        go.transform.localScale = new Vector3(bossSize, bossSize, 1f);
        go.layer = enemyLayer;
        BoxCollider2D diamond = global::Build.Body(go, rigidbody: false);
        diamond.enabled = false;
        go.AddComponent<SpriteRenderer>();
        DamageNodes(go);
        EnemyType5 script = go.AddComponent<EnemyType5>();
        Arm(script, go);
        Wire(script, "enemyBullet1 enemyBullet2 smoke lightning diamondCollider2D enemyBulletPos3",
            enemyBullet1, enemyBullet2, smoke, lightning, diamond, Mark("BulletPos3", go, 0f, -0.5f));
        Vector2[] orbPlaces =
        {
            new Vector2(-0.35f, -0.2f), new Vector2(0.35f, -0.2f), new Vector2(-0.4f, 0.2f), new Vector2(-0.2f, 0.35f),
            new Vector2(0f, 0.4f), new Vector2(0.2f, 0.35f), new Vector2(0.4f, 0.2f)
        };
        for (int i = 0; i < orbPlaces.Length; i++)
        {
            string number = (i + 1).ToString();
            global::Build.Make("SmokePosition" + number, go, x: orbPlaces[i].x, y: orbPlaces[i].y);
            GameObject orb = global::Build.Make("OrbCannon" + number, go, x: orbPlaces[i].x, y: orbPlaces[i].y);
            orb.layer = enemyLayer;
            orb.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
            orb.AddComponent<SpriteRenderer>();
            orb.AddComponent<AudioSource>();
            CircleCollider2D orbCollider = orb.AddComponent<CircleCollider2D>();
            Engine.SetTrigger(orbCollider);
            orbCollider.enabled = false;
            OrbCannon orbScript = orb.AddComponent<OrbCannon>();
            Arm(orbScript, orb);
            Wire(orbScript, "enemyBullet1 circleCollider2D", enemyBullet1, orbCollider);
            global::Build.Set(script, "orbCannon" + number, orb);
        }
        GameObject beams = global::Build.Make("LaserBeams", go);
        beams.transform.localScale = new Vector3(1f / bossSize, 1f / bossSize, 1f);
        Wire(script, "T5LaserBeam T5LaserBeam2 T5LaserBeam3", Beam("T5LaserBeam", beams, 0f, -11.27f),
            Beam("T5LaserBeam2", beams, 0.16f, -11.27f), Beam("T5LaserBeam3", beams, 0.15f, -10f));
    }

    /// <summary>An enemy laser, off until fired: a tall trigger that reaches past the screen's foot.</summary>
    private static GameObject Beam(string name, GameObject holder, float x, float y)
    {
        GameObject beam = global::Build.Make(name, holder, x: x, y: y);
        beam.transform.localScale = new Vector3(2.5f, 50f, 1f);
        beam.AddComponent<SpriteRenderer>();
        global::Build.Body(beam, rigidbody: false);
        beam.AddComponent<EnemyLaserBeam>();
        beam.SetActive(false);
        return beam;
    }

    /// <summary>An ally ship; the one with a panel also shows its intro hint.</summary>
    private GameObject Ally(string name, bool panel)
    {
        return Engine.MakePrefab(name, go =>
        {
            Shape(go, "NPC", 2f, 2f);
            global::Build.Body(go);
            go.AddComponent<SpriteRenderer>();
            GameObject thruster = global::Build.Make("Thruster", go, y: -0.6f);
            thruster.AddComponent<SpriteRenderer>();
            thruster.AddComponent<Thrusters>();
            Wire(go.AddComponent<NPCController>(), "cannonBullet explosion rb2D",
                cannonBullet, explosion, go.GetComponent<Rigidbody2D>());
            npcProjectiles projectiles = go.AddComponent<npcProjectiles>();
            Wire(projectiles, "points cannonBullet electroBullet photonBullet plasmaBullet",
                points, cannonBullet, electroBullet, photonBullet, plasmaBullet);
            Wire(projectiles, "bulletPos1 bulletPos2 bulletPos3 bulletPos4",
                Mark("BulletPos1", go, -0.2f, 0.5f).gameObject, Mark("BulletPos2", go, 0.2f, 0.5f).gameObject,
                Mark("BulletPos3", go, -0.35f, 0.4f).gameObject, Mark("BulletPos4", go, 0.35f, 0.4f).gameObject);
            AddCutsceneAI(go);
            if (panel)
            {
                RectTransform textPanel = global::Build.Ui<RectTransform>("TextPanel", go, 180f, 40f);
                Text introText = global::Build.Ui<Text>("IntroText", textPanel.gameObject, 180f, 40f);
                Wire(go.AddComponent<NPCIntroText>(), "textPanel introText", textPanel.gameObject, introText);
            }
        });
    }

    /// <summary>
    /// An enemy ship: tag Enemy on the Enemy layer, a trigger body of the given size, a sprite, and
    /// its script armed with health bars, damage circle and spawns. Types 2 and 3 move the
    /// circle's text as their damageText.
    /// </summary>
    private T Ship<T>(GameObject go, float size, string barName = "EnemyHealthImage") where T : MonoBehaviour
    {
        Shape(go, "Enemy", size, size).layer = enemyLayer;
        global::Build.Body(go);
        go.AddComponent<SpriteRenderer>();
        T script = go.AddComponent<T>();
        GameObject text = Arm(script, go, barName);
        if (script is EnemyType2 || script is EnemyType3)
            global::Build.Set(script, "damageText", text);
        return script;
    }

    /// <summary>The Animator, off until the ship reaches the start of its animation.</summary>
    private static Animator Resting(GameObject go)
    {
        Animator animator = go.AddComponent<Animator>();
        animator.enabled = false;
        return animator;
    }

    /// <summary>Health bars, damage circle, points, explosion and the resting laser; returns the circle's text.</summary>
    private GameObject Arm(MonoBehaviour script, GameObject go, string barName = "EnemyHealthImage")
    {
        Bars(script, go, barName);
        Wire(script, "points explosion laserBeam", points, explosion, restingLaser);
        return Circle(script, go);
    }

    private void Loot(MonoBehaviour script)
    {
        Wire(script, "extraLife healthPickup cannonUpgrade electroUpgrade photonUpgrade plasmaUpgrade",
            extraLife, healthPickup, cannonUpgrade, electroUpgrade, photonUpgrade, plasmaUpgrade);
    }

    /// <summary>Cutscene1AI after the ship's script, whose Start turns it off on a fighting ship.</summary>
    private void AddCutsceneAI(GameObject go)
    {
        Wire(go.AddComponent<Cutscene1AI>(), "cannonBullet enemyBullet2", cannonBullet, enemyBullet2);
    }

    /// <summary>Border, mask and fill images above the object.</summary>
    private static void Bars(MonoBehaviour script, GameObject go, string barName = "EnemyHealthImage")
    {
        Wire(script, "enemyHealthBorder enemyHealthMask healthBar",
            Bar("EnemyHealthBorder", go), Bar("EnemyHealthMask", go), Bar(barName, go));
    }

    private static GameObject Bar(string name, GameObject go)
    {
        Image image = global::Build.Ui<Image>(name, go, 100f, 10f);
        image.transform.localPosition = new Vector3(0f, 0.6f, 0f);
        return image.gameObject;
    }

    /// <summary>A damage circle child, starting at no size, and its multiplier text; returns the text.</summary>
    private static GameObject Circle(MonoBehaviour script, GameObject go)
    {
        GameObject circle = global::Build.Make("DamageCircle", go);
        circle.transform.localScale = Vector3.zero;
        circle.AddComponent<SpriteRenderer>();
        GameObject text = global::Build.Make("DamageText", go);
        text.AddComponent<TextMesh>();
        DamageCircle damageCircle = circle.AddComponent<DamageCircle>();
        global::Build.Set(damageCircle, "multiplierText", text);
        global::Build.Set(script, "damageCircle", damageCircle);
        return text;
    }

    /// <summary>The nodes a boss's smoke, sparks and explosions come from, found by tag.</summary>
    private static void DamageNodes(GameObject go)
    {
        global::Build.Make("DamageNode1", go, "DamageNode", -0.25f, 0.1f);
        global::Build.Make("DamageNode2", go, "DamageNode", 0.25f, 0.1f);
        global::Build.Make("DamageNode3", go, "DamageNode", 0f, -0.2f);
    }

    /// <summary>A place an animated enemy flies to: a prefab whose position is kept.</summary>
    private static GameObject Node(string name, float x, float y)
    {
        return Engine.MakePrefab(name, go => go.transform.position = new Vector3(x, y, 0f));
    }

    private static Transform Mark(string name, GameObject go, float x, float y)
    {
        return global::Build.Make(name, go, x: x, y: y).transform;
    }

    private static GameObject Shape(GameObject go, string tag, float width, float height)
    {
        go.tag = tag;
        go.transform.localScale = new Vector3(width, height, 1f);
        return go;
    }

    /// <summary>Sets the space-separated serialized fields to the values, in order.</summary>
    private static void Wire(object target, string fields, params object[] values)
    {
        string[] names = fields.Split(' ');
        for (int i = 0; i < names.Length; i++)
            global::Build.Set(target, names[i], values[i]);
    }
}
