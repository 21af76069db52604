using UnityEngine;

public class PlayerProjectiles : MonoBehaviour
{
    #region ENUMS

    private enum eBulletType : short
    {
        eCannon,
        ePhotonBlast,
        eElectroBurst,
        ePlasmaBeam
    }

    #endregion

    #region SERIALIZED FIELDS

    [SerializeField]
    private GameObject laserSignalPanel;            // holds the UI panel for the "Signal" portion of the SUR
    [SerializeField]
    private GameObject laserUpdatePanel;            // holds the UI panel for the "Update" portion of the SUR
    [SerializeField]
    private GameObject laserResolvePanel;           // holds the UI panel for the "Resolve" portion of the SUR
    private float laserSignalTime;                  // used to gauge the remaining time on laserSignalPanel
    private float laserUpdateTime;                  // used to gauge the remaining time on laserUpdate
    private float laserResolveTime;                 // used to gauge the remaining time on laserResolve
    [SerializeField]
    private GameObject signalPanel;                 // holds the UI panel for "Signal" portion of the SUR
    [SerializeField]
    private GameObject updatePanel;                 // holds the UI panel for the "Upate" portion of the SUR
    [SerializeField]
    private GameObject resolvePanel;                // holds the UI panel for the "Resolve" portion of the SUR
    private float signalTime;                       // used to gauge the remaining time on signalPanel
    private float updateTime;                       // used to gauge the remaining time on updatePanel
    private float resolveTime;                      // used to gauge the remaining time on resolvePanel
    [SerializeField]
    private AudioSource damageAudioSource;         // to play the audio for taking damage
    [SerializeField]
    private AudioSource bulletAudioSource;         // to play the audio for firing normal bullets
    [SerializeField]
    private AudioSource laserAudioSource;          // to play the audio for firing the laser beam
    [SerializeField]
    private AudioClip cannonClip;                   // audio for the cannon
    [SerializeField]
    private AudioClip electroBurstClip;             // audio for the electroburst
    [SerializeField]
    private AudioClip photonBlastClip;              // audio for the photonblast
    [SerializeField]
    private AudioClip plasmaBeamClip;               // audio for the plasmabeam
    [SerializeField]
    private AudioClip laserBeamClip;                // audio for the laser (overdrive)
    [SerializeField]
    private AudioClip noOverdriveClip;              // audio for when the player tries to fire overdrive without any amount

    [SerializeField]
    private GameObject points;                      // points popup object
    private TextMesh pointsText;                    // to spawn a points popup

    private const int upgradePickupPoints = 5000;   // upgrade pickup points

    private PauseOptions pauseOptions;              // to check if game is paused
    private UIController uiController;              // to update the UI with the player's proper stats
    [SerializeField]
    private ParticleSystem bulletParticles;         // particle controller to display the player is firing
    [SerializeField]
    private GameObject fullPowerAnimation;          // animation to spawn when projectiles do full damage

    #region BULLET OBJECTS

    [SerializeField]
    private GameObject cannonBullet;                // prefab of the cannonBullet
    [SerializeField]
    private GameObject electroBullet;               // prefab of the electroBurst
    [SerializeField]
    private GameObject photonBullet;                // prefab of the photonBlast
    [SerializeField]
    private GameObject plasmaBullet;                // prefab of the plasmaBeam

    [SerializeField]
    private GameObject laserBeam;                    // laser beam
    [SerializeField]
    private GameObject laserBeam2;                   // middle laser beam
    [SerializeField]
    private GameObject laserBeam3;                   // right laser beam

    private Bullet1 bullet1;                        // instance of the default bullet
    private ElectroBurst electroBurst;              // instance of the shotgun
    private PhotonBlast photonBlast;                // instance of the rapidfire
    private PlasmaBeam plasmaBeam;                  // instance of the piercing

    #endregion

    #region GAMEOBJECTS FOR BULLETS TO SPAWN

    private PlayerController playerController;      // access to the player controller class
    private GameObject bulletPos1;                  // holds the spawn location 1 for bullets
    private GameObject bulletPos2;                  // holds the spawn location 2 for bullets
    private GameObject bulletPos3;                  // holds the spawn location 3 for bullets
    private GameObject bulletPos4;                  // holds the spawn location 4 for bullets

    #endregion

    #region ANGLES TO SPAWN BULLETS

    /// <summary>
    /// These are z rotations in degrees, with 90 as straight up. Angles below 90 lean right and
    /// angles above 90 lean left. upAngle is reassigned temporarily inside Level2Fire.
    /// </summary>
    private Vector3 upAngle;                        // directly upwards angle
    private Vector3 rightAngle;                     // spawn angle from the right side
    private Vector3 slightRightAngle;               // spawn angle slight angle from the right side
    private Vector3 leftAngle;                      // spawn angle from the left side
    private Vector3 slightLeftAngle;                // spawn angle slight angle from the left side

    #endregion

    #region FIRING COOLDOWNS

    /// <summary>
    /// The cooldown starts at 1.0 and Countdown subtracts deltaTime times the type's rate. For
    /// example, at a rate of 20 it clears in 1 / 20 = 0.05 s, which is about 20 shots a second. At
    /// 15 it is about 0.067 s, at 30 about 0.033 s, and at 5 about 0.2 s. The rates scale seconds,
    /// not frames.
    /// </summary>
    private const float defaultFiringCooldown = 1.00f;    // default, maximum firing cooldown time
    private const float cannonCooldownRate    = 20.00f;   // rate at which the cannon's cooldown decreases per frame
    private const float photonCooldownRate    = 15.00f;   // rate at which the photon blast's cooldown decreases per frame
    private const float electroCooldownRate   = 30.00f;   // rate at which the electro burst's cooldown decreases per frame
    private const float plasmaCooldownRate    = 5.00f;    // rate at which the plasma beam's cooldown decreases per frame
    private float firingCooldown;                         // time required to fire the next bullet
    #endregion

