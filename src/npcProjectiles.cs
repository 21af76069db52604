using UnityEngine;

/// <summary>
/// Allied ship that mirrors the player's weapon. It fires on the player's fire input while
/// fightingWithPlayer is set, and on its own timer while rapidFire is set. Each burst is gated by a
/// cooldown that drains at a per-weapon rate.
/// </summary>
public class npcProjectiles : MonoBehaviour {
    [SerializeField]
    private GameObject points;
    private TextMesh pointsText;
    private const int upgradePickupPoints = 5000;

    // Projectile types
    private enum eBulletType : short { eCannon, ePhotonBlast, eElectroBurst, ePlasmaBeam };

    // References to the player instance
	private PlayerProjectiles playerProjectiles;
    
    // References to projectile prefabs
    [SerializeField]
    private GameObject cannonBullet, electroBullet, photonBullet, plasmaBullet;
    private Bullet1 bullet1;
    private ElectroBurst electroBurst;
    private PhotonBlast photonBlast;
    private PlasmaBeam plasmaBeam;

    // Vectors for rotation
    [SerializeField]
    private GameObject bulletPos1, bulletPos2, bulletPos3, bulletPos4;
    /// <summary>
    /// Z-axis Euler angles for 2D shots. 90 points straight up, 125 and 115 lean left of vertical
    /// by 35 and 25 degrees, and 55 and 65 lean right by the same amounts.
    /// </summary>
    private Vector3 upAngle, rightAngle, slightRightAngle, leftAngle, slightLeftAngle;

    // References to the variables needed for bullet firing
    private const float defaultFiringCooldown = 1.0f;
    /// <summary>
    /// Drain rates in cooldown units per second. The cooldown starts at 1.0, so a burst comes
    /// roughly every 1 / (rate + upgradedFireRate) seconds. Cannon gives 1 / 21, about 0.048 s.
    /// Plasma gives 1 / 6.3, about 0.16 s.
    /// </summary>
    private const float cannonCooldownRate = 20.0f, photonCooldownRate = 15.0f, electroCooldownRate = 30.0f, plasmaCooldownRate = 5.3f;
    private float firingCooldown;
    private const int maxLevel = 4;
    /// <summary>
    /// Valid bulletLevel values are 1 to maxLevel. Update logs and falls back to level 1 for
    /// anything else.
    /// </summary>
    private int bulletLevel, upgradedFireRate, upgradedPower;

    // State of whether the NPC should be firing at the player
    private bool fightingWithPlayer, rapidFire;

    // Bullet type
    private eBulletType bulletType;

    // Method to start up the script
    void Start () {
        // A scene object named exactly "Player1" with a PlayerProjectiles component must exist
        // before Start runs. Otherwise the later MatchPlayerBullets call has nothing to read from.
        playerProjectiles = GameObject.Find("Player1").GetComponent<PlayerProjectiles>();

        // Rotation vectors
        upAngle.Set(0, 0, 90);
        // Right and left spreads are kept symmetric around 90 degrees. Changing one side without
        // the other skews the pattern.
        rightAngle.Set(0, 0, 55);
        slightRightAngle.Set(0, 0, 65);
        leftAngle.Set(0, 0, 125);
        slightLeftAngle.Set(0, 0, 115);

        // Default cooldown
        firingCooldown = defaultFiringCooldown;

        // Set default bullet type and bullet level
        bulletType = eBulletType.eCannon;
        // Starts at level 1 with Cannon until MatchPlayerBullets or UpgradeBullet changes it.
        bulletLevel = 1;
        // Added to every weapon's drain rate in Countdown, so 1 here makes the cannon drain at 21
        // per second, not 20.
        upgradedFireRate = 1;
    }

