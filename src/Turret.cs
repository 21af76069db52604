using UnityEngine;
using UnityEngine.UI;

public class Turret : MonoBehaviour
{
    [SerializeField] GameObject signalPanel; // Reference to signal, update, resolve panels
    [SerializeField] GameObject updatePanel;
    [SerializeField] GameObject resolvePanel;
    float defaultSignalTime = 0.4f;
    float signalTime;
    float defaultUpdateTime = 0.4f;
    float updateTime;
    float defaultResolveTime = 0.6f;
    float resolveTime;
    [SerializeField] GameObject damageSignalPanel; // Reference to flashing panels when you encounter that kind of enemy
    [SerializeField] GameObject damageUpdatePanel;
    [SerializeField] GameObject damageResolvePanel;
    float defaultDamageSignalTime = 0.4f;
    float damageSignalTime;
    float defaultDamageUpdateTime = 0.7f;
    float damageUpdateTime;
    float defaultDamageResolveTime = 1f;
    float damageResolveTime;
    /// <summary>
    /// Added to the player's Overdrive only when the kill is not made with the laser.
    /// </summary>
    const float powerValue = 15;
    const int scoreValue = 900;
    [SerializeField] GameObject points;   // Reference to the points text prefab that gets shown after killing this enemy
    TextMesh pointsText;
    [SerializeField] GameObject healthBar;  // Reference to the health bar of this enemy
    float healthFadeRate = 0.85f;
    [SerializeField] GameObject enemyHealthMask;
    [SerializeField] GameObject enemyHealthBorder;
    /// <summary>
    /// This is 33% of the 420 max health, so a badly damaged turret keeps its bar fully visible
    /// instead of fading it.
    /// </summary>
    float alwaysVisibleThreshold = 138.6f;
    /// <summary>
    /// Seconds after the last hit before the health bar starts to fade.
    /// </summary>
    float timeUntilFade = 1f;
    float timeSinceTakingDamage;
    float healthRate = 10f;
    Color defaultHealthColor = Color.red;
    Color defaultMaskColor = Color.black;
    Color defaultBorderColor = Color.white;
    float fadeLerpFraction;
    Vector3 defaultHealthPosition;
    [SerializeField] GameObject asteroid;    // Reference to asteroid to spawn when this enemy dies
    [SerializeField] GameObject enemyBullet1; // Reference to the bullet prefab shot by this enemy
    [SerializeField] Sprite[] turretSprites; // References to sprites that can be shown to animate this enemy
    [SerializeField] Transform enemyBulletPos1; // Reference  to position of bullets of this enemy
    [SerializeField] GameObject explosion; // Reference to explosion prefab to show when this enemy dies
    [SerializeField] ParticleSystem damageParticles; // Reference to the particles to be shown when player hits this enemy
    [SerializeField] GameObject laserBeam; // Reference to player's laser for if player has it upgraded
    [SerializeField] GameObject extraLife; // References to all possible loot types
    [SerializeField] GameObject healthPickup;
    [SerializeField] GameObject cannonUpgrade;
    [SerializeField] GameObject electroUpgrade;
    [SerializeField] GameObject photonUpgrade;
    [SerializeField] GameObject plasmaUpgrade;
    PlayerController playerController; // Reference to player script
    [SerializeField] AudioClip damageClip; // References to audio
    [SerializeField] AudioClip fireBulletClip;
    [SerializeField] AudioSource bulletAudioSource;
    [SerializeField] AudioSource damageAudioSource;
    UIController uiController; // Reference to UI manager
    AudioManager audioManager; // Reference to audio manager
    SpriteRenderer spriteRenderer;
    Rigidbody2D rigidbody2D;
    GameObject enemyBullet;
    float speed = 4f;
    /// <summary>
    /// Drains the 6-unit fire cooldown at 6 per second, so the turret fires about once a second.
    /// </summary>
    float fireRate = 6f;
    Vector3 newVelocity;
    float animationRate = 25f; // For animation to take time and play at different speeds
    const float defaultAnimCooldown = 1f; // Same
    float animCooldown; // Same
    int index; // For switching between sprites
    [SerializeField] DamageCircle damageCircle; // Reference to the damage circle of this enemy
    const float defaultMaxHealth = 420f;
    float currentHealth;
    const float defaultFireCooldown = 6f;
    float fireCooldown;
    /// <summary>
    /// In seconds, since lifeRate is 1. The turret destroys itself when this runs out, even if
    /// still on screen.
    /// </summary>
    const float defaultLifeTime = 25f;
    float lifeTime;
    float lifeRate = 1f;
    /// <summary>
    /// These flags keep the death rewards to a single award if the turret is hit again before
    /// Destroy takes effect at the end of the frame.
    /// </summary>
    bool pointsAdded; // For controlling the points added to player score
    bool powerAdded; // For controlling the power added to player Overdrive
    bool checkedForLoot; // For checking the loots that may be dropped
    bool explosionSpawned; // For controlling how many explosions to spawn
    bool asteroidDropped; // For controlling how many asteroids to spawn
    bool pointAtPlayer; // For checking how this enemy shoots 