    #region UPGRADE LOGIC

    private const int maxLevel   = 4;               // specific cap for max bullet level the player can obtain
    private int upgradedPower;                      // adjusts level 1 every time a level 1 bullet is upgraded
    #endregion

    #region BOOLEANS

    private bool canFire;                           // used to verify when the player can fire based on the game phases
    private eBulletType bulletType;                 // holds the current bullet type of the player
    private float remainingFullPowerDelay;          // for spawning the full power animation
    private bool spawnFullPower;                    // decides when to spawn the full power animation

    // axisInUse is used so that the player can not hold the fire button and fire continuously
    private bool axisInUse;
    #endregion

    #region DEFAULT SUR TIMES

    private float defaultLaserSignalTime = 0.6f;    // default panel inverse time
    private float defaultLaserUpdateTime = 1.7f;    // default panel inverse time
    private float defaultLaserResolveTime = 0.6f;   // default panel inverse time

    private float defaultSignalTime = 0.4f;         // default panel inverse time
    private float defaultUpdateTime = 0.4f;         // default panel inverse time
    private float defaultResolveTime = 0.4f;        // default panel inverse time
    #endregion

    #endregion

    #region FIELDS

    /// <summary>
    /// While this is true, none of the signal panels are ever switched on, so the timer blocks in
    /// Update just skip.
    /// </summary>
    private bool hideSUR = true;                    // used for hiding the SUR in case of bugs
    private int bulletLevel = 1;                    // holds the current level of the bullet the player is using
    private bool usingOverdriveBeam = true;         // toggle use of the overdrive beam (allows me to test if the death spawn bullet types is working)

    private float fullPowerSpawnDelay = 0.01f;      // time delay between each spawn of the full power animation
    #endregion

    #region METHODS

    #region MONOBEHAVIOUR METHODS

    // Start is called before the first frame update
    void Start()
    {
        // skip firing first frame
        canFire = false;

        // These lookups need objects named "HUD" and "P1BulletSpawnPos1" to "4" to be in the scene
        // at Start. If any is missing, its reference stays null and later use throws.
        uiController = GameObject.Find("HUD").GetComponent<UIController>();
        pauseOptions = uiController.GetComponent<PauseOptions>();

        playerController = GetComponent<PlayerController>();

        bulletPos1 = GameObject.Find("P1BulletSpawnPos1");
        bulletPos2 = GameObject.Find("P1BulletSpawnPos2");
        bulletPos3 = GameObject.Find("P1BulletSpawnPos3");
        bulletPos4 = GameObject.Find("P1BulletSpawnPos4");

        // initialize angles for spawning bullets
        upAngle.Set(0, 0, 90);
        rightAngle.Set(0, 0, 55);
        slightRightAngle.Set(0, 0, 65);
        leftAngle.Set(0, 0, 125);
        slightLeftAngle.Set(0, 0, 115);

        // sets the firing cooldown to default
        firingCooldown = defaultFiringCooldown;
    }

    // Update is called once per frame
    void Update()
    {
        // Each panel counts down its own timer and, when the timer reaches zero, hides itself and
        // starts the next panel with a fresh time. The laser chain runs signal 0.6 s, update 1.7
        // s, resolve 0.6 s, about 2.9 s in total. The firing chain runs 0.4 s per panel, 1.2 s in
        // total.
        if (laserSignalPanel.activeSelf)
        {
            // This is checked in the same frame that the previous panel started this one, and the
            // time has just been set, so each handoff takes at least one frame.
            if (laserSignalTime > 0.0f)
            {
                laserSignalTime -= Time.deltaTime;
            }
            else
            {
                laserSignalPanel.SetActive(false);
                laserUpdateTime = defaultLaserUpdateTime;
                laserUpdatePanel.SetActive(true);
            }
        }

        if (laserUpdatePanel.activeSelf)
        {
            if (laserUpdateTime > 0.0f)
            {
                laserUpdateTime -= Time.deltaTime;
            }
            else
            {
                laserUpdatePanel.SetActive(false);
                laserResolveTime = defaultLaserResolveTime;
                laserResolvePanel.SetActive(true);
            }
        }

        if (laserResolvePanel.activeSelf)
        {
            if (laserResolveTime > 0.0f)
            {
                laserResolveTime -= Time.deltaTime;
            }
            else
            {
                laserResolvePanel.SetActive(false);
            }
        }

        if (signalPanel.activeSelf)
        {
            if (signalTime > 0.0f)
            {
                signalTime -= Time.deltaTime;
            }
            else
            {
                signalPanel.SetActive(false);
                updatePanel.SetActive(true);
                updateTime = defaultUpdateTime;
            }
        }

        if (updatePanel.activeSelf)
        {
            if (updateTime > 0.0f)
            {
                updateTime -= Time.deltaTime;
            }
            else
            {
                updatePanel.SetActive(false);
                resolvePanel.SetActive(true);
                resolveTime = defaultResolveTime;
            }
        }

        if (resolvePanel.activeSelf)
        {
            if (resolveTime > 0.0f)
            {
                resolveTime -= Time.deltaTime;
            }
            else
            {
                resolvePanel.SetActive(false);
            }
        }

        // if game is allowing firing, and not paused
        if (canFire && !pauseOptions.GetIsPaused())
        {
            // updated the firing particles for SUR
            if (bulletParticles.isPlaying && !hideSUR && !signalPanel.activeSelf)
            {
                signalPanel.SetActive(true);
                signalTime = defaultSignalTime;
            }


            // on the first press of the button, bypass the cooldown to fire a bullet
            if (Input.GetButtonDown("Jump") || ((Input.GetAxis("Fire") > 0 && !axisInUse) || Input.GetMouseButtonDown(0)))
            {
                // fire a bullet
                PlayFireBulletParticles();
                firingCooldown = 0.0f;     // the held fire below spawns the volley this frame

                // decides that fire button is on cooldown
                if (!axisInUse)
                {
                    axisInUse = true;
                }
            }
            else if (Input.GetAxis("Fire") == 0)
            {
                // allows use of button to fire
                axisInUse = false;
            }

            // Held fire runs on the cooldown. A fresh press has cleared the cooldown above, so its
            // first volley spawns at once.
            if (Input.GetButton("Jump") || (Input.GetAxis("Fire") > 0) || Input.GetMouseButton(0))
            {
                if (firingCooldown > 0.0f)     // make sure firing delay cooldown is up before firing the next bullet
                {
                    Countdown();
                }
                else
                {
                    // Levels are matched against maxLevel offsets, so 4, 3, 2 and 1 map to their
                    // patterns. Any other value, such as 0 or 5 set through SetBulletLevel, falls
                    // back to Level1Fire and logs a message.
                    switch (bulletLevel)
                    {
                        case maxLevel:
                            {
                                Level4Fire();
                                break;
                            }
                        case maxLevel - 1:
                            {
                                Level3Fire();
                                break;
                            }
                        case maxLevel - 2:
                            {
                                Level2Fire();
                                break;
                            }
                        case maxLevel - 3:
                            {
                                Level1Fire();
                                break;
                            }
                        default:
                            {
                                Level1Fire();
                                Debug.Log("Invalid bullet level specified.");
                                break;
                            }
                    }

                    // The cooldown resets only after a volley is spawned, so a type change in the
                    // middle of a cooldown takes effect on the next countdown at the new rate.
                    ResetCooldown();     // reset firing cooldown
                }
            }

            // pressing right trigger to activate overdrive or F to activate overdrive
            if (Input.GetButtonDown("Overdrive") || (Input.GetAxis("Overdrive") > 0) || Input.GetMouseButton(1))
            {
                // glorious beam activation
                // only activate overdrive if the player has enough overdrive
                if (uiController.CanUseOverDrive())          
                {
                    ActivateOverDrive();
                }
                else
                {
                    PlayNoOverdriveClip();
                }
            }
        }

        // Runs outside the canFire check, so the beam sound keeps playing while the beams are
        // active even with firing disabled. It is skipped while paused.
        if (laserBeam.activeSelf || laserBeam2.activeSelf || laserBeam3.activeSelf)
        {
            if (!pauseOptions.GetIsPaused())
            {
                PlayLaserBeamClip();
            }
        }


        // code for spawning full power animation
        if (spawnFullPower)
        {
            if (remainingFullPowerDelay > 0.0f)
            {
                remainingFullPowerDelay -= Time.deltaTime;
            }
            else
            {
                SpawnFullPowerAnimation();
                remainingFullPowerDelay = fullPowerSpawnDelay;
            }
        }
    }
    #endregion 
    #region SETTERS AND GETTERS

