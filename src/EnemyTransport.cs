using UnityEngine;
using UnityEngine.UI;

public class EnemyTransport : MonoBehaviour
{
    //The enemy health bar. The reference to it.
    [SerializeField]
    private GameObject healthBar;
    //The enemy health mask as well as it's reference.
    [SerializeField]
    private GameObject enemyHealthMask;
    //The enemy health border as well as it's reference.
    [SerializeField]
    private GameObject enemyHealthBorder;
    //Fade lerp variables.
    private float healthFadeRate = 0.85f;
    private float alwaysVisibleThreshold = 82.5f;
    private float timeUntilFade = 1f;    
    private float timeSinceTakingDamage;
    private float fadeLerpFraction;   
    //The health bar's fill rate if damaged.
    private float healthRate = 10f;
    //Color variables for the UI components.
    private Color defaultHealthColor = Color.red;
    private Color defaultMaskColor = Color.black;
    private Color defaultBorderColor = Color.white;
    //The overdrive value given to the player for destroying the enemy.
    private const float powerValue = 30f;
    //The score value given to the player for destroying the enemy.
    private const int scoreValue = 7500;
    [SerializeField]
    private GameObject points;
    private TextMesh pointsText;
    //References to the cage and prisoner in it. Needed to fix the prisoner's position if the cage breaks after death. 
    private Cage cage;
    private Prisoner prisoner;
    //The explosion object.
    [SerializeField]
    private GameObject explosion;
    //What particles should appear on the transport when it's damaged.
    [SerializeField]
    private ParticleSystem damageParticles;
    //A laser beam reference. Players only get overdrive if it's not active. Assign this in inspector!
    [SerializeField]
    private GameObject laserBeam;
    //References and positions.
    [SerializeField]
    private GameObject extraLife;
    [SerializeField]
    private GameObject healthPickup;
    [SerializeField]
    private GameObject cannonUpgrade;
    [SerializeField]
    private GameObject electroUpgrade;
    [SerializeField]
    private GameObject photonUpgrade;
    [SerializeField]
    private GameObject plasmaUpgrade;
    //The audio related module.
    [SerializeField]
    private AudioClip damageClip;
    private AudioSource audioSource;
     private UIController uiController;    
    //This enemy's max health.
    private const float defaultMaxHealth = 250f;
    private float currentHealth;
    //Variables related to the enemy's life-time.
    private float timeAlive;
    private const float maxLifeTime = 15f;
    private float lifeTime;
    //Bools that prevent from modifying some parameters more than once.
    private bool pointsAdded;
    private bool powerAdded;
    private bool checkedForLoot;
    private bool explosionSpawned;    
    //Variables related to the enemy's movement.
    private float driftRate = 6f;
    private Rigidbody2D rigidbody2D;
    //Reference to the enmy's damage radius.
    [SerializeField]
    private DamageCircle damageCircle;

    void Start()
    {
        cage = GameObject.FindGameObjectWithTag("Cage").GetComponent<Cage>();
        prisoner = GameObject.FindGameObjectWithTag("Prisoner").GetComponent<Prisoner>();
        audioSource = GetComponent<AudioSource>();
        rigidbody2D = GetComponent<Rigidbody2D>();
        currentHealth = defaultMaxHealth;
        lifeTime = maxLifeTime;
        uiController = GameObject.Find("HUD").GetComponent<UIController>();
        DriftUpwards();
        // The bar starts fully clear; passing true sets the fraction to 1 so it is hidden at
        // spawn.
        FadeHealthBars(true);
    }

    void Update()
    {
        // Despawning by lifetime uses Destroy directly, skipping score, power, loot and the cage
        // break in Die.
        if (lifeTime < 0) {
            Destroy(gameObject);
        } else {
            lifeTime -= Time.deltaTime;
        }

        if (timeSinceTakingDamage < timeUntilFade) {
            timeSinceTakingDamage += Time.deltaTime;
        } else if (currentHealth > alwaysVisibleThreshold) {
            if (fadeLerpFraction < 1) {
                FadeHealthBars();
            }
        }
        UpdateEnemyHealth();
    }

    //Update the enemy health bar until the end of chase.
    void UpdateEnemyHealth() {
        float sliderFill = currentHealth / defaultMaxHealth;
        // Eases toward the real fill; at rate 10 and 60 fps it closes about a sixth of the gap
        // each frame.
        healthBar.GetComponent<Image>().fillAmount = Mathf.Lerp(healthBar.GetComponent<Image>().fillAmount, sliderFill , Time.deltaTime * healthRate);
    }

    //Method for fading the health bar and its components between their colors and clear.
    void FadeHealthBars(bool dead = false) {
        if (dead) {
            fadeLerpFraction = 1;
        }
        // Fraction over 1 clamps in Color.Lerp, so fully faded bars stay clear.
        fadeLerpFraction += Time.deltaTime * healthFadeRate;
        healthBar.GetComponent<Image>().color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
        enemyHealthMask.GetComponent<Image>().color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
        enemyHealthBorder.GetComponent<Image>().color = Color.Lerp(defaultBorderColor, Color.clear, fadeLerpFraction);
    }