    void Start()
    {
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        uiController = GameObject.Find("HUD").GetComponent<UIController>();
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        damageAudioSource.volume = audioManager.GetSoundVolume();
        spriteRenderer = GetComponent<SpriteRenderer>();
        rigidbody2D = GetComponent<Rigidbody2D>();
        animCooldown = defaultAnimCooldown;
        lifeTime = defaultLifeTime;
        fireCooldown = defaultFireCooldown;
        currentHealth = defaultMaxHealth;
        // Velocity is set once here, so SetPointAtPlayer or SetDirection has to be called before
        // Start runs, such as right after Instantiate.
        LaunchSelf();
        Image [] healthBars = GetComponentsInChildren<Image>();
        foreach (var bar in healthBars)
        {
            if(bar.name == "HealthBarImage")
            {
                // Record this position of the health bar
                defaultHealthPosition = bar.transform.localPosition;
                break;
            }
        }
        // Passing true forces the fade fraction past 1, so the bar starts fully transparent until
        // the first hit.
        FadeHealthBars(true);
    }

    void Update()
    {
        // Prevent the reticles from rotating with the turret
        signalPanel.transform.rotation = Quaternion.identity;
        updatePanel.transform.rotation = Quaternion.identity;
        resolvePanel.transform.rotation = Quaternion.identity;

        damageSignalPanel.transform.rotation = Quaternion.identity;
        damageUpdatePanel.transform.rotation = Quaternion.identity;
        damageResolvePanel.transform.rotation = Quaternion.identity;

        // Countdown the timers and deactivate the reticle when each timer goes to zero
        if (signalTime > 0f)
        {
            signalTime -= Time.deltaTime;
        }
        else
        {
            signalPanel.SetActive(false);
        }

        if (updateTime > 0f)
        {
            updateTime -= Time.deltaTime;
        }
        else
        {
            updatePanel.SetActive(false);
        }

        if (resolveTime > 0f)
        {
            resolveTime -= Time.deltaTime;
        }
        else
        {
            resolvePanel.SetActive(false);
        }

        // Do the same for the damage reticles
        if (damageSignalTime > 0f)
        {
            damageSignalTime -= Time.deltaTime;
        }
        else
        {
            damageSignalPanel.SetActive (false);
        }

        if (damageUpdateTime > 0f)
        {
            damageUpdateTime -= Time.deltaTime;
        }
        else
        {
            damageUpdatePanel.SetActive (false);
        }

        if (damageResolveTime > 0f)
        {
            damageResolveTime -= Time.deltaTime;
        }
        else
        {
            damageResolvePanel.SetActive (false);
        }

        // The overload with no arguments only rotates to face the player. It does not change the
        // velocity.
        SetDirection();

        if (animCooldown > 0f)
        {
            Countdown();
        }
        else
        {
            GetNewSprite();
            ResetCooldown();
        }

        if (fireCooldown > 0f)
        {
            fireCooldown -= Time.deltaTime * fireRate;
        }
        else
        {
            Fire();
            fireCooldown = defaultFireCooldown;
        }

        // The fade resumes only after timeUntilFade seconds without damage, and a hit resets both
        // the timer and the fade.
        if (timeSinceTakingDamage >= timeUntilFade)
        {
            // The fraction stops at 1, when the bar is fully clear. At or below the threshold the
            // bar stays visible.
            if (currentHealth > alwaysVisibleThreshold && fadeLerpFraction < 1f)
            {
                FadeHealthBars();
            }
        }
        else
        {
            timeSinceTakingDamage += Time.deltaTime;
        }

        UpdateEnemyHealth();
        // Ensure the health bar border doesn't move around when the enemy rotates
        enemyHealthBorder.transform.localPosition = defaultHealthPosition;
        enemyHealthBorder.transform.rotation = Quaternion.identity;

        if (lifeTime > 0f)
        {
            ReduceLifeTime();
        }
        else
        {
            Destroy(gameObject); // Destroy self after time has elapsed
        }
    }

    void UpdateEnemyHealth()
    {
        // Calculate percentage of current health
        float healthPercentage = currentHealth / defaultMaxHealth;
        // Make the health bar follow the percentage to a particular rate
        healthBar.GetComponent<Image>().fillAmount = Mathf.Lerp(healthBar.GetComponent<Image>().fillAmount, healthPercentage, Time.deltaTime * healthRate); 
    }