    //Quick Notes:
    //paramater are variables sent into functions
    //so like bulletLevel = sent in variable
    //anywhere with a parameter is calling a function like: playerProjectiles.SetBulletLevel(int level)
    //it's like calling a function but instead of () you have a variable in the parathesise


    public void SetBulletLevel(int level)   //pass in integer variable <- what say i named level
    {

        bulletLevel = level; //make this current level equal that sent in level

    }

    public void SetFullPowerSpawn(bool spawn)
    {
        spawnFullPower = spawn;
    }

    public int GetMaxBulletLevel()          // get max bullet level
    {
        return maxLevel;
    }

    /// <summary>
    /// The "Electo Burst" case is matched as well as "Electro Burst". A string that matches no case
    /// leaves the type and particle colour as they are.
    /// </summary>
    public void SetCurrentBulletType(string bulletType)     // set the current bullet type
    {
        switch (bulletType)
        {
            case "Cannon":
                {
                    ChangeBulletToCannon();
                    break;
                }
            case "Photon Blast":
                {
                    ChangeBulletToPhoton();
                    break;
                }
            case "Electo Burst":
            case "Electro Burst":
                {
                    ChangeBulletToElectro();
                    break;
                }
            case "Plasma Beam":
                {
                    ChangeBulletToPlasma();
                    break;
                }
        }
    }
    #endregion

    /// <summary>
    /// The animation spawns within ±1 on x and 0 to 1 below the player, with a random whole-degree
    /// spin on z.
    /// </summary>
    private void SpawnFullPowerAnimation()
    {
        Vector3 position = transform.position;
        Vector3 rotation = transform.rotation.eulerAngles; // have to use euler angles because quaternions (rotation) are complex numbers
        position.x += Random.Range(-1.0f, 1.0f);
        position.y += Random.Range(-1.0f, 0.0f);
        rotation.z = Random.Range(0, 360);

        Instantiate(fullPowerAnimation, position, Quaternion.Euler(rotation));
    }

    /// <summary>
    /// This only sets the start colour, so particles already emitted keep their old colour. An
    /// unknown name changes nothing.
    /// </summary>
    private void ChangeFiringParticlesColor(string bulletType)
    {
        ParticleSystem.MainModule settings = bulletParticles.GetComponent<ParticleSystem>().main;
        switch (bulletType)
        {
            case "Cannon":
                {
                    settings.startColor = Color.yellow;
                    break;
                }
            case "Photon Blast":
                {
                    settings.startColor = Color.blue;
                    break;
                }
            case "Electro Burst":
                {
                    settings.startColor = Color.magenta;      // couldn't get this to be purple
                    break;
                }
            case "Plasma Beam":
                {
                    settings.startColor = Color.green;
                    break;
                }
        }
    }
                
    /// <summary>
    /// True only at level 1 with the electro or plasma type. Cannon and photon never report a need.
    /// </summary>
    public bool NeedCrate()     // returns whether the player needs a crate or not
    {
        if (bulletLevel == 1)   // only lvl1 plasma/electro need crates
        {
            if (bulletType == eBulletType.eElectroBurst || bulletType == eBulletType.ePlasmaBeam)
            {
                // refill crate + reset to level 1 of new crate type
                return true;
            }
        }
        return false;   // don't need a crate
    }
    /// <summary>
    /// PlayOneShot layers clips, so rapid fire overlaps sounds on bulletAudioSource. The Stop call
    /// is reached only when nothing is playing.
    /// </summary>
    private void PlayCannonClip()   // plays the cannon clip
    {

        if (!bulletAudioSource.isPlaying)
        {
            bulletAudioSource.Stop();
        }
        bulletAudioSource.PlayOneShot(cannonClip);
    }
    
