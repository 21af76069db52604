/*
 * A Unity enemy that moves, fires and takes damage. Each frame it counts down two sets of three
 * on-screen panels, runs one firing and movement path, and fades or refills its health bar. One
 * path lerps toward randomly chosen objects tagged "Node", firing on arrival. Another lerps to a
 * fixed target, and a third fires on a timer while the animator runs. Spawning code may call the
 * setters before Start runs, since Start keeps a health already set. DamageEnemy scales each hit
 * by the DamageCircle multiplier, and the resulting death awards score, bonus and overdrive, then
 * spawns an explosion and loot before destroying the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyType1 : MonoBehaviour
{
    private PlayerController playerController;

    // PANELS
    [SerializeField] private GameObject signalPanel;
    [SerializeField] private GameObject updatePanel;
    [SerializeField] private GameObject resolvePanel;
    private float signalTime;
    private float updateTime;
    private float resolveTime;
    [SerializeField] private GameObject damageSignalPanel;
    [SerializeField] private GameObject damageUpdatePanel;
    [SerializeField] private GameObject damageResolvePanel;
    private float damageSignalTime;
    private float damageUpdateTime;
    private float damageResolveTime;
    /// <summary>
    /// How long, in seconds, each panel stays visible after Fire or DamageEnemy shows it; Update
    /// counts the matching timers down and hides the panel once a timer is no longer positive.
    /// </summary>
    private float defaultSignalTime = 0.4f;
    private float defaultUpdateTime = 0.4f;
    private float defaultResolveTime = 0.6f;
    private float defaultDamageSignalTime = 0.4f;
    private float defaultDamageUpdateTime = 0.7f;
    private float defaultDamageResolveTime = 1.0f;
    // HEALTH BARS
    [SerializeField] private GameObject healthBar;
    [SerializeField] private GameObject enemyHealthMask;
    [SerializeField] private GameObject enemyHealthBorder;
    /// <summary>
    /// Counts up after each hit; once it reaches timeUntilFade (1 s), the bars start fading, but
    /// only while health is above alwaysVisibleThreshold, so an enemy at 60 health or less keeps
    /// its bar visible.
    /// </summary>
    private float timeSinceTakingDamage = 0;
    private float healthFadeRate = 0.85f;
    private float fadeLerpFraction = 0;
    private float alwaysVisibleThreshold = 60f;
    private Color defaultHealthColor = Color.red;
    private Color defaultMaskColor = Color.black;
    private Color defaultBorderColor = Color.white;
    private float timeUntilFade = 1f;
    private float healthRate = 10f;
    // POINTS/SCORE 
    private const float powerValue = 10f; // power OD meter adds per kill
    private const int scoreValue = 300; // score per kill
    [SerializeField] private GameObject points;
    private TextMesh pointsText;
    // VISUALS
    [SerializeField] private GameObject enemyBullet1;
    [SerializeField] private GameObject explosion;
    [SerializeField] private ParticleSystem damageParticles;
    [SerializeField] private GameObject laserBeam;
    // LOOT POOL
    [SerializeField] private GameObject extraLife;
    [SerializeField] private GameObject healthPickup;
    [SerializeField] private GameObject cannonUpgrade;
    [SerializeField] private GameObject electroUpgrade;
    [SerializeField] private GameObject photonUpgrade;
    [SerializeField] private GameObject plasmaUpgrade;
    // AUDIO
    [SerializeField] private AudioClip damageClip;
    [SerializeField] private AudioClip fireBulletClip;
    [SerializeField] private AudioSource bulletAudioSource;
    [SerializeField] private AudioSource damageAudioSource;
    // ANIMATION
    [SerializeField] private Animator animator;
    private bool useAnimation;
    private AudioManager audioManager;
    private UIController uiController;
    [SerializeField] private GameObject anim1Node;
    // MOVEMENT
    private GameObject[] nodes;
    private int index = 0;
    private Vector3 newPosition;
    private Vector3 targetPosition;
    /// <summary>
    /// Grows each frame the enemy moves, and the lerp fraction is 0.1 × (deltaTime + timeAlive), so
    /// steps speed up the longer a move lasts; for example, after 1 s at 60 fps each frame covers
    /// about a tenth of the remaining distance.
    /// </summary>
    private float timeAlive = 0; // measures how long enemy has been alive, used with lerps
    private float positionThreshold = 0.1f; // measures if we are close enough to target position
    [SerializeField] private Transform enemyBulletPos1;
    [SerializeField] private Rigidbody2D rb2D;
    // COMPONENTS
    [SerializeField] private DamageCircle damageCircle;
    // STATS
    private const float defaultMaxHealth = 180;
    private float currentHealth;
    private float fireRate = 1.4f;
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so Start sets this to 2 or 3 shots.
    /// </summary>
    private int firedThreshold; // defines when enemy should start to move if they are in "flee" state
    private const float fireDelay = 2f;
    /// <summary>
    /// Only drives firing while the animator is enabled; the node paths use waitPeriod instead.
    /// </summary>
    private float remainingFireDelay;
    private const float maxWaitPeriod = 3f;
    /// <summary>
    /// Set to 3 by Fire and drained by Wait at fireRate 1.4, so each pause after a shot lasts about
    /// 2.14 s.
    /// </summary>
    private float waitPeriod;
    private int timesFired = 0;
    /// <summary>
    /// lifeTime only drains while fleeing or while off screen above y 21 when not fighting; Update
    /// destroys the object once it drops below zero.
    /// </summary>
    private const float maxLifeTime = 1f;
    private float lifeTime;
    // BOOLEANS
    private bool pointsAdded = false;
    private bool powerAdded = false;
    private bool checkedForLoot = false;
    private bool explosionSpawned = false;
    private bool flee = false; // defines enemy behavior paths
    private bool fighting = true;
    private bool shouldMove = true;
    private bool volumeUpdated = false;

    private void Start()
    {
        playerController = GameObject.Find("Player1").GetComponent<PlayerController>();
        // Replaces any Animator assigned in the inspector with the one on this object.
        animator = GetComponent<Animator>();
        // A health of zero means SetHealth was not called (or was called with 0) before Start.
        if(currentHealth == 0)
            currentHealth = defaultMaxHealth; // spawn in with the default max health if currentHealth not set
        // makes generic UI work easier for adding enemy health bar
        if(healthBar == null)
        {
            foreach(Image childImage in GetComponentsInChildren<Image>())
            {
                if(childImage.name.Equals("EnemyHealthImage"))
                {
                    healthBar = childImage.gameObject;
                    break;
                }
            }
        }
        lifeTime = maxLifeTime;
        // Gives 2 or 3.
        firedThreshold = Random.Range(2, 4);
        uiController = GameObject.Find("HUD").GetComponent<UIController>();
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        nodes = GameObject.FindGameObjectsWithTag("Node");
        PickTarget();
        if(shouldMove)
        {
            Move();
            // The first shot comes after 2/3 to 2 seconds, chosen at random.
            remainingFireDelay = Random.Range(fireDelay/maxWaitPeriod, fireDelay); // prevents all enemies from firing at once if started at same time
        }
        else
            remainingFireDelay = fireDelay + maxWaitPeriod;
        // The volume is read once at spawn; later volume changes do not reach this source.
        damageAudioSource.volume = audioManager.GetSoundVolume();
        if(fighting && GetComponent<Cutscene1AI>().enabled)
            GetComponent<Cutscene1AI>().enabled = false; // doesn't disable other scripts or components on gameObject
        // Passing true forces the fade fraction to 1, so the bars start fully transparent until
        // the first hit reveals them.
        FadeHealthBars(true);
    }

    private void Update()
    {
        // PANELS
        #region PANELS
        if(signalTime > 0)
            signalTime -= Time.deltaTime;
        else
            signalPanel.SetActive(false);

        // The same countdown and hide pattern as the signal panel; a panel shown again resets its
        // own timer.
        if(updateTime > 0)
            updateTime -= Time.deltaTime;
        else
            updatePanel.SetActive(false);

        if(resolveTime > 0)
            resolveTime -= Time.deltaTime;
        else
            resolvePanel.SetActive(false);

        if(damageSignalTime > 0)
            damageSignalTime -= Time.deltaTime;
        else
            damageSignalPanel.SetActive(false);
            
        if(damageUpdateTime > 0)
            damageUpdateTime -= Time.deltaTime;
        else
            damageUpdatePanel.SetActive(false);

        if(damageResolveTime > 0)
            damageResolveTime -= Time.deltaTime;
        else
            damageResolvePanel.SetActive(false);
        #endregion

        // BEHAVIOR
        #region BEHAVIOR
        if(fighting)
        {
            // While the animator runs, the enemy fires on a random 0.67 to 2 s timer wherever it
            // is.
            if(animator.enabled)
            {
                if(remainingFireDelay > 0)
                    remainingFireDelay -= Time.deltaTime;
                else
                {
                    Fire();
                    remainingFireDelay = Random.Range(fireDelay/maxWaitPeriod, fireDelay);
                }
            }
            else if (rb2D.velocity == Vector2.zero)
            {
                if(waitPeriod > 0)
                    Wait();
                else if(shouldMove)
                {
                    // On reaching the current node, the enemy fires, which starts a wait, and then
                    // picks the next node.
                    if(Vector3.Distance(transform.position, nodes[index].transform.position) < positionThreshold)
                    {
                        Fire();
                        if(shouldMove) // check for flee state
                            PickTarget();
                    }
                    else
                        Move();
                }
                else
                {
                    // A stationary enemy lerps to the position given by SetTargetPosition, then
                    // fires each time its wait runs out.
                    if(Vector3.Distance(transform.position, targetPosition) > positionThreshold)
                        MoveToSpecificPosition(); // continue moving to target position
                    else
                        Fire();
                }
            }
        }
        else if(transform.position.y > 21f) // leave screen, destroy
            lifeTime -= Time.deltaTime;
        #endregion

        // HEALTH BARS
        #region HEALTH BARS
        if(timeSinceTakingDamage < timeUntilFade)
            timeSinceTakingDamage += Time.deltaTime;
        else if (currentHealth > alwaysVisibleThreshold && fadeLerpFraction < 1f)
            FadeHealthBars();
        // Runs every frame, so the fill keeps easing toward the true health even while the bar is
        // faded.
        UpdateEnemyHealth();
        #endregion

        if(lifeTime < 0)
            Destroy(gameObject);
    }

    public void SetTargetPosition(Vector3 position)
    {
        targetPosition = position;
    }

    public void SetShouldMove(bool move)
    {
        shouldMove = move;
    }

    /// <summary>
    /// Start only keeps this value if the call comes before Start; the bar's fill still divides by
    /// 180.
    /// </summary>
    public void SetHealth(int health)
    {
        currentHealth = health;
    }

    /// <summary>
    /// Makes Move first lerp toward anim1Node and enable the animator on arrival.
    /// </summary>
    public void SetUseAnimation(bool animate, int animNumber)
    {
        useAnimation = animate;
    }

    // HEALTH BARS
    #region HEALTH BARS
    private void UpdateEnemyHealth()
    {
        // The fill fraction is taken against the fixed 180 maximum; for example, 90 health gives
        // 0.5. Each frame the fill moves deltaTime × 10 of the remaining gap, which is about a
        // sixth of it at 60 fps.
        float newHealth = currentHealth/defaultMaxHealth;
        healthBar.GetComponent<Image>().fillAmount = Mathf.Lerp(healthBar.GetComponent<Image>().fillAmount, newHealth, Time.deltaTime * healthRate);
    }

    /// <summary>
    /// Each call adds deltaTime × 0.85 to the fraction, so a fade from 0 takes about 1.18 s; dead =
    /// true jumps straight to fully clear.
    /// </summary>
    private void FadeHealthBars(bool dead = false)
    {
        if(dead)
            fadeLerpFraction = 1f;
        fadeLerpFraction += Time.deltaTime * healthFadeRate;
        healthBar.GetComponent<Image>().color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
        enemyHealthMask.GetComponent<Image>().color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
        enemyHealthBorder.GetComponent<Image>().color = Color.Lerp(defaultBorderColor, Color.clear, fadeLerpFraction);
    }

    /// <summary>
    /// Restores the opaque colours; DamageEnemy also zeroes the fade fraction so a later fade
    /// starts over.
    /// </summary>
    private void RevealHealthBars()
    {
        healthBar.GetComponent<Image>().color = defaultHealthColor;
        enemyHealthMask.GetComponent<Image>().color = defaultMaskColor;
        enemyHealthBorder.GetComponent<Image>().color = defaultBorderColor;
    }
    #endregion

    // AUDIO
    #region AUDIO
    private void PlayDamageClip()
    {
        // Stopping first cuts off the previous hit sound, so rapid hits do not stack.
        if(damageAudioSource.isPlaying)
            damageAudioSource.Stop();
        damageAudioSource.PlayOneShot(damageClip);
    }

    private void PlayFireBulletClip()
    {
        if(bulletAudioSource.isPlaying)
            bulletAudioSource.Stop();
        bulletAudioSource.PlayOneShot(fireBulletClip);
    }
    #endregion

    public void SetFleeBehavior(bool shouldFlee)
    {
        flee = shouldFlee;
    }

    public void SetFighting(bool fight)
    {
        fighting = fight;
    }

    public void SetVelocity(Vector3 newVelocity)
    {
        rb2D.velocity = newVelocity;
    }

    // COMBAT
    #region COMBAT
    public void DamageEnemy(float damage, bool hitByLaser = false)
    {
        if(!playerController.GetHideSUR())
        {
            damageSignalPanel.SetActive(true);
            damageUpdatePanel.SetActive(true);
            damageResolvePanel.SetActive(true);
            damageSignalTime = defaultDamageSignalTime;
            damageUpdateTime = defaultDamageUpdateTime;
            damageResolveTime = defaultDamageResolveTime;
        }
        fadeLerpFraction = 0;
        timeSinceTakingDamage = 0;
        RevealHealthBars();
        PlayDamageClip();
        // The radius grows before the multiplier is read, so this hit already benefits. For
        // example, 20 damage with a multiplier of 0.5 removes 30 health.
        damageCircle.IncreaseDamageRadius(hitByLaser); // increase chain multiplier
        currentHealth -= damage * (1f + damageCircle.GetDamageMultiplier());
        ShowDamage();
        // Further hits in the frame of death can reach this again, because Destroy takes effect at
        // the end of the frame; the flags below keep rewards and spawns to one each.
        CheckForDeath();
    }
    
    private void ShowDamage()
    {
        damageParticles.Play();
    }
    
    private void CheckForDeath()
    {
        if(currentHealth <= 0)
        {
            if(!pointsAdded)
            {
                pointsAdded = true;
                uiController.IncrementType1Kills(scoreValue);
                SpawnPoints(scoreValue);
                // The skill bonus is 60 per whole unit of radius; for example, a radius of 4.7
                // gives 60 × 4 = 240.
                if(damageCircle.GetCircleRadius() > 3f)
                {
                    int bonus = 60 * (int)damageCircle.GetCircleRadius();
                    uiController.AddToType1Score(bonus);
                    SpawnPoints(bonus, true);
                }
            }
            // No overdrive is granted while the laserBeam object is active.
            if(!laserBeam.activeSelf && !powerAdded)
            {
                powerAdded = true;
                uiController.AddToPlayerOverdrive(powerValue);
            }
            Explode(); // instantiate explosion gameObject
            Die();
        }
    }

    /// <summary>
    /// Each call spawns a floating text; bonus text sits 1.5 units higher so it does not overlap
    /// the kill score.
    /// </summary>
    private void SpawnPoints(int pointsValue, bool isBonus = false)
    {
        if(isBonus)
        {
            Vector3 pos = transform.position;
            pos.y += 1.5f; // bonus points spawn slightly above normal points
            pointsText = Instantiate(points, pos, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.GetComponent<Points>().SetIsBonus(true);
            pointsText.text = "Skill Bonus: " + pointsValue;
        }
        else
        {
            pointsText = Instantiate(points, transform.position, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.text = pointsValue.ToString();
        }
    }    

    /// <summary>
    /// SpawnLoot runs before Destroy, whose removal is deferred to the end of the frame.
    /// </summary>
    private void Die()
    {
        if(!checkedForLoot)
        {
            checkedForLoot = true;
            SpawnLoot();
        }
        Destroy(gameObject);
    }

    private void Explode()
    {
        if(!explosionSpawned)
        {
            Instantiate(explosion, transform.position, Quaternion.identity);
            explosionSpawned = true;
        }
    }

    private void SpawnLoot()
    {
        // There are 301 equally likely values, 0 to 300. Values 298 to 300 (3 of them) give a
        // life, 294 to 297 (4) give an upgrade, 280 to 293 (14) give health, and 0 to 279 give
        // nothing.
        int lootOdds = Random.Range(0, 301);
        if(lootOdds >= 298) // ~1% chance
            Instantiate(extraLife, transform.position, Quaternion.identity);
        else if(lootOdds >= 294) // 1.3% chance
        {
            // Each of the four upgrades has an equal chance.
            int type = Random.Range(0, 4); // type of weapon upgrade
            switch(type)
            {
                case 0: // cannon upgrade
                    Instantiate(cannonUpgrade, transform.position, Quaternion.identity);
                    break;
                case 1: // electro upgrade
                    Instantiate(electroUpgrade, transform.position, Quaternion.identity);
                    break;
                case 2: // photon upgrade
                    Instantiate(photonUpgrade, transform.position, Quaternion.identity);
                    break;
                case 3: // plasma upgrade
                    Instantiate(plasmaUpgrade, transform.position, Quaternion.identity);
                    break;
                default:
                    Debug.Log("Invalid upgrade type specified");
                    break;
            }
        }
        else if(lootOdds >= 280) // ~4.65% chance
            Instantiate(healthPickup, transform.position, Quaternion.identity);
    }

    /// <summary>
    /// waitPeriod falls faster than real time by the factor fireRate.
    /// </summary>
    private void Wait()
    {
        waitPeriod -= Time.deltaTime * fireRate;
    }
    #endregion

    #region ATTACK & MOVEMENT

    private void Fire()
    {
        if(!playerController.GetHideSUR())
        {
            signalPanel.SetActive(true);
            signalTime = defaultSignalTime;
            updatePanel.SetActive(true);
            updateTime = defaultUpdateTime;
            resolvePanel.SetActive(true);
            resolveTime = defaultResolveTime;
        }
        PlayFireBulletClip();
        Instantiate(enemyBullet1, enemyBulletPos1.position, Quaternion.identity);
        // The shot count decides when a fleeing enemy leaves and tells PickTarget to avoid
        // repeating a node.
        timesFired++;
        // Restarts the lerp's slow start for the next move.
        timeAlive = 0f; // resets timeAlive after firing so if an enemy moves after firing, the lerp starts over
        // Makes Update pause the node and target paths until the wait runs out.
        waitPeriod = maxWaitPeriod;
    }

    private void Move()
    {
        timeAlive += Time.deltaTime;
        if(useAnimation && !animator.enabled)
        {
            // The lerp is scaled by timeScale, so the approach freezes while the game is paused.
            newPosition = Vector3.Lerp(transform.position, anim1Node.transform.position, Time.timeScale * (Time.deltaTime + timeAlive) * 0.1f);
            transform.position = newPosition;
            if(Vector3.Distance(transform.position, anim1Node.transform.position) < positionThreshold)
                animator.enabled = true;
        }
        else
        {
            // enemy enters at same speed it leaves
            if(!flee || timesFired < firedThreshold) // fire a certain amount of times if in "flee" state or use standard movement behavior
                newPosition = Vector3.Lerp(transform.position, nodes[index].transform.position, Time.timeScale * (Time.deltaTime + timeAlive) * 0.1f); 
            else // visual is gameObject is just slowly pulled off screen, no constant speed
            {
                // A flee that has fired firedThreshold times rises 0.4 units per frame (times
                // timeScale), so speed depends on frame rate. lifeTime drains meanwhile, so the
                // enemy is destroyed after about a second of fleeing.
                newPosition.Set(transform.position.x,transform.position.y + 0.4f * Time.timeScale, transform.position.z);
                lifeTime -= Time.deltaTime;
            }
            transform.position = newPosition;
        }
    }

    private void MoveToSpecificPosition()
    {
        timeAlive += Time.deltaTime;
        newPosition = Vector3.Lerp(transform.position, targetPosition, Time.timeScale * (Time.deltaTime + timeAlive) * 0.1f);
        transform.position = newPosition;
    }

    private void PickTarget()
    {
        // The first pick can be any node. Later picks never repeat the current index when there
        // are two or more nodes: a repeat steps up by one, or down by one at the last index. For
        // example, with 3 nodes at index 2, rolling 2 moves to 1.
        int max = nodes.Length;
        if (timesFired > 0)
        {
            int newIndex = Random.Range(0, max);
            if (index != newIndex)
                index = newIndex;
            else
            {
                if (index < max-1)
                    index++;
                else if (index > 0)
                    index--;
            }
        }
        else
            index = Random.Range(0, max);
    }
    #endregion
}
