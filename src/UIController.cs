/*
 * Runs the in-game heads-up display and keeps most of the player's run state: health, overdrive,
 * lives, score, rescue pods and ship level live in this component's fields. Other scripts change
 * that state through the public methods, and Update redraws the bars, counts down timers and steps
 * pop-out panels and animations each frame. Start caches scene objects, then saves the starting
 * stats on Level1 or restores them from PlayerPrefs on Level2 and Level3, and replays saved ship
 * upgrades without animation. Health and overdrive are drawn as up to three 100-point segments,
 * one per ship level. Update sequences death, respawn and the game-over high-score panel from
 * playerIsDead, a cooldown and the life count.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// All state here belongs to one scene. The kill tallies and pop-up timers live only in fields.
/// Score, lives, pods, ship level, health, overdrive and bullet settings carry over only when
/// SetPlayerStats writes them to PlayerPrefs.
/// </summary>
public class UIController : MonoBehaviour
{
    //Stat Popout Signal, Flash, and Resolve
    [SerializeField]
    private RectTransform playerStatRectTransform, scoreRectTransform;
    [SerializeField]
    private GameObject levelUpSignalPanel, levelUpUpdatePanel, levelUpResolvePanel;
    /// <summary>
    /// Remaining seconds for the three level-up pop-out panels. Update counts each one down only
    /// while its panel is active. At zero it hides that panel and starts the next with its default,
    /// which is 0.4 s for each panel.
    /// </summary>
    private float levelUpSignalTime, levelUpUpdateTime, levelUpResolveTime,
        defaultLevelUpSignalTime = 0.4f, defaultLevelUpUpdateTime = 0.4f, defaultLevelUpResolveTime = 0.4f;

    //Overdrive SUR
    [SerializeField]
    private GameObject fullPowerSignalPanel, fullPowerUpdatePanel, fullPowerResolvePanel;
    /// <summary>
    /// Timers for the full-overdrive pop-out, at 0.2 s each. Unlike the other chains this one loops
    /// from the resolve panel back to the signal panel, so it keeps cycling until the first or
    /// second laser beam becomes active.
    /// </summary>
    private float fullPowerSignalTime, fullPowerUpdateTime, fullPowerResolveTime,
        defaultFullPowerSignalTime = 0.2f, defaultFullPowerUpdateTime = 0.2f, defaultFullPowerResolveTime = 0.2f;

    //Other Stat Popout
    [SerializeField]
    private GameObject signalPanel, updatePanel, resolvePanel;
    /// <summary>
    /// Timers for the damage pop-out that DamagePlayer starts: 0.4 s for the signal panel, 0.7 s
    /// for update and 1 s for resolve.
    /// </summary>
    private float
        signalTime, updateTime, resolveTime,
        defaultSignalTime = 0.4f, defaultUpdateTime = 0.7f, defaultResolveTime = 1f;

    /// <summary>
    /// While this is true, none of the three pop-out chains is started, because ChangeShipSprite,
    /// AddToPlayerOverdrive and DamagePlayer each check it first.
    /// </summary>
    private bool hideSUR = true;

    //Ship Upgrade
    [SerializeField]
    private SpawnManager spawnManager;
    [SerializeField]
    private LaserBeam laserBeam, laserBeam2, laserBeam3;
    [SerializeField]
    private GameObject levelUpParticles, fullPower, explosion, lightning;
    /// <summary>
    /// Speed of the upgrade sprite animation. animCooldown falls by 25 per second from 1, so each
    /// sprite in the sequence shows for about 0.04 s.
    /// </summary>
    private float animationRate = 25f;
    private Vector3 spawnPosition;
    private Vector3 spawnRotation;
    /// <summary>
    /// White at alpha 175/255, about 69% opaque. HideHUD gives this colour back to the three HUD
    /// panel images when it restores the HUD.
    /// </summary>
    private Color defaultPanelImageColor = new Color(1, 1, 1, 175f / 255f);
    private const float defaultTimeBetweenSparks = 0.035f;
    /// <summary>
    /// Seconds until the next lightning spark while health is low. It counts down from 0.035 in
    /// Update.
    /// </summary>
    private float remainingTimeUntilSparks;

    //Player Score Points
    [SerializeField]
    private GameObject points;
    private TextMesh pointsText;
    /// <summary>
    /// Reused buffers for RectTransform.GetWorldCorners, which fills four corners in the order
    /// bottom-left, top-left, top-right, bottom-right. Index 2 is therefore the top-right corner
    /// and index 0 the bottom-left.
    /// </summary>
    private Vector3[]
        playerStatWorldPoints = new Vector3[4],
        weaponStatWorldPoints = new Vector3[4],
        corners = new Vector3[4];

    //Player Skins
    private SpriteRenderer playerMainSpriteRenderer;
    [SerializeField]
    private GameObject ionTrail;
    [SerializeField]
    private Sprite level2ShipSprite, level3ShipSprite;
    [SerializeField]
    private Sprite[] level2Sprites, level3Sprites;
    /// <summary>
    /// Local x positions for the below-ship health bar parent, set when the second and third
    /// segments are added.
    /// </summary>
    private float level2XPos = -8.68f, level3XPos = -9.06f;
    /// <summary>
    /// levelingUp makes Update step the upgrade sprite animation every frame until GetNewSprite
    /// reaches the finished ship sprite.
    /// </summary>
    private bool levelingUp, finishedLevelingUp;
    private const float defaultAnimCooldown = 1f;
    /// <summary>
    /// Time left before the next animation sprite. It falls at animationRate and is reset to 1
    /// after each sprite.
    /// </summary>
    private float animCooldown;
    /// <summary>
    /// Position in level2Sprites or level3Sprites. It returns to 0 when a sequence finishes.
    /// </summary>
    private int index;
    /// <summary>
    /// Set only while Start replays saved upgrades. It makes them apply at once, with no level-up
    /// panel, particles, pop-out or full-health points pop-up.
    /// </summary>
    private bool skipAnim;

    //Player Panels
    [SerializeField]
    private Image playerStatsPanelImage, playerScorePanelImage, playerObjectiveImage;

    //Player Health Bars
    [SerializeField]
    private GameObject belowPlayerHealthBarParent;
    [SerializeField]
    private Image belowPlayerHealthImage1, belowPlayerHealthImage2, belowPlayerHealthImage3,
    belowPlayerMaskImage1, belowPlayerMaskImage2, belowPlayerMaskImage3,
    belowPlayerDiagonalLines1, belowPlayerDiagonalLines2, belowPlayerDiagonalLines3,
    belowPlayerHealthSeparator1, belowPlayerHealthSeparator2;
    /// <summary>
    /// Seconds over which a full fade runs is 1 / 0.85, about 1.2 s, since fadeLerpFraction grows
    /// by this much per second.
    /// </summary>
    private float healthFadeRate = 0.85f;
    /// <summary>
    /// Below this much health the bars never fade, sparks appear and the ion trail turns gray.
    /// </summary>
    private float alwaysVisibleThreshold = 30f;
    /// <summary>
    /// The bars start fading only once timeSinceTakingDamage reaches timeUntilFade, which is 1 s
    /// after the last hit or heal.
    /// </summary>
    private float timeSinceTakingDamage, timeUntilFade = 1f, fadeLerpFraction;
    private Color defaultHealthColor = Color.red, defaultMaskColor = Color.black, defaultSeparatorColor = Color.yellow;

    //Player Power Bars
    [SerializeField]
    private Image playerOverdrive2, playerOverdrive3;

    //Player Sprite Flicker Components
    private SpriteRenderer[] playerSpriteRenderers;

    //Level End
    [SerializeField]
    private GameObject endLevelPanel, levelCompleteText;

    //Player Lose
    [SerializeField]
    private GameObject highScorePanel, highScoreMainMenuButton;
    /// <summary>
    /// Taken from this same GameObject in Start and asked to check the score when the run ends.
    /// </summary>
    private HighScores highScores;

    //Cutscene
    [SerializeField]
    private GameObject topCutscenePanel, bottomCutscenePanel;
    /// <summary>
    /// Shared by both cutscene-border slides and grown each frame while a slide runs.
    /// </summary>
    private float borderLerpFraction;
    private float panelMoveRate = 0.025f;
    private bool showCutsceneBorders, hideCutsceneBorders;
    private Vector3 defaultTopPosition, defaultBottomPosition, finalTopPosition, finalBottomPosition;
    /// <summary>
    /// Distances that the top panel moves down and the bottom panel moves up from the positions
    /// recorded in Start.
    /// </summary>
    private float topPanelDescent = 65f, bottomPanelAscent = 60f;

    //Audio
    [SerializeField]
    private AudioSource damageAudioSource, menuItemAudioSource, alertAudioSource;
    [SerializeField]
    private AudioClip itemPickupClip, buttonClip, damageClip, playerExplosionClip, alertClip, buttonHoverClip;

    //Player Reference
    private GameObject player;

    //UI Components
    [SerializeField]
    private GameObject playerLife1, playerLife2, playerLife3, playerLife4, playerLifeText,
        playerHealthBarParent2, playerHealthBarParent3,
        playerOverdriveBarParent2, playerOverdriveBarParent3, secondOverdriveSeparator;
    /// <summary>
    /// Looked up by name or tag in Start. playerOverdrive holds the first overdrive segment image.
    /// </summary>
    private GameObject playerOverdrive, playerScore, bottomDivider;

    /// <summary>
    /// Violet emission colour for the ion trail material. Low health swaps it to gray.
    /// </summary>
    private Color defaultIonColor = new Color(143f / 255f, 0f, 1f);
    private Color defaultOverdriveColor = new Color(184f / 255f, 0f, 1f);

    //Tutorial values
    private bool checkForLife = true;

    /// <summary>
    /// Per-enemy-type kill counts for the end-of-level tally. They are kept separately from the
    /// score totals below.
    /// </summary>
    private int
        type1Kills, type2Kills, type3Kills, type4Kills, type5Kills,
        turretKills, transportKills;

    private int
        type1Score, type2Score, type3Score, type4Score, type5Score,
        turretScore, transportScore;

    //Particle System Components
    [SerializeField]
    private ParticleSystem fullPowerParticles, electricOverdriveParticles;

    //Ion Trail Components
    [SerializeField]
    private Material ionMaterial;
    /// <summary>
    /// timeAlive advances by 4 per second and resets at 1, so lerpToViolet flips every 0.25 s while
    /// overdrive is ready.
    /// </summary>
    private float timeAlive;
    private bool lerpToViolet;

    //Constants
    private const float respawnShieldDuration = 8f, defaultRespawnCooldown = 4f, healthRate = 10f,
        powerRate = 5f, respawnRate = 1f,
        playerDefaultMaxHealth = 100f, playerDefaultMaxOverdrive = 100f,
        overdriveThreshold = 0.2f;

    /// <summary>
    /// One item crate is given per 100000 points and one extra life per 250000. Seven rescue pods
    /// reach ship level 2 and fourteen reach level 3. Lives start at 5 and are capped at 9.
    /// </summary>
    private const int
        playerMaxShipLevel = 3, playerDefaultShipLevel = 1, healthPickupPoints = 4000, rescuePodPickupPoints = 10000,
        extraLifePickupPoints = 50000, pointsPerCrate = 100000, pointsPerLife = 250000, maxLives = 9, defaultLives = 5,
        podsPerLevel = 7;

    //Level Up Panel
    [SerializeField]
    private GameObject levelUpPanel;
    [SerializeField]
    private Text levelUpText;
    private const float defaultPanelDuration = 4f;
    /// <summary>
    /// flashFraction drives the level-up text colour swap. remainingPanelDuration counts down the 4
    /// s that the level-up panel stays up.
    /// </summary>
    private float flashFraction, remainingPanelDuration;
    private Color defaultTextColor = Color.black, secondTextColor = Color.yellow;
    private bool flashToSecondColor;
    private float flashRate = 10f;
    /// <summary>
    /// enlargePoints starts the score text pulse, shrinkPoints marks its return half, and
    /// pointsScaleRate times each half.
    /// </summary>
    private bool enlargePoints;
    private Vector3 maxPointsScale = new Vector3(2.6f, 2.6f, 2.6f), defaultPointsScale = new Vector3(1.2f,1.2f,1.2f);
    private bool shrinkPoints;
    private float pointsScaleRate;


    //Player Low Health Warning
    private const int maxTimesAlertPlays = 6;
    /// <summary>
    /// Each health warning plays the alert up to six times, with 0.3 s between plays.
    /// </summary>
    private int numberOfAlertsPlayed;
    private const float maxTimeBetweenAlerts = 0.3f;
    private float remainingTimeUntilAlert;

    //Player Stats
    private Vector3 playerRespawnPosition;
    private float playerCurrentMaxHealth, playerCurrentMaxOverdrive, playerCurrentHealth,
        playerCurrentOverdrive, playerRespawnCooldown;
    private int playerCurrentLives, playerCurrentScore, playerCurrentShipLevel,
        playerCurrentPods, pointsUntilCrate, pointsUntilLife;
    private bool playerIsDead, canUseOverdrive, warnPlayerOfHealth, bulletTypeSynced, atEndOfLevel;

    //Scene Name
    private string sceneName;

    private void Start()
    {
        //Cache references
        spawnManager = GameObject.Find("SpawnManager").GetComponent<SpawnManager>();
        player = GameObject.FindGameObjectWithTag("Player");
        playerOverdrive = GameObject.Find("PlayerPowerImage");
        playerScore = GameObject.FindGameObjectWithTag("PlayerScore");
        levelUpText = GameObject.Find("LevelUpText").GetComponent<Text>();
        levelUpPanel = GameObject.Find("LevelUpPanel");
        levelUpPanel.SetActive(false);
        fullPowerParticles = GameObject.Find("FullPowerParticles").GetComponent<ParticleSystem>();
        if (electricOverdriveParticles == null)
        {
            electricOverdriveParticles = GameObject.Find("OverdriveParticles").GetComponent<ParticleSystem>();
        }
        // Must run before Update, because FadeHealthBars and UpdatePlayerHealth use these images
        // every frame.
        GetHealthBarObjects();
        //Set private variables
        playerRespawnPosition.Set(-6f, -2.8f, -0.03f);
        // Defaults for a fresh run. On Level2 and Level3, UpdateHUDStats below overwrites the ones
        // that were saved.
        playerCurrentHealth = playerCurrentMaxHealth = playerDefaultMaxHealth;
        playerCurrentMaxOverdrive = playerDefaultMaxOverdrive;
        playerRespawnCooldown = defaultRespawnCooldown;
        playerCurrentLives = defaultLives;
        playerCurrentShipLevel = playerDefaultShipLevel;
        remainingTimeUntilSparks = defaultTimeBetweenSparks;
        playerMainSpriteRenderer = player.GetComponent<SpriteRenderer>();
        playerSpriteRenderers = player.GetComponentsInChildren<SpriteRenderer>();
        highScores = GetComponent<HighScores>();
        // Each cutscene panel records its starting position as the hide target. Its slide target
        // is the same position offset 65 units down for the top panel and 60 up for the bottom
        // panel.
        finalTopPosition = defaultTopPosition = topCutscenePanel.transform.position;
        finalBottomPosition = defaultBottomPosition = bottomCutscenePanel.transform.position;
        finalTopPosition.y -= topPanelDescent;
        finalBottomPosition.y += bottomPanelAscent;
        ionMaterial.SetColor("_EmissionColor", defaultIonColor);
        UpdatePlayerLives();
        remainingTimeUntilAlert = maxTimeBetweenAlerts;
        remainingPanelDuration = defaultPanelDuration;
        sceneName = SceneManager.GetActiveScene().name;
        // Level1 writes the fresh starting stats into PlayerPrefs and replaces any saved run.
        // Level2 and Level3 read the stats back. Other scenes do neither.
        switch (sceneName)
        {
            case "Level1":
                SetPlayerStats();
                break;
            case "Level2":
            case "Level3":
                UpdateHUDStats();
                break;
        }
        // Replays saved upgrades from level 1. UpdateHUDStats has already stored the saved level,
        // so the level is put back to 1 and UpgradeSpaceship raises it one step per pass; a saved
        // level 3 runs the loop twice. animCooldown is still zero here, so ChangeShipSprite goes
        // straight to GetNewSprite, which sets the finished sprite at once under skipAnim.
        if (PlayerPrefs.GetInt("CurrentShipLevel") > 1)
        {
            playerCurrentShipLevel = playerDefaultShipLevel;
            skipAnim = true;
            for (int i = 1; i < PlayerPrefs.GetInt("CurrentShipLevel"); i++)
            {
                UpgradeSpaceship();
                ChangeShipSprite();
            }
            skipAnim = false;
        }
        GetComponent<PauseOptions>().SetMouseMoveToggle();
        // Health starts every scene at the current maximum, which the upgrade replay has already
        // raised. The bars start fully faded.
        playerCurrentHealth = playerCurrentMaxHealth;
        FadeHealthBars(true);
    }

    private void Update()
    {
        //Pop out SURs
        if (levelUpSignalPanel.activeSelf)
        {
            if (levelUpSignalTime > 0f)
            {
                levelUpSignalTime -= Time.deltaTime;
            }
            else
            {
                levelUpSignalPanel.SetActive(false);
                levelUpUpdatePanel.SetActive(true);
                levelUpUpdateTime = defaultLevelUpUpdateTime;
            }
        }

        if (levelUpUpdatePanel.activeSelf)
        {
            if (levelUpUpdateTime > 0f)
            {
                levelUpUpdateTime -= Time.deltaTime;
            }
            else
            {
                levelUpResolvePanel.SetActive(true);
                levelUpUpdatePanel.SetActive(false);
                levelUpResolveTime = defaultLevelUpResolveTime;
            }
        }

        if (levelUpResolvePanel.activeSelf)
        {
            if (levelUpResolveTime > 0f)
            {
                levelUpResolveTime -= Time.deltaTime;
            }
            else
            {
                levelUpResolvePanel.SetActive(false);
            }
        }

        // Damage pop-out. DamagePlayer turns all three panels on together, so they count down at
        // the same time, and each expiry restarts the next panel's timer. For example, signal ends
        // at 0.4 s and resets update to 0.7 s. Update then ends at 1.1 s and restarts resolve,
        // which finally ends at 2.1 s.
        if (signalPanel.activeSelf)
        {
            if (signalTime > 0f)
            {
                signalTime -= Time.deltaTime;
            }
            else
            {
                signalPanel.SetActive(false);
                updateTime = defaultUpdateTime;
                updatePanel.SetActive(true);
            }
        }

        if (updatePanel.activeSelf)
        {
            if (updateTime > 0f)
            {
                updateTime -= Time.deltaTime;
            }
            else
            {
                updatePanel.SetActive(false);
                resolveTime = defaultResolveTime;
                resolvePanel.SetActive(true);
            }
        }

        if (resolvePanel.activeSelf)
        {
            if (resolveTime > 0f)
            {
                resolveTime -= Time.deltaTime;
            }
            else
            {
                resolvePanel.SetActive(false);
            }
        }

        //Pop out Maximum Overdrive
        if (fullPowerSignalPanel.activeSelf)
        {
            // Full-overdrive pop-out. Resolve hands back to signal, so the three panels cycle
            // every 0.6 s for as long as nothing hides them.
            if (fullPowerSignalTime > 0f)
            {
                fullPowerSignalTime -= Time.deltaTime;
            }
            else
            {
                fullPowerSignalPanel.SetActive(false);
                fullPowerUpdateTime = defaultFullPowerUpdateTime;
                fullPowerUpdatePanel.SetActive(true);
            }
        }

        if (fullPowerUpdatePanel.activeSelf)
        {
            if (fullPowerUpdateTime > 0f)
            {
                fullPowerUpdateTime -= Time.deltaTime;
            }
            else
            {
                fullPowerUpdatePanel.SetActive(false);
                fullPowerResolveTime = defaultFullPowerResolveTime;
                fullPowerResolvePanel.SetActive(true);
            }
        }

        if (fullPowerResolvePanel.activeSelf)
        {
            if (fullPowerResolveTime > 0f)
            {
                fullPowerResolveTime -= Time.deltaTime;
            }
            else
            {
                fullPowerResolvePanel.SetActive(false);
                fullPowerSignalPanel.SetActive(true);
                fullPowerSignalTime = defaultFullPowerSignalTime;
            }
        }

        // An active first or second laser beam hides all three full-overdrive panels each frame,
        // which ends their loop.
        if (laserBeam.gameObject.activeSelf || laserBeam2.gameObject.activeSelf)
        {
            fullPowerSignalPanel.SetActive(false);
            fullPowerUpdatePanel.SetActive(false);
            fullPowerResolvePanel.SetActive(false);
        }

        //Flash Overdrive bar based on level
        FlashOverdriveBar();

        //Update player health bar
        UpdatePlayerHealth();

        //Update player power bar
        UpdatePlayerOverdrive();

        //Handle player respawn cooldown
        if (playerIsDead)
        {
            // The 4 s respawn cooldown runs first. Then a life is spent to respawn or, with none
            // left, the high-score panel opens. Its own active state keeps PlayerDisplayContinue
            // from running again on later frames.
            if (playerRespawnCooldown > 0f)
            {
                ReducePlayerRespawnCooldown();
            }
            else if (playerCurrentLives > 0)
            {
                PlayerRespawn();
            }
            else if (!highScorePanel.activeSelf)
            {
                PlayerDisplayContinue();
            }
        }

        //Drain overdrive meter
        if (laserBeam.gameObject.activeSelf || laserBeam2.gameObject.activeSelf || laserBeam3.gameObject.activeSelf)
        {
            // Any of the three beams drains overdrive on every frame that it is active.
            ReduceOverdriveBar();
        }

        //Check if end of level
        if (atEndOfLevel)
        {
            // Runs every frame while the flag is set, but it only activates two objects.
            DisplayEndOfLevel();
        }


        //Update animation of ship sprite
        if (levelingUp)
        {
            // Steps the upgrade animation once per frame until GetNewSprite clears levelingUp.
            ChangeShipSprite();
            if (!levelUpPanel.activeSelf)
            {
                levelUpPanel.SetActive(true);
            }
        }

        //Level up panel active
        if (levelUpPanel.activeSelf)
        {
            // The level-up panel stays up 4 s while its text flashes. Resetting the fade timer
            // every frame keeps the health bars from fading while the panel shows.
            if (remainingPanelDuration > 0f)
            {
                FlashLevelUpText();
                remainingPanelDuration -= Time.deltaTime;
            }
            else
            {
                levelUpPanel.SetActive(false);
                remainingPanelDuration = defaultPanelDuration;
            }
            fadeLerpFraction = 0f;
            timeSinceTakingDamage = 0f;
        }

        if (warnPlayerOfHealth)
        {
            // The first alert sounds after a 0.3 s wait, then again every 0.3 s, and an alert that
            // is still playing is stopped first. After six alerts the counters reset and the
            // warning ends until DamagePlayer sets it again.
            if (numberOfAlertsPlayed < maxTimesAlertPlays)
            {
                if (remainingTimeUntilAlert > 0f)
                {
                    remainingTimeUntilAlert -= Time.deltaTime;
                }
                else
                {
                    if (alertAudioSource.isPlaying)
                    {
                        alertAudioSource.Stop();
                    }
                    alertAudioSource.PlayOneShot(alertClip);
                    numberOfAlertsPlayed++;
                    remainingTimeUntilAlert = maxTimeBetweenAlerts;
                }
            }
            else
            {
                remainingTimeUntilAlert = maxTimeBetweenAlerts;
                numberOfAlertsPlayed = 0;
                warnPlayerOfHealth = false;
            }
        }

        if (canUseOverdrive)
        {
            // While overdrive is ready, the trail flashes every frame and both particle systems
            // restart whenever the full-power one has stopped.
            FlashIonTrail();
            if (!fullPowerParticles.isPlaying)
            {
                fullPowerParticles.Play();
                electricOverdriveParticles.Play();
            }
        }

        if (showCutsceneBorders)
        {
            // Reveal takes precedence. Hide runs only while reveal is off, which
            // SetHideCutsceneBorder arranges.
            RevealCutsceneBorders();
        }
        else if (hideCutsceneBorders)
        {
            HideCutsceneBorders();
        }

        if (!bulletTypeSynced)
        {
            // Applies the saved bullet type once. A missing key counts as synced. A stored name
            // other than these four leaves the flag false, so the check repeats on the next frame.
            if (PlayerPrefs.HasKey("CurrentBulletType"))
            {
                switch (PlayerPrefs.GetString("CurrentBulletType"))
                {
                    case "Cannon":
                        player.GetComponent<PlayerProjectiles>().ChangeBulletToCannon();
                        bulletTypeSynced = true;
                        break;
                    case "Photon Blast":
                        player.GetComponent<PlayerProjectiles>().ChangeBulletToPhoton();
                        bulletTypeSynced = true;
                        break;
                    case "Electro Burst":
                        player.GetComponent<PlayerProjectiles>().ChangeBulletToElectro();
                        bulletTypeSynced = true;
                        break;
                    case "Plasma Beam":
                        player.GetComponent<PlayerProjectiles>().ChangeBulletToPlasma();
                        bulletTypeSynced = true;
                        break;
                }
            }
            else
            {
                bulletTypeSynced = true;
            }
        }

        if (enlargePoints)
        {
            ScalePointsText();
        }
        // While health is below 30 and the ship is alive, a lightning spark spawns every 0.035 s.
        if(playerCurrentHealth < alwaysVisibleThreshold && !playerIsDead)
        {
            if(remainingTimeUntilSparks > 0f)
            {
                remainingTimeUntilSparks -= Time.deltaTime;
            }
            else
            {
                ShowSparks();
                remainingTimeUntilSparks = defaultTimeBetweenSparks;
            }
        }
        // The bars begin to fade 1 s after the last hit or heal, and only above 30 health. Fading
        // stops once fadeLerpFraction reaches 1.
        if(timeSinceTakingDamage < timeUntilFade)
        {
            timeSinceTakingDamage += Time.deltaTime;
        }
        else if(playerCurrentHealth > alwaysVisibleThreshold)
        {
            if (fadeLerpFraction < 1f)
            {
                FadeHealthBars();
            }
        }
    }

    public void SetCheckForLife(bool check)
    {
        checkForLife = check;
    }
    /// <summary>
    /// True once the first overdrive segment is full at 100 points, whatever the ship level or its
    /// maximum.
    /// </summary>
    public bool GetFullPowerStatus()
    {
        if (playerCurrentOverdrive >= playerDefaultMaxOverdrive)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// World x of the stat panel's right edge, read from its top-right corner.
    /// </summary>
    public float GetStatPanelRightX()
    {
        playerStatRectTransform.GetWorldCorners(playerStatWorldPoints);
        return playerStatWorldPoints[2].x;
    }
    /// <summary>
    /// Bottom-left world corner of the score text's rectangle.
    /// </summary>
    public Vector3 GetScoreCorner()
    {
        playerScore.GetComponent<RectTransform>().GetWorldCorners(corners);
        return corners[0];
    }
    /// <summary>
    /// World x of the left edge of the rectangle in scoreRectTransform, read from its bottom-left
    /// corner.
    /// </summary>
    public float GetWeaponPanelLeftX()
    {
        scoreRectTransform.GetWorldCorners(weaponStatWorldPoints);
        return weaponStatWorldPoints[0].x;
    }

    /// <summary>
    /// Pickup, button and hover sounds share one source, and damage and explosion sounds share
    /// another. PlayOneShot lets clips overlap on the same source.
    /// </summary>
    public void PlayItemClip()
    {
        menuItemAudioSource.PlayOneShot(itemPickupClip);
    }
    public void PlayButtonClip()
    {
        menuItemAudioSource.PlayOneShot(buttonClip);
    }
    public void PlayHoverClip()
    {
        menuItemAudioSource.PlayOneShot(buttonHoverClip);
    }
    public void PlayPlayerDamageClip()
    {
        damageAudioSource.PlayOneShot(damageClip);
    }
    public void PlayPlayerExplosionClip()
    {
        damageAudioSource.PlayOneShot(playerExplosionClip);
    }

    /// <summary>
    /// Each IncrementX method adds one kill plus its points to that enemy type's tally. The
    /// matching AddToX method adds points without counting a kill.
    /// </summary>
    public void IncrementType1Kills(int score)
    {
        type1Kills++;
        type1Score += score;
    }
    public void IncrementType2Kills(int score)
    {
        type2Kills++;
        type2Score += score;
    }
    public void IncrementType3Kills(int score)
    {
        type3Kills++;
        type3Score += score;
    }
    public void IncrementType4Kills(int score)
    {
        type4Kills++;
        type4Score += score;
    }
    public void IncrementType5Kills(int score)
    {
        type5Kills++;
        type5Score += score;
    }
    public void AddToType1Score(int score)
    {
        type1Score += score;
    }
    public void AddToType2Score(int score)
    {
        type2Score += score;
    }
    public void AddToType3Score(int score)
    {
        type3Score += score;
    }
    public void AddToType4Score(int score)
    {
        type4Score += score;
    }
    public void AddToType5Score(int score)
    {
        type5Score += score;
    }
    public void AddToTurretScore(int score)
    {
        turretScore += score;
    }
    public void IncrementTransportKills(int score)
    {
        transportKills++;
        transportScore += score;
    }
    public void AddToTransportScore(int score)
    {
        transportScore += score;
    }
    public void IncrementTurretKills(int score)
    {
        turretKills++;
        turretScore += score;
    }
    /// <summary>
    /// Copies one type's kill count and score into the caller's variables. The other SetEndLevel
    /// methods do the same for their types.
    /// </summary>
    public void SetEndLevelT1Score(ref int kills, ref int score)
    {
        kills = type1Kills;
        score = type1Score;
    }
    public void SetEndLevelT2Score(ref int kills, ref int score)
    {
        kills = type2Kills;
        score = type2Score;
    }
    public void SetEndLevelT3Score(ref int kills, ref int score)
    {
        kills = type3Kills;
        score = type3Score;
    }
    public void SetEndLevelT4Score(ref int kills, ref int score)
    {
        kills = type4Kills;
        score = type4Score;
    }
    public void SetEndLevelT5Score(ref int kills, ref int score)
    {
        kills = type5Kills;
        score = type5Score;
    }
    public void SetEndLevelTransportScore(ref int kills, ref int score)
    {
        kills = transportKills;
        score = transportScore;
    }
    public void SetEndLevelTurretScore(ref int kills, ref int score)
    {
        kills = turretKills;
        score = turretScore;
    }
    /// <summary>
    /// Looks up, by scene object name, any health bar image left unset. It then hides the second
    /// and third masks and both separators, so a level 1 ship shows a single segment.
    /// </summary>
    private void GetHealthBarObjects()
    {
        if (belowPlayerHealthBarParent == null)
        {
            belowPlayerHealthBarParent = GameObject.Find("HealthBarImage");
        }
        if (belowPlayerHealthImage1 == null)
        {
            belowPlayerHealthImage1 = GameObject.Find("PlayerHealthImage").GetComponent<Image>();
        }
        if (belowPlayerHealthImage2 == null)
        {
            belowPlayerHealthImage2 = GameObject.Find("PlayerHealthImage2").GetComponent<Image>();
        }
        if (belowPlayerHealthImage3 == null)
        {
            belowPlayerHealthImage3 = GameObject.Find("PlayerHealthImage3").GetComponent<Image>();
        }
        if (belowPlayerMaskImage1 == null)
        {
            belowPlayerMaskImage1 = GameObject.Find("PlayerHealthMaskImage").GetComponent<Image>();
        }
        if (belowPlayerMaskImage2 == null)
        {
            belowPlayerMaskImage2 = GameObject.Find("PlayerHealthMaskImage2").GetComponent<Image>();
        }
        if (belowPlayerMaskImage3 == null)
        {
            belowPlayerMaskImage3 = GameObject.Find("PlayerHealthMaskImage3").GetComponent<Image>();
        }
        if (belowPlayerDiagonalLines1 == null)
        {
            belowPlayerDiagonalLines1 = GameObject.Find("DiagonalLineImage").GetComponent<Image>();
        }
        if (belowPlayerDiagonalLines2 == null)
        {
            belowPlayerDiagonalLines2 = GameObject.Find("DiagonalLineImage2").GetComponent<Image>();
        }
        if (belowPlayerDiagonalLines3 == null)
        {
            belowPlayerDiagonalLines3 = GameObject.Find("DiagonalLineImage3").GetComponent<Image>();
        }
        if (belowPlayerHealthSeparator1 == null)
        {
            belowPlayerHealthSeparator1 = GameObject.Find("HealthBarSeparatorImage1").GetComponent<Image>();
        }
        if (belowPlayerHealthSeparator2 == null)
        {
            belowPlayerHealthSeparator2 = GameObject.Find("HealthBarSeparatorImage2").GetComponent<Image>();
        }
        belowPlayerMaskImage2.gameObject.SetActive(false);
        belowPlayerMaskImage3.gameObject.SetActive(false);
        belowPlayerHealthSeparator1.gameObject.SetActive(false);
        belowPlayerHealthSeparator2.gameObject.SetActive(false);
    }
    /// <summary>
    /// flashFraction rises by 10 per second. Each time it passes 1 it resets and the target colour
    /// swaps between black and yellow, about every 0.1 s. The colour moves from its current value
    /// with a growing fraction, so it eases into each target.
    /// </summary>
    private void FlashLevelUpText()
    {
        if (!levelUpText)
        {
            levelUpText = GameObject.Find("LevelUpText").GetComponent<Text>();
        }
        if(flashFraction > 1f)
        {
            flashFraction = 0;
            flashToSecondColor = !flashToSecondColor;
        }
        else
        {
            flashFraction += Time.deltaTime * flashRate;
        }
        if (flashToSecondColor)
        {
            levelUpText.color = Color.Lerp(levelUpText.color, secondTextColor, flashFraction);
        }
        else
        {
            levelUpText.color = Color.Lerp(levelUpText.color, defaultTextColor, flashFraction);
        }
    }
    /// <summary>
    /// Alternates the trail emission every 0.25 s between white and violet, or between white and
    /// gray below 30 health. Each half-cycle lerps from the end where the last one stopped, so the
    /// colour swings back and forth without jumps.
    /// </summary>
    private void FlashIonTrail()
    {
        timeAlive += Time.deltaTime * 4f;

        if(timeAlive >= 1)
        {
            lerpToViolet = !lerpToViolet;
            timeAlive = 0f;
        }

        if (lerpToViolet)
        {
            if (playerCurrentHealth < alwaysVisibleThreshold)
            {
                ionMaterial.SetColor("_EmissionColor", Color.Lerp(Color.white, Color.gray, timeAlive));
            }
            else
            {
                ionMaterial.SetColor("_EmissionColor", Color.Lerp(Color.white, defaultIonColor, timeAlive));
            }
        }
        else
        {
            if (playerCurrentHealth < alwaysVisibleThreshold)
            {
                ionMaterial.SetColor("_EmissionColor", Color.Lerp(Color.gray, Color.white, timeAlive));
            }
            else
            {
                ionMaterial.SetColor("_EmissionColor", Color.Lerp(defaultIonColor, Color.white, timeAlive));
            }
        }
    }

    public bool CanUseOverDrive()
    {
        return canUseOverdrive;
    }
    public int GetCurrentScore()
    {
        return playerCurrentScore;
    }
    /// <summary>
    /// Places the score pop-up at this object's position, or 1.5 units higher for a bonus, and
    /// writes the value into its TextMesh.
    /// </summary>
    private void SpawnPoints(int pointsValue, bool isBonus = false)
    {
        if (isBonus)
        {
            Vector3 updatedPos = this.transform.position;
            updatedPos.y += 1.5f;
            pointsText = Instantiate(points, updatedPos, Quaternion.identity).GetComponent<TextMesh>();
        }
        else
        {
            pointsText = Instantiate(points, this.transform.position, Quaternion.identity).GetComponent<TextMesh>();
        }
        pointsText.text = pointsValue.ToString();
    }
    /// <summary>
    /// Adds the score and pulses the score text. resetPoints leaves the crate and life banks
    /// untouched; restoring a saved score uses this so it cannot award items again. Crates are
    /// checked only when checkForItem is set, extra lives always. For example, a life bank of
    /// 240000 plus 30000 gives one life and leaves 20000.
    /// </summary>
    public void AddToPlayerScore(int score, bool checkForItem, bool resetPoints = false)
    {
        enlargePoints = true;
        playerCurrentScore += score;
        if (!resetPoints)
        {
            pointsUntilCrate += score;
            pointsUntilLife += score;
        }
        if (checkForItem)
        {
            CheckIfItemShouldSpawn();
        }
        CheckIfExtraLifeShouldSpawn();
        UpdatePlayerScore();
    }
    /// <summary>
    /// Ignored while any beam fires, so the meter cannot charge during a drain. The sum snaps to
    /// the current maximum once it is within 0.2 of it or past it: with a maximum of 200, a charge
    /// of 199.85 becomes 200. Callers pass 0 to recheck the ready state without adding charge.
    /// </summary>
    public void AddToPlayerOverdrive(float power)
    {
        if (laserBeam.gameObject.activeSelf || laserBeam2.gameObject.activeSelf || laserBeam3.gameObject.activeSelf)
        {
            return;
        }
        playerCurrentOverdrive += power;
        if (!canUseOverdrive && playerCurrentOverdrive >= playerCurrentMaxOverdrive || playerCurrentMaxOverdrive - playerCurrentOverdrive <= overdriveThreshold)
        {
            playerCurrentOverdrive = playerCurrentMaxOverdrive;
        }
        // Overdrive is usable from the first full segment, so a level 3 ship is ready at 100 of
        // 300.
        if (playerCurrentOverdrive >= playerDefaultMaxOverdrive)
        {
            canUseOverdrive = true;
            // The charge flashes about the ship show while the meter is full and the ship alive.
            player.GetComponent<PlayerProjectiles>().SetFullPowerSpawn(!playerIsDead);
            if (!fullPowerParticles.isPlaying)
            {
                fullPowerParticles.Play();
                electricOverdriveParticles.Play();
            }
            if (!hideSUR)
            {
                fullPowerSignalPanel.SetActive(true);
                fullPowerSignalTime = defaultFullPowerSignalTime;
            }

        }
    }
    /// <summary>
    /// Redraws only the segment that holds the current charge, setting its fill directly rather
    /// than easing it, and then drains by the beam's rate times frame time. For example, at 250 the
    /// third bar shows (250 - 200) / 100 = 0.5. Firing also cancels the ready state, the particles,
    /// the charge flashes and the trail flashing.
    /// </summary>
    public void ReduceOverdriveBar()
    {
        if (playerCurrentOverdrive > playerDefaultMaxOverdrive * 2f)
        {
            ReduceOverdriveMeter3();
        }
        else if (playerCurrentOverdrive > playerDefaultMaxOverdrive)
        {
            ReduceOverdriveMeter2();
        }
        else
        {
            ReduceOverdriveMeter1();
        }
        playerCurrentOverdrive -= Time.deltaTime * laserBeam.GetLifeTimeDrainRate();
        canUseOverdrive = false;
        fullPowerParticles.Stop();
        electricOverdriveParticles.Stop();
        player.GetComponent<PlayerProjectiles>().SetFullPowerSpawn(false);
        ResetIonTrailColor();
    }
    /// <summary>
    /// Steady trail colour: gray below 30 health, violet otherwise.
    /// </summary>
    public void ResetIonTrailColor()
    {
        if (playerCurrentHealth < alwaysVisibleThreshold)
        {
            ionMaterial.SetColor("_EmissionColor", Color.gray);
        }
        else
        {
            ionMaterial.SetColor("_EmissionColor", defaultIonColor);
        }
    }

    /// <summary>
    /// Sets only the reveal flag. The slide fraction carries over from any earlier slide.
    /// </summary>
    public void SetRevealCutsceneBorder(bool reveal)
    {
        showCutsceneBorders = reveal;
    }
    /// <summary>
    /// Hiding clears the reveal flag and restarts the fraction at 0. At 0.2 per second the hide
    /// then runs for about 5 s before both panels switch off.
    /// </summary>
    public void SetHideCutsceneBorder(bool hide)
    {
        showCutsceneBorders = !hide;
        borderLerpFraction = 0;
        hideCutsceneBorders = hide;
    }

    /// <summary>
    /// Hiding clears every active HUD text and image except the epilogue text, the fade panel and
    /// the two cutscene panels. Showing colours images by name in order, checking Mask before
    /// Health, so PlayerHealthMaskImage turns black rather than red. All active text, including the
    /// epilogue, turns yellow. Inactive objects are skipped in both directions.
    /// </summary>
    public void HideHUD(bool disable)
    {
        Image[] images = GetComponentsInChildren<Image>();
        Text[] texts = GetComponentsInChildren<Text>();

        if (disable)
        {
            foreach (Text textComponent in texts)
            {
                if (textComponent.gameObject.activeSelf && textComponent.name != "EpilogueText")
                {
                    textComponent.color = Color.clear;
                }
            }

            foreach (Image imageComponent in images)
            {
                if (imageComponent.gameObject.activeSelf && imageComponent.name != "FadePanel" && imageComponent.name != "Cutscene1TopPanel" &&
                    imageComponent.name != "Cutscene1BottomPanel")
                {
                    imageComponent.color = Color.clear;
                }
            }
        }
        else
        {
            foreach (Text textComponent in texts)
            {
                if (textComponent.gameObject.activeSelf)
                {
                    textComponent.color = Color.yellow;
                }
            }

            foreach (Image imageComponent in images)
            {
                if (imageComponent.gameObject.activeSelf && imageComponent.name != "FadePanel" && imageComponent.name != "Cutscene1TopPanel" &&
                    imageComponent.name != "Cutscene1BottomPanel")
                {
                    if(imageComponent.name.Contains("Mask"))
                    {
                        imageComponent.color = Color.black;
                    }
                    else if(imageComponent.name.Contains("Health"))
                    {
                        imageComponent.color = Color.red;
                    }   
                    else if (imageComponent.name.Contains("Power"))
                    {
                        imageComponent.color = defaultOverdriveColor;
                    }                                                      
                    else
                    {
                        imageComponent.color = Color.white;
                    }
                }
            }

            playerStatsPanelImage.color = defaultPanelImageColor;
            playerScorePanelImage.color = defaultPanelImageColor;
            playerObjectiveImage.color = defaultPanelImageColor;
        }
    }

    /// <summary>
    /// The score text grows toward scale 2.6 while pointsScaleRate climbs to 1, which takes 0.2 s
    /// at 5 per second. It then eases back to 1.2 over the same time and snaps to 1.2 exactly. Lerp
    /// clamps its fraction at 1, so the multipliers of 7.5 and 5 reach each target before the half
    /// ends.
    /// </summary>
    private void ScalePointsText()
    {
        pointsScaleRate += Time.deltaTime * 5f;
        if (shrinkPoints)
        {
            playerScore.transform.localScale = Vector3.Lerp(playerScore.transform.localScale, defaultPointsScale, pointsScaleRate * 5f);
            if (pointsScaleRate > 1f)
            {
                enlargePoints = false;
                pointsScaleRate = 0f;
                shrinkPoints = false;
                playerScore.transform.localScale = defaultPointsScale;
            }
        }
        else
        {
            playerScore.transform.localScale = Vector3.Lerp(playerScore.transform.localScale, maxPointsScale, pointsScaleRate * 7.5f);
            if (pointsScaleRate > 1f)
            {
                pointsScaleRate = 0f;
                shrinkPoints = true;
            }
        }
    }

    /// <summary>
    /// Activates both panels on first use, then eases them toward their offset positions. The
    /// fraction grows by only 0.025 per second but applies to the remaining distance each frame, so
    /// the motion slows as the panels arrive. This slide does not end on its own.
    /// </summary>
    private void RevealCutsceneBorders()
    {
        if (!topCutscenePanel.activeSelf)
        {
            topCutscenePanel.SetActive(true);
            bottomCutscenePanel.SetActive(true);
        }
        borderLerpFraction += Time.deltaTime * panelMoveRate;
        topCutscenePanel.transform.position = Vector3.Lerp(topCutscenePanel.transform.position, finalTopPosition, borderLerpFraction);
        bottomCutscenePanel.transform.position = Vector3.Lerp(bottomCutscenePanel.transform.position, finalBottomPosition, borderLerpFraction);
    }

    /// <summary>
    /// Runs at eight times the reveal rate. Once the fraction passes 1 the panels are back at their
    /// starting positions and are switched off.
    /// </summary>
    private void HideCutsceneBorders()
    {
        borderLerpFraction += Time.deltaTime * panelMoveRate * 8f;
        topCutscenePanel.transform.position = Vector3.Lerp(topCutscenePanel.transform.position, defaultTopPosition, borderLerpFraction);
        bottomCutscenePanel.transform.position = Vector3.Lerp(bottomCutscenePanel.transform.position, defaultBottomPosition, borderLerpFraction);
        if (borderLerpFraction > 1f)
        {
            hideCutsceneBorders = false;
            topCutscenePanel.SetActive(false);
            bottomCutscenePanel.SetActive(false);
        }
    }

    /// <summary>
    /// While animCooldown is above zero it counts down and, unless skipped, keeps the level-up
    /// panel on. It starts the particles, and the level-up pop-out, whenever the particles are
    /// idle. At zero the next sprite shows and the cooldown restarts, about every 0.04 s at 25 per
    /// second.
    /// </summary>
    private void ChangeShipSprite()
    {
        int totalAnimLength = 0;
        switch (playerCurrentShipLevel)
        {
            case (int)WeaponEnums.ShipLevels.Level1:
                totalAnimLength = level2Sprites.Length;
                break;
            case (int)WeaponEnums.ShipLevels.Level2:
                totalAnimLength = level3Sprites.Length;
                break;
        }
        if (animCooldown > 0f)
        {
            if (!skipAnim)
            {
                if (!levelUpPanel.activeSelf)
                {
                    levelUpPanel.SetActive(true);
                }
                if(levelUpParticles == null)
                {
                    // If the particles are not assigned, they are looked up by name the first time
                    // the animation needs them.
                    levelUpParticles = GameObject.Find("LevelUpParticles");
                }
                if (!levelUpParticles.GetComponent<ParticleSystem>().isPlaying)
                {
                    levelUpParticles.GetComponent<ParticleSystem>().Play();
                    if (!hideSUR)
                    {
                        levelUpSignalPanel.SetActive(true);
                        levelUpSignalTime = defaultLevelUpSignalTime;
                    }
                }
            }
            Countdown();
        }
        else
        {
            GetNewSprite(playerCurrentShipLevel);
            if (!skipAnim)
            {
                ResetCooldown();
            }
        }
    }

    private void Countdown()
    {
        animCooldown -= Time.deltaTime * animationRate;
    }
    private void ResetCooldown()
    {
        animCooldown = defaultAnimCooldown;
    }
    /// <summary>
    /// Advances one sprite in the current level's sequence. Past the last sprite, or at once under
    /// skipAnim, it sets the finished ship sprite, repositions the thrusters and ends levelingUp.
    /// The index is incremented before use, so the first sprite shown is element 1.
    /// </summary>
    private void GetNewSprite(int currentLevel)
    {
        index++;
        switch (currentLevel)
        {
            case (int)WeaponEnums.ShipLevels.Level2:
                if (index > level2Sprites.Length - 1 || skipAnim)
                {
                    index = 0;
                    levelingUp = false;
                    playerMainSpriteRenderer.sprite = level2ShipSprite;
                    player.GetComponent<PlayerController>().RepositionThrusters(currentLevel);
                }
                else
                {
                    playerMainSpriteRenderer.sprite = level2Sprites[index];
                }
                break;
            case (int)WeaponEnums.ShipLevels.Level3:
                if (index > level3Sprites.Length - 1 || skipAnim)
                {
                    index = 0;
                    levelingUp = false;
                    playerMainSpriteRenderer.sprite = level3ShipSprite;
                    player.GetComponent<PlayerController>().RepositionThrusters(currentLevel);
                }
                else
                {
                    playerMainSpriteRenderer.sprite = level3Sprites[index];
                }
                break;
        }
    }
    /// <summary>
    /// Each method sets one overdrive segment's fill straight from the charge at 100 points per
    /// segment. It also restores the violet colour that FlashOverdriveBar may have lightened.
    /// </summary>
    private void ReduceOverdriveMeter3()
    {
        playerOverdrive3.color = defaultOverdriveColor;
        float level3Power = playerCurrentOverdrive - 200f;
        playerOverdrive3.fillAmount = level3Power / 100f;
    }
    private void ReduceOverdriveMeter2()
    {
        playerOverdrive2.color = defaultOverdriveColor;
        float level2Power = playerCurrentOverdrive - 100f;
        playerOverdrive2.fillAmount = level2Power / 100f;
    }
    private void ReduceOverdriveMeter1()
    {
        playerOverdrive.GetComponent<Image>().color = defaultOverdriveColor;
        playerOverdrive.GetComponent<Image>().fillAmount = playerCurrentOverdrive / 100f;
    }
    /// <summary>
    /// Each full segment pulses between violet and white on a two-second cycle. The pulse uses
    /// Time.time, so all segments pulse in step, while partial segments keep their last colour.
    /// </summary>
    private void FlashOverdriveBar()
    {
        if (playerCurrentOverdrive >= playerDefaultMaxOverdrive * 3f)
        {
            Color updatedColor = Color.Lerp(defaultOverdriveColor, Color.white, Mathf.PingPong(Time.time, 1f));
            playerOverdrive.GetComponent<Image>().color = updatedColor;
            playerOverdrive2.color = updatedColor;
            playerOverdrive3.color = updatedColor;
        }
        else if (playerCurrentOverdrive >= playerDefaultMaxOverdrive * 2f)
        {
            playerOverdrive.GetComponent<Image>().color = Color.Lerp(defaultOverdriveColor, Color.white, Mathf.PingPong(Time.time, 1f));
            playerOverdrive2.color = Color.Lerp(defaultOverdriveColor, Color.white, Mathf.PingPong(Time.time, 1f));
        }
        else if (playerCurrentOverdrive >= playerDefaultMaxOverdrive)
        {
            playerOverdrive.GetComponent<Image>().color = Color.Lerp(defaultOverdriveColor, Color.white, Mathf.PingPong(Time.time, 1f));
        }
    }

    /// <summary>
    /// Once set, Update shows the end-of-level objects every frame until the flag is cleared.
    /// </summary>
    public void SetReadyForEndOfLevel(bool endLevel)
    {
        atEndOfLevel = endLevel;
    }
    public bool GetEndOfLevel()
    {
        return atEndOfLevel;
    }
    private void DisplayEndOfLevel()
    {
        levelCompleteText.SetActive(true);
        endLevelPanel.SetActive(true);
    }
    private void CheckIfItemShouldSpawn()
    {
        // One crate for each full 100000 banked; the remainder stays banked for the next gain.
        int crates = pointsUntilCrate / pointsPerCrate;
        for (int i = 0; i < crates; i++)
        {
            spawnManager.SpawnItemCrates();
            pointsUntilCrate -= pointsPerCrate;
        }
    }
    /// <summary>
    /// Awards lives only while checkForLife is set. Because the bank keeps growing while it is off,
    /// turning it back on can award several lives on the next gain.
    /// </summary>
    private void CheckIfExtraLifeShouldSpawn()
    {
        if (checkForLife)
        {
            int lives = pointsUntilLife / pointsPerLife;
            for (int i = 0; i < lives; i++)
            {
                spawnManager.SpawnExtraLife(1, 1);
                pointsUntilLife -= pointsPerLife;
            }
        }
    }
    private void UpdatePlayerScore()
    {
        playerScore.GetComponent<Text>().text = "" + playerCurrentScore;
    }
    /// <summary>
    /// Clears every carried stat key, including the mouse-movement option, so UpdateHUDStats finds
    /// none in the next scene.
    /// </summary>
    public void ResetPlayerStats()
    {
        PlayerPrefs.DeleteKey("CurrentScore");
        PlayerPrefs.DeleteKey("CurrentLives");
        PlayerPrefs.DeleteKey("CurrentPods");
        PlayerPrefs.DeleteKey("CurrentBulletLevel");
        PlayerPrefs.DeleteKey("CurrentShipLevel");
        PlayerPrefs.DeleteKey("CurrentHealth");
        PlayerPrefs.DeleteKey("CurrentOverdrive");
        PlayerPrefs.DeleteKey("CurrentBulletType");
        PlayerPrefs.DeleteKey("MouseMovement");
    }
    /// <summary>
    /// Writes the run state that carries to the next scene. MouseMovement is written only if
    /// absent, so a stored choice is kept. The bullet level and type come from PlayerProjectiles.
    /// </summary>
    public void SetPlayerStats()
    {
        PlayerPrefs.SetInt("CurrentScore", playerCurrentScore);
        PlayerPrefs.SetInt("CurrentLives", playerCurrentLives);
        PlayerPrefs.SetInt("CurrentPods", playerCurrentPods);
        if (!PlayerPrefs.HasKey("MouseMovement"))
        {
            PlayerPrefs.SetInt("MouseMovement", GetComponent<PauseOptions>().GetMouseMoveToggle());
        }
        PlayerPrefs.SetInt("CurrentBulletLevel", player.GetComponent<PlayerProjectiles>().GetBulletLevel());
        PlayerPrefs.SetInt("CurrentShipLevel", playerCurrentShipLevel);
        PlayerPrefs.SetFloat("CurrentHealth", playerCurrentHealth);
        PlayerPrefs.SetFloat("CurrentOverdrive", playerCurrentOverdrive);
        PlayerPrefs.SetString("CurrentBulletType", player.GetComponent<PlayerProjectiles>().GetBulletType());
    }
    /// <summary>
    /// Restores each saved stat whose key exists. The score goes through AddToPlayerScore with
    /// resetPoints, so the banks stay at zero and no crates or lives result. The ship level is
    /// restored before overdrive, so AddToPlayerOverdrive(0) checks the ready state against a
    /// maximum of 100 per level.
    /// </summary>
    private void UpdateHUDStats()
    {
        if (PlayerPrefs.HasKey("CurrentScore"))
        {
            AddToPlayerScore(PlayerPrefs.GetInt("CurrentScore"), false, true);
            UpdatePlayerScore();
        }
        if (PlayerPrefs.HasKey("CurrentHealth"))
        {
            SetPlayerHealth(PlayerPrefs.GetFloat("CurrentHealth"));
        }
        if (PlayerPrefs.HasKey("CurrentShipLevel"))
        {
            SetPlayerShipLevel(PlayerPrefs.GetInt("CurrentShipLevel"));
        }
        if (PlayerPrefs.HasKey("CurrentOverdrive"))
        {
            SetPlayerOverdrive(PlayerPrefs.GetFloat("CurrentOverdrive"));
            AddToPlayerOverdrive(0f);
        }
        if (PlayerPrefs.HasKey("CurrentLives"))
        {
            SetPlayerLives(PlayerPrefs.GetInt("CurrentLives"));
            UpdatePlayerLives();
        }
        if (PlayerPrefs.HasKey("CurrentPods"))
        {
            SetPlayerRescuePods(PlayerPrefs.GetInt("CurrentPods"));
        }
        if (PlayerPrefs.HasKey("CurrentBulletLevel"))
        {
            SetPlayerBulletLevel(PlayerPrefs.GetInt("CurrentBulletLevel"));
        }
        if (PlayerPrefs.HasKey("CurrentBulletType"))
        {
            SetPlayerBulletType(PlayerPrefs.GetString("CurrentBulletType"));
        }
        if (PlayerPrefs.HasKey("MouseMovement"))
        {
            GetComponent<PauseOptions>().SetMouseMoveToggle();
        }
    }
    private void SetPlayerHealth(float health)
    {
        playerCurrentHealth = health;
    }
    private void SetPlayerOverdrive(float overdrive)
    {
        playerCurrentOverdrive = overdrive;
    }
    private void SetPlayerLives(int lives)
    {
        playerCurrentLives = lives;
    }
    private void SetPlayerBulletLevel(int bulletLevel)
    {
        player.GetComponent<PlayerProjectiles>().SetBulletLevel(bulletLevel);
    }
    private void SetPlayerBulletType(string bulletType)
    {
        player.GetComponent<PlayerProjectiles>().SetCurrentBulletType(bulletType);
    }
    /// <summary>
    /// Sets the maximum overdrive to 100 per level without building the extra meters. Start's
    /// upgrade replay builds those.
    /// </summary>
    private void SetPlayerShipLevel(int level)
    {
        playerCurrentShipLevel = level;
        playerCurrentMaxOverdrive = playerDefaultMaxOverdrive * level;
    }
    private void SetPlayerRescuePods(int pods)
    {
        playerCurrentPods = pods;
    }
    /// <summary>
    /// At exactly full health the pickup heals nothing and shows a points pop-up instead, which adds
    /// its points to the score when it lands. The upgrade replay in Start (skipAnim) shows none.
    /// </summary>
    public void AddToPlayerHealth(float health)
    {
        if(playerCurrentHealth == playerCurrentMaxHealth && !skipAnim)
        {
            SpawnPoints(healthPickupPoints);
        }
        else
        {
            // Healing is capped at the current maximum. Above 30 health the trail leaves its
            // low-health gray.
            playerCurrentHealth += health;
            if (playerCurrentHealth > playerCurrentMaxHealth)
            {
                playerCurrentHealth = playerCurrentMaxHealth;
            }
            if (playerCurrentHealth > alwaysVisibleThreshold)
            {
                ionMaterial.SetColor("_EmissionColor", defaultIonColor);
            }
        }
        // On both branches the bars reappear and the fade timer restarts.
        RevealHealthBars();
        fadeLerpFraction = 0f;
        timeSinceTakingDamage = 0f;
    }
    public void DamagePlayer(float damage)
    {
        if (!hideSUR)
        {
            signalPanel.SetActive(true);
            updatePanel.SetActive(true);
            resolvePanel.SetActive(true);
            signalTime = defaultSignalTime;
            updateTime = defaultUpdateTime;
            resolveTime = defaultResolveTime;
        }
        // The health before the hit decides whether a warning starts.
        float initialPlayerHealth = playerCurrentHealth;
        fadeLerpFraction = 0f;
        timeSinceTakingDamage = 0f;
        RevealHealthBars();
        PlayPlayerDamageClip();
        playerCurrentHealth -= damage;
        player.GetComponent<PlayerController>().ShowDamage();
        // A warning starts only when a hit crosses a segment boundary downward: from 200 or more
        // to below 200, or, on a ship of level 2 or higher, from 100 or more to below 100. For
        // example, 210 to 190 warns, but 190 to 120 does not.
        if (initialPlayerHealth >= playerDefaultMaxHealth * 2 && playerCurrentHealth < playerDefaultMaxHealth * 2)
        {
            warnPlayerOfHealth = true;
        }
        else if (initialPlayerHealth >= playerDefaultMaxHealth && playerCurrentHealth < playerDefaultMaxHealth && playerCurrentShipLevel >= 2)
        {
            warnPlayerOfHealth = true;
        }
        if (playerCurrentHealth < alwaysVisibleThreshold)
        {
            ionMaterial.SetColor("_EmissionColor", Color.gray);
        }
        // At zero or less the player dies. Health can stay negative until PlayerRespawn heals it.
        if (playerCurrentHealth <= 0)
        {
            KillPlayer();
        }
    }
    /// <summary>
    /// Eases each health segment toward its share of health at 100 points per segment, forcing
    /// lower segments full and higher ones empty. At level 3 with 150 health, segment 2 moves
    /// toward 0.5, segment 3 goes to 0 and segment 1 to 1. A rate of ten times frame time closes
    /// about a sixth of the gap per frame at 60 fps.
    /// </summary>
    private void UpdatePlayerHealth()
    {
        float currentHealthPlayer1 = playerCurrentHealth / 100f;
        switch (playerCurrentShipLevel)
        {
            case (int)WeaponEnums.ShipLevels.Level1:
                belowPlayerHealthImage1.fillAmount = Mathf.Lerp(belowPlayerHealthImage1.fillAmount, currentHealthPlayer1, Time.deltaTime * healthRate);
                break;
            case (int)WeaponEnums.ShipLevels.Level2:
                if (playerCurrentHealth >= playerDefaultMaxHealth)
                {
                    float currentHealthPlayer2 = (playerCurrentHealth - 100f) / 100f;
                    belowPlayerHealthImage2.fillAmount = Mathf.Lerp(belowPlayerHealthImage2.fillAmount, currentHealthPlayer2, Time.deltaTime * healthRate);
                    if (belowPlayerHealthImage1.fillAmount < 1f)
                    {
                        belowPlayerHealthImage1.fillAmount = 1f;
                    }
                }
                else
                {
                    belowPlayerHealthImage1.fillAmount = Mathf.Lerp(belowPlayerHealthImage1.fillAmount, currentHealthPlayer1, Time.deltaTime * healthRate);
                    if (belowPlayerHealthImage2.fillAmount != 0f)
                    {
                        belowPlayerHealthImage2.fillAmount = 0f;
                    }
                }
                break;
            case (int)WeaponEnums.ShipLevels.Level3:
                if (playerCurrentHealth >= playerDefaultMaxHealth * 2f)
                {
                    float currentHealthPlayer3 = (playerCurrentHealth - 200f) / 100f;
                    belowPlayerHealthImage3.fillAmount = Mathf.Lerp(belowPlayerHealthImage3.fillAmount, currentHealthPlayer3, Time.deltaTime * healthRate);
                    if (belowPlayerHealthImage1.fillAmount < 1f)
                    {
                        belowPlayerHealthImage1.fillAmount = 1f;
                    }
                    if (belowPlayerHealthImage2.fillAmount < 1f)
                    {
                        belowPlayerHealthImage2.fillAmount = 1f;
                    }
                }
                else if (playerCurrentHealth >= playerDefaultMaxHealth)
                {
                    float currentHealthPlayer2 = (playerCurrentHealth - 100f) / 100f;
                    belowPlayerHealthImage2.fillAmount = Mathf.Lerp(belowPlayerHealthImage2.fillAmount, currentHealthPlayer2, Time.deltaTime * healthRate);
                    if (belowPlayerHealthImage3.fillAmount != 0f)
                    {
                        belowPlayerHealthImage3.fillAmount = 0f;
                    }
                    if (belowPlayerHealthImage1.fillAmount < 1f)
                    {
                        belowPlayerHealthImage1.fillAmount = 1f;
                    }
                }
                else
                {
                    belowPlayerHealthImage1.fillAmount = Mathf.Lerp(belowPlayerHealthImage1.fillAmount, currentHealthPlayer1, Time.deltaTime * healthRate);
                    if (belowPlayerHealthImage3.fillAmount != 0f)
                    {
                        belowPlayerHealthImage3.fillAmount = 0f;
                    }
                    if (belowPlayerHealthImage2.fillAmount != 0f)
                    {
                        belowPlayerHealthImage2.fillAmount = 0f;
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Pulls the lower segments toward full at 150 times frame time. Lerp clamps that to 1 at any
    /// frame rate below 150 fps, so they normally fill in one call. Level 1 has no lower segment to
    /// fill.
    /// </summary>
    private void RefillHealthMeters()
    {
        float refillAmount = 1f;
        switch (playerCurrentShipLevel)
        {
            case (int)WeaponEnums.ShipLevels.Level1:
                break;
            case (int)WeaponEnums.ShipLevels.Level2:
                belowPlayerHealthImage1.fillAmount = Mathf.Lerp(belowPlayerHealthImage1.fillAmount, refillAmount, Time.deltaTime * healthRate * 15f);
                break;
            case (int)WeaponEnums.ShipLevels.Level3:
                belowPlayerHealthImage1.fillAmount = Mathf.Lerp(belowPlayerHealthImage1.fillAmount, refillAmount, Time.deltaTime * healthRate * 15f);
                belowPlayerHealthImage2.fillAmount = Mathf.Lerp(belowPlayerHealthImage2.fillAmount, refillAmount, Time.deltaTime * healthRate * 15f);
                break;
        }
    }
    /// <summary>
    /// Uses the same segment scheme as health, driven by the overdrive charge. A charge pushed
    /// below zero by the beam drain is clamped to 0 here, after the bars are drawn.
    /// </summary>
    private void UpdatePlayerOverdrive()
    {
        float currentPower = playerCurrentOverdrive / playerDefaultMaxOverdrive;
        playerOverdrive.GetComponent<Image>().fillAmount = Mathf.Lerp(playerOverdrive.GetComponent<Image>().fillAmount, currentPower, Time.deltaTime * powerRate);
        switch (playerCurrentShipLevel)
        {
            case (int)WeaponEnums.ShipLevels.Level1:
                playerOverdrive.GetComponent<Image>().fillAmount = Mathf.Lerp(playerOverdrive.GetComponent<Image>().fillAmount, currentPower, Time.deltaTime * healthRate);
                break;
            case (int)WeaponEnums.ShipLevels.Level2:
                if (playerCurrentOverdrive >= playerDefaultMaxOverdrive)
                {
                    float power2 = (playerCurrentOverdrive - playerDefaultMaxOverdrive) / playerDefaultMaxOverdrive;
                    playerOverdrive2.fillAmount = Mathf.Lerp(playerOverdrive2.fillAmount, power2, Time.deltaTime * healthRate);
                    if (playerOverdrive.GetComponent<Image>().fillAmount < 1f)
                    {
                        playerOverdrive.GetComponent<Image>().fillAmount = 1f;
                    }
                }
                else
                {
                    playerOverdrive.GetComponent<Image>().fillAmount = Mathf.Lerp(playerOverdrive.GetComponent<Image>().fillAmount, currentPower, Time.deltaTime * healthRate);
                    if (playerOverdrive2.fillAmount != 0f)
                    {
                        playerOverdrive2.fillAmount = 0f;
                    }
                }
                break;
            case (int)WeaponEnums.ShipLevels.Level3:
                if (playerCurrentOverdrive >= playerDefaultMaxOverdrive * 2f)
                {
                    float power3 = (playerCurrentOverdrive - (playerDefaultMaxOverdrive * 2f)) / playerDefaultMaxOverdrive;
                    playerOverdrive3.fillAmount = Mathf.Lerp(playerOverdrive3.fillAmount, power3, Time.deltaTime * healthRate);
                    if (playerOverdrive.GetComponent<Image>().fillAmount < 1f)
                    {
                        playerOverdrive.GetComponent<Image>().fillAmount = 1f;
                    }
                    if (playerOverdrive2.fillAmount < 1f)
                    {
                        playerOverdrive2.fillAmount = 1f;
                    }
                }
                else if (playerCurrentOverdrive >= playerDefaultMaxOverdrive)
                {
                    float power2 = (playerCurrentOverdrive - playerDefaultMaxOverdrive) / playerDefaultMaxOverdrive;
                    playerOverdrive2.fillAmount = Mathf.Lerp(playerOverdrive2.fillAmount, power2, Time.deltaTime * healthRate);
                    if (playerOverdrive3.fillAmount != 0f)
                    {
                        playerOverdrive3.fillAmount = 0f;
                    }
                    if (playerOverdrive.GetComponent<Image>().fillAmount < 1f)
                    {
                        playerOverdrive.GetComponent<Image>().fillAmount = 1f;
                    }
                }
                else
                {
                    playerOverdrive.GetComponent<Image>().fillAmount = Mathf.Lerp(playerOverdrive.GetComponent<Image>().fillAmount, currentPower, Time.deltaTime * healthRate);
                    if (playerOverdrive3.fillAmount != 0f)
                    {
                        playerOverdrive3.fillAmount = 0f;
                    }
                    if (playerOverdrive2.fillAmount != 0f)
                    {
                        playerOverdrive2.fillAmount = 0f;
                    }
                }
                break;
        }
        if (playerCurrentOverdrive < 0f)
        {
            playerCurrentOverdrive = 0f;
        }
    }
    /// <summary>
    /// Hides the ship and its children, turns off collision, control and firing, resets the bullet
    /// level, shuts all beams and the shield, and plays the explosion. FadeHealthBars(true) clears
    /// the bars at once. The overdrive charge is left as it was.
    /// </summary>
    private void KillPlayer()
    {
        playerRespawnCooldown = defaultRespawnCooldown;
        playerIsDead = true;
        FadeHealthBars(true);
        fadeLerpFraction = 0f;
        foreach(SpriteRenderer renderer in playerSpriteRenderers)
        {
            renderer.enabled = false;
        }
        ionTrail.SetActive(false);
        fullPower.SetActive(false);
        player.GetComponent<SpriteRenderer>().enabled = false;
        player.GetComponent<BoxCollider2D>().enabled = false;
        player.GetComponent<PlayerController>().SetPlayerControl(false);
        player.GetComponent<PlayerProjectiles>().ResetBulletLevel();
        player.GetComponent<PlayerProjectiles>().SetCanFire(false);
        player.GetComponent<PlayerProjectiles>().SetFullPowerSpawn(false);
        Explode();
        laserBeam.DeactivateLaserBeam();
        laserBeam2.DeactivateLaserBeam();
        laserBeam3.DeactivateLaserBeam();
        player.GetComponent<PlayerController>().SetShieldDuration(0f);
        player.GetComponent<PlayerController>().DeactivateShield();
        GameObject.Find("Main Camera").GetComponent<CameraShake>().SetShakeDuration(0f, 1f);
    }
    /// <summary>
    /// The cooldown falls by one per second, so respawn follows death by 4 s.
    /// </summary>
    private void ReducePlayerRespawnCooldown()
    {
        playerRespawnCooldown -= Time.deltaTime * respawnRate;
    }
    /// <summary>
    /// Spends one life, then restores the ship. That means full health, refilled lower segments,
    /// visible sprites and trail, control and firing, the ready state rechecked from the kept
    /// charge, and an 8 s shield.
    /// </summary>
    private void PlayerRespawn()
    {
        PlayerReduceLives();
        player.transform.position = playerRespawnPosition;
        // Heals by what is missing, so health left below 0 by the killing hit still comes back full.
        AddToPlayerHealth(playerCurrentMaxHealth - playerCurrentHealth);
        RefillHealthMeters();
        playerIsDead = false;
        foreach (SpriteRenderer renderer in playerSpriteRenderers)
        {
            renderer.enabled = true;
        }
        AddToPlayerOverdrive(0f);
        ionMaterial.SetColor("_EmissionColor", defaultIonColor);
        ionTrail.SetActive(true);
        player.GetComponent<SpriteRenderer>().enabled = true;
        player.GetComponent<BoxCollider2D>().enabled = true;
        player.GetComponent<PlayerController>().SetPlayerControl(true);
        player.GetComponent<PlayerController>().SetJustSpawned(true);
        player.GetComponent<PlayerController>().ActivateShield();
        player.GetComponent<PlayerController>().SetShieldDuration(respawnShieldDuration);
        player.GetComponentInChildren<PlayerProjectiles>().SetCanFire(true);
        laserBeam.ResetLaserBeam();
    }
    /// <summary>
    /// At nine lives the pickup shows a 50000 points pop-up instead of adding a life.
    /// </summary>
    public void AddToPlayerLives()
    {
        if (playerCurrentLives < maxLives)
        {
            playerCurrentLives += 1;
            UpdatePlayerLives();
        }
        else
        {
            SpawnPoints(extraLifePickupPoints);
            UpdatePlayerScore();
        }
    }
    public float GetCurrentOverdriveAmount()
    {
        return playerCurrentOverdrive;
    }
    /// <summary>
    /// Each pickup plays the item sound and shows a 10000 points pop-up, and it may trigger the
    /// ship upgrade.
    /// </summary>
    public void AddToPlayerRescuePods(int pods = 1)
    {
        menuItemAudioSource.PlayOneShot(itemPickupClip);
        playerCurrentPods += pods;
        SpawnPoints(rescuePodPickupPoints);
        CheckForShipLevelUp();
    }
    public int GetCurrentShipLevel()
    {
        return playerCurrentShipLevel;
    }
    /// <summary>
    /// Pod totals are cumulative: 7 pods reach level 2 and 14 reach level 3. Level 3 has no further
    /// upgrade.
    /// </summary>
    private void CheckForShipLevelUp()
    {
        switch (playerCurrentShipLevel)
        {
            case (int)WeaponEnums.ShipLevels.Level1:
                if (playerCurrentPods >= podsPerLevel)
                {
                    UpgradeSpaceship();
                }
                break;
            case (int)WeaponEnums.ShipLevels.Level2:
                if (playerCurrentPods >= podsPerLevel * 2)
                {
                    UpgradeSpaceship();
                }
                break;
        }
    }
    /// <summary>
    /// Raises the level by one and builds its meters. The beam lifetimes are read from the first
    /// beam after any change to it, so at level 3 the other two beams are set 100 above the first
    /// beam's new value. During Start's replay, skipAnim keeps levelingUp off.
    /// </summary>
    private void UpgradeSpaceship()
    {
        playerCurrentShipLevel++;
        if (!skipAnim)
        {
            levelingUp = true;
        }
        switch (playerCurrentShipLevel)
        {
            case (int)WeaponEnums.ShipLevels.Level2:
                AddLevel2Meters();
                RefillHealthMeters();
                laserBeam2.SetCurrentMaxLifeTime(laserBeam.GetCurrentMaxLifeTime()+100f);
                laserBeam3.SetCurrentMaxLifeTime(laserBeam.GetCurrentMaxLifeTime()+100f);
                laserBeam2.ResetLaserBeam();
                laserBeam3.ResetLaserBeam();
                break;
            case (int)WeaponEnums.ShipLevels.Level3:
                AddLevel3Meters();
                RefillHealthMeters();
                laserBeam.SetCurrentMaxLifeTime(laserBeam.GetCurrentMaxLifeTime()+100f);
                laserBeam2.SetCurrentMaxLifeTime(laserBeam.GetCurrentMaxLifeTime()+100f);
                laserBeam3.SetCurrentMaxLifeTime(laserBeam.GetCurrentMaxLifeTime()+100f);
                laserBeam.ResetLaserBeam();
                laserBeam2.ResetLaserBeam();
                laserBeam3.ResetLaserBeam();
                break;
        }
    }
    /// <summary>
    /// Raising the maximum before healing means the heal never takes the full-health points branch,
    /// so the 100 is added and capped at 200.
    /// </summary>
    private void AddLevel2Meters()
    {
        playerCurrentMaxHealth = 200;
        playerCurrentMaxOverdrive = 200f;
        AddToPlayerHealth(100f);
        belowPlayerHealthImage2.gameObject.SetActive(true);
        belowPlayerHealthSeparator1.gameObject.SetActive(true);
        belowPlayerMaskImage2.gameObject.SetActive(true);
        fadeLerpFraction = 0f;
        timeSinceTakingDamage = 0f;
        belowPlayerHealthBarParent.transform.localPosition = new Vector3(level2XPos, belowPlayerHealthBarParent.transform.localPosition.y, belowPlayerHealthBarParent.transform.localPosition.z);
        playerHealthBarParent2.SetActive(true);
        playerOverdriveBarParent2.SetActive(true);
        secondOverdriveSeparator.SetActive(true);
    }
    /// <summary>
    /// As for level 2, the maximum rises first, so the 200 heal is added and capped at 300.
    /// </summary>
    private void AddLevel3Meters()
    {
        playerCurrentMaxHealth = 300f;
        playerCurrentMaxOverdrive = 300f;
        AddToPlayerHealth(200f);
        belowPlayerHealthImage3.gameObject.SetActive(true);
        belowPlayerHealthSeparator2.gameObject.SetActive(true);
        belowPlayerMaskImage3.gameObject.SetActive(true);
        fadeLerpFraction = 0f;
        timeSinceTakingDamage = 0f;
        belowPlayerHealthBarParent.transform.localPosition = new Vector3(level3XPos, belowPlayerHealthBarParent.transform.localPosition.y, belowPlayerHealthBarParent.transform.localPosition.z);
        playerHealthBarParent3.SetActive(true);
        playerOverdriveBarParent3.SetActive(true);
    }

    /// <summary>
    /// Fades every segment and separator of the current level toward clear by fadeLerpFraction.
    /// Passing dead sets the fraction to 1 before adding, so the bars vanish in one call.
    /// Color.Lerp clamps values above 1, so the bars stay clear.
    /// </summary>
    private void FadeHealthBars(bool dead=false)
    {
        switch (playerCurrentShipLevel)
        {
            case (int)WeaponEnums.ShipLevels.Level1:
                if (dead)
                {
                    fadeLerpFraction = 1f;
                }
                fadeLerpFraction += Time.deltaTime * healthFadeRate;
                belowPlayerHealthImage1.color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
                belowPlayerMaskImage1.color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
                belowPlayerDiagonalLines1.color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
                break;
            case (int)WeaponEnums.ShipLevels.Level2:
                if (dead)
                {
                    fadeLerpFraction = 1f;
                }
                fadeLerpFraction += Time.deltaTime * healthFadeRate;
                belowPlayerHealthImage1.color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
                belowPlayerMaskImage1.color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
                belowPlayerDiagonalLines1.color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
                belowPlayerHealthImage2.color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
                belowPlayerMaskImage2.color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
                belowPlayerDiagonalLines2.color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
                belowPlayerHealthSeparator1.color = Color.Lerp(defaultSeparatorColor, Color.clear, fadeLerpFraction);
                break;
            case (int)WeaponEnums.ShipLevels.Level3:
                if (dead)
                {
                    fadeLerpFraction = 1f;
                }
                fadeLerpFraction += Time.deltaTime * healthFadeRate;
                belowPlayerHealthImage1.color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
                belowPlayerMaskImage1.color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
                belowPlayerDiagonalLines1.color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
                belowPlayerHealthImage2.color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
                belowPlayerMaskImage2.color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
                belowPlayerDiagonalLines2.color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
                belowPlayerHealthSeparator1.color = Color.Lerp(defaultSeparatorColor, Color.clear, fadeLerpFraction);
                belowPlayerHealthImage3.color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
                belowPlayerMaskImage3.color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
                belowPlayerDiagonalLines3.color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
                belowPlayerHealthSeparator2.color = Color.Lerp(defaultSeparatorColor, Color.clear, fadeLerpFraction);
                break;
        }
    }
    /// <summary>
    /// Restores the full colours on every segment, mask, line image and separator of the current
    /// level.
    /// </summary>
    private void RevealHealthBars()
    {
        switch (playerCurrentShipLevel)
        {
            case (int)WeaponEnums.ShipLevels.Level1:
                belowPlayerHealthImage1.color = defaultHealthColor;
                belowPlayerMaskImage1.color = defaultMaskColor;
                belowPlayerDiagonalLines1.color = defaultMaskColor;
                break;
            case (int)WeaponEnums.ShipLevels.Level2:
                belowPlayerHealthImage1.color = defaultHealthColor;
                belowPlayerMaskImage1.color = defaultMaskColor;
                belowPlayerDiagonalLines1.color = defaultMaskColor;
                belowPlayerHealthImage2.color = defaultHealthColor;
                belowPlayerMaskImage2.color = defaultMaskColor;
                belowPlayerDiagonalLines2.color = defaultMaskColor;
                belowPlayerHealthSeparator1.color = defaultSeparatorColor;
                break;
            case (int)WeaponEnums.ShipLevels.Level3:
                belowPlayerHealthImage1.color = defaultHealthColor;
                belowPlayerMaskImage1.color = defaultMaskColor;
                belowPlayerDiagonalLines1.color = defaultMaskColor;
                belowPlayerHealthImage2.color = defaultHealthColor;
                belowPlayerMaskImage2.color = defaultMaskColor;
                belowPlayerDiagonalLines2.color = defaultMaskColor;
                belowPlayerHealthSeparator1.color = defaultSeparatorColor;
                belowPlayerHealthImage3.color = defaultHealthColor;
                belowPlayerMaskImage3.color = defaultMaskColor;
                belowPlayerDiagonalLines3.color = defaultMaskColor;
                belowPlayerHealthSeparator2.color = defaultSeparatorColor;
                break;
        }
    }
    private void PlayerReduceLives()
    {
        playerCurrentLives--;
        UpdatePlayerLives();
    }
    /// <summary>
    /// Opens the high-score panel, checks the score and stops firing. It also shows the cursor,
    /// confines it to the window and selects the main-menu button for keyboard or gamepad
    /// navigation.
    /// </summary>
    public void PlayerDisplayContinue()
    {
        highScorePanel.SetActive(true);
        highScores.CheckIfScoreIsAHighScore();
        player.GetComponent<PlayerProjectiles>().SetCanFire(false);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.Confined;
        EventSystem.current.SetSelectedGameObject(highScoreMainMenuButton);
    }
    /// <summary>
    /// Up to four lives show as icons, and five to nine show one icon with the number beside it.
    /// Cases 2 to 4 leave the first icon as it was. Counts outside 0 to 9 change nothing.
    /// </summary>
    private void UpdatePlayerLives()
    {
        switch (playerCurrentLives)
        {
            case 0:
                playerLife1.SetActive(false);
                playerLifeText.SetActive(false);
                break;
            case 1:
                playerLife1.SetActive(true);
                playerLife2.SetActive(false);
                playerLife3.SetActive(false);
                playerLife4.SetActive(false);
                playerLifeText.SetActive(false);
                break;
            case 2:
                playerLife2.SetActive(true);
                playerLife3.SetActive(false);
                playerLife4.SetActive(false);
                playerLifeText.SetActive(false);
                break;
            case 3:
                playerLife2.SetActive(true);
                playerLife3.SetActive(true);
                playerLife4.SetActive(false);
                playerLifeText.SetActive(false);
                break;
            case 4:
                playerLife2.SetActive(true);
                playerLife3.SetActive(true);
                playerLife4.SetActive(true);
                playerLifeText.SetActive(false);
                break;
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                playerLife1.SetActive(true);
                playerLife2.SetActive(false);
                playerLife3.SetActive(false);
                playerLife4.SetActive(false);
                playerLifeText.SetActive(true);
                playerLifeText.GetComponent<Text>().text = playerCurrentLives.ToString();
                break;
        }
    }

    private void Explode()
    {
        PlayPlayerExplosionClip();
        Instantiate(explosion, player.transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Picks a random point in a 2 by 2 square around the ship at z -0.2. The spark keeps the
    /// ship's rotation except for a random whole-degree z between 0 and 359.
    /// </summary>
    private void ShowSparks()
    {
        float x = Random.Range(player.transform.position.x - 1f, player.transform.position.x + 1f);
        float y = Random.Range(player.transform.position.y - 1f, player.transform.position.y + 1f);
        spawnPosition.Set(x, y, -0.2f);
        spawnRotation = player.transform.rotation.eulerAngles;
        spawnRotation.z = Random.Range(0, 360);
        Instantiate(lightning, spawnPosition, Quaternion.Euler(spawnRotation));
    }
    /// <summary>
    /// Places a score pop-up at the ship's position and writes the value into its TextMesh.
    /// </summary>
    private void SpawnPoints(int pointsValue)
    {
        pointsText = Instantiate(points, player.transform.position, Quaternion.identity).GetComponent<TextMesh>();
        pointsText.text = pointsValue.ToString();
    }
}
