/*
 * Runs the end-of-mission sequence as a frame-by-frame state machine in Update, which only starts
 * once another script sets atEndofLevel through SetEndOfLevel. When the spawn manager reports zero
 * enemies, it freezes the player, stops the player and allied NPCs from firing, pulls kill counts
 * and scores from the UI controller by ref, and fills a 26-entry array with the stat texts. The
 * player and two spawned NPCs then lerp into formation, and when the left NPC arrives the stats
 * panel opens, where DisplayLevelStats reveals and counts up each text in turn. DisablePointsPanel
 * ends that phase, after which everyone moves upward, the background speeds up and a fade panel
 * darkens until the next scene loads. In Level3 an epilogue text fades in and scrolls before the
 * final fade, and the UI controller's continue display is shown instead of a scene load.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// This file handles the UI element for a level reward sreen, where it
// spawns the NPCs and SR-02s, moves the player and NPCs offscreen, shows
// the current level points, and loads the next level or main menu
public class EndLevel: MonoBehaviour
{
    /// <summary>
    /// Found in Start by the object name "Player1"; its transform is lerped into formation and
    /// later off the top of the screen.
    /// </summary>
    private PlayerController playerController;
    /// <summary>
    /// Assigned only when the enemy count first reaches zero; the Level3 outro calls SetCanFire on
    /// it every frame.
    /// </summary>
    private PlayerProjectiles playerProjectiles;
    [SerializeField] private Text endText;
    [SerializeField] private Background background;
    private SpawnManager spawnManager;
    [SerializeField] private GameObject npc;
    private GameObject leftNPC;
    private GameObject rightNPC;
    /// <summary>
    /// Grows by moveSpeed per second and is passed as the Lerp t. Each Lerp starts from the NPC's
    /// current position, so every frame closes a growing share of the remaining gap and the motion
    /// slows as it nears the slot.
    /// </summary>
    private float npcMoveFraction;
    /// <summary>
    /// Spawn points sit at y -25, well below the formation slots, so the NPCs rise into place.
    /// </summary>
    private Vector3 leftNPCSpawnPosition;
    private Vector3 rightNPCSpawnPosition;
    private Vector3 leftNPCEndPosition;
    private Vector3 rightNPCEndPosition;
    private Vector3 leftNPCStartPosition;
    private Vector3 rightNPCStartPosition;
    /// <summary>
    /// Shown once the left NPC reaches its slot and hidden by DisablePointsPanel or the outro
    /// branch.
    /// </summary>
    [SerializeField] private GameObject EndOfLevelPanel;
    /// <summary>
    /// Activated and selected in the event system when the mission total finishes counting, so a
    /// controller can press it.
    /// </summary>
    [SerializeField] private GameObject continueButton;
    /// <summary>
    /// Only moved in Level3, where it scrolls upward in local UI coordinates.
    /// </summary>
    [SerializeField] private GameObject epilogueText;

    /// <summary>
    /// Assigned to the six row images per scene in SetupEnemySprites.
    /// </summary>
    [SerializeField] private Sprite type1Sprite;
    [SerializeField] private Sprite type2Sprite;
    [SerializeField] private Sprite type3Sprite;
    [SerializeField] private Sprite type4Sprite;
    [SerializeField] private Sprite type5Sprite;
    [SerializeField] private Sprite transportSprite;
    [SerializeField] private Sprite turretSprite;
    /// <summary>
    /// Row icons. DisplayLevelStats enables each one when the reveal reaches the first entry of its
    /// row.
    /// </summary>
    [SerializeField] private Image firstPositionRenderer;
    [SerializeField] private Image secondPositionRenderer;
    [SerializeField] private Image thirdPositionRenderer;
    [SerializeField] private Image fourthPositionRenderer;
    [SerializeField] private Image fifthPositionRenderer;
    [SerializeField] private Image sixthPositionRenderer;

    /// <summary>
    /// These four groups of six are packed into textObjects by StoreTextObjectsInArray as rows of X
    /// text, kill count, equals text and score.
    /// </summary>
    [SerializeField] private GameObject firstXText;
    [SerializeField] private GameObject secondXText;
    [SerializeField] private GameObject thirdXText;
    [SerializeField] private GameObject fourthXText;
    [SerializeField] private GameObject fifthXText;
    [SerializeField] private GameObject sixthXText;
    [SerializeField] private GameObject firstEqualText;
    [SerializeField] private GameObject secondEqualText;
    [SerializeField] private GameObject thirdEqualText;
    [SerializeField] private GameObject fourthEqualText;
    [SerializeField] private GameObject fifthEqualText;
    [SerializeField] private GameObject sixthEqualText;
    [SerializeField] private GameObject firstPositionKillCount;
    [SerializeField] private GameObject secondPositionKillCount;
    [SerializeField] private GameObject thirdPositionKillCount;
    [SerializeField] private GameObject fourthPositionKillCount;
    [SerializeField] private GameObject fifthPositionKillCount;
    [SerializeField] private GameObject sixthPositionKillCount;
    [SerializeField] private GameObject firstPositionKillScore;
    [SerializeField] private GameObject secondPositionKillScore;
    [SerializeField] private GameObject thirdPositionKillScore;
    [SerializeField] private GameObject fourthPositionKillScore;
    [SerializeField] private GameObject fifthPositionKillScore;
    [SerializeField] private GameObject sixthPositionKillScore;
    [SerializeField] private GameObject missionTotalText;
    [SerializeField] private GameObject totalPointsText;

    /// <summary>
    /// The size of 26 is six rows of four entries plus the mission total label and value. Array
    /// order is also the reveal order.
    /// </summary>
    private GameObject[] textObjects = new GameObject[26];  // the list of all in game objects that need to be updated
    /// <summary>
    /// Only ever increases. Level1 jumps it by 9 to skip the unused rows.
    /// </summary>
    private int textObjectsIndex; // the current object in question for updating positions and punches
    private UIController uiController;
    private PauseOptions pauseOptions;
    private float timeBetweenStringReveal = 0.65f;  // time between when string displays on screen and when it counts up or to the right
    /// <summary>
    /// Base step per frame for a count-up, multiplied by the row's incrementMultiplier and by
    /// scoreTallyMultiplier. For example, the Level2 third-row score with multiplier 120 rises by
    /// 1200 a frame.
    /// </summary>
    private int countUpwardsRate = 10;
    /// <summary>
    /// Stays 1 until SkipScoreTally raises it to 1000.
    /// </summary>
    private int scoreTallyMultiplier = 1;

    private Vector3 firstIconPosition;
    private Vector3 secondIconPosition;
    private float remainingTimeBetweenStringReveal;
    private int startingType1Count;
    private int startingType2Count;
    private int startingType3Count;
    private int startingType4Count;
    private int startingType5Count;
    private int startingTransportCount;
    private int startingTurretCount;

    /// <summary>
    /// Kill counts per enemy type, filled by ref in GetScoreAndKills and used as the final values
    /// of the count rows.
    /// </summary>
    private int type1Count;
    private int type2Count;
    private int type3Count;
    private int type4Count;
    private int type5Count;
    private int transportCount;
    private int turretCount;
    private int startingT1Score;
    private int startingT2Score;
    private int startingT3Score;
    private int startingT4Score;
    private int startingT5Score;
    private int startingTransportScore;
    private int startingTurretScore;
    /// <summary>
    /// Per-type point totals, filled by ref alongside the counts and used as the final values of
    /// the score rows.
    /// </summary>
    private int finalT1Score;
    private int finalT2Score;
    private int finalT3Score;
    private int finalT4Score;
    private int finalT5Score;
    private int finalTransportScore;
    private int finalTurretScore;

    private int startingTotalScore;
    /// <summary>
    /// Sum of all seven per-type scores, whether or not a level shows a row for each type.
    /// </summary>
    private int finalScore;

    private int numberOfPositions;
    /// <summary>
    /// Set when the mission total reaches finalScore; after that, DisplayLevelStats no longer looks
    /// up names or advances the index.
    /// </summary>
    private bool finishedTallying;
    /// <summary>
    /// Set only by DisablePointsPanel; it switches Update from the formation phase to the outro
    /// branches.
    /// </summary>
    private bool finishedWithStats;

    /// <summary>
    /// Level3 sets these in Start. Other scenes set them when the enemies are cleared.
    /// </summary>
    private Vector3 playerStartPosition;
    private Vector3 playerEndPosition;
    private Vector3 epilogueTextCurrentPosition;
    /// <summary>
    /// Local UI position; only set for Level3 in Start.
    /// </summary>
    private Vector3 epilogueTextEndPosition;

    /// <summary>
    /// The epilogue counts as arrived within this distance of its end position, or once it passes
    /// that height.
    /// </summary>
    private float positionThreshold = 1f;
    /// <summary>
    /// While it is active, Update leaves the cursor alone and IncreaseAlpha skips the Level3
    /// continue display.
    /// </summary>
    [SerializeField] private GameObject highScorePanel;

    /// <summary>
    /// Both IncreaseAlpha and SetAlphaForEpilogue raise this panel's alpha.
    /// </summary>
    [SerializeField] private Image fadePanel;
    /// <summary>
    /// Alpha gained per second. From a transparent start, a full fade takes about 2.9 s, and the
    /// epilogue's 0.5 threshold takes about 1.4 s.
    /// </summary>
    private const float transitionRate = 0.35f;
    private Color fadePanelColor;
    /// <summary>
    /// Cached in Start. Every level-specific branch keys on this name.
    /// </summary>
    private string sceneName;
    /// <summary>
    /// Added to the background scroll speed per second while moving off screen, so two seconds of
    /// the outro add 15.
    /// </summary>
    private const float scrollRate = 7.5f;
    /// <summary>
    /// Local units per second that the epilogue rises.
    /// </summary>
    private const float epilogueScrollRate = 200f;
    /// <summary>
    /// At 60 fps, the first frame's t is about 0.0008. It reaches 1 after 20 s, but the compounding
    /// Lerp brings objects close to their target much sooner.
    /// </summary>
    private float moveSpeed = 0.05f;
    private float fraction;
    private float moveUpFraction;
    /// <summary>
    /// Starts the remainingTimeUntilEnd countdown, which only runs during the formation phase and
    /// is compared with a third of this value, about 3.33 s.
    /// </summary>
    private const float timeUntilLevelEnd = 10f;
    private float remainingTimeUntilEnd;
    /// <summary>
    /// Delay before the NPCs spawn. It counts from the moment atEndofLevel is true and does not
    /// wait for the enemies to be cleared.
    /// </summary>
    private const float timeUntilNPCSpawn = 1f;
    private float remainingTimeUntilSpawn;
    /// <summary>
    /// Scales both countdowns. At 1 they run in real seconds.
    /// </summary>
    private float endLevelFinishRate = 1f;

    private bool npcMoving;
    private bool timeToSpawnNPC;
    private bool npcSpawned;
    /// <summary>
    /// Set from outside through SetEndOfLevel; nothing in Update's end sequence runs until it is
    /// true.
    /// </summary>
    private bool atEndofLevel;
    /// <summary>
    /// Guards the one-time setup that runs when the enemy count first hits zero.
    /// </summary>
    private bool endLevelSet;
    private bool finishedOutro;
    private bool movingOffScreen;
    /// <summary>
    /// Stops LoadNextLevel from being called again on later frames while alpha stays at or above 1.
    /// </summary>
    private bool newLevelLoaded;
    private bool statsUpdated;
    private bool displayStats;
    /// <summary>
    /// Set in the Level3 outro and starts SetAlphaForEpilogue each frame.
    /// </summary>
    private bool epilogueAlpha;
    private bool showEpilogue;
    /// <summary>
    /// Set when the epilogue reaches its end. It makes Update call IncreaseAlpha in Level3.
    /// </summary>
    private bool fadeToFinalScore;
    private bool hudHidden;

    private float timeAlive;

    /// <summary>
    /// Filled when the stats panel opens, to decide whether to hide the cursor.
    /// </summary>
    string[] joystickNames;

    // Start is called before the first frame update
    void Start()
    {
        // Start expects scene objects named SpawnManager, Player1 and HUD. GameObject.Find returns
        // null when a name is missing, and the GetComponent calls below would then throw.
        sceneName = SceneManager.GetActiveScene().name;

        // find spawn manager and get component
        spawnManager = GameObject.Find("SpawnManager").GetComponent<SpawnManager>();
        // handle to player control script
        playerController = GameObject.Find("Player1").GetComponent<PlayerController>();

        // get pause options for mouse settings
        uiController = GameObject.Find("HUD").GetComponent<UIController>();
        pauseOptions = uiController.GetComponent<PauseOptions>();


        // Level3 uses a higher formation and sets the player's start and end positions here,
        // because the enemy-clear step only sets them for other scenes.
        if (sceneName != "Level3")
        {
            // The NPCs sit at y -8, one unit below the player's slot of y -7, at x ±2.
            leftNPCStartPosition = new Vector3(-2, -8f, -0.03f);
            rightNPCStartPosition = new Vector3(2, -8f, -0.03f);
        }
        else
        {
            // Level3 places the NPCs at y 1 and the player at y 2.
            leftNPCStartPosition = new Vector3(-2, 1f, -0.03f);
            rightNPCStartPosition = new Vector3(2, 1f, -0.03f);
            playerStartPosition = new Vector3(0, 2f, -0.03f);
            playerEndPosition = new Vector3(0, 30f, -0.03f);
            epilogueTextEndPosition = new Vector3(-580f, 1050f, 0f);
        }

        // Shared by all scenes: the NPCs spawn at y -25 and leave toward y 30, keeping their x of
        // ±2.
        leftNPCSpawnPosition = new Vector3(-2f, -25f, -0.03f);
        leftNPCEndPosition = new Vector3(-2f, 30f, -0.03f);
        rightNPCSpawnPosition = new Vector3(2f, -25f, -0.03f);
        rightNPCEndPosition = new Vector3(2f, 30f, -0.03f);

        // Both timers start full, so the spawn delay and the formation countdown run from the
        // first end-of-level frame.
        remainingTimeUntilEnd = timeUntilLevelEnd;
        remainingTimeUntilSpawn = timeUntilNPCSpawn;
    }
    /// <summary>
    /// Each frame has three parts: cursor handling, the end-of-level state machine (skipped while
    /// paused), and the fade and epilogue steps, which run even when paused.
    /// </summary>
    void Update()
    {
        
          

            // to get out of screenlock start screen when moving mouse
            // if panel is on do nothing to cursor. player shouldnt see it
            if (EndOfLevelPanel.activeSelf == true)
            {
                // While the panel is up the cursor is unlocked; moving the mouse shows it, else it
                // stays as the panel left it (hidden for a controller).
                if ((Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0) && sceneName != "Level3")
                {
                    // In Level3, moving the mouse does not reveal the cursor.
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;
                }
                else
                {
                    Cursor.lockState = CursorLockMode.None;
                }
            }

            // if no panel is up and mouse move is toggled
            else if (!atEndofLevel && !pauseOptions.GetIsPaused() && !highScorePanel.activeSelf)
            {
                // When the toggle reads 1, the cursor is kept free and visible. Any other value
                // locks and hides it for normal play.
                if (pauseOptions.GetMouseMoveToggle() == 1)
                {
                    // just in case cursor is still hidden
                    if (!Cursor.visible)
                    {
                        Cursor.lockState = CursorLockMode.None;
                        Cursor.visible = true;
                    }
                }
                else
                {
                    Cursor.lockState = CursorLockMode.Locked;
                    Cursor.visible = false;
                }
            }
        

        // The whole sequence halts while paused, but IncreaseAlpha and the epilogue steps below
        // still run.
        if (atEndofLevel && !pauseOptions.GetIsPaused())
        {
            // Player stats are pushed to the HUD once per end sequence.
            if(!statsUpdated)
            {
                GameObject.Find("HUD").GetComponent<UIController>().SetPlayerStats();                 
                statsUpdated = true;
            }


            // Runs before the tally logic each frame and keeps running until the scene changes.
            if (movingOffScreen)
            {
                MoveEveryoneUpwards();
                IncreaseBackgroundScrollSpeed();
            }

            // if can spawn the NPCs
            if (!timeToSpawnNPC && remainingTimeUntilSpawn > 0)
            {
                // Once the timer reaches zero, the else branch sets the flag on the next frame.
                // With a 1 s delay and a rate of 1, the NPCs appear about a second after the end
                // flag.
                remainingTimeUntilSpawn -= Time.deltaTime * endLevelFinishRate;
            }
            else
            {
                timeToSpawnNPC = true;
            }

            // if it is time to spawn and we havent
            if (timeToSpawnNPC && !npcSpawned)
            {
                // One-shot, because SpawnNPCs sets npcSpawned.
                SpawnNPCs();
            }

            // if it is time to show the stats
            if (displayStats == true)
            {
                // Checked every frame of the panel. Any Jump press, positive Fire axis or left
                // click switches the tally to instant.
                if (Input.GetButtonDown("Jump") || Input.GetAxis("Fire") > 0 || Input.GetMouseButtonDown(0))
                {
                    SkipScoreTally();
                }

                // Advances the reveal by at most one step per frame.
                DisplayLevelStats();
            }

            // until we are finished with the stat slide
            if (!finishedWithStats)
            {
                // Only counts down while the stats phase is unfinished; the outro branch later
                // compares it with a third of its start value.
                remainingTimeUntilEnd -= Time.deltaTime * endLevelFinishRate;
                // if it hasnt reached the final position yet
                if (fraction < 1f)
                {
                    // formula for linear interpolation
                    fraction += Time.deltaTime * moveSpeed;
                    // Lerps from the current position, so the player eases toward the formation
                    // slot.
                    playerController.transform.position = Vector3.Lerp(playerController.transform.position,
                    playerStartPosition, fraction);
                }

                // if its within a certain distance
                if (npcSpawned && Vector3.Distance(leftNPC.transform.position, leftNPCStartPosition) > 0.1f)
                {
                    // Both NPCs use the same fraction and mirrored positions, so they arrive
                    // together. Only the left NPC's distance is checked, against a 0.1 threshold.
                    npcMoveFraction += Time.deltaTime * moveSpeed;
                    if (leftNPC)
                    {
                        leftNPC.transform.position = Vector3.Lerp(leftNPC.transform.position, leftNPCStartPosition,
                        npcMoveFraction);
                    }
                    if (rightNPC)
                    {
                        rightNPC.transform.position = Vector3.Lerp(rightNPC.transform.position, rightNPCStartPosition,
                        npcMoveFraction);
                    }
                }

                else if (leftNPC && Vector3.Distance(leftNPC.transform.position, leftNPCStartPosition) <= 0.1f
                    && !displayStats)
                {
                    // Runs once, guarded by displayStats. It clears the "Mission Complete!" text,
                    // opens the panel and starts the reveal.
                    endText.text = string.Empty;
                    EndOfLevelPanel.SetActive(true);
                    displayStats = true;
                    // Hides the cursor if any entry is a non-empty name. For example, with ["",
                    // "Pad"] the first entry sets it visible, then the second hides it and breaks.
                    // With no entries, visibility is left unchanged.
                    joystickNames = Input.GetJoystickNames();
                    foreach (string joystickName in joystickNames)
                    {
                        if (joystickName != string.Empty)
                        {
                            Cursor.visible = false;
                            break;
                        }
                        else
                        {
                            Cursor.visible = true;
                        }
                    }
                }
            } 

            // now ready to move off screen
            else if (!finishedOutro && finishedWithStats)
            {
                // Runs on the first frame after the stats. Moving off starts now only if under a
                // third of the countdown remains; otherwise the next frame's branch sets it for
                // non-Level3 scenes anyway.
                finishedOutro = true;
                // only level that has it different
                if (sceneName != "Level3" && !movingOffScreen && finishedWithStats && remainingTimeUntilEnd < timeUntilLevelEnd / 3)
                {
                    movingOffScreen = true;
                }
            }

            // move off screen after the outro
            else if (finishedOutro && finishedWithStats)
            {
                
                // level 3 just needs the text screen to fade in. 
                // the player and hud move down without us having to do anything
                if (sceneName != "Level3")
                {
                    // Set every frame of this phase, so the upward move and background speed-up
                    // keep running.
                    movingOffScreen = true;
                }
                else
                {
                    // Level3 hides the HUD once, keeps firing disabled and starts the epilogue
                    // fade instead of moving off.
                    if (!hudHidden)
                    {
                        uiController.HideHUD(true);
                        hudHidden = true;
                    }

                    playerProjectiles.SetCanFire(false);
                    epilogueAlpha = true;
                }

                // Hidden every frame of this phase, including after a skip through the continue
                // button.
                EndOfLevelPanel.SetActive(false);

                if (!fadePanel.gameObject.activeSelf)
                {
                    // Outside Level3, enabling the panel is what starts IncreaseAlpha through the
                    // activeSelf check below. Level3 fades through epilogueAlpha and
                    // fadeToFinalScore instead.
                    EnableFadePanel();
                }
            }

            // if no other enemies are alive, level is complete
            if(!endLevelSet && spawnManager.GetEnemyCount() == 0)
            {
                // One-time setup guarded by endLevelSet. It runs after the formation checks, so
                // its effects are seen from the next frame.
                endText.gameObject.SetActive(true);
                endText.text = "Mission Complete!";

                // pause player's movements and projectiles
                playerController.gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                // With velocity zeroed and the collider off, the player drifts no further and
                // collides with nothing during the sequence.
                playerController.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                if (playerController)
                {
                    if (sceneName != "Level3")
                    {
                        // The player's slot is one unit above the NPC slots at y -8. The exit
                        // target is y 30, the same height as the NPCs' exit.
                        playerStartPosition = new Vector3(0, -7f, -0.03f);
                        playerEndPosition = new Vector3 (0, 30f, -0.03f);
                    }
                    // Takes input away and turns on the thrusters for the scripted move.
                    playerController.SetPlayerControl(false);
                    playerController.EnableThrusters(true);
                    playerProjectiles = playerController.GetComponent<PlayerProjectiles>();
                    if (playerProjectiles)
                    {
                        playerProjectiles.SetCanFire(false);
                        // Only NPC-tagged objects fighting alongside the player stop firing. Every
                        // NPC-tagged object must carry an npcProjectiles component.
                        GameObject[] enemyNPCS = GameObject.FindGameObjectsWithTag("NPC");
                        foreach (GameObject npc in enemyNPCS)
                        {
                            if (npc.GetComponent<npcProjectiles>().GetFightingWithPlayer())
                            {
                                npc.GetComponent<npcProjectiles>().SetCanFire(false);
                            }
                        }
                    }
                }
                
                // Fills the counts, scores, text array and sprites that DisplayLevelStats reads
                // once the panel opens.
                GetScoreAndKills();

                endLevelSet = true;
            }
        }

        // Outside Level3 the fade starts as soon as the panel is enabled. In Level3 it waits for
        // the epilogue to reach its end.
        if (fadeToFinalScore || (sceneName != "Level3" && fadePanel.gameObject.activeSelf))
        {
            IncreaseAlpha();
        }

        // Raises alpha only until showEpilogue is set, then just keeps checking.
        if (epilogueAlpha)
        {
            SetAlphaForEpilogue();
        }

        if (showEpilogue)
        {
            ScrollEpilogueText();
        }
    }

    // Load next level in the game
    public void LoadNextLevel()
    {
        // Scene names with no case here load nothing. LoadSceneAsync starts the load without
        // waiting for it.
        switch (sceneName)
        {
            case "Level1":
                SceneManager.LoadSceneAsync("Level2");
                break;

            case "Level2":
                SceneManager.LoadSceneAsync("Level3");
                break;

            case "Level3":
                // go back to the main menu
                SceneManager.LoadSceneAsync("MainMenu");
                break;

            case "TestLevel1":
                SceneManager.LoadSceneAsync("TestLevel2");
                break;

            case "TestLevel2":
                SceneManager.LoadSceneAsync("TestLevel3");
                break;

            case "TestLevel3":
                SceneManager.LoadSceneAsync("TestLevel4");
                break;

            case "TestLevel4":
                SceneManager.LoadSceneAsync("TestLevel5");
                break;
        }
    }

    /// <summary>
    /// Only activates the panel; the per-frame IncreaseAlpha call does the fading.
    /// </summary>
    public void EnableFadePanel()
    {
        fadePanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Ends the stats phase. On the next frame, Update stops calling DisplayLevelStats and moves to
    /// the outro branches.
    /// </summary>
    public void DisablePointsPanel()
    {
        displayStats = false;
        finishedWithStats = true;
        EndOfLevelPanel.SetActive(false);
    }

    // if the player presses a button when points are still ticking up, it will be instant.
    public void SkipScoreTally()
    {
        // Removes the pause between reveals and multiplies every step by 1000. For example, the
        // Level2 total step becomes 10 × 220 × 1000 = 2,200,000 a frame, so each value lands on
        // its final number in one frame.
        timeBetweenStringReveal = 0f;
        scoreTallyMultiplier = 1000;
    }

    private void ScrollEpilogueText()
    {
        // Works in local coordinates, the same space as epilogueTextEndPosition.
        epilogueTextCurrentPosition = epilogueText.transform.localPosition;
        epilogueTextCurrentPosition.y += Time.deltaTime * epilogueScrollRate;
        epilogueText.transform.localPosition = epilogueTextCurrentPosition;

        // One-shot through fadeToFinalScore. It also sets movingOffScreen, so in Level3 the player
        // and NPCs rise and the background speeds up during the final fade.
        if (!fadeToFinalScore && (Vector3.Distance(epilogueText.transform.localPosition, epilogueTextEndPosition) <= positionThreshold ||
            epilogueText.transform.localPosition.y >= epilogueTextEndPosition.y))
        {
            movingOffScreen = true;
            fadeToFinalScore = true;
        }
    }

    // setting all the data up for the stat display
    private void GetScoreAndKills()
    {
        // Each call fills one count and score pair through ref parameters.
        uiController.SetEndLevelT1Score(ref type1Count, ref finalT1Score);
        uiController.SetEndLevelT2Score(ref type2Count, ref finalT2Score);
        uiController.SetEndLevelT3Score(ref type3Count, ref finalT3Score);
        uiController.SetEndLevelT4Score(ref type4Count, ref finalT4Score);
        uiController.SetEndLevelT5Score(ref type5Count, ref finalT5Score);
        uiController.SetEndLevelTransportScore(ref transportCount, ref finalTransportScore);
        uiController.SetEndLevelTurretScore(ref turretCount, ref finalTurretScore);

        // Sums all seven types, including any that have no row in the current scene.
        finalScore = finalT1Score + finalT2Score + finalT3Score + finalT4Score + finalT5Score + finalTransportScore +
            finalTurretScore;

        // getting all the score
        StoreTextObjectsInArray();
        // Only Level1 to Level3 get sprites assigned; other scenes keep whatever the images
        // already hold.
        SetupEnemySprites();
    }

    // animates the tallying up of scores
    // both stop on final val and return true once it did so.
    private bool TallyUpNumbers(int objectsIndex, int finalValue, int incrementMultiplier = 1)
    {
        // incrementrate and scoretallymultiplier (upped when user hits button)
        // are used to decide how fast the score should go up
        // incrementmultiplier is used when its a score so we have to up the rate of tallying

        int currentValue = int.Parse(textObjects[objectsIndex].GetComponent<Text>().text);
        // Reads the value back from the displayed text, so the text must hold an integer
        // (int.Parse throws otherwise). For example, with final 23 and a step of 10 the text goes
        // 10, 20, then 30 is clamped to 23 and true is returned. A final of 0 is reached on the
        // first call.
        currentValue += (countUpwardsRate * incrementMultiplier) * scoreTallyMultiplier;
        if (currentValue >= finalValue)
        {
            currentValue = finalValue;
            textObjects[objectsIndex].GetComponent<Text>().text = currentValue.ToString();
           
            return true;
        }

        textObjects[objectsIndex].GetComponent<Text>().text = currentValue.ToString();
        return false;
    }

    // each level shows its own set of enemy sprites on the score screen,
    // so a level with only 4 enemy types leaves the 5th and 6th positions empty
    private void SetupEnemySprites()
    {
        // The sixth slot shows type 4 in Level2 and type 5 in Level3, matching the counts its rows
        // tally.
        switch (sceneName)
        {
            case "Level1":
                firstPositionRenderer.sprite = type1Sprite;
                secondPositionRenderer.sprite = type2Sprite;
                thirdPositionRenderer.sprite = type3Sprite;
                fourthPositionRenderer.sprite = transportSprite;
                break;

            case "Level2":
                firstPositionRenderer.sprite = type1Sprite;
                secondPositionRenderer.sprite = type2Sprite;
                thirdPositionRenderer.sprite = type3Sprite;
                fourthPositionRenderer.sprite = transportSprite;
                fifthPositionRenderer.sprite = turretSprite;
                sixthPositionRenderer.sprite = type4Sprite;
                break;

            case "Level3":
                firstPositionRenderer.sprite = type1Sprite;
                secondPositionRenderer.sprite = type2Sprite;
                thirdPositionRenderer.sprite = type3Sprite;
                fourthPositionRenderer.sprite = transportSprite;
                fifthPositionRenderer.sprite = turretSprite;
                sixthPositionRenderer.sprite = type5Sprite;
                break;
        }
    }

    /// <summary>
    /// Row k fills indices 4k to 4k+3. DisplayLevelStats relies on the first entry of each row
    /// sitting at a multiple of 4 to enable that row's icon.
    /// </summary>
    private void StoreTextObjectsInArray()
    {
        // first row
        textObjects[0] = firstXText;
        textObjects[1] = firstPositionKillCount;
        textObjects[2] = firstEqualText;
        textObjects[3] = firstPositionKillScore;

        textObjects[4] = secondXText;
        textObjects[5] = secondPositionKillCount;
        textObjects[6] = secondEqualText;
        textObjects[7] = secondPositionKillScore;

        textObjects[8] = thirdXText;
        textObjects[9] = thirdPositionKillCount;
        textObjects[10] = thirdEqualText;
        textObjects[11] = thirdPositionKillScore;

        textObjects[12] = fourthXText;
        textObjects[13] = fourthPositionKillCount;
        textObjects[14] = fourthEqualText;
        textObjects[15] = fourthPositionKillScore;

        textObjects[16] = fifthXText;
        textObjects[17] = fifthPositionKillCount;
        textObjects[18] = fifthEqualText;
        textObjects[19] = fifthPositionKillScore;

        textObjects[20] = sixthXText;
        textObjects[21] = sixthPositionKillCount;
        textObjects[22] = sixthEqualText;
        textObjects[23] = sixthPositionKillScore;

        textObjects[24] = missionTotalText;
        textObjects[25] = totalPointsText;
    }

 

    // where start to finish kills and score are set and displayed
    private void DisplayLevelStats()
    {
        // Waits out the pause set after each finished entry before touching the next one.
        if (remainingTimeBetweenStringReveal > 0)
        {
            remainingTimeBetweenStringReveal -= Time.deltaTime;
        }
        else
        {
            // Each case matches the first entry of a row, so the row's icon appears together with
            // its X text.
            switch (textObjectsIndex)
            {
                // just enable it before we set the first val since 0 will be displayed from the scene
                case 0:
                    if (!firstPositionRenderer.GetComponent<Image>().enabled)
                    {
                        firstPositionRenderer.GetComponent<Image>().enabled = true;
                    }
                    break;

                case 4:
                    if (!secondPositionRenderer.GetComponent<Image>().enabled)
                    {
                        secondPositionRenderer.GetComponent<Image>().enabled = true;
                    }
                    break;

                case 8:
                    if (!thirdPositionRenderer.GetComponent<Image>().enabled)
                    {
                        thirdPositionRenderer.GetComponent<Image>().enabled = true;
                    }
                    break;

                case 12:
                    if (!fourthPositionRenderer.GetComponent<Image>().enabled)
                    {
                        fourthPositionRenderer.GetComponent<Image>().enabled = true;
                    }
                    break;

                case 16:
                    if (!fifthPositionRenderer.GetComponent<Image>().enabled)
                    {
                        fifthPositionRenderer.GetComponent<Image>().enabled = true;
                    }
                    break;

                case 20:
                    if (!sixthPositionRenderer.GetComponent<Image>().enabled)
                    {
                        sixthPositionRenderer.GetComponent<Image>().enabled = true;
                    }
                    break;
            }


            // After the last entry the index can reach the array length. This check stops the
            // enable step from indexing past the end, and finishedTallying stops the name switch
            // from running.
            if(textObjectsIndex < textObjects.Length && !textObjects[textObjectsIndex].GetComponent<Text>().enabled)
            {
                textObjects[textObjectsIndex].GetComponent<Text>().enabled = true;
            }
            

            // when it is time to tally up
            if (!finishedTallying)
            {
                // Dispatches on the GameObject name of the current text, so scene object names
                // must match these cases. Scene names other than Level1 to Level3 match nothing,
                // so nothing is tallied there.
                switch (sceneName)
                {
                    // this level has less enemies, so the positions need to be displayed differently
                    case "Level1":
                        // Level1 shows four rows and then jumps to the totals.
                        switch (textObjects[textObjectsIndex].GetComponent<Text>().name)
                        {
                            // the first position is always the same
                            case "FirstIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, type1Count))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT1PointsText":
                                // Score rows use larger multipliers than count rows. Here the step
                                // is 10 × 16 = 160 a frame.
                                if (TallyUpNumbers(textObjectsIndex, finalT1Score, 16))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            case "SecondIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, type2Count))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT2PointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalT2Score, 28))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            case "ThirdIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, type3Count))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT3PointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalT3Score, 70))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            // this is where different levels set different sprites
                            case "FourthIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, transportCount))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT4PointsText":
                                // The fourth score sits at index 15. Adding 9 lands on 24, the
                                // mission total label, skipping rows five and six (indices 16 to
                                // 23).
                                if (TallyUpNumbers(textObjectsIndex, finalTransportScore, 60))
                                {
                                    // 5 and 6th positions are not used in this level
                                    // so skip them
                                    textObjectsIndex += 9;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            case "MissionTotalPointsText":
                                if(TallyUpNumbers(textObjectsIndex, finalScore, 175))
                                {
                                    textObjectsIndex++;
                                    finishedTallying = true;
                                    // Selecting the button lets a controller's submit press it.
                                    continueButton.SetActive(true);
                                    EventSystem.current.SetSelectedGameObject(continueButton);
                                }
                                break;

                            // X text, equals text and the total label advance after one frame plus
                            // the reveal pause, with nothing counted.
                            default:
                                // just for the xText and EqualText. Only gets called once for each position
                                textObjectsIndex++;
                                remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                break;
                        }
                        break;

                    // Level2 uses all six rows; the fifth row tallies turrets and the sixth
                    // tallies type 4.
                    case "Level2":
                        switch (textObjects[textObjectsIndex].GetComponent<Text>().name)
                        {
                            // normal level with 6 positions
                            case "FirstIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, type1Count))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT1PointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalT1Score, 20))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            case "SecondIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, type2Count))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT2PointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalT2Score, 34))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            case "ThirdIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, type3Count))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT3PointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalT3Score, 120))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            case "FourthIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, transportCount))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT4PointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalTransportScore, 34))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            case "FifthIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, turretCount))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT5PointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalTurretScore, 70))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            case "SixthIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, type4Count))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            // This sixth score row uses the type 4 score in Level2, while Level3
                            // uses the type 5 score for the same name.
                            case "TotalT6PointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalT4Score, 150))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            case "MissionTotalPointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalScore, 220))
                                {
                                    textObjectsIndex++;
                                    finishedTallying = true;

                                    continueButton.SetActive(true);
                                    EventSystem.current.SetSelectedGameObject(continueButton);
                                }
                                break;

                            default:
                                // just for the xText and EqualText. Only gets called once for each position
                                textObjectsIndex++;
                                remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                break;
                        }
                        break;

                    
                    // Level3 also uses six rows, with type 5 in the sixth slot and the largest
                    // step multipliers.
                    case "Level3":
                        switch (textObjects[textObjectsIndex].GetComponent<Text>().name)
                        {
                            // the first position is always the same
                            case "FirstIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, type1Count))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT1PointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalT1Score, 30))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            case "SecondIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, type2Count))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT2PointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalT2Score, 50))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            case "ThirdIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, type3Count))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT3PointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalT3Score, 130))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            // this is where different levels set different sprites
                            case "FourthIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, transportCount))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT4PointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalTransportScore, 34))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            case "FifthIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, turretCount))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT5PointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalTurretScore, 60))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            case "SixthIconCountText":
                                if (TallyUpNumbers(textObjectsIndex, type5Count))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;
                            case "TotalT6PointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalT5Score, 280))
                                {
                                    textObjectsIndex++;
                                    remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                }
                                break;

                            case "MissionTotalPointsText":
                                if (TallyUpNumbers(textObjectsIndex, finalScore, 460 ))
                                {
                                    textObjectsIndex++;
                                    finishedTallying = true;
                                    continueButton.SetActive(true);
                                    EventSystem.current.SetSelectedGameObject(continueButton);
                                }
                                break;

                            default:
                                // just for the xText and EqualText. Only gets called once for each position
                                textObjectsIndex++;
                                remainingTimeBetweenStringReveal = timeBetweenStringReveal;
                                break;
                        }
                        break;
                }
            }
        }
    }

    // load main menu scene
    public void LoadMainMenu()
    {
        // Starts the load asynchronously without waiting for it.
        SceneManager.LoadSceneAsync("MainMenu");
    }

    // set/get at end of level
    public void SetEndOfLevel(bool atEnd)                   { atEndofLevel = atEnd; }
    /// <summary>
    /// atEndofLevel gates the entire end sequence in Update and the final scene load in
    /// IncreaseAlpha.
    /// </summary>
    public bool GetEndOfLevel()                             { return atEndofLevel; }

    // spawns both NPCs and sets their components to false so they cant assume control
    // or collide with stars before level end
    private void SpawnNPCs()
    {
        // Both copies start at y -25 and rise into the formation slots in Update.
        leftNPC = Instantiate(npc, leftNPCSpawnPosition, Quaternion.identity);
        rightNPC = Instantiate(npc, rightNPCSpawnPosition, Quaternion.identity);
        leftNPC.GetComponent<BoxCollider2D>().enabled = false;
        rightNPC.GetComponent<BoxCollider2D>().enabled = false;
        leftNPC.GetComponent<Cutscene1AI>().enabled = false;
        rightNPC.GetComponent<Cutscene1AI>().enabled = false;

        // Stops Update from spawning again and enables the NPC formation movement.
        npcSpawned = true;
    }

    /// <summary>
    /// Shares moveSpeed with the formation move. Once moveUpFraction reaches 1, the last Lerp
    /// places each object exactly on its end point and updates stop.
    /// </summary>
    private void MoveEveryoneUpwards()
    {
        if (moveUpFraction < 1f)
        {
            // formula for linear interpolation
            moveUpFraction += Time.deltaTime * moveSpeed;

            playerController.transform.position = Vector3.Lerp(playerController.transform.position,
                playerEndPosition, moveUpFraction);
            // Unity's bool check is false for a destroyed or never-spawned NPC, so a missing NPC
            // is skipped.
            if (leftNPC)
            {
                leftNPC.transform.position = Vector3.Lerp(leftNPC.transform.position, leftNPCEndPosition,
                moveUpFraction);
            }
            if (rightNPC)
            {
                rightNPC.transform.position = Vector3.Lerp(rightNPC.transform.position, rightNPCEndPosition,
                moveUpFraction);
            }
        }
    }

    private void IncreaseBackgroundScrollSpeed()
    {
        // The speed keeps growing, with no limit here, for as long as movingOffScreen stays set.
        background.SetScrollingSpeed(background.GetScrollSpeed() + 
            (scrollRate * Time.deltaTime));
    }

    private void IncreaseAlpha()
    {
        // No clamp is applied here, so alpha may rise past 1 before the checks below stop the
        // sequence.
        fadePanelColor = fadePanel.color;
        fadePanelColor.a += transitionRate * Time.deltaTime;
        fadePanel.color = fadePanelColor;
        // Outside Level3, newLevelLoaded makes the load happen once. In Level3 it stays false, so
        // this branch repeats each frame while the high score panel is inactive.
        if (fadePanel.color.a >= 1f && atEndofLevel && !newLevelLoaded)
        {
            // once fully faded, load the next level
            if (sceneName != "Level3")
            {
                newLevelLoaded = true;
                LoadNextLevel();
            }
            else if (!highScorePanel.activeSelf)
            {
                uiController.PlayerDisplayContinue();
                // Stores 1 under the "NewMainMenu" key in PlayerPrefs.
                PlayerPrefs.SetInt("NewMainMenu", 1);
            }
        }
    }

    private void SetAlphaForEpilogue()
    {
        // Raises alpha only until the epilogue starts. IncreaseAlpha takes over once
        // fadeToFinalScore is set.
        if (!showEpilogue)
        {
            fadePanelColor = fadePanel.color;
            fadePanelColor.a += transitionRate * Time.deltaTime;
            fadePanel.color = fadePanelColor;
        }

        // The epilogue starts scrolling once the panel is at least half opaque, about 1.4 s from a
        // transparent start.
        if (fadePanel.color.a >= 0.5f && atEndofLevel && !showEpilogue)
        {
            showEpilogue = true;
        }
    }
}