    // Method called once per frame
    void Update () {
        // Check if the NPC is in "combat" with the player
        if(fightingWithPlayer) {
            // Check for an shooting input from the player
            if(Input.GetButton("Jump") || (Input.GetAxis("Fire") > 0) || Input.GetMouseButton(0)) {
                // The cooldown only drains on frames where input is held, so releasing fire pauses
                // the countdown rather than letting it finish.
                if(firingCooldown > 0) {
                    // Firing cooldown in effect - don't fire a projectile
                    Countdown();
                } else {
                    // Each level fires its own pattern, as the player's ship does.
                    switch(bulletLevel) {
                        case 4:
                            Level4Fire();
                        break;
                        case 3:
                            Level3Fire();
                        break;
                        case 2:
                            Level2Fire();
                        break;
                        case 1:
                            Level1Fire();
                        break;
                        default:
                            Level1Fire();
                            Debug.Log("Invalid bullet level specified.");
                        break;
                    }
                    // Reset happens on the firing frame itself. At 60 fps the cannon drains about
                    // 0.35 per frame, so it fires roughly every fourth frame.
                    ResetCooldown();
                }
            }
        }

        // Check for RapidFire
        if(rapidFire) {
            // Check if the firing cooldown is in effect
            if(firingCooldown > 0) {
                // Firing cooldown in effect - don't fire a projectile
                Countdown();
            } else {
                // Cooldown is not in effect - fire a bullet based on the current bulletLevel
                switch(bulletLevel) {
                    // Same level dispatch as the input branch. When both flags are set, the
                    // cooldown can drain and fire twice in one frame.
                    case 4:
                        Level4Fire();
                    break;
                    case 3:
                        Level3Fire();
                    break;
                    case 2:
                        Level2Fire();
                    break;
                    case 1:
                        Level1Fire();
                    break;
                    default:
                        Level1Fire();
                        Debug.Log("Invalid bullet level specified.");
                    break;
                }
                // Sets the cooldown back to a full 1.0 no matter how far below zero it went, so
                // leftover time is not carried into the next interval.
                ResetCooldown();
            }
        }
    }

    // Method to match the rapidFire of the player
    public void SetRapidFire(bool fire)
    {
        // Only toggles automatic firing. The weapon type and level come from MatchPlayerBullets or
        // the ChangeBullet methods.
        rapidFire = fire;
    }
    
    // Method to return if there is a fight between the player and the NPC
    public bool GetFightingWithPlayer() { return fightingWithPlayer; }

    // Method to upgrade the bullet level based on the player
    public void UpgradeBullet() {
        // Caps at maxLevel (4). Further calls at the cap do nothing.
        if(bulletLevel < maxLevel) bulletLevel++;
    }

    // Method to spawn the score if the NPC is destroyed
	private void SpawnPoints (int pointsValue) {
        // Instantiate a gameobject prefab which has a TextMesh on it and store the TextMesh for later
        pointsText = Instantiate(points, gameObject.transform.position, Quaternion.identity).GetComponent<TextMesh>();
        // Each call replaces pointsText, so only the most recent popup's TextMesh stays referenced
        // here.
        pointsText.text = pointsValue.ToString();
	}

    // Method to return the NPCs bullet level to one (primarily for "LevelSelect")
    public void ResetBulletLevel() { bulletLevel = 1; }

    // Method to change the fighting state of the NPC
    public void SetCanFire(bool status) { fightingWithPlayer = status; }

    // Method to match the bullet type and level of the player
    public void MatchPlayerBullets() {
        // The player's level is copied as is, with no clamp to 1..maxLevel. Update treats any
        // value outside that range as level 1.
        bulletLevel = playerProjectiles.GetBulletLevel();
        // The match is on exact display strings. Any other string leaves bulletType unchanged
        // rather than resetting it.
        switch(playerProjectiles.GetBulletType()) {
            case "Cannon":
                bulletType = eBulletType.eCannon;
            break;
            case "Electro Burst":
                bulletType = eBulletType.eElectroBurst;
            break;
            case "Photon Blast":
                bulletType = eBulletType.ePhotonBlast;
            break;
            case "Plasma Beam":
                bulletType = eBulletType.ePlasmaBeam;
            break;
        }
    }

    // Method to change the bullet to a cannon
    public void ChangeBulletToCannon() {
        bulletType = eBulletType.eCannon;
    }

    // Method to change the bullet to a photon
    public void ChangeBulletToPhoton() {
        bulletType = eBulletType.ePhotonBlast;
    }