    void RevealHealthBars() {
        healthBar.GetComponent<Image>().color = defaultHealthColor;
        enemyHealthMask.GetComponent<Image>().color = defaultMaskColor;
        enemyHealthBorder.GetComponent<Image>().color = defaultBorderColor;
    }

    void PlayDamageClip() {
        //Stop the audio to make sure it always plays while taking damage.
        if (audioSource.isPlaying) {
            audioSource.Stop();
        }
        audioSource.PlayOneShot(damageClip);
    }
    
    //Perform damage to the enemy. If it's 0, destroy it.
    public void DamageEnemy(float damage, bool hitByLaser = false) {
      PlayDamageClip();  
      // Taking damage shows the bar at once and restarts the one-second wait before fading.
      fadeLerpFraction = 0;
      timeSinceTakingDamage = 0;
      RevealHealthBars();
      //Enlarge the damage circle.
      damageCircle.IncreaseDamageRadius(hitByLaser);
        // With a multiplier of 0.5, a hit of 10 removes 15 health.
        currentHealth -= damage * (1 + damageCircle.GetDamageMultiplier());
        ShowDamage();
        CheckForDeath();
    }

    void ShowDamage() {
        damageParticles.Play();
    }

    void CheckForDeath() {
        if (currentHealth <= 0) {
            // Death can be checked again by later hits in the same frame before Destroy takes
            // effect; these flags keep score, power, explosion and loot to one each.
            if(!pointsAdded) {                
                pointsAdded = true;
                //Add base score.
                uiController.AddToTransportScore(scoreValue);
                //Show points.
                SpawnPoints(scoreValue, false);
                //Add bonus points if the damage circle is larger than its default radius.
                if (damageCircle.GetCircleRadius() > 2f) {
                    // The cast drops the fraction: a radius of 3.9 gives 1500 × 3 = 4500 bonus
                    // points.
                    int bonus = 1500 * (int)damageCircle.GetCircleRadius();
                    //Add the bonus score.
                    uiController.AddToTransportScore(bonus);
                    //Show bonus.
                    SpawnPoints(bonus, true);
                }
            }
            //If the laser's not active, it's because the player closed it. No need to give overdrive.
            if (!laserBeam.activeSelf) {
                if (!powerAdded) {
                    powerAdded = true;
                    uiController.AddToPlayerOverdrive(powerValue);
                }
            }
            Explode();
            Die();
        }
    }

    void SpawnPoints(int pointsValue, bool isBonus = false) {
        if (isBonus) {
            Vector3 position = transform.position;
            position.y += 1.5f;
            pointsText = Instantiate(points, position, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.GetComponent<Points>().SetIsBonus(true);
            pointsText.text = "Skill Bonus: " + pointsValue.ToString();
        } else {
            pointsText = Instantiate(points, transform.position, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.text = pointsValue.ToString();
        }
    }

    void Die() {
        //Make sure the loot isn't spawned twice.
        if (!checkedForLoot) {
            checkedForLoot = true;
            SpawnLoot();
        }
        if (cage) {
            // The large damage value breaks the cage at once, and the prisoner is unparented so it
            // survives the transport being destroyed.
            cage.DamageCage(10000);
        }
        if (prisoner) {
            prisoner.transform.parent = null;
        }
        Destroy(gameObject);
    }

    void Explode() {
        if (!explosionSpawned) {
            Instantiate(explosion, transform.position, Quaternion.identity);
            explosionSpawned = true;
        }
    }

    void SpawnLoot() {
        // The upper bound is excluded, giving 301 values from 0 to 300.
        int number = Random.Range(0, 301);
        //1% chance of getting this.
        if (number >= 298) {
            Instantiate(extraLife, transform.position, Quaternion.identity);
        //1% chance of getting an upgrade.
        } else if(number >= 294 && number <= 297) {
            int upgradeNumber = UnityEngine.Random.Range(0, 4);
            switch (upgradeNumber) {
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
                    // Unreachable, since the roll only returns 0 to 3.
                    Debug.Log("Invalid upgrade type specified");
                    break;
            }
        //5% chance of getting health.
        } else if(number >= 280 && number < 294) {
            Instantiate(healthPickup, transform.position, Quaternion.identity);
        }
    }

    //This method moves the transport upwards.
    void DriftUpwards() {
        Vector3 movement;
        movement = new Vector3();
        movement.Set(0, driftRate, 0);
        // Velocity is set once in Start; without drag or other forces the transport rises at 6
        // units per second.
        rigidbody2D.velocity = movement;
    }

    public Vector2 GetVelocity() {
        return rigidbody2D.velocity;
    }
}