    private void PlayElectroBurstClip()     // plays electro burst clip
    {
        if (!bulletAudioSource.isPlaying)
        {
            bulletAudioSource.Stop();
        }
        bulletAudioSource.PlayOneShot(electroBurstClip);
    }

    private void PlayPlasmaBeamClip()       // plays plasma beam clip
    {
        if (!bulletAudioSource.isPlaying)
        {
            bulletAudioSource.Stop();
        }
        bulletAudioSource.PlayOneShot(plasmaBeamClip);
    }

    private void PlayPhotonBlastClip()      // plays photon blast clip
    {
        if (!bulletAudioSource.isPlaying)
        {
            bulletAudioSource.Stop();
        }
        bulletAudioSource.PlayOneShot(photonBlastClip);
    }

    /// <summary>
    /// This is called every frame the overdrive input is held without overdrive, so the clip is
    /// started only while the damage source is silent; it plays out instead of restarting or
    /// stacking each frame.
    /// </summary>
    private void PlayNoOverdriveClip()      // plays no overdrive clip
    {
        if (!damageAudioSource.isPlaying)
        {
            damageAudioSource.PlayOneShot(noOverdriveClip);
        }
    }

    /// <summary>
    /// This is called every frame the beams are up, so the clip is started only while
    /// laserAudioSource is silent; one instance plays at a time instead of a new one each frame.
    /// </summary>
    private void PlayLaserBeamClip()        // plays laser beam clip
    {
        // overdrive beam has its own audio source to let overdrive beam be played over normal bullets
        if (!laserAudioSource.isPlaying)
        {
            laserAudioSource.PlayOneShot(laserBeamClip);
        }
    }

    public void StopLaserBeamClip()
    {
        laserAudioSource.Stop();
    }

    private void PlayFireBulletParticles()  // plays the bullet particles on fire button pressed
    {
        bulletParticles.Play();
    }

    public void ActivateOverDrive()         // glorious beam activation
    {
        if (!hideSUR)
        {
            // update laser panel
            laserSignalPanel.SetActive(true);
            laserSignalTime = defaultLaserSignalTime;
        }

        // Sets canFire to false before spawning the beams, so the held overdrive input cannot
        // re-enter this method on the next frame. Firing stays off until something calls
        // SetCanFire(true).
        if (usingOverdriveBeam)
        {
            // prevent firing immediatly when we're done firing super ulti mega laser
            canFire = false;
            playerController.SetJustSpawned(false);
            playerController.SetUsingLaser(true);

            // lasers need access to the laser script
            LaserBeam laserBeamScript = laserBeam.GetComponent<LaserBeam>();
            LaserBeam laserBeam2Script = laserBeam2.GetComponent<LaserBeam>();
            LaserBeam laserBeam3Script = laserBeam3.GetComponent<LaserBeam>();

            laserBeamScript.ResetPosition();
            laserBeam2Script.ResetPosition();
            laserBeam3Script.ResetPosition();

            // The amount picks the tier at thresholds of 100, 200 and 300. Below 100 no beam is
            // switched on, but the shield, camera shake and audio stop below still run.
            float overdriveLevel = uiController.GetCurrentOverdriveAmount();

            // Level 3 - all three beams
            if (overdriveLevel >= 300.0f)
            {
                laserBeam.SetActive(true);
                laserBeam2.SetActive(true);
                laserBeam3.SetActive(true);
                // Every active beam gets the same lifetime taken from the overdrive amount. At 300
                // or more all three beams run, and the outer two are told to move right.
                laserBeamScript.SetLifeTime(overdriveLevel);
                laserBeam2Script.SetLifeTime(overdriveLevel);
                laserBeam3Script.SetLifeTime(overdriveLevel);
                laserBeamScript.SetUseAll3LasersBool(true);
                laserBeam2Script.SetUseAll3LasersBool(true);
                laserBeam3Script.SetUseAll3LasersBool(true);
                laserBeamScript.SetTimeToDissipate(false);
                laserBeam2Script.SetTimeToDissipate(false);
                laserBeam3Script.SetTimeToDissipate(false);
                laserBeamScript.SetMoveToTheRight(true);
                laserBeam3Script.SetMoveToTheRight(true);

            }
            // Level 2 - two beams
            else if (overdriveLevel >= 200.0f)
            {
                laserBeam2.SetActive(true);
                laserBeam3.SetActive(true);
                laserBeam2Script.SetLifeTime(overdriveLevel);
                laserBeam3Script.SetLifeTime(overdriveLevel);
                laserBeam2Script.SetTimeToDissipate(false);
                laserBeam3Script.SetTimeToDissipate(false);
            }
            // Level 1 - one beam
            else if (overdriveLevel >= 100.0f)
            {
                laserBeam.SetActive(true);
                laserBeamScript.SetLifeTime(overdriveLevel);
                laserBeamScript.SetTimeToDissipate(false);
            }

            // Used for drawing shield temporarily
            playerController.ActivateShield();
            // The shield duration and camera shake are taken from the same overdrive amount, so
            // they scale with the beam lifetime. The shake reads its drain rate from the first
            // beam's script even when that beam is inactive.
            playerController.SetShieldDuration(uiController.GetCurrentOverdriveAmount());

            // Used for camera shake
            GameObject.Find("Main Camera").GetComponent<CameraShake>().SetShakeDuration(uiController.GetCurrentOverdriveAmount(), laserBeamScript.GetLifeTimeDrainRate());

            // stop playing laser beam clip when we're done doing laser
            laserAudioSource.Stop();
        }

    }