    // Method to change the bullet to a electro
    public void ChangeBulletToElectro() {
        bulletType = eBulletType.eElectroBurst;
    }

    // Method to change the bullet to a plasma
    public void ChangeBulletToPlasma() {
        bulletType = eBulletType.ePlasmaBeam;
    }

    // Method that is called to decrement the shooting cooldown (the amount decrement determined by a constant rate + the upgraded fire rate)
    void Countdown() {
        // The rate depends on the current bulletType. Switching weapon mid-cooldown changes how
        // fast the remaining cooldown drains.
        switch(bulletType) {
            case eBulletType.eCannon:
                firingCooldown -= Time.deltaTime * (cannonCooldownRate + upgradedFireRate);
            break;
            case eBulletType.ePhotonBlast:
                firingCooldown -= Time.deltaTime * (photonCooldownRate + upgradedFireRate);
            break;
            case eBulletType.eElectroBurst:
                firingCooldown -= Time.deltaTime * (electroCooldownRate + upgradedFireRate);
            break;
            case eBulletType.ePlasmaBeam:
                firingCooldown -= Time.deltaTime * (plasmaCooldownRate + upgradedFireRate);
			break;
            default:
                // This fallback leaves out upgradedFireRate, so it drains slightly slower than the
                // cannon case.
                firingCooldown -= Time.deltaTime * cannonCooldownRate;
                Debug.Log("Invalid bullet type.");
            break;
        }
    }

    // Method to reset the shooting cooldown
    void ResetCooldown() { firingCooldown = defaultFiringCooldown; }