    void FadeHealthBars(bool dead = false)
    {
        if (dead)
        {
            fadeLerpFraction = 1f;
        }
        
        // At 0.85 per second a full fade takes about 1.2 seconds.
        fadeLerpFraction += Time.deltaTime * healthFadeRate;

        healthBar.GetComponent<Image>().color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
        enemyHealthMask.GetComponent<Image>().color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
        enemyHealthBorder.GetComponent<Image>().color = Color.Lerp(defaultBorderColor, Color.clear, fadeLerpFraction);
    }

    void RevealHealthBars()
    {
        healthBar.GetComponent<Image>().color = defaultHealthColor;
        enemyHealthMask.GetComponent<Image>().color = defaultMaskColor;
        enemyHealthBorder.GetComponent<Image>().color = defaultBorderColor;
    }

    void PlayDamageClip()
    {
        // Stopping first keeps rapid hits from stacking copies of the clip on this source.
        if (damageAudioSource.isPlaying)
        {
            damageAudioSource.Stop();
        }
        damageAudioSource.PlayOneShot(damageClip);
    }

    void PlayFireBulletClip()
    {
        if (bulletAudioSource.isPlaying)
        {
            bulletAudioSource.Stop();
        }
        bulletAudioSource.PlayOneShot(fireBulletClip);
    }

    void OnBecameInvisible()
    {
        Destroy(gameObject); // Destroy enemy when it goes out of scene border
    }

    // Public methods for setting many properties of this enemy

    public void SetPointAtPlayer(bool aim)
    {
        pointAtPlayer = aim;
    }

    public void SetDirection(Vector3 direction)
    {
        newVelocity = direction;
    }

    // Method for firing bullets at player
    void Fire()
    {
        // The aim reticles are shown only when the player has not hidden them. Firing happens
        // either way.
        if (!playerController.GetHideSUR())
        {
            signalPanel.SetActive(true);
            signalTime = defaultSignalTime;

            updatePanel.SetActive(true);
            updateTime = defaultUpdateTime;

            resolvePanel.SetActive(true);
            resolveTime = defaultResolveTime;
        }

        PlayFireBulletClip();
        // Shoot from first bullet spot
        enemyBullet = Instantiate(enemyBullet1, enemyBulletPos1.transform.position, Quaternion.identity);
        Vector3 scale = enemyBullet.transform.localScale;
        // Make the size of the new enemy bullet to correspond to this enemy's size
        scale.Set(transform.localScale.x, transform.localScale.y, transform.localScale.z);
        enemyBullet.transform.localScale = scale;
    }


    public void DamageEnemy(float damage, bool hitByLaser = false)
    {
        if (!playerController.GetHideSUR())
        {
            damageSignalPanel.SetActive(true);
            damageUpdatePanel.SetActive(true);
            damageResolvePanel.SetActive(true);

            damageSignalTime = defaultDamageSignalTime;
            damageUpdateTime = defaultDamageUpdateTime;
            damageResolveTime = defaultDamageResolveTime;
        }
    
        // A hit cancels any fade in progress and shows the bar fully opaque again.
        fadeLerpFraction = 0f;
        timeSinceTakingDamage = 0f;
        RevealHealthBars();
        PlayDamageClip();
        // The circle grows before damage is applied, so this hit already uses the larger
        // multiplier.
        damageCircle.IncreaseDamageRadius(hitByLaser); // Grow this enemy's damage circle
        // For example, 20 damage with a multiplier of 0.5 removes 30 health.
        currentHealth -= damage * (1 + damageCircle.GetDamageMultiplier()); // Now calculate damage to apply
        ShowDamage();
        CheckForDeath();
    }

    void ShowDamage()
    {
        damageParticles.Play();
    }

    void CheckForDeath()
    {
        if (currentHealth <= 0f)
        {
            if(!pointsAdded)
            {
                pointsAdded = true;
                uiController.IncrementTurretKills(scoreValue); // Add  to number of this type of enemy killed in this session
                SpawnPoints(scoreValue); // Show points awarded for killing this enemy
                if(damageCircle.GetCircleRadius() > 2.5f) // Bonus points awarded for a large damage circle
                {
                    // Calculate the bonus and apply it to the score recording for this enemy type
                    int bonusPoints = 180 * (int)damageCircle.GetCircleRadius();
                    uiController.AddToTurretScore(bonusPoints); // This will show next to the score for this type of enemy in HUD
                    SpawnPoints(bonusPoints,true); // Pop up the bonus points in the game
                }
            }
            
            // Kills made while the laser object is active give no Overdrive power.
            if(!laserBeam.activeSelf && !powerAdded)
            {
                // Fill up Overdrive power when enemy was killed without player's laser
                powerAdded = true;
                uiController.AddToPlayerOverdrive(powerValue);
            }
            
            Explode();
            Die();
        }
    }