    /// <summary>
    /// Levels go up to 4, one per pickup. A pickup at level 4 or above gives a 5000 point popup
    /// instead of a level.
    /// </summary>
    public void UpgradeBullet()     // used to upgrade the bullet
    {
        if(bulletLevel < maxLevel)
        {
            bulletLevel += 1;
        }
        else
        {
            SpawnPoints(upgradePickupPoints);
        }
    }

    public int GetBulletLevel()     // get the bullet level
    {
        return bulletLevel;
    }

    /// <summary>
    /// An unknown value is reported as "Cannon", the same as Countdown and the fire methods fall
    /// back to.
    /// </summary>
    public string GetBulletType()   // get the bullet type
    {
        switch (bulletType)
        {
            case eBulletType.eCannon:
                return "Cannon";
            case eBulletType.eElectroBurst:
                return "Electro Burst";
            case eBulletType.ePhotonBlast:
                return "Photon Blast";
            case eBulletType.ePlasmaBeam:
                return "Plasma Beam";
            default:
                return "Cannon";
        }
    }

    /// <summary>
    /// Bonus popups spawn 1.5 above the player with a label. Plain popups spawn at the player with
    /// just the number.
    /// </summary>
    private void SpawnPoints(int pointsValue, bool isBonus = false)      // spawns a points object above the player with text showing how many points the player earned
    {

        if (!isBonus)
        {
            pointsText = Instantiate(points, this.transform.position, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.text = pointsValue.ToString();
        }
        else
        {
            Vector3 spawnLocation = this.transform.position;
            spawnLocation.y += 1.5f;
            pointsText = Instantiate(points, spawnLocation, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.text = "Skill Bonus: " + pointsValue.ToString();
        }
    }

    public void ResetBulletLevel()      // resets the bullet level
    {
        bulletLevel = 1;
    }

    public void SetCanFire(bool status)     // sets the player's ability to fire
    {
        canFire = status;
    }

    /// <summary>
    /// Ignores the Fire axis, so a held trigger reports not firing even while bullets are being
    /// spawned.
    /// </summary>
    public bool IsFiring()                  // check if the player is firing a bullet
    {
        if (canFire && (Input.GetButton("Jump") || Input.GetMouseButton(0)))   // player not firing on first frame
        {
            return true;
        }
        return false;
    }

    public void ChangeBulletToCannon()      // update bullet type to cannon
    {
        bulletType = eBulletType.eCannon;

        ChangeFiringParticlesColor("Cannon");
    }

    public void ChangeBulletToPhoton()      // update bullet type to photon
    {
        bulletType = eBulletType.ePhotonBlast;
        ChangeFiringParticlesColor("Photon Blast");
    }

    public void ChangeBulletToElectro()     // update bullet type to electro
    {
        bulletType = eBulletType.eElectroBurst;
        ChangeFiringParticlesColor("Electro Burst");
    }

    public void ChangeBulletToPlasma()      // update bullet type to plasma
    {
        bulletType = eBulletType.ePlasmaBeam;
        ChangeFiringParticlesColor("Plasma Beam");
    }

    /// <summary>
    /// Only runs while fire is held and the cooldown is above zero. The value can go negative on
    /// the last tick, and the next held frame then fires and resets it to 1.0.
    /// </summary>
    private void Countdown()                // count down the firing cooldown
    {
        // count down timer before player can fire next round
        switch (bulletType)
        {
            // counts down by the bullets cooldown rate
            case eBulletType.eCannon:
                {
                    firingCooldown -= Time.deltaTime * cannonCooldownRate;
                    break;
                }

            case eBulletType.ePhotonBlast:
                {
                    firingCooldown -= Time.deltaTime * photonCooldownRate;
                    break;
                }


            case eBulletType.eElectroBurst:
                {
                    firingCooldown -= Time.deltaTime * electroCooldownRate;
                    break;
                }


            case eBulletType.ePlasmaBeam:
                {
                    firingCooldown -= Time.deltaTime * plasmaCooldownRate;
                    break;
                }

            default:
                {
                    firingCooldown -= Time.deltaTime * cannonCooldownRate;
                    Debug.Log("Invalid bullet type.");
                    break;
                }
        }
    }

    private void ResetCooldown()                                // resets the firing cooldown
    {
        firingCooldown = defaultFiringCooldown;
    }

    /// <summary>
    /// Fires the two base bullets from spawn points 1 and 2 and plays the clip for the current
    /// type. It is the end of every chain from Level2Fire, Level3Fire and Level4Fire, so it runs
    /// once per volley at any level.
    /// </summary>
    private void Level1Fire()
    {
        switch (bulletType)
        {
            case eBulletType.eCannon:
                {
                    // fire cannon bullet upwards
                    PlayCannonClip();
                    bullet1 = Instantiate(cannonBullet, bulletPos1.transform.position, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    bullet1 = Instantiate(cannonBullet, bulletPos2.transform.position, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);
                    
                    break;
                }

            case eBulletType.ePhotonBlast:
                {
                    // fire photon bullet upwards
                    PlayPhotonBlastClip();
                    photonBlast = Instantiate(photonBullet, bulletPos1.transform.position, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                    photonBlast.SetBulletDamage(bulletLevel);

                    photonBlast = Instantiate(photonBullet, bulletPos2.transform.position, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                    photonBlast.SetBulletDamage(bulletLevel);

                    break;
                }

            case eBulletType.eElectroBurst:
                {
                    // fire electro bullet upwards
                    PlayElectroBurstClip();
                    electroBurst = Instantiate(electroBullet, bulletPos1.transform.position, Quaternion.Euler(upAngle)).GetComponent<ElectroBurst>();
                    electroBurst.SetBulletDamage(bulletLevel);

                    electroBurst = Instantiate(electroBullet, bulletPos2.transform.position, Quaternion.Euler(upAngle)).GetComponent<ElectroBurst>();
                    electroBurst.SetBulletDamage(bulletLevel);

                    break;
                }

            case eBulletType.ePlasmaBeam:
                {
                    // fire plasma bullet upwards
                    PlayPlasmaBeamClip();
                    plasmaBeam = Instantiate(plasmaBullet, bulletPos1.transform.position, Quaternion.Euler(upAngle)).GetComponent<PlasmaBeam>();
                    plasmaBeam.SetBulletDamage(bulletLevel);

                    plasmaBeam = Instantiate(plasmaBullet, bulletPos2.transform.position, Quaternion.Euler(upAngle)).GetComponent<PlasmaBeam>();
                    plasmaBeam.SetBulletDamage(bulletLevel);

                    break;
                }

            default:
                {
                    // fire cannon bullet upwards
                    Debug.Log("Invalid bullet type.");
                    bullet1 = Instantiate(cannonBullet, bulletPos1.transform.position, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    bullet1 = Instantiate(cannonBullet, bulletPos2.transform.position, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    break;
                }
        }

        // Clears the cached bullet references after the volley. The checks use Unity's object
        // truth test, so a reference whose bullet is already destroyed counts as false and is left
        // as it is.
        if (bullet1)
        {
            bullet1 = null;
        }
        if (photonBlast)
        {
            photonBlast = null;
        }
        if (electroBurst)
        {
            electroBurst = null;
        }
        if (plasmaBeam)
        {
            plasmaBeam = null;
        }

    }

    /// <summary>
    /// Level 2 adds four bullets around spawn points 3 and 4 and then calls Level1Fire, so a level
    /// 2 volley is 4 + 2 = 6 bullets. Only Level1Fire plays a firing clip, so the higher levels
    /// rely on this chain for their sound.
    /// </summary>
    private void Level2Fire()
    {
        Vector2 spawnPos3 = bulletPos3.transform.position;
        Vector2 spawnPos4 = bulletPos4.transform.position;

        switch (bulletType)
        {
            case eBulletType.eCannon:
                {
                    // fire cannon bullet upwards
                    spawnPos3.x -= 0.075f;
                    bullet1 = Instantiate(cannonBullet, spawnPos3, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    spawnPos3.x += 0.15f;
                    bullet1 = Instantiate(cannonBullet, spawnPos3, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);


                    spawnPos4.x -= 0.075f;
                    bullet1 = Instantiate(cannonBullet, spawnPos4, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.15f;
                    bullet1 = Instantiate(cannonBullet, spawnPos4, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);


                    break;
                }

            case eBulletType.ePhotonBlast:
                {
                    // fire photon bullet upwards
                    spawnPos3.x -= 0.075f;
                    photonBlast = Instantiate(photonBullet, spawnPos3, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                    photonBlast.SetBulletDamage(bulletLevel);

                    spawnPos3.x += 0.15f;
                    photonBlast = Instantiate(photonBullet, spawnPos3, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                    photonBlast.SetBulletDamage(bulletLevel);


                    spawnPos4.x -= 0.075f;
                    photonBlast = Instantiate(photonBullet, spawnPos4, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                    photonBlast.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.15f;
                    photonBlast = Instantiate(photonBullet, spawnPos4, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                    photonBlast.SetBulletDamage(bulletLevel);


                    break;
                }

            case eBulletType.eElectroBurst:
                {
                    // fire electro bullet upwards
                    spawnPos3.x -= 0.075f;
                    electroBurst = Instantiate(electroBullet, spawnPos3, Quaternion.Euler(upAngle)).GetComponent<ElectroBurst>();
                    electroBurst.SetBulletDamage(bulletLevel);

                    spawnPos3.x += 0.15f;
                    electroBurst = Instantiate(electroBullet, spawnPos3, Quaternion.Euler(upAngle)).GetComponent<ElectroBurst>();
                    electroBurst.SetBulletDamage(bulletLevel);


                    spawnPos4.x -= 0.075f;
                    electroBurst = Instantiate(electroBullet, spawnPos4, Quaternion.Euler(upAngle)).GetComponent<ElectroBurst>();
                    electroBurst.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.15f;
                    electroBurst = Instantiate(electroBullet, spawnPos4, Quaternion.Euler(upAngle)).GetComponent<ElectroBurst>();
                    electroBurst.SetBulletDamage(bulletLevel);

                    break;
                }

            case eBulletType.ePlasmaBeam:
                {
                    // fire plasma bullet upwards
                    spawnPos3.x -= 0.075f;
                    // upAngle is a shared field, and for plasma it is tilted to 95, 100, 85 and 80
                    // degrees to fan the four shots. It has to be set back to 90 at the end,
                    // because Level1Fire runs straight after this and fires along upAngle.
                    upAngle.Set(0, 0, 95);
                    plasmaBeam = Instantiate(plasmaBullet, spawnPos3, Quaternion.Euler(upAngle)).GetComponent<PlasmaBeam>();
                    plasmaBeam.SetBulletDamage(bulletLevel);

                    spawnPos3.x += 0.15f;
                    upAngle.Set(0, 0, 100);
                    plasmaBeam = Instantiate(plasmaBullet, spawnPos3, Quaternion.Euler(upAngle)).GetComponent<PlasmaBeam>();
                    plasmaBeam.SetBulletDamage(bulletLevel);


                    spawnPos4.x -= 0.075f;
                    upAngle.Set(0, 0, 85);
                    plasmaBeam = Instantiate(plasmaBullet, spawnPos4, Quaternion.Euler(upAngle)).GetComponent<PlasmaBeam>();
                    plasmaBeam.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.15f;
                    upAngle.Set(0, 0, 80);
                    plasmaBeam = Instantiate(plasmaBullet, spawnPos4, Quaternion.Euler(upAngle)).GetComponent<PlasmaBeam>();
                    plasmaBeam.SetBulletDamage(bulletLevel);
                    // Restores straight up before Level1Fire runs. If this line is removed, every
                    // later volley of every type fires at the last tilt of 80 degrees.
                    upAngle.Set(0, 0, 90);

                    break;
                }

            default:
                {
                    // fire default cannon bullet upwards
                    Debug.Log("Invalid bullet type.");
                    spawnPos3.x -= 0.075f;
                    bullet1 = Instantiate(cannonBullet, spawnPos3, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    spawnPos3.x += 0.15f;
                    bullet1 = Instantiate(cannonBullet, spawnPos3, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);


                    spawnPos4.x -= 0.075f;
                    bullet1 = Instantiate(cannonBullet, spawnPos4, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.15f;
                    bullet1 = Instantiate(cannonBullet, spawnPos4, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    break;
                }
        }

        // additr action to fire to cover laterals
        Level1Fire();
    }

    /// <summary>
    /// Level 3 adds four bullets and then chains into Level2Fire and Level1Fire, so a level 3
    /// volley is 4 + 4 + 2 = 10 bullets. Every bullet still gets the current bulletLevel as its
    /// damage, not the level of the pattern that spawned it.
    /// </summary>
    private void Level3Fire()
    {
        Vector2 spawnPos3 = bulletPos3.transform.position;
        Vector2 spawnPos4 = bulletPos4.transform.position;

        switch (bulletType)
        {
            case eBulletType.eCannon:
                {
                    // fire cannon bullet upwards
                    spawnPos3.x -= 0.075f;
                    spawnPos3.y += 0.1f;
                    bullet1 = Instantiate(cannonBullet, spawnPos3, Quaternion.Euler(leftAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    spawnPos3.x += 0.15f;
                    bullet1 = Instantiate(cannonBullet, spawnPos3, Quaternion.Euler(leftAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);


                    spawnPos4.x -= 0.075f;
                    spawnPos4.y += 0.1f;
                    bullet1 = Instantiate(cannonBullet, spawnPos4, Quaternion.Euler(rightAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.15f;
                    bullet1 = Instantiate(cannonBullet, spawnPos4, Quaternion.Euler(rightAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);


                    break;
                }

            case eBulletType.ePhotonBlast:
                {
                    // fire photon bullet upwards
                    spawnPos3.x -= 0.25f;
                    spawnPos3.y += 0.3f;
                    photonBlast = Instantiate(photonBullet, spawnPos3, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                    photonBlast.SetBulletDamage(bulletLevel);

                    spawnPos3.x -= 0.15f;
                    photonBlast = Instantiate(photonBullet, spawnPos3, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                    photonBlast.SetBulletDamage(bulletLevel);


                    spawnPos4.x += 0.25f;
                    spawnPos4.y += 0.3f;
                    photonBlast = Instantiate(photonBullet, spawnPos4, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                    photonBlast.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.15f;
                    photonBlast = Instantiate(photonBullet, spawnPos4, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                    photonBlast.SetBulletDamage(bulletLevel);


                    break;
                }

            case eBulletType.eElectroBurst:
                {
                    // fire electro bullet upwards
                    spawnPos3.x -= 0.075f;
                    spawnPos3.y += 0.1f;
                    electroBurst = Instantiate(electroBullet, spawnPos3, Quaternion.Euler(leftAngle)).GetComponent<ElectroBurst>();
                    electroBurst.SetBulletDamage(bulletLevel);

                    spawnPos3.x += 0.15f;
                    electroBurst = Instantiate(electroBullet, spawnPos3, Quaternion.Euler(leftAngle)).GetComponent<ElectroBurst>();
                    electroBurst.SetBulletDamage(bulletLevel);


                    spawnPos4.x -= 0.075f;
                    spawnPos4.y += 0.1f;
                    electroBurst = Instantiate(electroBullet, spawnPos4, Quaternion.Euler(rightAngle)).GetComponent<ElectroBurst>();
                    electroBurst.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.15f;
                    electroBurst = Instantiate(electroBullet, spawnPos4, Quaternion.Euler(rightAngle)).GetComponent<ElectroBurst>();
                    electroBurst.SetBulletDamage(bulletLevel);

                    break;
                }

            case eBulletType.ePlasmaBeam:
                {
                    // fire plasma bullet upwards
                    spawnPos3.x -= 0.075f;
                    spawnPos3.y += 0.1f;
                    plasmaBeam = Instantiate(plasmaBullet, spawnPos3, Quaternion.Euler(leftAngle)).GetComponent<PlasmaBeam>();
                    plasmaBeam.SetBulletDamage(bulletLevel);

                    spawnPos3.x += 0.15f;
                    plasmaBeam = Instantiate(plasmaBullet, spawnPos3, Quaternion.Euler(leftAngle)).GetComponent<PlasmaBeam>();
                    plasmaBeam.SetBulletDamage(bulletLevel);

                    spawnPos4.x -= 0.075f;
                    spawnPos4.y += 0.1f;
                    plasmaBeam = Instantiate(plasmaBullet, spawnPos4, Quaternion.Euler(rightAngle)).GetComponent<PlasmaBeam>();
                    plasmaBeam.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.15f;
                    plasmaBeam = Instantiate(plasmaBullet, spawnPos4, Quaternion.Euler(rightAngle)).GetComponent<PlasmaBeam>();
                    plasmaBeam.SetBulletDamage(bulletLevel);
                    break;
                }

            default:
                {
                    // fire default cannon bullet upwards
                    Debug.Log("Invalid bullet type.");
                    spawnPos3.x -= 0.075f;
                    spawnPos3.y += 0.1f;
                    bullet1 = Instantiate(cannonBullet, spawnPos3, Quaternion.Euler(leftAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    spawnPos3.x += 0.15f;
                    bullet1 = Instantiate(cannonBullet, spawnPos3, Quaternion.Euler(leftAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);


                    spawnPos4.x -= 0.075f;
                    spawnPos4.y += 0.1f;
                    bullet1 = Instantiate(cannonBullet, spawnPos4, Quaternion.Euler(rightAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.15f;
                    bullet1 = Instantiate(cannonBullet, spawnPos4, Quaternion.Euler(rightAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    break;
                }
        }



        // additr action to fire to cover laterals
        Level2Fire();
    }

    /// <summary>
    /// Level 4 fires its own four bullets and then calls Level3Fire, which fires four and calls
    /// Level2Fire, which fires four and calls Level1Fire for two more, so one level 4 volley spawns
    /// 4 + 4 + 4 + 2 = 14 bullets. Level 3 gives 10, level 2 gives 6 and level 1 gives 2.
    /// </summary>
    private void Level4Fire()
    {
        Vector2 spawnPos3 = bulletPos3.transform.position;
        Vector2 spawnPos4 = bulletPos4.transform.position;

        switch (bulletType)
        {
            case eBulletType.eCannon:
                {
                    // fire cannon bullet upwards
                    spawnPos3.x -= 0.05f;
                    spawnPos3.y += 0.15f;
                    bullet1 = Instantiate(cannonBullet, spawnPos3, Quaternion.Euler(slightLeftAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    spawnPos3.x += 0.1f;
                    bullet1 = Instantiate(cannonBullet, spawnPos3, Quaternion.Euler(slightLeftAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);


                    spawnPos4.x -= 0.05f;
                    spawnPos4.y += 0.15f;
                    bullet1 = Instantiate(cannonBullet, spawnPos4, Quaternion.Euler(slightRightAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.1f;
                    bullet1 = Instantiate(cannonBullet, spawnPos4, Quaternion.Euler(slightRightAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);


                    break;
                }

            case eBulletType.ePhotonBlast:
                {
                    // fire photon bullet upwards
                    spawnPos3.x -= 0.075f;
                    spawnPos3.y += 1.25f;
                    photonBlast = Instantiate(photonBullet, spawnPos3, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                    photonBlast.SetBulletDamage(bulletLevel);

                    spawnPos3.x += 0.15f;
                    photonBlast = Instantiate(photonBullet, spawnPos3, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                    photonBlast.SetBulletDamage(bulletLevel);


                    spawnPos4.x -= 0.075f;
                    spawnPos4.y += 1.25f;
                    photonBlast = Instantiate(photonBullet, spawnPos4, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                    photonBlast.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.15f;
                    photonBlast = Instantiate(photonBullet, spawnPos4, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                    photonBlast.SetBulletDamage(bulletLevel);


                    break;
                }

            case eBulletType.eElectroBurst:
                {
                    // fire electro bullet upwards
                    spawnPos3.x -= 0.05f;
                    spawnPos3.y += 0.15f;
                    electroBurst = Instantiate(electroBullet, spawnPos3, Quaternion.Euler(slightLeftAngle)).GetComponent<ElectroBurst>();
                    electroBurst.SetBulletDamage(bulletLevel);

                    spawnPos3.x += 0.1f;
                    electroBurst = Instantiate(electroBullet, spawnPos3, Quaternion.Euler(slightLeftAngle)).GetComponent<ElectroBurst>();
                    electroBurst.SetBulletDamage(bulletLevel);


                    spawnPos4.x -= 0.05f;
                    spawnPos4.y += 0.15f;
                    electroBurst = Instantiate(electroBullet, spawnPos4, Quaternion.Euler(slightRightAngle)).GetComponent<ElectroBurst>();
                    electroBurst.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.1f;
                    electroBurst = Instantiate(electroBullet, spawnPos4, Quaternion.Euler(slightRightAngle)).GetComponent<ElectroBurst>();
                    electroBurst.SetBulletDamage(bulletLevel);

                    break;
                }

            case eBulletType.ePlasmaBeam:
                {
                    // fire plasma bullet upwards
                    spawnPos3.x -= 0.05f;
                    spawnPos3.y += 0.15f;
                    plasmaBeam = Instantiate(plasmaBullet, spawnPos3, Quaternion.Euler(slightLeftAngle)).GetComponent<PlasmaBeam>();
                    plasmaBeam.SetBulletDamage(bulletLevel);

                    spawnPos3.x += 0.1f;
                    plasmaBeam = Instantiate(plasmaBullet, spawnPos3, Quaternion.Euler(slightLeftAngle)).GetComponent<PlasmaBeam>();
                    plasmaBeam.SetBulletDamage(bulletLevel);


                    spawnPos4.x -= 0.05f;
                    spawnPos4.y += 0.15f;
                    plasmaBeam = Instantiate(plasmaBullet, spawnPos4, Quaternion.Euler(slightRightAngle)).GetComponent<PlasmaBeam>();
                    plasmaBeam.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.1f;
                    plasmaBeam = Instantiate(plasmaBullet, spawnPos4, Quaternion.Euler(slightRightAngle)).GetComponent<PlasmaBeam>();
                    plasmaBeam.SetBulletDamage(bulletLevel);


                    break;
                }

            default:
                {
                    // fire cannon bullet upwards
                    Debug.Log("Invalid bullet type.");
                    spawnPos3.x -= 0.05f;
                    spawnPos3.y += 0.15f;
                    bullet1 = Instantiate(cannonBullet, spawnPos3, Quaternion.Euler(slightLeftAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    spawnPos3.x += 0.1f;
                    bullet1 = Instantiate(cannonBullet, spawnPos3, Quaternion.Euler(slightLeftAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);


                    spawnPos4.x -= 0.05f;
                    spawnPos4.y += 0.15f;
                    bullet1 = Instantiate(cannonBullet, spawnPos4, Quaternion.Euler(slightRightAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);

                    spawnPos4.x += 0.1f;
                    bullet1 = Instantiate(cannonBullet, spawnPos4, Quaternion.Euler(slightRightAngle)).GetComponent<Bullet1>();
                    bullet1.SetBulletDamage(bulletLevel);


                    break;
                }
        }

        // additr action to fire to cover all angles
        Level3Fire();
    }
    #endregion
}