    // Method to determine the type of bullet for level 1
    void Level1Fire() { 
		// Level 1 pattern: one straight-up shot from each of bulletPos1 and bulletPos2. Level2Fire
		// also calls it, so its upAngle must be 90 on entry.
		switch(bulletType) {
			case eBulletType.eCannon:
				// Spawn two cannon projectiles from the prefab using the two bulletPos gameobjects and fire them directly upwards
				bullet1 = Instantiate(cannonBullet, bulletPos1.transform.position, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
				// Damage is scaled by bulletLevel, so a level 3 burst that goes through this
				// method still deals level 3 damage.
				bullet1.SetBulletDamage(bulletLevel);
				bullet1 = Instantiate(cannonBullet, bulletPos2.transform.position, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
				bullet1.SetBulletDamage(bulletLevel);
			break;
			case eBulletType.ePhotonBlast:
                // Spawn two photon projectiles from the prefab using the two bulletPos gameobjects and fire them directly upwards
				photonBlast = Instantiate(photonBullet, bulletPos1.transform.position, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
				photonBlast.SetBulletDamage(bulletLevel);
				photonBlast = Instantiate(photonBullet, bulletPos2.transform.position, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
				photonBlast.SetBulletDamage(bulletLevel);
			break;
			case eBulletType.eElectroBurst:
                // Spawn two electro projectiles from the prefab using the two bulletPos gameobjects and fire them directly upwards
				electroBurst = Instantiate(electroBullet, bulletPos1.transform.position, Quaternion.Euler(upAngle)).GetComponent<ElectroBurst>();
				electroBurst.SetBulletDamage(bulletLevel);
				electroBurst = Instantiate(electroBullet, bulletPos2.transform.position, Quaternion.Euler(upAngle)).GetComponent<ElectroBurst>();
				electroBurst.SetBulletDamage(bulletLevel);
			break;
			case eBulletType.ePlasmaBeam:
                // Spawn two plasma projectiles from the prefab using the two bulletPos gameobjects and fire them directly upwards
				plasmaBeam = Instantiate(plasmaBullet, bulletPos1.transform.position, Quaternion.Euler(upAngle)).GetComponent<PlasmaBeam>();
				plasmaBeam.SetBulletDamage(bulletLevel);
				plasmaBeam = Instantiate(plasmaBullet, bulletPos2.transform.position, Quaternion.Euler(upAngle)).GetComponent<PlasmaBeam>();
				plasmaBeam.SetBulletDamage(bulletLevel);
			break;
			default:
                // Default action in-case of error, will spawn cannon projectiles
				Debug.Log("Invalid bullet type.");
				bullet1 = Instantiate(cannonBullet, bulletPos1.transform.position, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
				bullet1.SetBulletDamage(bulletLevel);
				bullet1 = Instantiate(cannonBullet, bulletPos2.transform.position, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
				bullet1.SetBulletDamage(bulletLevel);
			break;
		}

        // Referenced GameObject must be turned to null in order to not stack references up in the Update loop
        if(bullet1 != null) bullet1 = null;
        if(photonBlast != null) photonBlast = null;
        if(electroBurst != null) electroBurst = null;
        if(plasmaBeam != null) plasmaBeam = null;
    }

    // Method to determine the type of bullet for level 2
    void Level2Fire() {
        // Positions are taken as Vector2, so the z of bulletPos3 and bulletPos4 is dropped and the
        // shots spawn at z = 0.
        Vector2 position1 = (Vector2)bulletPos3.transform.position, position2 = (Vector2)bulletPos4.transform.position;
        switch(bulletType) {
            case eBulletType.eCannon:
                // Spawn four cannon projectiles from the prefab using the two bulletPos gameobjects and fire them directly upwards
                position1.x -= 0.075f;
                bullet1 = Instantiate(cannonBullet, position1, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position1.x += 0.15f;
				bullet1 = Instantiate(cannonBullet, position1, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position2.x -= 0.075f;
				bullet1 = Instantiate(cannonBullet, position2, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position2.x += 0.15f;
                bullet1 = Instantiate(cannonBullet, position2, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
            break;
            case eBulletType.ePhotonBlast:
                // Spawn four photon projectiles from the prefab using the two bulletPos gameobjects and fire them directly upwards
                position1.x -= 0.075f;
				photonBlast = Instantiate(photonBullet, position1, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                photonBlast.SetBulletDamage(bulletLevel);
                position1.x += 0.15f;
				photonBlast = Instantiate(photonBullet, position1, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                photonBlast.SetBulletDamage(bulletLevel);
                position2.x -= 0.075f;
				photonBlast = Instantiate(photonBullet, position2, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                photonBlast.SetBulletDamage(bulletLevel);
                position2.x += 0.15f;
                photonBlast = Instantiate(photonBullet, position2, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                photonBlast.SetBulletDamage(bulletLevel);
            break;
            case eBulletType.eElectroBurst:
                // Spawn four electro projectiles from the prefab using the two bulletPos gameobjects and fire them directly upwards
                position1.x -= 0.075f;
				electroBurst = Instantiate(electroBullet, position1, Quaternion.Euler(upAngle)).GetComponent<ElectroBurst>();
                electroBurst.SetBulletDamage(bulletLevel);
                position1.x += 0.15f;
				electroBurst = Instantiate(electroBullet, position1, Quaternion.Euler(upAngle)).GetComponent<ElectroBurst>();
                electroBurst.SetBulletDamage(bulletLevel);
                position2.x -= 0.075f;
				electroBurst = Instantiate(electroBullet, position2, Quaternion.Euler(upAngle)).GetComponent<ElectroBurst>();
                electroBurst.SetBulletDamage(bulletLevel);
                position2.x += 0.15f;
                electroBurst = Instantiate(electroBullet, position2, Quaternion.Euler(upAngle)).GetComponent<ElectroBurst>();
                electroBurst.SetBulletDamage(bulletLevel);
            break;
            case eBulletType.ePlasmaBeam:
                // Spawn four plasma projectiles from the prefab using the two bulletPos gameobjects and fire them upwards at an angle
                position1.x -= 0.075f;
                // Plasma fans out at 95, 100, 85 and 80 degrees by rewriting upAngle for each
                // shot.
                upAngle.Set(0, 0, 95);
				plasmaBeam = Instantiate(plasmaBullet, position1, Quaternion.Euler(upAngle)).GetComponent<PlasmaBeam>();
                plasmaBeam.SetBulletDamage(bulletLevel);
                position1.x += 0.15f;
                upAngle.Set(0, 0, 100);
				plasmaBeam = Instantiate(plasmaBullet, position1, Quaternion.Euler(upAngle)).GetComponent<PlasmaBeam>();
                plasmaBeam.SetBulletDamage(bulletLevel);
                position2.x -= 0.075f;
                upAngle.Set(0, 0, 85);
				plasmaBeam = Instantiate(plasmaBullet, position2, Quaternion.Euler(upAngle)).GetComponent<PlasmaBeam>();
                plasmaBeam.SetBulletDamage(bulletLevel);
                position2.x += 0.15f;
                upAngle.Set(0, 0, 80);
                plasmaBeam = Instantiate(plasmaBullet, position2, Quaternion.Euler(upAngle)).GetComponent<PlasmaBeam>();
                plasmaBeam.SetBulletDamage(bulletLevel);
                // upAngle must be back at 90 before the Level1Fire call below, which fires the
                // centre pair with it. Without this, those shots would leave at 80 degrees.
                upAngle.Set(0, 0, 90);
            break;
            default:
                // Default action in-case of error, will spawn cannon projectiles
                Debug.Log("Invalid bullet type.");
                position1.x -= 0.075f;
                bullet1 = Instantiate(cannonBullet, position1, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position1.x += 0.15f;
				bullet1 = Instantiate(cannonBullet, position1, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position2.x -= 0.075f;
				bullet1 = Instantiate(cannonBullet, position2, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position2.x += 0.15f;
                bullet1 = Instantiate(cannonBullet, position2, Quaternion.Euler(upAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);                
            break;
        }

        // Level 2 adds the level 1 centre pair, giving six projectiles in total.
        Level1Fire();
    }

    // Method to determine the type of bullet for level 3
    void Level3Fire() {
        // Like the level 2 pattern but raised by 0.1 and angled outward. It finishes by calling
        // Level2Fire, which in turn calls Level1Fire.
        Vector2 position1 = (Vector2)bulletPos3.transform.position, position2 = (Vector2)bulletPos4.transform.position;

        switch(bulletType) {
            case eBulletType.eCannon:
                // Spawn four cannon projectiles from the prefab using the two bulletPos gameobjects and fire two leftwards and two rightwards
                position1.x -= 0.075f;
                position1.y += 0.1f;
                // The bulletPos3 pair uses leftAngle (125) and the bulletPos4 pair uses rightAngle
                // (55). This assumes bulletPos3 is the left anchor.
                bullet1 = Instantiate(cannonBullet, position1, Quaternion.Euler(leftAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position1.x += 0.15f;
				bullet1 = Instantiate(cannonBullet, position1, Quaternion.Euler(leftAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position2.x -= 0.075f;
                position2.y += 0.1f;
				bullet1 = Instantiate(cannonBullet, position2, Quaternion.Euler(rightAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position2.x += 0.15f;
                bullet1 = Instantiate(cannonBullet, position2, Quaternion.Euler(rightAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
            break;
            case eBulletType.ePhotonBlast:
                // Spawn four photon projectiles from the prefab using the two bulletPos gameobjects and fire them directly upwards
                position1.x -= 0.25f;
                position1.y += 0.3f;
				photonBlast = Instantiate(photonBullet, position1, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                photonBlast.SetBulletDamage(bulletLevel);
                position1.x -= 0.15f;
				photonBlast = Instantiate(photonBullet, position1, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                photonBlast.SetBulletDamage(bulletLevel);
                position2.x += 0.25f;
                position2.y += 0.3f;
				photonBlast = Instantiate(photonBullet, position2, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                photonBlast.SetBulletDamage(bulletLevel);
                position2.x += 0.15f;
                photonBlast = Instantiate(photonBullet, position2, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                photonBlast.SetBulletDamage(bulletLevel);
            break;
            case eBulletType.eElectroBurst:
                // Spawn four electro projectiles from the prefab using the two bulletPos gameobjects and fire two leftwards and two rightwards
                position1.x -= 0.075f;
                position1.y += 0.1f;
				electroBurst = Instantiate(electroBullet, position1, Quaternion.Euler(leftAngle)).GetComponent<ElectroBurst>();
                electroBurst.SetBulletDamage(bulletLevel);
                position1.x += 0.15f;
				electroBurst = Instantiate(electroBullet, position1, Quaternion.Euler(leftAngle)).GetComponent<ElectroBurst>();
                electroBurst.SetBulletDamage(bulletLevel);
                position2.x -= 0.075f;
                position2.y += 0.1f;
				electroBurst = Instantiate(electroBullet, position2, Quaternion.Euler(rightAngle)).GetComponent<ElectroBurst>();
                electroBurst.SetBulletDamage(bulletLevel);
                position2.x += 0.15f;
                electroBurst = Instantiate(electroBullet, position2, Quaternion.Euler(rightAngle)).GetComponent<ElectroBurst>();
                electroBurst.SetBulletDamage(bulletLevel);
            break;
            case eBulletType.ePlasmaBeam:
                // Spawn four plasma projectiles from the prefab using the two bulletPos gameobjects and fire two leftwards two rightwards
                position1.x -= 0.075f;
                position1.y += 0.1f;
				plasmaBeam = Instantiate(plasmaBullet, position1, Quaternion.Euler(leftAngle)).GetComponent<PlasmaBeam>();
                plasmaBeam.SetBulletDamage(bulletLevel);
                position1.x += 0.15f;
				plasmaBeam = Instantiate(plasmaBullet, position1, Quaternion.Euler(leftAngle)).GetComponent<PlasmaBeam>();
                plasmaBeam.SetBulletDamage(bulletLevel);
                position2.x -= 0.075f;
                position2.y += 0.1f;
				plasmaBeam = Instantiate(plasmaBullet, position2, Quaternion.Euler(rightAngle)).GetComponent<PlasmaBeam>();
                plasmaBeam.SetBulletDamage(bulletLevel);
                position2.x += 0.15f;
                plasmaBeam = Instantiate(plasmaBullet, position2, Quaternion.Euler(rightAngle)).GetComponent<PlasmaBeam>();
                plasmaBeam.SetBulletDamage(bulletLevel);
            break;
            default:
                // Default action in-case of error, will spawn cannon projectiles
                Debug.Log("Invalid bullet type.");
                position1.x -= 0.075f;
                position1.y += 0.1f;
                bullet1 = Instantiate(cannonBullet, position1, Quaternion.Euler(leftAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position1.x += 0.15f;
				bullet1 = Instantiate(cannonBullet, position1, Quaternion.Euler(leftAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position2.x -= 0.075f;
                position2.y += 0.1f;
				bullet1 = Instantiate(cannonBullet, position2, Quaternion.Euler(rightAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position2.x += 0.15f;
                bullet1 = Instantiate(cannonBullet, position2, Quaternion.Euler(rightAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);                
            break;
        }

        // Fire the bullet with level 2
        Level2Fire();
    }

    // Method to determine the type of bullet for level 4
    void Level4Fire() {
        // Level 4 uses tighter 25-degree angles and a 0.1 spacing (x - 0.05 and x + 0.05), raised
        // by 0.15. It then falls through to the level 3, 2 and 1 patterns.
        Vector2 position1 = (Vector2)bulletPos3.transform.position, position2 = (Vector2)bulletPos4.transform.position;

        switch(bulletType) {
            case eBulletType.eCannon:
                // Spawn four cannon projectiles from the prefab using the two bulletPos gameobjects and fire two leftwards two rightwards
                position1.x -= 0.05f;
                position1.y += 0.15f;
                bullet1 = Instantiate(cannonBullet, position1, Quaternion.Euler(slightLeftAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position1.x += 0.1f;
				bullet1 = Instantiate(cannonBullet, position1, Quaternion.Euler(slightLeftAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position2.x -= 0.05f;
                position2.y += 0.15f;
				bullet1 = Instantiate(cannonBullet, position2, Quaternion.Euler(slightRightAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position2.x += 0.1f;
                bullet1 = Instantiate(cannonBullet, position2, Quaternion.Euler(slightRightAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
            break;
            case eBulletType.ePhotonBlast:
                // Spawn four photon projectiles from the prefab using the two bulletPos gameobjects and fire them directly upwards
                position1.x -= 0.075f;
                // Photon shots here spawn 1.25 above the anchors, well ahead of the other
                // patterns, so they do not overlap the level 3 photon shots raised by 0.3.
                position1.y += 1.25f;
				photonBlast = Instantiate(photonBullet, position1, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                photonBlast.SetBulletDamage(bulletLevel);
                position1.x += 0.15f;
				photonBlast = Instantiate(photonBullet, position1, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                photonBlast.SetBulletDamage(bulletLevel);
                position2.x -= 0.075f;
                position2.y += 1.25f;
				photonBlast = Instantiate(photonBullet, position2, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                photonBlast.SetBulletDamage(bulletLevel);
                position2.x += 0.15f;
                photonBlast = Instantiate(photonBullet, position2, Quaternion.Euler(upAngle)).GetComponent<PhotonBlast>();
                photonBlast.SetBulletDamage(bulletLevel);
            break;
            case eBulletType.eElectroBurst:
                // Spawn four electro projectiles from the prefab using the two bulletPos gameobjects and fire two slightly leftwards two slightly rightwards
                position1.x -= 0.05f;
                position1.y += 0.15f;
				electroBurst = Instantiate(electroBullet, position1, Quaternion.Euler(slightLeftAngle)).GetComponent<ElectroBurst>();
                electroBurst.SetBulletDamage(bulletLevel);
                position1.x += 0.1f;
				electroBurst = Instantiate(electroBullet, position1, Quaternion.Euler(slightLeftAngle)).GetComponent<ElectroBurst>();
                electroBurst.SetBulletDamage(bulletLevel);
                position2.x -= 0.05f;
                position2.y += 0.15f;
				electroBurst = Instantiate(electroBullet, position2, Quaternion.Euler(slightRightAngle)).GetComponent<ElectroBurst>();
                electroBurst.SetBulletDamage(bulletLevel);
                position2.x += 0.1f;
                electroBurst = Instantiate(electroBullet, position2, Quaternion.Euler(slightRightAngle)).GetComponent<ElectroBurst>();
                electroBurst.SetBulletDamage(bulletLevel);
            break;
            case eBulletType.ePlasmaBeam:
                // Spawn four plasma projectiles from the prefab using the two bulletPos gameobjects and fire two leftwards two rightwards
                position1.x -= 0.05f;
                position1.y += 0.15f;
				plasmaBeam = Instantiate(plasmaBullet, position1, Quaternion.Euler(slightLeftAngle)).GetComponent<PlasmaBeam>();
                plasmaBeam.SetBulletDamage(bulletLevel);
                position1.x += 0.1f;
				plasmaBeam = Instantiate(plasmaBullet, position1, Quaternion.Euler(slightLeftAngle)).GetComponent<PlasmaBeam>();
                plasmaBeam.SetBulletDamage(bulletLevel);
                position2.x -= 0.05f;
                position2.y += 0.15f;
				plasmaBeam = Instantiate(plasmaBullet, position2, Quaternion.Euler(slightRightAngle)).GetComponent<PlasmaBeam>();
                plasmaBeam.SetBulletDamage(bulletLevel);
                position2.x += 0.1f;
                plasmaBeam = Instantiate(plasmaBullet, position2, Quaternion.Euler(slightRightAngle)).GetComponent<PlasmaBeam>();
                plasmaBeam.SetBulletDamage(bulletLevel);
            break;
            default:
                // Default action in-case of error, will spawn cannon projectiles
                Debug.Log("Invalid bullet type.");
                position1.x -= 0.05f;
                position1.y += 0.15f;
                bullet1 = Instantiate(cannonBullet, position1, Quaternion.Euler(slightLeftAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position1.x += 0.1f;
				bullet1 = Instantiate(cannonBullet, position1, Quaternion.Euler(slightLeftAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position2.x -= 0.05f;
                position2.y += 0.15f;
				bullet1 = Instantiate(cannonBullet, position2, Quaternion.Euler(slightRightAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);
                position2.x += 0.1f;
                bullet1 = Instantiate(cannonBullet, position2, Quaternion.Euler(slightRightAngle)).GetComponent<Bullet1>();
                bullet1.SetBulletDamage(bulletLevel);                
            break;
        }

        // Fire the bullet with level 3
        Level3Fire();
    }
}
