/*
 * Drives every enemy, hazard, pickup and ally spawn for the current scene. It picks a scripted
 * wave sequence by scene name, or falls back to timed random waves when the scene name matches
 * none. Each frame Update first handles crate assists and boss-fight crates, then either counts
 * down the shared waveSpawnDelay or, once it has reached zero, runs that scene's wave method. Each
 * wave method is a switch over its own wave counter: a case spawns once behind a flag and advances
 * when the tracked enemies list empties or a delay runs out. The Spawn helpers do the
 * instantiation at tagged or named scene nodes, and only SpawnEnemies and a few hand-placed level
 * 1 enemies feed the enemies list that gates progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpawnManager : MonoBehaviour
{
    /// <summary>
    /// Found on Player1 in Start. Its control flag gates every scripted and test wave method, and
    /// its PlayerProjectiles component decides whether a crate assist is needed.
    /// </summary>
    private PlayerController playerController;
    private Background background;
    /// <summary>
    /// Whatever is assigned in the inspector is replaced in Start by the UIController found on the
    /// HUD object.
    /// </summary>
    [SerializeField]
    private UIController uiController;
    /// <summary>
    /// Taken from the HUD object in Start; the scripted level methods call SetEndOfLevel on it once
    /// their last wave is cleared.
    /// </summary>
    private EndLevel endLevel;
    /// <summary>
    /// Prefabs are matched by their asset names in SpawnEnemies and SpawnAsteroids (EnemyType1 to
    /// EnemyType5, Asteroid), so renaming one of these assets changes where it spawns and how it is
    /// configured.
    /// </summary>
    [SerializeField]
    private GameObject enemyType1;
    [SerializeField]
    private GameObject enemyType2;
    [SerializeField]
    private GameObject enemyType3;
    [SerializeField]
    private GameObject enemyType4;
    [SerializeField]
    private GameObject enemyType5;
    [SerializeField]
    private GameObject enemyTransport;
    [SerializeField]
    private GameObject asteroid;
    [SerializeField]
    private GameObject asteroidTurret;
    [SerializeField]
    private GameObject rescuePod;
    [SerializeField]
    private GameObject prisoner;
    [SerializeField]
    private GameObject extraLife;
    [SerializeField]
    private GameObject itemCrate;
    /// <summary>
    /// Plain NPC prefab, used for the level 1 cutscene fliers and for level 3 reinforcements
    /// through SpawnAllies.
    /// </summary>
    [SerializeField]
    private GameObject npc;
    /// <summary>
    /// NPC prefab carrying NPCIntroText, used only in the level 1 intro waves where its message
    /// choice is set.
    /// </summary>
    [SerializeField]
    private GameObject npcWithPanel;
    /// <summary>
    /// Follow targets handed to allies in SpawnAllies. Start looks them up by name, so both scene
    /// objects must exist.
    /// </summary>
    private Transform npcLeftFollowPosition;
    private Transform npcRightFollowPosition;
    /// <summary>
    /// Only EnemyType4 spawns here. Every other enemy type uses the animation nodes or a random
    /// Spawn node.
    /// </summary>
    [SerializeField]
    private GameObject bossNode;
    /// <summary>
    /// SpawnItemCrates alternates between these two points, 40 units either side of centre at
    /// height 10.
    /// </summary>
    private Vector3 rightNPCCratePosition = new Vector3(40.0f, 10.0f, -0.03f);
    private Vector3 leftNPCCratePosition = new Vector3(-40.0f, 10.0f, -0.03f);
    /// <summary>
    /// Level 3 reinforcements appear here, 2 units either side of centre well below the play area,
    /// and then move to their follow positions.
    /// </summary>
    private Vector3 leftAllySpawnPosition = new Vector3(-2.0f, -23.0f, -0.03f);
    private Vector3 rightAllySpawnPosition = new Vector3(2.0f, -23.0f, -0.03f);
    /// <summary>
    /// Cap on living allies. Only the level 3 boss wave checks it before calling SpawnAllies.
    /// </summary>
    private const int maxAllies = 2;
    /// <summary>
    /// Raised by SpawnAllies and lowered by DecrementAllyCount, which clamps it at zero; its parity
    /// helps SpawnAllies choose a side.
    /// </summary>
    private int currentAllies;
    /// <summary>
    /// Last ally spawned on the left. After it is destroyed, Unity's equality makes it compare
    /// equal to null, which sends the next ally to the left.
    /// </summary>
    private GameObject leftAlly;
    private bool leftAllyAlive;
    private bool rightAllyAlive;
    private GameObject currentCrate;
    /// <summary>
    /// Live enemies that gate wave progress; Update prunes destroyed entries at the end of each
    /// frame. Asteroids, turrets, pods, transports, crates and NPCs are never added, so they do not
    /// hold a wave open.
    /// </summary>
    List<GameObject> enemies = new List<GameObject>();
    /// <summary>
    /// Multiplier in WaitForNextWave: at 1.0 a 10 second delay takes 10 seconds of deltaTime, and
    /// at 2.0 it would take 5.
    /// </summary>
    private float spawnRate = 1.0f;
    /// <summary>
    /// Node groups are filled by tag in Start. Any scene that spawns from a group needs at least
    /// one node in it, because the spawn helpers index the array with Random.Range(0, Length).
    /// </summary>
    private GameObject[] cs1AboveScreenNodes;
    private GameObject[] spawnNodes;
    private GameObject[] asteroidSpawnNodes;
    private GameObject[] rescuePodNodes;
    private GameObject[] transportNodes;
    [SerializeField]
    private GameObject podNode4;
    [SerializeField]
    private GameObject podNode1;
    /// <summary>
    /// RightSpawnNode2 in the scene; every animated EnemyType1 spawns here.
    /// </summary>
    private GameObject T1AnimNode1;
    /// <summary>
    /// T3Anim1Node in the scene; animated EnemyType3s and animation-1 EnemyType2s spawn 13 units
    /// left of it and are given it as their target.
    /// </summary>
    private GameObject T2AnimNode1;
    /// <summary>
    /// Receives the boss music calls: 1 when the level 2 boss spawns and 0 when it dies, 2 when the
    /// level 3 boss spawns and 3 when it dies.
    /// </summary>
    private AudioManager audioManager;
    // Enemies index
    private int enemiesIndex;
    // Down angle
    private Vector3 downAngle;
    // Wave spawn delay
    private float cutscene1Delay = 0.7f;
    // Level 1
    // Number of waves
    private const int level1Type1Waves = 20;
    private const int level1Type2Waves = 10;
    private const int level1Type3Waves = 3;
    /// <summary>
    /// Seconds before the level 1 watchdogs move cutscene-tagged enemies onto the Enemy tag and
    /// layer. It starts the countdown in wave 1 and is reloaded for wave 5.
    /// </summary>
    private float level1Wave1WatchDogTimer = 4f;
    // Wave 2
    // Spawn delay
    private const float wave1SpawnDelay = 10f;
    private int level1MaxWaveCount = 10;
    /// <summary>
    /// Gap between rescue pods in the stepped pod loops. With podsToSpawn 2, the first pod comes as
    /// soon as the timer is spent and the second 0.4 seconds later.
    /// </summary>
    private float timeBetweenPodSpawns = 0.4f;
    /// <summary>
    /// Gap between the three animated EnemyType1s of level 1 wave 3, which spawn 0.15 seconds
    /// apart.
    /// </summary>
    private float level1Wave2SpawnPatternDelay = 0.15f;
    /// <summary>
    /// Hold after the level 1 intro asteroid and NPC spawn, before wave 1 begins.
    /// </summary>
    private float level1Wave0Delay = 6f;
    /// <summary>
    /// Base timing of level 1 wave 2: 3 seconds to the cannon crate, then 3 × 1.35 = 4.05 seconds
    /// to the second NPC, then a 3 × 2 = 6 second wave delay.
    /// </summary>
    private float level1IntroUpgradeWaveDelay = 3.0f;
    /// <summary>
    /// Pause that follows level 1 waves 1, 6, 7 and 8 once their enemies are cleared.
    /// </summary>
    private float level1Wave2Delay = 2.0f;
    /// <summary>
    /// Pause after the level 1 transport wave. It is doubled to 10 seconds after the last wave,
    /// before the level ends.
    /// </summary>
    private float level1Wave7Delay = 5f;
    // Level 2
    // Wave 3
    // Spawn delay
    private const float wave2SpawnDelay = 10f;
    /// <summary>
    /// Level 2 runs waves 0 to 7. When the counter reaches 8 and the enemies list is empty, the
    /// level ends.
    /// </summary>
    private int level2MaxWaveCount = 7;
    /// <summary>
    /// Base level 2 pause. Some waves use it as is (7 s), some double it (14 s), and the boss wave
    /// scales it by 1.25 (8.75 s).
    /// </summary>
    private float level2Wave0Delay = 7f;
    /// <summary>
    /// Gap between the six animated EnemyType1s of level 2 wave 1.
    /// </summary>
    private float level2Wave1SpawnPatternDelay = 0.25f;
    // Level 3
    // Wave 4
    // Spawn delay
    private const float wave3SpawnDelay = 4f;
    /// <summary>
    /// Level 3 runs waves 0 to 7. When the counter reaches 8 and the enemies list is empty, the
    /// level ends.
    /// </summary>
    private int level3MaxWaveCount = 7;
    /// <summary>
    /// Base level 3 pause of 4 seconds; it is quadrupled to 16 seconds after the transport wave.
    /// </summary>
    private float level3Wave0Delay = 4f;
    /// <summary>
    /// The three level 3 pattern gaps all reload one shared timer, so the remainder left after one
    /// pattern delays the first spawn of the next.
    /// </summary>
    private float level3Wave1SpawnPatternDelay = 0.2f;
    private float level3Wave4SpawnPatternDelay = 0.3f;
    private float level3Wave5SpawnPatternDelay = 0.5f;
    /// <summary>
    /// Reinforcement timer values for the level 3 boss wave: 15 seconds before the first ally, then
    /// 6 seconds after each later ally and after each ally loss.
    /// </summary>
    private float timeBeforeFirstReinforcement = 15.0f;
    private float timeBetweenReinforcements = 6.0f;
    /// <summary>
    /// Shared countdown. While it is above zero, Update only runs WaitForNextWave, so the wave
    /// methods and their pattern, pod and watchdog timers all run only once it reaches zero or
    /// below. Setting it inside a case pauses all wave logic for that long.
    /// </summary>
    private float waveSpawnDelay;
    // Current number of waves spawned
    private int waveCount;
    // Crate assist spawns
    // Default time between crates
    private const float defaultItemAssistCooldown = 17f;
    // Remaining time between spawns
    private float remainingAssistCooldown;
    // Default time between spawns
    private const float defaultItemCrateCooldown = 1f;
    // Remaining time between spawns
    private float itemCrateCooldown;
    // Crate count
    private int crateCount;
    // Need assist?
    private bool needAssist;
    // Spawn on right
    private bool spawnCrateOnRight;
    // Scene name
    private string sceneName;
    // Current cutscene1 spawn wave
    private float remainingCutsceneDelay;
    // Cutscene 1 watchdog timer
    private float remainingWatchDogTimer;
    // Change T1s to enemies watchdog timer
    private bool changedT1s;
    // Change T2s to enemies watchdog timer
    private bool changedT2s;
    // Cutscene 1 enemy count
    private int cutsceneEnemySpawns = 0;
    // Spawned allies watchdog timer
    private bool spawnedAllies;
    // Wave spawned
    private bool waveSpawned;
    // Pods spawned
    private bool podsSpawned;
    // Pods to spawn
    private int podsToSpawn;
    // Pod spawn count
    private int podSpawnCount;
    // Crate spawned bool
    private bool crateSpawned;
    // Crate npc spawned bool
    private bool crateNPCSpawned;
    // Intro upgrade spawn delay
    private float introUpgradeSpawnDelay;
    // Remaining time between pod spawns
    private float remainingTimeBetweenPodSpawns;
    // Level 1
    // Current wave
    private int level1CurrWaveCount;
    // Remaining delay between enemies spawning in patterns
    private float level1RemainingSpawnPatternDelay;
    // Level 1 spawn count
    private int level1SpawnCount;
    // Level 2
    // Current wave
    private int level2CurrWaveCount;
    // Remaining delay between enemies spawning in patterns
    private float level2RemainingSpawnPatternDelay;
    // Level 2 spawn count
    private int level2SpawnCount;
    // Level 2 wave spawned
    private bool level2WaveSpawned;
    // Level 3
    // Current wave
    private int level3CurrWaveCount;
    // Remaining delay between enemies spawning in patterns
    private float level3RemainingSpawnPatternDelay;
    // Level 3 wave spawned
    private bool level3WaveSpawned;
    // Level 3 number of t1 spawns
    private int level3T1PatternCount;
    // Wave 4 number of t1 spawns
    private int level3Wave4PatternCount;
    // Wave 5 number of t2 spawns
    private int level3Wave5PatternCount;
    // Boss phase 2
    private bool finalBossPhase2;
    // First reinforcement spawned
    private bool firstReinforcementSpawned;
    // Remaining time until reinforcements
    private float remainingTimeUntilReinforcements;
    // Remaining npcs alive
    private int finalBossNPCsAlive;
    // Test levels
    // Enable or disable spawning
    private bool spawnEnemies;
    // Trigger boss crate spawn
    private bool inBossFight;
    // Level 1
    // Current wave
    private int T1CurrWaveCount;
    // Level 2
    // Current wave
    private int T2CurrWaveCount;
    // Level 3
    // Current wave
    private int T3CurrWaveCount;
    // Level 4
    // Current wave
    private int T4CurrWaveCount;
    // Level 5
    // Current wave
    private int T5CurrWaveCount;
    // Level 5 item spawn delay
    private float T5CurrItemSpawnDelay;
    // Boss node
    private bool bossDefeated;
    // Default time between boss crates
    private const float defaultBossCrateCooldown = 20.0f;
    // Remaining time between boss crates
    private float remainingBossCrateCooldown;
    // Starting parameters
    private void Start()
    {
        // Scene objects are looked up once by name. If AudioManager, Background, Player1 or HUD is
        // missing, Find returns null and the GetComponent call on it throws.
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        background = GameObject.Find("Background").GetComponent<Background>();
        playerController = GameObject.Find("Player1").GetComponent<PlayerController>();
        uiController = GameObject.Find("HUD").GetComponent<UIController>();
        endLevel = GameObject.Find("HUD").GetComponent<EndLevel>();
        // FindGameObjectsWithTag gives no order guarantee; the spawn helpers pick random indexes,
        // and the level 1 cutscene uses every CS1AboveScreenNode.
        cs1AboveScreenNodes = GameObject.FindGameObjectsWithTag("CS1AboveScreenNode");
        spawnNodes = GameObject.FindGameObjectsWithTag("Spawn");
        asteroidSpawnNodes = GameObject.FindGameObjectsWithTag("AsteroidSpawn");
        transportNodes = GameObject.FindGameObjectsWithTag("TransportNode");
        rescuePodNodes = GameObject.FindGameObjectsWithTag("PodSpawnNode");
        // Nodes
        T1AnimNode1 = GameObject.Find("RightSpawnNode2");
        T2AnimNode1 = GameObject.Find("T3Anim1Node");
        npcLeftFollowPosition = GameObject.Find("LeftNPCPosition").transform;
        npcRightFollowPosition = GameObject.Find("RightNPCPosition").transform;
        // A z rotation of 270 is used for EnemyType1 and EnemyType2. SpawnEnemies rewrites this
        // shared field for every enemy, and the level 1 hand-placed enemies use whatever value it
        // holds at that moment.
        downAngle.Set(0f, 0f, 270f);
        // The scene name is read once. Both SetBackground and Update's wave dispatch switch on it,
        // so it has to be set before SetBackground runs.
        sceneName = SceneManager.GetActiveScene().name;
        SetBackground();
        // These timers start full: the first boss-fight crate comes 20 seconds into a fight, the
        // first level 3 ally 15 seconds into the boss wave, the first cutscene enemy after 0.7
        // seconds, and the first watchdog fires after 4 seconds.
        remainingBossCrateCooldown = defaultBossCrateCooldown;
        remainingTimeUntilReinforcements = timeBeforeFirstReinforcement;
        remainingCutsceneDelay = cutscene1Delay;
        remainingWatchDogTimer = level1Wave1WatchDogTimer;
        // Level 2 and Level 3 wave 0 spawn pods straight away and read podsToSpawn, so the count
        // has to be set before the first wave runs.
        if (sceneName == "Level2" || sceneName == "Level3")
        {
            podsToSpawn = 2;
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Check to see if the player needs a crate assist
        if (playerController.GetComponent<PlayerProjectiles>().NeedCrate())
        {
            needAssist = true;
        }
        else
        {
            needAssist = false;
        }
        // Assist spawn
        if (needAssist)
        {
            // Check to see if the player  needs an item assist
            if (remainingAssistCooldown > 0f)
            {
                remainingAssistCooldown -= Time.deltaTime;
            }
            else
            {
                SpawnItemCrates();
                remainingAssistCooldown = defaultItemAssistCooldown;
            }
        }
        // This cooldown ticks only during a boss fight, by deltaTime times timeScale. At timeScale
        // 1 a crate comes every 20 seconds. It is not refilled when a fight ends, so the next
        // fight resumes from whatever remains.
        if (inBossFight)
        {
            if (remainingBossCrateCooldown > 0f)
            {
                remainingBossCrateCooldown -= Time.deltaTime * Time.timeScale;
            }
            else
            {
                SpawnItemCrates();
                remainingBossCrateCooldown = defaultBossCrateCooldown;
            }
        }
        // Check if waveSpawnDelay is greater than 0
        if (waveSpawnDelay > 0)
        {
            WaitForNextWave();
        }
        // Handle wave spawning
        else
        {
            // Scene names not listed here fall through to the endless random waves, which run only
            // after SetSpawnEnemies(true).
            switch (sceneName)
            {
                case "Level1":
                    Level1Spawns();
                    break;
                case "Level2":
                    Level2Spawns();
                    break;
                case "Level3":
                    Level3Spawns();
                    break;
                // Test spawns
                case "TestLevel1":
                    TestLevel1Spawns();
                    break;
                case "TestLevel2":
                    TestLevel2Spawns();
                    break;
                case "TestLevel3":
                    TestLevel3Spawns();
                    break;
                case "TestLevel4":
                    TestLevel4Spawns();
                    break;
                case "TestLevel5":
                    TestLevel5Spawns();
                    break;
                // Infinite spawns
                default:
                    // Only spawn enemies if we're supposed to
                    if (spawnEnemies)
                    {
                        // Each endless pass spawns 5 to 10 EnemyType1 (level1Type2Waves is reused
                        // as the upper bound), 0 to 2 EnemyType2, 0 to 1 EnemyType3, 0 to 2
                        // asteroids and 0 to 1 turret, then waits 10 seconds. waveCount counts
                        // these passes.
                        SpawnEnemies(enemyType1, 5, level1Type2Waves, true); // Enemy Type 1s
                        SpawnEnemies(enemyType2, 0, 2, true); // Enemy Type 2s
                        SpawnEnemies(enemyType3, 0, 1, true); // Enemy Type 3s
                        SpawnAsteroids(asteroid, 0, 2); // Asteroids
                        SpawnAsteroids(asteroidTurret, 0, 1); // Turrets
                        waveSpawnDelay = wave1SpawnDelay;
                        waveCount++;
                    }
                    break;
            }
        }
        // Destroyed Unity objects compare equal to null, so after this the list holds only living
        // enemies. It runs after spawning, so enemies added this frame stay in the list.
        enemies.RemoveAll((enemy) => enemy == null);
    }
    /// <summary>
    /// Current level 1 wave index: 0 to 10 while scripted waves run, and 11 once the last wave has
    /// been cleared.
    /// </summary>
    public int GetLevel1CurrWave()
    {
        return level1CurrWaveCount;
    }
    /// <summary>
    /// Maps scenes to background levels: TestLevel1, Level1 and TestLevel2 use 1; TestLevel3 and
    /// Level2 use 2; TestLevel4, TestLevel5 and Level3 use 3. Any other scene leaves the background
    /// as it is.
    /// </summary>
    private void SetBackground()
    {
        switch (sceneName)
        {
            // Test spawns
            case "TestLevel1":
            case "Level1":
                background.SetBackground(T1BackgroundLevel);
                break;
            case "TestLevel2":
                background.SetBackground(T2BackgroundLevel);
                break;
            case "TestLevel3":
            case "Level2":
                background.SetBackground(T3BackgroundLevel);
                break;
            case "TestLevel4":
                background.SetBackground(T4BackgroundLevel);
                break;
            case "TestLevel5":
            case "Level3":
                background.SetBackground(T5BackgroundLevel);
                break;
        }
    }
    /// <summary>
    /// Only the endless default mode in Update reads this flag; the scripted and test levels ignore
    /// it.
    /// </summary>
    public void SetSpawnEnemies(bool spawn)
    {
        spawnEnemies = spawn;
    }
    /// <summary>
    /// Passing false arms the periodic boss crates in Update; passing true stops them and lets
    /// TestLevel5 move on to its end-of-level countdown.
    /// </summary>
    public void SetBossDefeated(bool defeated)
    {
        bossDefeated = defeated;
        inBossFight = !defeated;
    }
    public bool GetBossDefeated()
    {
        return bossDefeated;
    }
    // Level 1
    private void Level1Spawns()
    {
        // Progress pauses while the player lacks control. After the counter passes 10, the else
        // branch calls SetEndOfLevel on every frame once the enemies list is empty.
        if (playerController.GetPlayerHasControl() && level1CurrWaveCount <= level1MaxWaveCount)
        {
            if (waveSpawnDelay > 0)
            {
                waveSpawnDelay -= Time.deltaTime;
            }
            else
            {
                // Wave 0 - Intro cutscene
                switch (level1CurrWaveCount)
                {
                    // Intro cutscene
                    case 0:
                        // The intro sends one asteroid from MiddleRight moving left at speed 10.5,
                        // adds two random asteroids, and sends a 1-health NPC upward from 4 units
                        // right of BelowScreenNode6. It then holds for 6 seconds.
                        if (waveSpawned == false)
                        {
                            // Spawn asteroid
                            GameObject tempAsteroid = Instantiate(asteroid, GameObject.Find("MiddleRight").transform.position, Quaternion.identity);
                            tempAsteroid.GetComponent<Asteroid>().SetDirection(new Vector3(-4.0f, 0, 0));
                            tempAsteroid.GetComponent<Asteroid>().SetSpeed(10.5f);
                            // Random asteroids
                            SpawnAsteroids(asteroid, 2, 2);
                            Vector3 npcPosition = GameObject.Find("BelowScreenNode6").transform.position;
                            npcPosition.x += 4;
                            // Spawn NPC behind asteroid
                            GameObject tempNPC = Instantiate(npc, npcPosition, Quaternion.identity);
                            tempNPC.GetComponent<NPCController>().SetVelocity(new Vector3(0, 10, 0));
                            tempNPC.GetComponent<NPCController>().SetHealth(1);
                            tempNPC.GetComponent<Cutscene1AI>().enabled = false;
                            waveSpawned = true;
                            waveSpawnDelay = level1Wave0Delay;
                        }
                        // Wait for spawnDelay to handle wave hand off
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else
                        {
                            level1CurrWaveCount++;
                            waveSpawned = false;
                        }
                        break;
                    case 1:
                        if (waveSpawned == false)
                        {
                            // One EnemyType1 enters from BossSpawnNode and stops 21 units lower.
                            // Two 1-health ones enter from the top corner nodes and stop 7.68
                            // units lower on the Cutscene layer. Two cutscene NPCs fly in from the
                            // side nodes.
                            Vector3 position = GameObject.Find("BossSpawnNode").transform.position;
                            // Spawn genericEnemy
                            GameObject tempEnemy = Instantiate(enemyType1, position, Quaternion.Euler(downAngle));
                            enemies.Add(tempEnemy);
                            position.y -= 21;
                            tempEnemy.GetComponent<EnemyType1>().SetShouldMove(false);
                            tempEnemy.GetComponent<EnemyType1>().SetTargetPosition(position);
                            // Top right Spawn
                            position = GameObject.Find("TopRightSpawnNode1").transform.position;
                            tempEnemy = Instantiate(enemyType1, position, Quaternion.Euler(downAngle));
                            tempEnemy.layer = LayerMask.NameToLayer("Cutscene");
                            tempEnemy.tag = "CutsceneEnemy";
                            enemies.Add(tempEnemy);
                            position.y -= 7.68f;
                            tempEnemy.GetComponent<EnemyType1>().SetShouldMove(false);
                            tempEnemy.GetComponent<EnemyType1>().SetTargetPosition(position);
                            tempEnemy.GetComponent<EnemyType1>().SetHealth(1);
                            // Top left Spawn
                            position = GameObject.Find("TopLeftSpawnNode1").transform.position;
                            tempEnemy = Instantiate(enemyType1, position, Quaternion.Euler(downAngle));
                            tempEnemy.layer = LayerMask.NameToLayer("Cutscene");
                            tempEnemy.tag = "CutsceneEnemy";
                            enemies.Add(tempEnemy);
                            position.y -= 7.68f;
                            tempEnemy.GetComponent<EnemyType1>().SetShouldMove(false);
                            tempEnemy.GetComponent<EnemyType1>().SetTargetPosition(position);
                            tempEnemy.GetComponent<EnemyType1>().SetHealth(1);
                            // Right spawn
                            position = GameObject.Find("RightSpawnNode1").transform.position;
                            position.y -= 0.75f;
                            tempEnemy = Instantiate(npc, position, Quaternion.Euler(0f, 0f, 90f));
                            tempEnemy.GetComponent<Cutscene1AI>().enabled = false;
                            // The NPC velocities come from this manager's own transform.right, so
                            // rotating the SpawnManager object changes their flight direction.
                            tempEnemy.GetComponent<NPCController>().SetVelocity(-transform.right * 10);
                            tempEnemy.GetComponent<NPCController>().SetInCutscene1(true);
                            // Left Spawn
                            position = GameObject.Find("LeftSpawnNode1").transform.position;
                            position.y -= 0.75f;
                            tempEnemy = Instantiate(npc, position, Quaternion.Euler(0f, 0f, -90f));
                            tempEnemy.GetComponent<Cutscene1AI>().enabled = false;
                            tempEnemy.GetComponent<NPCController>().SetVelocity(transform.right * 10);
                            tempEnemy.GetComponent<NPCController>().SetInCutscene1(true);
                            waveSpawned = true;
                        }
                        // After 4 seconds of calls, every object still tagged CutsceneEnemy is
                        // moved to the Enemy tag and layer; changedT1s makes this happen once. The
                        // local array hides the enemies field only inside this block.
                        if (remainingWatchDogTimer > 0)
                        {
                            remainingWatchDogTimer -= Time.deltaTime;
                        }
                        else if (changedT1s == false)
                        {
                            GameObject[] enemies = GameObject.FindGameObjectsWithTag("CutsceneEnemy");
                            foreach (GameObject enemy in enemies)
                            {
                                enemy.tag = "Enemy";
                                enemy.layer = LayerMask.NameToLayer("Enemy");
                            }
                            changedT1s = true;
                        }
                        // Poll enemy count
                        if (enemies.Count == 0)
                        {
                            // Wave 1
                            introUpgradeSpawnDelay = level1IntroUpgradeWaveDelay;
                            waveSpawnDelay = level1Wave2Delay;
                            level1CurrWaveCount++;
                            waveSpawned = false;
                        }
                        break;
                    case 2:
                        if (waveSpawned == false)
                        {
                            // A pod with 10000 health, drift rate 4 and no pickup magnet is placed
                            // at podNode4 on the Cutscene layer. A slow npcWithPanel starts 38
                            // units below it, holding fire, with its first message.
                            Vector3 respawnNode = podNode4.transform.position;
                            respawnNode.y -= 38;
                            GameObject pod = Instantiate(rescuePod, podNode4.transform.position, Quaternion.identity);
                            GameObject npc = Instantiate(npcWithPanel, respawnNode, Quaternion.identity);
                            // Make pod and NPC not interactable
                            pod.layer = LayerMask.NameToLayer("Cutscene");
                            pod.GetComponent<RescuePod>().SetDriftRate(4.0f);
                            pod.GetComponent<RescuePod>().SetHealth(10000f);
                            pod.GetComponent<PickupMagnet>().enabled = false;
                            npc.layer = LayerMask.NameToLayer("Cutscene");
                            npc.GetComponent<Cutscene1AI>().SetNPCSpeed(1.5f);
                            // Hold fire
                            npc.GetComponent<Cutscene1AI>().SetHoldFire(true);
                            npc.GetComponent<NPCIntroText>().SetUseMessage2(false);
                            waveSpawned = true;
                        }
                        // Timeline: 3 seconds into the case the Cannon crate appears at podNode1,
                        // 4.05 seconds later a rapid-fire NPC with message 2 rises below podNode1,
                        // and after a further 6 second wave delay the case advances.
                        if (introUpgradeSpawnDelay > 0)
                        {
                            introUpgradeSpawnDelay -= Time.deltaTime;
                        }
                        else if (crateSpawned == false)
                        {
                            GameObject crate = Instantiate(itemCrate, podNode1.transform.position, Quaternion.identity);
                            crate.layer = LayerMask.NameToLayer("Cutscene");
                            crate.GetComponent<ItemCrate>().SetNoDrift(true);
                            crate.GetComponent<ItemCrate>().SetItemToSpawn("Cannon");
                            crate.GetComponent<ItemCrate>().SetDriftRate(10.0f);
                            crateSpawned = true;
                            introUpgradeSpawnDelay = level1IntroUpgradeWaveDelay * 1.35f;
                        }
                        else if (crateNPCSpawned == false)
                        {
                            Vector3 respawnNode = podNode1.transform.position;
                            respawnNode.y -= 38;
                            GameObject npc = Instantiate(npcWithPanel, respawnNode, Quaternion.identity);
                            // Make pod and NPC not interactable
                            npc.layer = LayerMask.NameToLayer("Cutscene");
                            npc.GetComponent<Cutscene1AI>().SetNPCSpeed(2.0f);
                            npc.GetComponent<Cutscene1AI>().SetHoldFire(true);
                            npc.GetComponent<npcProjectiles>().SetRapidFire(true);
                            npc.GetComponent<NPCIntroText>().SetUseMessage2(true);
                            waveSpawnDelay = level1IntroUpgradeWaveDelay * 2f;
                            crateNPCSpawned = true;
                        }
                        // In the call that spawns the NPC the delay has just been set to 6, so
                        // this test fails until Update has counted that delay down.
                        if (crateNPCSpawned && crateSpawned && waveSpawnDelay <= 0)
                        {
                            waveSpawned = false;
                            level1CurrWaveCount++;
                        }
                        break;
                    case 3:
                        if (waveSpawned == false)
                        {
                            // Wave 2 - Asteroids, and enemyType1 x 3
                            if (level1SpawnCount < 3)
                            {
                                if (level1RemainingSpawnPatternDelay > 0)
                                {
                                    level1RemainingSpawnPatternDelay -= Time.deltaTime;
                                }
                                else
                                {
                                    SpawnEnemies(enemyType1, 1, 1, false, true, 1);
                                    level1SpawnCount++;
                                    level1RemainingSpawnPatternDelay = level1Wave2SpawnPatternDelay;
                                }
                            }
                            else
                            {
                                // Spawn 2 asteroids
                                SpawnAsteroids(asteroid, 2, 2);
                                // Spawn rescue pod
                                SpawnRescuePod(1, 1);
                                waveSpawned = true;
                            }
                        }
                        // This is checked on every call, including while the pattern is still
                        // spawning. Each SpawnEnemies call adds to the list at once.
                        if (enemies.Count == 0)
                        {
                            level1CurrWaveCount++;
                            // Reset waveSpawned
                            waveSpawned = false;
                        }
                        break;
                    case 4:
                        if (spawnedAllies == false)
                        {
                            // The HUD is hidden and the cutscene border is shown. A 1-health
                            // background NPC is placed at each CS1AboveScreenNode, turned to 151
                            // degrees and sent into the background.
                            uiController.HideHUD(true);
                            uiController.SetRevealCutsceneBorder(true);
                            // Spawn the allies
                            for (int i = 0; i < cs1AboveScreenNodes.Length; i++)
                            {
                                GameObject tempNPC = Instantiate(npc, cs1AboveScreenNodes[i].transform.position, Quaternion.Euler(new Vector3(0, 0, 180.0f)));
                                // Find their down angle
                                tempNPC.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 151f));
                                tempNPC.GetComponent<NPCController>().SetHealth(1);
                                SetNPCInBackground(ref tempNPC);
                            }
                            spawnedAllies = true;
                        }
                        // Timing: the first background EnemyType3 comes after the 0.7 second delay
                        // set in Start, the second 2.1 seconds later, the third 1.4 seconds after
                        // that, and then a 4 second wave delay and a final 0.7 seconds run before
                        // the cutscene closes.
                        if (remainingCutsceneDelay > 0)
                        {
                            remainingCutsceneDelay -= Time.deltaTime;
                        }
                        else
                        {
                            // Each step places a background EnemyType3 at a different
                            // BelowScreenNode, with its own speed (1, 1.5, 2.25) and Y threshold
                            // (0, -2, -4). These enemies are not added to the enemies list.
                            switch (cutsceneEnemySpawns)
                            {
                                case 0:
                                    GameObject tempEnemy = Instantiate(enemyType3, GameObject.Find("BelowScreenNode3").transform.position, Quaternion.Euler(new Vector3(0, 0, 180.0f)));
                                    // Find their down angle
                                    tempEnemy.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 151f));
                                    // Set them as inbackground
                                    SetEnemyInBackground(ref tempEnemy, 3, 1f);
                                    // Set the y 
                                    tempEnemy.GetComponent<Cutscene1AI>().SetYThreshold(0);
                                    remainingCutsceneDelay = cutscene1Delay * 3;
                                    cutsceneEnemySpawns++;
                                    break;
                                case 1:
                                    tempEnemy = Instantiate(enemyType3, GameObject.Find("BelowScreenNode2").transform.position, Quaternion.Euler(new Vector3(0, 0, 180.0f)));
                                    // Find their down angle
                                    tempEnemy.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 151f));
                                    // Set them as inbackground
                                    SetEnemyInBackground(ref tempEnemy, 3, 1.5f);
                                    // Set the y 
                                    tempEnemy.GetComponent<Cutscene1AI>().SetYThreshold(-2f);
                                    remainingCutsceneDelay = cutscene1Delay * 2;
                                    cutsceneEnemySpawns++;
                                    break;
                                case 2:
                                    tempEnemy = Instantiate(enemyType3, GameObject.Find("BelowScreenNode4").transform.position, Quaternion.Euler(new Vector3(0, 0, 180.0f)));
                                    // Find their down angle
                                    tempEnemy.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 151f));
                                    // Set them as inbackground
                                    SetEnemyInBackground(ref tempEnemy, 3, 2.25f);
                                    // Set the y 
                                    tempEnemy.GetComponent<Cutscene1AI>().SetYThreshold(-4f);
                                    remainingCutsceneDelay = cutscene1Delay;
                                    cutsceneEnemySpawns++;
                                    waveSpawnDelay = wave3SpawnDelay;
                                    break;
                            }
                            // Wait for spawnDelay to handle wave hand off
                            if (waveSpawnDelay > 0)
                            {
                                waveSpawnDelay -= Time.deltaTime;
                            }
                            else if (waveSpawnDelay <= 0 && cutsceneEnemySpawns == 3)
                            {
                                uiController.HideHUD(false);
                                uiController.SetHideCutsceneBorder(true);
                                spawnedAllies = false;
                                level1CurrWaveCount++;
                            }
                        }
                        break;
                    case 6:
                        // Boss wave
                        if (waveSpawned == false)
                        {
                            // The EnemyType2 from BossSpawnNode stops 17 units lower and gates the
                            // wave. A side crate and a rescue pod come with it.
                            Vector3 position = GameObject.Find("BossSpawnNode").transform.position;
                            // Spawn enemyType2
                            GameObject tempEnemy = Instantiate(enemyType2, position, Quaternion.Euler(downAngle));
                            position.y -= 17.0f;
                            tempEnemy.GetComponent<EnemyType2>().SetShouldMove(false);
                            tempEnemy.GetComponent<EnemyType2>().SetTargetPosition(position);
                            enemies.Add(tempEnemy);
                            // Spawn crate on left or right
                            SpawnItemCrates();
                            // Spawn rescue pod
                            SpawnRescuePod(1, 1);
                            waveSpawned = true;
                        }
                        if (enemies.Count == 0)
                        {
                            // Wave 1
                            waveSpawnDelay = level1Wave2Delay;
                            level1CurrWaveCount++;
                            waveSpawned = false;
                        }
                        break;
                    case 5:
                        if (waveSpawned == false)
                        {
                            // A rapid-fire npcWithPanel with message 3 rises below podNode4. A
                            // 1000-health EnemyType2 holding fire appears at podNode4 and stops 4
                            // units lower. The 10 second wave delay runs before the restarted
                            // watchdog starts ticking.
                            Vector3 respawnNode = podNode4.transform.position;
                            respawnNode.y -= 38;
                            GameObject npc = Instantiate(npcWithPanel, respawnNode, Quaternion.identity);
                            // Make pod and NPC not interactable
                            npc.layer = LayerMask.NameToLayer("Cutscene");
                            npc.GetComponent<Cutscene1AI>().SetNPCSpeed(1.5f);
                            // Hold fire
                            npc.GetComponent<Cutscene1AI>().SetHoldFire(true);
                            npc.GetComponent<npcProjectiles>().SetRapidFire(true);
                            npc.GetComponent<NPCIntroText>().SetUseMessage(3);
                            Vector3 position = podNode4.transform.position;
                            // Spawn genericEnemy
                            GameObject tempEnemy = Instantiate(enemyType2, position, Quaternion.Euler(downAngle));
                            enemies.Add(tempEnemy);
                            position.y -= 4;
                            tempEnemy.GetComponent<EnemyType2>().SetHealth(1000);
                            tempEnemy.GetComponent<EnemyType2>().SetShouldMove(false);
                            tempEnemy.GetComponent<EnemyType2>().SetHoldFire(true);
                            tempEnemy.GetComponent<EnemyType2>().SetTargetPosition(position);
                            waveSpawnDelay = wave1SpawnDelay;
                            remainingWatchDogTimer = level1Wave1WatchDogTimer;
                            waveSpawned = true;
                        }
                        if (remainingWatchDogTimer > 0)
                        {
                            remainingWatchDogTimer -= Time.deltaTime;
                        }
                        else if (changedT2s == false)
                        {
                            GameObject[] enemies = GameObject.FindGameObjectsWithTag("CutsceneEnemy");
                            foreach (GameObject enemy in enemies)
                            {
                                enemy.tag = "Enemy";
                                enemy.layer = LayerMask.NameToLayer("Enemy");
                            }
                            changedT2s = true;
                        }
                        // Poll enemy count
                        if (enemies.Count == 0)
                        {
                            level1CurrWaveCount++;
                            waveSpawned = false;
                        }
                        break;
                    case 7:
                        // Wave 2
                        if (waveSpawned == false)
                        {
                            // Two asteroids, two EnemyType2s using animation 2 (random Spawn
                            // nodes) and a side crate come at once. The two pods then follow
                            // through the stepped loop below.
                            SpawnAsteroids(asteroid, 2, 2); // Asteroids
                            SpawnEnemies(enemyType2, 2, 2, false, true, 2); // Enemy Type 2s
                            // Spawn crate on left or right
                            SpawnItemCrates();
                            // Spawn 2 rescue pods
                            podsToSpawn = 2;
                            waveSpawned = true;
                        }
                        // Spawn 2 rescue pods
                        if (podsSpawned == false)
                        {
                            if (podSpawnCount < podsToSpawn)
                            {
                                if (remainingTimeBetweenPodSpawns > 0)
                                {
                                    remainingTimeBetweenPodSpawns -= Time.deltaTime;
                                }
                                else
                                {
                                    SpawnRescuePod(1, 1);
                                    podSpawnCount++;
                                    remainingTimeBetweenPodSpawns = timeBetweenPodSpawns;
                                }
                            }
                            else
                            {
                                podsSpawned = true;
                            }
                        }
                        // Poll enemy count
                        if (enemies.Count == 0)
                        {
                            // podsSpawned and podSpawnCount are cleared here so that a later pod
                            // loop starts again from zero.
                            waveSpawnDelay = level1Wave2Delay;
                            level1CurrWaveCount++;
                            // Reset pods spawned
                            podsSpawned = false;
                            podSpawnCount = 0;
                            // Reset waveSpawned
                            waveSpawned = false;
                        }
                        break;
                    case 8:
                        if (waveSpawned == false)
                        {
                            // Wave 3 - Asteroids and 1 EnemyType3
                            SpawnAsteroids(asteroid, 2, 2);
                            SpawnEnemies(enemyType3, 1, 1, false, false);
                            waveSpawned = true;
                        }
                        if (enemies.Count == 0)
                        {
                            waveSpawnDelay = level1Wave2Delay;
                            level1CurrWaveCount++;
                            waveSpawned = false;
                        }
                        break;
                    case 9:
                        if (waveSpawned == false)
                        {
                            // Wave 7 - 1 transport
                            SpawnEnemyTransport(1, 1);
                            // Wait before the next wave
                            waveSpawnDelay = wave1SpawnDelay;
                            waveSpawned = true;
                        }
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else
                        {
                            waveSpawnDelay = level1Wave7Delay;
                            level1CurrWaveCount++;
                            waveSpawned = false;
                        }
                        break;
                    case 10:
                        if (waveSpawned == false)
                        {
                            // Wave 8 - 2 EnemyType3 and 1 Rescue Pod
                            SpawnEnemies(enemyType3, 1, 1, false, true, 1);
                            SpawnEnemies(enemyType3, 1, 1, false, false);
                            waveSpawned = true;
                            // Spawn rescue pod
                            SpawnRescuePod(1, 1);
                        }
                        if (enemies.Count == 0)
                        {
                            waveSpawnDelay = level1Wave7Delay * 2;
                            level1CurrWaveCount++;
                            waveSpawned = false;
                        }
                        break;
                }
            }
        }
        // End the game if we're at the last wave and all enemies have been killed
        else if (level1CurrWaveCount > level1MaxWaveCount && enemies.Count == 0)
        {
            endLevel.SetEndOfLevel(true);
        }
    }
    // Level 2************************************************
    private void Level2Spawns()
    {
        // This follows the same gate as level 1: progress pauses without player control, and after
        // wave 7 the level ends once the enemies list is empty.
        if (playerController.GetPlayerHasControl() && level2CurrWaveCount <= level2MaxWaveCount)
        {
            if (waveSpawnDelay > 0)
            {
                waveSpawnDelay -= Time.deltaTime;
            }
            else
            {
                // Wave 0 - Intro two rescue pods
                switch (level2CurrWaveCount)
                {
                    // This case advances once both pods are out, then waits 7 seconds.
                    case 0:
                        // Two pods 0.4 seconds apart, using the podsToSpawn count set in Start,
                        // then a 7 second pause. The pod flags stay set until wave 1 clears them.
                        if (podsSpawned == false)
                        {
                            if (podSpawnCount < podsToSpawn)
                            {
                                if (remainingTimeBetweenPodSpawns > 0)
                                {
                                    remainingTimeBetweenPodSpawns -= Time.deltaTime;
                                }
                                else
                                {
                                    SpawnRescuePod(1, 1);
                                    podSpawnCount++;
                                    remainingTimeBetweenPodSpawns = timeBetweenPodSpawns;
                                }
                            }
                            else
                            {
                                podsSpawned = true;
                            }
                        }
                        if (podsSpawned)
                        {
                            waveSpawnDelay = level2Wave0Delay;
                            level2CurrWaveCount++;
                        }
                        break;
                    case 1:
                        // This case has its own spawned flag, which is never cleared, so its
                        // pattern runs once. It also resets the pod counters for the wave 6 loop.
                        if (level2WaveSpawned == false)
                        {
                            // Reset pods spawned
                            podsSpawned = false;
                            podSpawnCount = 0;
                            // Six animated EnemyType1s come 0.25 seconds apart, followed by one
                            // pod and one asteroid. The case waits for an empty list only after
                            // the pattern has finished.
                            if (level2SpawnCount < 6)
                            {
                                if (level2RemainingSpawnPatternDelay > 0)
                                {
                                    level2RemainingSpawnPatternDelay -= Time.deltaTime;
                                }
                                else
                                {
                                    SpawnEnemies(enemyType1, 1, 1, false, true, 1);
                                    level2SpawnCount++;
                                    level2RemainingSpawnPatternDelay = level2Wave1SpawnPatternDelay;
                                }
                            }
                            else
                            {
                                // Spawn a rescue pod and some asteroids
                                SpawnRescuePod(1, 1);
                                SpawnAsteroids(asteroid, 1, 1);
                                level2WaveSpawned = true;
                            }
                        }
                        else if (enemies.Count == 0)
                        {
                            level2CurrWaveCount++;
                            waveSpawnDelay = 3f;
                            waveSpawned = false;
                        }
                        break;
                    case 2:
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else if (waveSpawned == false)
                        {
                            // Spawn 1 turret
                            SpawnAsteroids(asteroidTurret, 1, 1);
                            waveSpawned = true;
                        }
                        if (waveSpawned && enemies.Count == 0)
                        {
                            level2CurrWaveCount++;
                            waveSpawnDelay = level2Wave0Delay;
                            waveSpawned = false;
                        }
                        break;
                    case 3:
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else if (waveSpawned == false)
                        {
                            // Spawn 3 turrets, 1 asteroids, 2 pods
                            SpawnAsteroids(asteroidTurret, 3, 3);
                            SpawnAsteroids(asteroid, 1, 1);
                            SpawnRescuePod(2, 2);
                            waveSpawned = true;
                        }
                        if (waveSpawned && enemies.Count == 0)
                        {
                            level2CurrWaveCount++;
                            waveSpawnDelay = level2Wave0Delay * 2;
                            waveSpawned = false;
                        }
                        break;
                    case 4:
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else if (waveSpawned == false)
                        {
                            // Spawn a rescue pod, a T2 and a T3
                            SpawnEnemies(enemyType2, 1, 1);
                            SpawnEnemies(enemyType3, 1, 1, false, true, 1);
                            SpawnRescuePod(1, 1);
                            waveSpawned = true;
                        }
                        if (waveSpawned && enemies.Count == 0)
                        {
                            level2CurrWaveCount++;
                            waveSpawnDelay = 3f;
                            waveSpawned = false;
                        }
                        break;
                    case 5:
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else if (waveSpawned == false)
                        {
                            // Spawn 1 T2, 1 rescue pod, and 2 turret
                            SpawnEnemies(enemyType2, 1, 1, false, true, 2);
                            SpawnAsteroids(asteroidTurret, 2, 2);
                            SpawnAsteroids(asteroid, 1, 1);
                            SpawnRescuePod(1, 1);
                            waveSpawned = true;
                        }
                        if (waveSpawned && enemies.Count == 0)
                        {
                            level2CurrWaveCount++;
                            waveSpawnDelay = level2Wave0Delay;
                            waveSpawned = false;
                        }
                        break;
                    case 6:
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else if (waveSpawned == false)
                        {
                            // Transport wave
                            SpawnEnemyTransport(1, 1);
                            waveSpawned = true;
                            // Set pod spawn count
                            podsToSpawn = 2;
                        }
                        // If the transport wave is spawned
                        // Spawn 2 pods
                        if (podsSpawned == false)
                        {
                            if (podSpawnCount < podsToSpawn)
                            {
                                if (remainingTimeBetweenPodSpawns > 0)
                                {
                                    remainingTimeBetweenPodSpawns -= Time.deltaTime;
                                }
                                else
                                {
                                    SpawnRescuePod(1, 1);
                                    podSpawnCount++;
                                    remainingTimeBetweenPodSpawns = timeBetweenPodSpawns;
                                }
                            }
                            else
                            {
                                podsSpawned = true;
                            }
                        }
                        if (waveSpawned && enemies.Count == 0)
                        {
                            level2CurrWaveCount++;
                            waveSpawnDelay = level2Wave0Delay * 2;
                            waveSpawned = false;
                            // Reset pods spawned
                            podsSpawned = false;
                            podSpawnCount = 0;
                        }
                        break;
                    case 7:
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else if (waveSpawned == false)
                        {
                            // Boss start music
                            audioManager.SetBossMusic(1);
                            // Spawn 1 boss
                            SpawnEnemies(enemyType4, 1, 1);
                            inBossFight = true;
                            waveSpawned = true;
                        }
                        // Killing the boss stops the boss music and the boss crates. After an 8.75
                        // second pause the counter passes 7, which ends the level.
                        if (waveSpawned && enemies.Count == 0)
                        {
                            audioManager.SetBossMusic(0);
                            level2CurrWaveCount++;
                            waveSpawnDelay = level2Wave0Delay * 1.25f;
                            waveSpawned = false;
                            inBossFight = false;
                        }
                        break;
                }
            }
        }
        // End the game if we're at the last wave and all enemies have been killed
        else if (level2CurrWaveCount > level2MaxWaveCount && enemies.Count == 0)
        {
            endLevel.SetEndOfLevel(true);
        }
    }
    // Level3 ************************************************
    private void Level3Spawns()
    {
        // The same gate as the other levels; after wave 7 the level ends once the enemies list is
        // empty.
        if (playerController.GetPlayerHasControl() && level3CurrWaveCount <= level3MaxWaveCount)
        {
            if (waveSpawnDelay > 0)
            {
                waveSpawnDelay -= Time.deltaTime;
            }
            else
            {
                switch (level3CurrWaveCount)
                {
                    case 0:
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else
                        {
                            // Two animated EnemyType1s come 0.2 seconds apart, then an EnemyType2
                            // with animation 2 and an EnemyType3 at a random Spawn node.
                            // podsToSpawn is already 2 from Start, so pods start with the first
                            // call.
                            if (waveSpawned == false)
                            {
                                // Spawn 2 T1s
                                if (level3T1PatternCount < 2)
                                {
                                    if (level3RemainingSpawnPatternDelay > 0)
                                    {
                                        level3RemainingSpawnPatternDelay -= Time.deltaTime;
                                    }
                                    else
                                    {
                                        SpawnEnemies(enemyType1, 1, 1, false, true, 1);
                                        level3T1PatternCount++;
                                        level3RemainingSpawnPatternDelay = level3Wave1SpawnPatternDelay;
                                    }
                                }
                                else
                                {
                                    SpawnEnemies(enemyType2, 1, 1, false, true, 2);
                                    SpawnEnemies(enemyType3, 1, 1, false, false);
                                    waveSpawned = true;
                                    // Set pod spawn count
                                    podsToSpawn = 2;
                                }
                            }
                            if (podsSpawned == false)
                            {
                                if (podSpawnCount < podsToSpawn)
                                {
                                    if (remainingTimeBetweenPodSpawns > 0)
                                    {
                                        remainingTimeBetweenPodSpawns -= Time.deltaTime;
                                    }
                                    else
                                    {
                                        SpawnRescuePod(1, 1);
                                        podSpawnCount++;
                                        remainingTimeBetweenPodSpawns = timeBetweenPodSpawns;
                                    }
                                }
                                else
                                {
                                    podsSpawned = true;
                                }
                            }
                        }
                        // Moving on clears the pod counters. The pod timer keeps its last 0.4
                        // seconds.
                        if (waveSpawned && enemies.Count == 0)
                        {
                            level3CurrWaveCount++;
                            waveSpawnDelay = level3Wave0Delay;
                            waveSpawned = false;
                            // Reset pods spawned
                            podsSpawned = false;
                            podSpawnCount = 0;
                        }
                        break;
                    case 1:
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else if (waveSpawned == false)
                        {
                            // One turret, three asteroids, one EnemyType3 at a random Spawn node
                            // and two pods; only the EnemyType3 gates the wave.
                            SpawnAsteroids(asteroidTurret, 1, 1);
                            SpawnAsteroids(asteroid, 3, 3);
                            SpawnEnemies(enemyType3, 1, 1, false, false);
                            SpawnRescuePod(2, 2);
                            waveSpawned = true;
                        }
                        if (waveSpawned && enemies.Count == 0)
                        {
                            level3CurrWaveCount++;
                            waveSpawnDelay = level3Wave0Delay;
                            waveSpawned = false;
                        }
                        break;
                    case 2:
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else if (waveSpawned == false)
                        {
                            // Six EnemyType1s at random Spawn nodes, with no animation, plus four
                            // asteroids and a pod.
                            SpawnAsteroids(asteroid, 4, 4);
                            SpawnEnemies(enemyType1, 6, 6);
                            SpawnRescuePod(1, 1);
                            waveSpawned = true;
                        }
                        if (waveSpawned && enemies.Count == 0)
                        {
                            level3CurrWaveCount++;
                            waveSpawnDelay = level3Wave0Delay;
                            waveSpawned = false;
                        }
                        break;
                    case 3:
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else if (waveSpawned == false)
                        {
                            // Spawn 3 T1s
                            if (level3Wave4PatternCount < 3)
                            {
                                if (level3RemainingSpawnPatternDelay > 0)
                                {
                                    level3RemainingSpawnPatternDelay -= Time.deltaTime;
                                }
                                else
                                {
                                    SpawnEnemies(enemyType1, 1, 1, false, true, 1);
                                    level3Wave4PatternCount++;
                                    level3RemainingSpawnPatternDelay = level3Wave4SpawnPatternDelay;
                                }
                            }
                            else
                            {
                                SpawnAsteroids(asteroid, 2, 2);
                                SpawnEnemies(enemyType3, 1, 1, false, false);
                                SpawnRescuePod(1, 1);
                                waveSpawned = true;
                            }
                        }
                        if (waveSpawned && enemies.Count == 0)
                        {
                            level3CurrWaveCount++;
                            waveSpawnDelay = level3Wave0Delay;
                            waveSpawned = false;
                            // Three pods are set here so that wave 4's pod loop starts with the
                            // right count.
                            podsToSpawn = 3;
                        }
                        break;
                    case 4:
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else
                        {
                            if (waveSpawned == false)
                            {
                                // Spawn 2 T2s
                                if (level3Wave5PatternCount < 2)
                                {
                                    if (level3RemainingSpawnPatternDelay > 0)
                                    {
                                        level3RemainingSpawnPatternDelay -= Time.deltaTime;
                                    }
                                    else
                                    {
                                        SpawnEnemies(enemyType2, 1, 1, false, true, 1);
                                        level3Wave5PatternCount++;
                                        level3RemainingSpawnPatternDelay = level3Wave5SpawnPatternDelay;
                                    }
                                }
                                else
                                {
                                    SpawnAsteroids(asteroidTurret, 3, 3);
                                    SpawnEnemies(enemyType2, 1, 1);
                                    waveSpawned = true;
                                }
                            }
                            if (podsSpawned == false)
                            {
                                if (podSpawnCount < podsToSpawn)
                                {
                                    if (remainingTimeBetweenPodSpawns > 0)
                                    {
                                        remainingTimeBetweenPodSpawns -= Time.deltaTime;
                                    }
                                    else
                                    {
                                        SpawnRescuePod(1, 1);
                                        podSpawnCount++;
                                        remainingTimeBetweenPodSpawns = timeBetweenPodSpawns;
                                    }
                                }
                                else
                                {
                                    podsSpawned = true;
                                }
                            }
                        }
                        if (waveSpawned && enemies.Count == 0)
                        {
                            level3CurrWaveCount++;
                            waveSpawnDelay = level3Wave0Delay;
                            waveSpawned = false;
                            // Reset pods spawned
                            podsSpawned = false;
                            podSpawnCount = 0;
                        }
                        break;
                    case 5:
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else if (waveSpawned == false)
                        {
                            // Three asteroids, four turrets and a transport. With no tracked
                            // enemies this case advances at once and sets the 16 second pause.
                            SpawnAsteroids(asteroid, 3, 3);
                            SpawnAsteroids(asteroidTurret, 4, 4);
                            SpawnEnemyTransport(1, 1);
                            waveSpawned = true;
                        }
                        if (waveSpawned && enemies.Count == 0)
                        {
                            level3CurrWaveCount++;
                            waveSpawnDelay = level3Wave0Delay * 4f;
                            waveSpawned = false;
                        }
                        break;
                    case 6:
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else if (waveSpawned == false)
                        {
                            // Six asteroids and two pods, with nothing tracked, before the 4
                            // second pause leading to the boss.
                            SpawnAsteroids(asteroid, 6, 6);
                            SpawnRescuePod(2, 2);
                            waveSpawned = true;
                        }
                        if (waveSpawned && enemies.Count == 0)
                        {
                            level3CurrWaveCount++;
                            waveSpawnDelay = level3Wave0Delay;
                            waveSpawned = false;
                        }
                        break;
                    case 7:
                        if (waveSpawnDelay > 0)
                        {
                            waveSpawnDelay -= Time.deltaTime;
                        }
                        else if (waveSpawned == false)
                        {
                            // Boss start music
                            audioManager.SetBossMusic(2);
                            // Spawn boss
                            SpawnEnemies(enemyType5, 1, 1);
                            inBossFight = true;
                            waveSpawned = true;
                        }
                        // Spawn NPCs when the boss is alive
                        if (firstReinforcementSpawned == false)
                        {
                            if (currentAllies < maxAllies)
                            {
                                if (remainingTimeUntilReinforcements > 0)
                                {
                                    remainingTimeUntilReinforcements -= Time.deltaTime;
                                }
                                else
                                {
                                    SpawnAllies();
                                    firstReinforcementSpawned = true;
                                }
                            }
                        }
                        else if (currentAllies < maxAllies)
                        {
                            if (remainingTimeUntilReinforcements > 0)
                            {
                                remainingTimeUntilReinforcements -= Time.deltaTime;
                            }
                            else
                            {
                                SpawnAllies();
                                remainingTimeUntilReinforcements = timeBetweenReinforcements;
                            }
                        }
                        if (waveSpawned && enemies.Count == 0)
                        {
                            // The boss's death plays music 3 and turns off the boss crates. After
                            // 4 seconds the counter passes 7, which ends the level.
                            audioManager.SetBossMusic(3);
                            level3CurrWaveCount++;
                            waveSpawnDelay = level3Wave0Delay;
                            waveSpawned = false;
                            inBossFight = false;
                        }
                        break;
                }
            }
        }
        // End the game if we're at the last wave and all enemies have been killed
        else if (level3CurrWaveCount > level3MaxWaveCount && enemies.Count == 0)
        {
            endLevel.SetEndOfLevel(true);
        }
    }
    // Test spawns
    // Level 1*************************************************************
    // Spawn enemy type 1s, asteroids and an item crate
    private int T1MaxWaveCount = 1;
    /// <summary>
    /// The minimum and maximum passed to SpawnEnemies are equal, so exactly 7 EnemyType1s spawn.
    /// </summary>
    private int T1EnemyType1SpawnCount = 7;
    private int T1AsteroidSpawnCount = 4;
    private int T1ItemCrateSpawnCount = 1;
    /// <summary>
    /// SetBackground reads these background level values in Start, even though they are declared
    /// down here next to the test settings.
    /// </summary>
    private int T1BackgroundLevel = 1;
    private void TestLevel1Spawns()
    {
        // A single burst: 7 EnemyType1s, 4 asteroids and one crate. Once the enemies list is empty
        // and the following 10 second pause has run out, SetReadyForEndOfLevel is called on every
        // frame.
        if (playerController.GetPlayerHasControl() && T1CurrWaveCount < T1MaxWaveCount)
        {
            if (waveSpawnDelay > 0)
            {
                waveSpawnDelay -= Time.deltaTime;
            }
            else
            {
                SpawnEnemies(enemyType1, T1EnemyType1SpawnCount, T1EnemyType1SpawnCount); // Enemy Type 1s
                SpawnAsteroids(asteroid, T1AsteroidSpawnCount, T1AsteroidSpawnCount); // Asteroids
                // Each loop pass calls SpawnItemCrates, so with a count above 1 the crates would
                // alternate between the right and left sides.
                for (int i = 0; i < T1ItemCrateSpawnCount; i++)
                {
                    SpawnItemCrates();
                }
                T1CurrWaveCount++;
                waveSpawnDelay = wave1SpawnDelay;
            }
        }
        else if (T1CurrWaveCount >= T1MaxWaveCount && enemies.Count == 0)
        {
            if (waveSpawnDelay > 0)
            {
                waveSpawnDelay -= Time.deltaTime;
            }
            else
            {
                uiController.SetReadyForEndOfLevel(true);
            }
        }
    }
    // Level 2*************************************************************
    // Spawn both enemy types and asteroids.
    private int T2MaxWaveCount = 1;
    private int T2EnemyType1SpawnCount = 7;
    private int T2EnemyType2SpawnCount = 4;
    private int T2AsteroidSpawnCount = 5;
    private int T2ItemCrateSpawnCount = 1;
    private int T2BackgroundLevel = 1;

    private void TestLevel2Spawns()
    {
        // Same shape as TestLevel1, with 7 EnemyType1s, 4 EnemyType2s, 5 asteroids and a crate in
        // a single burst.
        if (playerController.GetPlayerHasControl() && T2CurrWaveCount < T2MaxWaveCount)
        {
            if (waveSpawnDelay > 0)
            {
                waveSpawnDelay -= Time.deltaTime;
            }
            else
            {
                SpawnEnemies(enemyType1, T2EnemyType1SpawnCount, T2EnemyType1SpawnCount); // Enemy Type 1s
                SpawnEnemies(enemyType2, T2EnemyType2SpawnCount, T2EnemyType2SpawnCount); // Enemy Type 2s
                SpawnAsteroids(asteroid, T2AsteroidSpawnCount, T2AsteroidSpawnCount); // Asteroids
                for (int i = 0; i < T2ItemCrateSpawnCount; i++)
                {
                    SpawnItemCrates();
                }
                T2CurrWaveCount++;
                waveSpawnDelay = wave1SpawnDelay;
            }
        }
        else if (T2CurrWaveCount >= T2MaxWaveCount && enemies.Count == 0)
        {
            if (waveSpawnDelay > 0)
            {
                waveSpawnDelay -= Time.deltaTime;
            }
            else
            {
                uiController.SetReadyForEndOfLevel(true);
            }
        }
    }
    // Level 3*************************************************************
    // Spawn enemy type 2s, asteroids, and turrets.
    private int T3MaxWaveCount = 2;
    /// <summary>
    /// Counts grow by wave index: wave 0 has 3 EnemyType2s, 4 asteroids and 3 turrets; wave 1 has
    /// 6, 6 and 5. Each wave is followed by a 10 second pause.
    /// </summary>
    private int T3EnemyType2SpawnCount = 3;
    private int T3TurretSpawnCount = 3;
    private int T3AsteroidSpawnCount = 4;
    private int T3ItemCrateSpawnCount = 1;
    private int T3BackgroundLevel = 2;

    private void TestLevel3Spawns()
    {
        if (playerController.GetPlayerHasControl() && T3CurrWaveCount < T3MaxWaveCount)
        {
            if (waveSpawnDelay > 0)
            {
                waveSpawnDelay -= Time.deltaTime;
            }
            else
            {
                // The minimum and maximum are the same value, so each count is exact. For
                // T3CurrWaveCount 1 that gives 3 + 1 × 3 = 6 EnemyType2s.
                SpawnEnemies(enemyType2, T3EnemyType2SpawnCount + T3CurrWaveCount * 3, T3EnemyType2SpawnCount + T3CurrWaveCount * 3); // Enemy Type 2s
                SpawnAsteroids(asteroid, T3AsteroidSpawnCount +T3CurrWaveCount * 2, T3AsteroidSpawnCount+ T3CurrWaveCount * 2); // Asteroids
                SpawnAsteroids(asteroidTurret, T3TurretSpawnCount + T3CurrWaveCount * 2, T3TurretSpawnCount + T3CurrWaveCount * 2); // Turrets
                for (int i = 0; i < T3ItemCrateSpawnCount; i++)
                {
                    SpawnItemCrates();
                }
                T3CurrWaveCount++;
                waveSpawnDelay = wave1SpawnDelay;
            }
        }
        else if (T3CurrWaveCount >= T3MaxWaveCount && enemies.Count == 0)
        {
            if (waveSpawnDelay > 0)
            {
                waveSpawnDelay -= Time.deltaTime;
            }
            else
            {
                uiController.SetReadyForEndOfLevel(true);
            }
        }
    }
    // Level 4 *************************************************************
    // Simulate wave 3/4 in chapter 1
    private int T4MaxWaveCount = 3;
    /// <summary>
    /// Wave 0 has 12 asteroids and 2 pods. Wave 1 has 10 turrets and 2 pods. Wave 2 has 4
    /// EnemyType3s, 12 − 9 = 3 asteroids and a transport. A crate comes with every wave.
    /// </summary>
    private int T4EnemyType3SpawnCount = 4;
    private int T4TurretSpawnCount = 10;
    private int T4AsteroidSpawnCount = 12;
    private int T4TransportSpawnCount = 1;
    private int T4RescuePodSpawnCount = 2;
    private int T4ItemCrateSpawnCount = 1;
    private int T4BackgroundLevel = 3;

    private void TestLevel4Spawns()
    {
        // Each wave is spawned whole in one call and is followed by a 10 second pause. The waves
        // do not wait for kills until the final end check.
        if (playerController.GetPlayerHasControl() && T4CurrWaveCount < T4MaxWaveCount)
        {
            if (waveSpawnDelay > 0)
            {
                waveSpawnDelay -= Time.deltaTime;
            }
            else
            {
                // Transport wave
                if (T4CurrWaveCount == 2)
                {
                    SpawnEnemies(enemyType3, T4EnemyType3SpawnCount, T4EnemyType3SpawnCount); // Enemy Type 3s
                    SpawnAsteroids(asteroid, T4AsteroidSpawnCount - 9, T4AsteroidSpawnCount - 9); // Asteroids
                    SpawnEnemyTransport(T4TransportSpawnCount, T4TransportSpawnCount);
                }
                // Rescue pod wave
                else if (T4CurrWaveCount == 1)
                {
                    SpawnAsteroids(asteroidTurret, T4TurretSpawnCount, T4TurretSpawnCount); // Turrets
                    SpawnRescuePod(T4RescuePodSpawnCount, T4RescuePodSpawnCount);
                }
                else
                {
                    SpawnAsteroids(asteroid, T4AsteroidSpawnCount, T4AsteroidSpawnCount); // Asteroids
                    SpawnRescuePod(T4RescuePodSpawnCount, T4RescuePodSpawnCount);
                }
                for (int i = 0; i < T4ItemCrateSpawnCount; i++)
                {
                    SpawnItemCrates();
                }
                T4CurrWaveCount++;
                waveSpawnDelay = wave1SpawnDelay;
            }

        }
        else if (T4CurrWaveCount >= T4MaxWaveCount && enemies.Count == 0)
        {
            if (waveSpawnDelay > 0)
            {
                waveSpawnDelay -= Time.deltaTime;
            }
            else
            {
                uiController.SetReadyForEndOfLevel(true);
            }
        }
    }
    // Level 5*************************************************************
    // Level 5 boss test
    private int T5MaxWaveCount = 1;
    /// <summary>
    /// Gap between the extra-content batches while the TestLevel5 boss lives.
    /// </summary>
    private float T5ItemSpawnDelay = 15f;
    private int T5EnemyType4SpawnCount = 1;
    private int T5AsteroidSpawnCount = 2;
    private int T5TurretSpawnCount = 1;
    private int T5TransportSpawnCount = 1;
    private int T5RescuePodSpawnCount = 2;
    private int T5ItemCrateSpawnCount = 1;
    private int T5BackgroundLevel = 3;

    private void TestLevel5Spawns()
    {
        // The boss spawns first. After the 10 second pause, a batch of a crate, 2 asteroids, a
        // turret, a transport and 2 pods comes every 15 seconds until SetBossDefeated(true).
        if (playerController.GetPlayerHasControl() && T5CurrWaveCount < T5MaxWaveCount)
        {
            if (waveSpawnDelay > 0)
            {
                waveSpawnDelay -= Time.deltaTime;
            }
            else
            {
                // Spawn the boss for the wave
                SpawnEnemies(enemyType4, T5EnemyType4SpawnCount, T5EnemyType4SpawnCount); // Enemy Type 4s
                T5CurrWaveCount++;
                waveSpawnDelay = wave1SpawnDelay;
            }
        }
        // Spawn the boss and extra content
        else if (T5CurrWaveCount >= T5MaxWaveCount && !bossDefeated)
        {
            // This timer starts at zero, so the first batch comes on the first call after the boss
            // wave's pause.
            if (T5CurrItemSpawnDelay > 0)
            {
                T5CurrItemSpawnDelay -= Time.deltaTime;
            }
            else
            {
                for (int i = 0; i < T5ItemCrateSpawnCount; i++)
                {
                    SpawnItemCrates();
                }
                SpawnAsteroids(asteroid, T5AsteroidSpawnCount, T5AsteroidSpawnCount); // Asteroids
                SpawnAsteroids(asteroidTurret, T5TurretSpawnCount, T5TurretSpawnCount); // Turrets
                SpawnEnemyTransport(T5TransportSpawnCount, T5TransportSpawnCount);
                SpawnRescuePod(T5RescuePodSpawnCount, T5RescuePodSpawnCount);
                T5CurrItemSpawnDelay = T5ItemSpawnDelay;
            }
        }
        else if (T5CurrWaveCount >= T5MaxWaveCount && bossDefeated)
        {
            if (waveSpawnDelay > 0)
            {
                waveSpawnDelay -= Time.deltaTime;
            }
            else
            {
                uiController.SetReadyForEndOfLevel(true);
            }
        }
    }
    /// <summary>
    /// Spawns a random count of one enemy prefab, chooses its position and rotation by prefab name
    /// and animation flags, and adds each new enemy to the enemies list so it gates wave progress.
    /// </summary>
    private void SpawnEnemies(GameObject enemyType, int minEnemies = 1, int maxEnemies = 1, bool shouldFlee = false, bool useAnimation = false, int animation = 0)
    {
        // The integer Random.Range excludes its upper bound, so maxEnemies + 1 makes the maximum
        // reachable: (0, 2) yields 0, 1 or 2, and (7, 7) yields exactly 7.
        int numberToSpawn = Random.Range(minEnemies, maxEnemies + 1);
        for (int i = 0; i < numberToSpawn; i++)
        {
            // EnemyType3, EnemyType4 and EnemyType5 spawn unrotated, and every other type at 270
            // degrees. The choice is written into the shared downAngle field.
            if (enemyType.name == "EnemyType3" || enemyType.name == "EnemyType4" || enemyType.name == "EnemyType5")
            {
                downAngle.Set(0f, 0f, 0f);
            }
            else
            {
                downAngle.Set(0f, 0f, 270f);
            }
            GameObject tempEnemy = null;
            // Animated spawns: EnemyType1 at RightSpawnNode2. EnemyType2 with animation 1, and
            // EnemyType3, 13 units left of T3Anim1Node. EnemyType2 with animation 2 at a random
            // Spawn node.
            if (useAnimation == true)
            {
                switch (enemyType.name)
                {
                    case "EnemyType1":
                        // Spawn an enemy at node down the right
                        tempEnemy = Instantiate(enemyType, T1AnimNode1.transform.position, Quaternion.Euler(downAngle));
                        break;
                    case "EnemyType2":
                        switch (animation)
                        {
                            case 1:
                                Vector3 animPosition = T2AnimNode1.transform.position;
                                animPosition.x -= 13f;
                                // Spawn an enemy at node down the right
                                tempEnemy = Instantiate(enemyType, animPosition, Quaternion.Euler(downAngle));
                                break;
                            case 2:
                                // Spawn an enemy at node down the right
                                tempEnemy = Instantiate(enemyType, spawnNodes[Random.Range(0, spawnNodes.Length)].transform.position, Quaternion.Euler(downAngle));
                                break;
                        }
                        break;
                    case "EnemyType3":
                        Vector3 t3AnimPosition = T2AnimNode1.transform.position;
                        t3AnimPosition.x -= 13f;
                        // Spawn an enemy at node down the right
                        tempEnemy = Instantiate(enemyType, t3AnimPosition, Quaternion.Euler(downAngle));
                        break;
                }
                // Animations
                EnemyType1 enemy1 = tempEnemy.GetComponent<EnemyType1>();
                if (enemy1)
                {
                    enemy1.SetUseAnimation(true, animation);
                }
                EnemyType2 enemy2 = tempEnemy.GetComponent<EnemyType2>();
                if (enemy2)
                {
                    enemy2.SetUseAnimation(animation);
                    if(animation == 1)
                    {
                        enemy2.SetTargetPosition(T2AnimNode1.transform.position);
                    }
                }
                EnemyType3 enemy3 = tempEnemy.GetComponent<EnemyType3>();
                if (enemy3)
                {
                    enemy3.SetUseAnimation(animation);
                    enemy3.SetTargetPosition(T2AnimNode1.transform.position);
                }
            }
            else if (enemyType.name == "EnemyType4") // Boss node
            {
                tempEnemy = Instantiate(enemyType, bossNode.transform.position, Quaternion.Euler(downAngle));
            }
            else
            {
                // Spawn an enemy at a random spawn node that's equal to or less than the length of the enemySpawnNodes array
                tempEnemy = Instantiate(enemyType, spawnNodes[Random.Range(0, spawnNodes.Length)].transform.position, Quaternion.Euler(downAngle));
            }
            // Add the enemy to the enemies array
            enemies.Add(tempEnemy);
            // The flee flag is applied only in the TestLevel scenes, to the first of EnemyType1,
            // EnemyType2 or EnemyType3 found on the new enemy.
            switch (sceneName)
            {
                case "TestLevel1":
                case "TestLevel2":
                case "TestLevel3":
                case "TestLevel4":
                case "TestLevel5":
                    EnemyType1 enemy1 = tempEnemy.GetComponent<EnemyType1>();
                    if (enemy1)
                    {
                        enemy1.SetFleeBehavior(shouldFlee);
                    }
                    else
                    {
                        EnemyType2 enemy2 = tempEnemy.GetComponent<EnemyType2>();
                        if (enemy2)
                        {
                            enemy2.SetFleeBehavior(shouldFlee);
                        }
                        else
                        {
                            EnemyType3 enemy3 = tempEnemy.GetComponent<EnemyType3>();
                            if (enemy3)
                            {
                                enemy3.SetFleeBehavior(shouldFlee);
                            }
                        }
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Spawns asteroids or turrets at random AsteroidSpawn nodes, aiming each one by the node's
    /// name. None of them are added to the enemies list.
    /// </summary>
    private void SpawnAsteroids(GameObject asteroidType, int minAsteroids = 1, int maxAsteroids = 1)
    {
        // The integer Random.Range excludes its upper bound, so the +1 makes maxAsteroids reachable.
        int numberToSpawn = Random.Range(minAsteroids, maxAsteroids + 1);
        for (int i = 0; i < numberToSpawn; i++)
        {
            // Get a random spawn node 
            int spawnNode = Random.Range(0, asteroidSpawnNodes.Length);
            // Get a random number between 0 and 100
            int pointAtPlayerRoll = Random.Range(0, 100);
            Vector3 direction = Vector3.zero;
            // Assign direction depending on name of node
            switch (asteroidSpawnNodes[spawnNode].name)
            {
                // Default
                case "LeftCorner":
                    direction.Set(4f, -4f, 0f);
                    break;
                case "RightCorner":
                    direction.Set(-4f, -4f, 0f);
                    break;
                case "TopLeft":
                    direction.Set(4f, -1f, 0f);
                    break;
                case "MiddleLeft":
                    direction.Set(4f, 0f, 0f);
                    break;
                case "BottomLeft":
                    direction.Set(4f, 1f, 0f);
                    break;
                // Flip to right
                case "TopRight":
                    direction.Set(-4f, -1f, 0f);
                    break;
                case "MiddleRight":
                    direction.Set(-4f, 0f, 0f);
                    break;
                case "BottomRight":
                    direction.Set(-4f, 1f, 0f);
                    break;
                // Ugly top shaft
                case "UpperLeftMost":
                    direction.Set(2f, -4f, 0f);
                    break;
                case "UpperLeftMiddle":
                    direction.Set(1f, -4f, 0f);
                    break;
                case "UpperLeftLeast":
                    direction.Set(0f, -4f, 0f);
                    break;
                case "UpperRightLeast":
                    direction.Set(0f, -4f, 0f);
                    break;
                case "UpperRightMiddle":
                    direction.Set(-1f, -4f, 0f);
                    break;
                case "UpperRightMost":
                    direction.Set(-2f, -4f, 0f);
                    break;
            }
            // Spawn the asteroids
            if (asteroidType.name == "Asteroid")
            {
                Asteroid tempAsteroid = Instantiate(asteroidType, asteroidSpawnNodes[spawnNode].transform.position, Quaternion.identity).GetComponent<Asteroid>();
                tempAsteroid.SetDirection(direction);
                if (pointAtPlayerRoll >= 90)
                {
                    tempAsteroid.SetPointAtPlayer(true);
                }
            }
            else
            {
                Turret tempTurret = Instantiate(asteroidType, asteroidSpawnNodes[spawnNode].transform.position, Quaternion.identity).GetComponent<Turret>();
                tempTurret.SetDirection(direction);
                if (pointAtPlayerRoll >= 90)
                {
                    tempTurret.SetPointAtPlayer(true);
                }
            }
        }
    }
    /// <summary>
    /// Places a random number of rescue pods at random PodSpawnNode positions. A node can be picked
    /// twice, and pods are not tracked as enemies.
    /// </summary>
    private void SpawnRescuePod(int minPods = 1, int maxPods = 1)
    {
        int numberToSpawn = Random.Range(minPods, maxPods + 1);
        for (int i = 0; i < numberToSpawn; i++)
        {
            // Spawn the pods
            Instantiate(rescuePod, rescuePodNodes[Random.Range(0, rescuePodNodes.Length)].transform.position, Quaternion.identity);
        }
    }
    /// <summary>
    /// Transports spawn at a random TransportNode, turned 90 degrees about z, and are not added to
    /// the enemies list, so waves containing them move on by time or by other enemies.
    /// </summary>
    private void SpawnEnemyTransport(int minTransports = 1, int maxTransports = 1)
    {
        int numberToSpawn = Random.Range(minTransports, maxTransports + 1);
        for (int i = 0; i < numberToSpawn; i++)
        {

            // For some reason the transport spawns 90 degrees off from what it seems like the rotation should be
            Instantiate(enemyTransport, transportNodes[Random.Range(0, transportNodes.Length)].transform.position, Quaternion.Euler(new Vector3(0, 0, 90)));
        }
    }
    // Spawn allies
    public void SpawnAllies()
    {
        // Spawn left, also when the left ally is lost while the right one lives
        GameObject tempAlly = null;
        // Side choice: with 0 allies the new one goes left; with 1 ally and the left one alive it
        // goes right; if the left ally has been destroyed, the next one goes left again whatever
        // the count.
        if (currentAllies % 2 == 0 || leftAlly == null)
        {
            tempAlly = Instantiate(npc, leftAllySpawnPosition, Quaternion.identity);
            leftAlly = tempAlly;
            tempAlly.GetComponent<Cutscene1AI>().enabled = false;
            tempAlly.GetComponent<NPCController>().SetTargetPosition(npcLeftFollowPosition);
        }
        else
        {
            tempAlly = Instantiate(npc, rightAllySpawnPosition, Quaternion.identity);
            tempAlly.GetComponent<Cutscene1AI>().enabled = false;
            tempAlly.GetComponent<NPCController>().SetTargetPosition(npcRightFollowPosition);
        }
        // The count rises for either side, and DecrementAllyCount is the only thing that lowers
        // it.
        currentAllies++;
        // Tell the npc to move to their position
        tempAlly.GetComponent<NPCController>().SetMoveToPosition(true);
    }
    /// <summary>
    /// Shrinks the enemy to 0.4 of its current scale, moves it to the Cutscene layer, tints it gray
    /// and tags it CutsceneEnemy. enemyType 1 and 2 only stop fighting, while 3 also gives
    /// Cutscene1AI its T3 flag and speed.
    /// </summary>
    private void SetEnemyInBackground(ref GameObject enemy, int enemyType, float speed = 1f)
    {
        // Make the enemy smaller
        enemy.transform.localScale *= 0.4f;
        // Make the enemy invulnerable
        enemy.layer = LayerMask.NameToLayer("Cutscene");
        // Change the sprite to gray scale
        enemy.GetComponent<SpriteRenderer>().color = Color.gray;
        // Change their tag to CutsceneEnemy
        enemy.tag = "CutsceneEnemy";
        switch (enemyType)
        {
            case 1:
                enemy.GetComponent<EnemyType1>().SetFighting(false);
                break;
            case 2:
                enemy.GetComponent<EnemyType2>().SetFighting(false);
                break;
            case 3:
                enemy.GetComponent<EnemyType3>().SetFighting(false);
                enemy.GetComponent<Cutscene1AI>().SetIsT3(true);
                enemy.GetComponent<Cutscene1AI>().SetNPCSpeed(speed);
                break;
        }
    }
    /// <summary>
    /// Gives a cutscene NPC the same shrink, layer and tint, moves it to z 5, and sends it downward
    /// at 4 units per second with its ion trail off.
    /// </summary>
    private void SetNPCInBackground(ref GameObject npc)
    {
        // Make the enemy smaller
        npc.transform.localScale *= 0.4f;
        // Make the enemy invulnerable
        npc.layer = LayerMask.NameToLayer("Cutscene");
        // Change the sprite to gray scale
        npc.GetComponent<SpriteRenderer>().color = Color.gray;
        NPCController tempController = npc.GetComponent<NPCController>();
        tempController.SetPosition(new Vector3(npc.transform.position.x, npc.transform.position.y, 5f));
        tempController.SetVelocity(new Vector3(0.0f, -4.0f, 0.0f));
        tempController.EnableIonTrail(false);
    }
    /// <summary>
    /// Public so that other components can match an explosion to the background cutscene: the same
    /// 0.4 scale and gray tint, without changing its layer.
    /// </summary>
    public void SetExplosionInBackground(ref GameObject explosion)
    {
        // Make the enemy smaller
        explosion.transform.localScale *= 0.4f;
        // Change the sprite to gray scale
        explosion.GetComponent<SpriteRenderer>().color = Color.gray;
    }

    // Decrement allies
    public void DecrementAllyCount()
    {
        // Reset max time 
        remainingTimeUntilReinforcements = timeBetweenReinforcements;
        // The reinforcement timer restarts at 6 seconds before the count drops. The count is
        // clamped at zero, so extra calls cannot push it negative.
        currentAllies--;
        if(currentAllies < 0)
        {
            currentAllies = 0;
        }
    }
    /// <summary>
    /// Current ally count as tracked here, which can differ from the number of allies actually
    /// alive if an ally is removed without DecrementAllyCount being called.
    /// </summary>
    public int GetAllyCount()
    {
        return currentAllies;
    }
    // Wait for next wave
    private void WaitForNextWave()
    {
        // Called by Update only while the shared delay is positive. spawnRate scales how fast that
        // delay runs out.
        waveSpawnDelay -= Time.deltaTime * spawnRate;
    }
    // Reset the frequency of crate spawns
    private void ResetCrateSpawn()
    {
        // Clears the count that SpawnItemCrates raises.
        crateCount = 0;
    }
    // Spawn an item crate
    public void SpawnItemCrates()
    {
        GameObject crate;
        Vector3 rightSpawnAngle = new Vector3(0, 0, -90);
        Vector3 leftSpawnAngle = new Vector3(0, 0, 90);
        // Alternate the crate spawn every time we spawn a crate
        spawnCrateOnRight = !spawnCrateOnRight;
        // Spawn on the right
        if (spawnCrateOnRight)
        {
            crate = Instantiate(prisoner, rightNPCCratePosition, Quaternion.Euler(rightSpawnAngle));
            crate.GetComponent<Prisoner>().SetGoingRight(false);
        }
        // Spawn on the left
        else
        {
            crate = Instantiate(prisoner, leftNPCCratePosition, Quaternion.Euler(leftSpawnAngle));
            crate.GetComponent<Prisoner>().SetGoingRight(true);
        }
        // Make it smaller
        crate.transform.localScale *= 0.333f;
        // Make the crate return to idle it spawns
        crate.GetComponent<Prisoner>().SetReturning(true);
        // Every crate adds one, and only ResetCrateSpawn clears the count.
        crateCount++;
    }
    /// <summary>
    /// Extra lives reuse the rescue pod nodes, so at least one PodSpawnNode must exist wherever
    /// this is called.
    /// </summary>
    public void SpawnExtraLife(int minLives = 1, int maxLives = 1)
    {
        int numberToSpawn = Random.Range(minLives, maxLives + 1);
        for (int i = 0; i < numberToSpawn; i++)
        {
            Instantiate(extraLife, rescuePodNodes[Random.Range(0, rescuePodNodes.Length)].transform.position, Quaternion.identity);
        }
    }
    /// <summary>
    /// The count is the list as of the last prune at the end of Update, plus any enemies spawned
    /// since that prune.
    /// </summary>
    public int GetEnemyCount()
    {
        return enemies.Count;
    }
}