    // This populates points awarded or bonus points awarded when this enemy is killed
    void SpawnPoints(int pointsValue, bool isBonus = false)
    {
        if(isBonus)
        {
            Vector3 heightPos = transform.position; // Get the position of this enemy
            // This raises the bonus text so it does not overlap the regular points text spawned at
            // the same position.
            heightPos.y += 1.5f; // For showing bonus, aim a bit higher than the position of this enemy
            pointsText = Instantiate(points,heightPos,Quaternion.identity).GetComponent<TextMesh>(); 
            pointsText.GetComponent<Points>().SetIsBonus(true); // Mark the points as bonus
            pointsText.text = "Skill Bonus: " + pointsValue; // Set the text to show in the prefab
        }
        else
        {
            pointsText = Instantiate(points,transform.position,Quaternion.identity).GetComponent<TextMesh>();
            pointsText.text = pointsValue.ToString(); // Set the text to show in the prefab
        }
    }

    void SetDirection()
    {
        // Rotate this enemy to face the player
        Vector3 direction = (playerController.transform.position - transform.position);
        // Atan2 gives the angle from the +x axis, so the turret sprite is expected to face right
        // at zero rotation.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0, 0, angle);
        Debug.DrawRay(this.transform.position, direction, Color.blue);
    }

    void Countdown()
    {
        animCooldown -= Time.deltaTime * animationRate;
    }

    void ReduceLifeTime()
    {
        lifeTime -= Time.deltaTime * lifeRate;
    }

    void ResetCooldown()
    {
        animCooldown = defaultAnimCooldown;//set the count down
    }

    void GetNewSprite()
    {
        // Animate enemy's turret
        index++;
        // This wraps the index so the sprites loop continuously.
        if (index > turretSprites.Length - 1)//if index larger then turret array length
        {
            index = 0;//index starts from zero
        }
        spriteRenderer.sprite = turretSprites[index];
    }

    void Die()
    {
        if(!asteroidDropped)
        {
            // Spawn asteroid where enemy died
            asteroidDropped = true;
            Asteroid asteroidSpawned = Instantiate(asteroid, transform.position, Quaternion.identity).GetComponent<Asteroid>();
            // The asteroid keeps the turret's last velocity, so it carries on along the same path.
            asteroidSpawned.SetDirection(rigidbody2D.velocity); // set the velocity of the asteroid same as the last velocity of turret
        }
        
        if(!checkedForLoot)
        {
            // Evaluate the chance of dropping a loot
            checkedForLoot = true;
            SpawnLoot();
        }
        Destroy(gameObject); // Turret is destroyed 
    }

    void Explode()
    {
        // Spawn explosion animation
        if (!explosionSpawned)
        {
            Instantiate(explosion, transform.position, Quaternion.identity);

            explosionSpawned = true ;
        }
    }
    void SpawnLoot()
    {
        // The upper bound is exclusive, so this gives 301 values from 0 to 300. That is 3 for an
        // extra life (about 1%), 4 for an upgrade and 14 for health, with no drop otherwise.
        int rand = UnityEngine.Random.Range(0,301);

        if(rand >= 298)
        {
            //spawn an extra life.
            Instantiate(extraLife,transform.position, Quaternion.identity);            
        }
        else if(rand >= 294)
        {
            // The four upgrade types are equally likely, since 4 is exclusive.
            int randomLoot = Random.Range(0,4); // Decide the type of weapon upgrade to drop

            switch(randomLoot)
            {
                case 0:
                Instantiate(cannonUpgrade, transform.position, Quaternion.identity);
                break;
                case 1:
                Instantiate(electroUpgrade, transform.position, Quaternion.identity);
                break;
                case 2:
                Instantiate(photonUpgrade, transform.position, Quaternion.identity);
                break;
                case 3:
                Instantiate(plasmaUpgrade, transform.position, Quaternion.identity);
                break;
                default:
                Debug.Log("Invalid upgrade type specified"); // Check if this scrip is editted wrongly 
                break;
            }         
        }
        else if(rand >= 280)
        {
            //spawn a health pickup
            Instantiate(healthPickup, transform.position, Quaternion.identity);            
        }
    }

    void LaunchSelf()
    {
        if(pointAtPlayer)
        {
            // Velocity to player
            rigidbody2D.velocity = Vector3.Normalize(playerController.transform.position - transform.position) * speed;
        }
        else
        {
            // A zero direction normalizes to zero, which leaves the turret stationary.
            rigidbody2D.velocity = Vector3.Normalize(newVelocity) * speed;
        }
    }
}
