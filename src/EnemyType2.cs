/*
 * Drives one enemy that travels to scene nodes tagged "Node" or to a set position, fires bursts of
 * bullets, takes damage behind a fading health bar, and on death awards score, overdrive, an
 * explosion and a random pickup. Spawning code sets its behaviour through the public setters:
 * health, movement, hold fire, flee, fighting, target position and animation mode (0 regular, 1
 * move then hand over to the Animator, 2 strafe and fire). SetUseAnimation should be called before
 * Start, because Start reads useAnimation to choose the burst length. Each frame, Update counts
 * down the indicator panels, runs the current mode, places the damage text, fades the health bar
 * and destroys the enemy once lifeTime drops below zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyType2 : MonoBehaviour
{
    /// <summary>
    /// Looked up from the "Player1" object in Start; its GetHideSUR result decides whether Fire and
    /// DamageEnemy switch the indicator panels on.
    /// </summary>
    private PlayerController playerController;

    [SerializeField] private GameObject signalPanel;
    [SerializeField] private GameObject updatePanel;
    [SerializeField] private GameObject resolvePanel;

    private float defaultSignalTime = 0.4f;
    private float defaultUpdateTime = 0.4f;
    private float defaultResolveTime = 0.6f;

    /// <summary>
    /// Seconds left before Update hides each panel. Fire sets them from the defaults above, and
    /// Update switches a panel off on every frame its countdown is at or below zero.
    /// </summary>
    private float signalTime;
    private float updateTime;
    private float resolveTime;

    [SerializeField] private GameObject damageSignalPanel;
    [SerializeField] private GameObject damageUpdatePanel;
    [SerializeField] private GameObject damageResolvePanel;

    private float defaultDamageSignalTime = 0.4f;
    private float defaultDamageUpdateTime = 0.7f;
    private float defaultDamageResolveTime = 1.0f;

    /// <summary>
    /// Damage-panel countdowns, set by DamageEnemy and handled in Update the same way as the firing
    /// ones.
    /// </summary>
    private float damageSignalTime;
    private float damageUpdateTime;
    private float damageResolveTime;

    private AudioManager audioManager;

    #region Health Variables

    /// <summary>
    /// Starts at the 1300 of defaultMaxHealth unless SetHealth overrides it. The health bar fills
    /// to currentHealth / 1300.
    /// </summary>
    private float currentHealth = defaultMaxHealth;

    /// <summary>
    /// fadeLerpFraction grows by deltaTime * 0.85 per frame, so a full fade takes about 1 / 0.85 ≈
    /// 1.18 s.
    /// </summary>
    private float healthFadeRate = 0.85f;
    /// <summary>
    /// At or below this health the bar stops fading, so a nearly dead enemy keeps a visible bar.
    /// </summary>
    private float alwaysVisibleThreshold = 60.0f;
    /// <summary>
    /// Seconds after the last hit before the bar starts to fade.
    /// </summary>
    private float timeUntilFade = 1.0f;
    /// <summary>
    /// Each frame the fill moves deltaTime * 10 of the way to its target, about a sixth of the gap
    /// at 60 fps.
    /// </summary>
    private float healthRate = 10.0f;
    private Color defaultHealthColor = Color.red;
    private Color defaultMaskColor = Color.black;
    private Color defaultBorderColor = Color.white;

    private float timeSinceTakingDamage;
    private float fadeLerpFraction = 0.0f;

    #endregion Health Variables

    /// <summary>
    /// Overdrive granted on death, but only if laserBeam is inactive at that moment.
    /// </summary>
    private const float powerValue = 40.0f;

    private const int scoreValue = 3300;
    [SerializeField] private GameObject points;
    private TextMesh pointsText;

    [SerializeField] private GameObject enemyBullet1;
    [SerializeField] private GameObject explosion;
    [SerializeField] private ParticleSystem damageParticles;
    [SerializeField] private DamageCircle damageCircle;

    [SerializeField] private GameObject healthBar;
    [SerializeField] private GameObject enemyHealthMask;
    [SerializeField] private GameObject enemyHealthBorder;

    [SerializeField] private GameObject extraLife;
    [SerializeField] private GameObject shieldPickup;
    [SerializeField] private GameObject healthPickup;
    [SerializeField] private GameObject cannonUpgrade;
    [SerializeField] private GameObject electroUpgrade;
    [SerializeField] private GameObject photonUpgrade;
    [SerializeField] private GameObject plasmaUpgrade;
    [SerializeField] private GameObject laserBeam;

    [SerializeField] private AudioClip damageClip;
    [SerializeField] private AudioClip fireBulletClip;
    [SerializeField] private AudioSource bulletAudioSource;
    [SerializeField] private AudioSource damageAudioSource;

    [SerializeField] private Animator animator;

    private UIController uiController;
    /// <summary>
    /// Destinations for regular movement. index picks the current one, and PickTarget changes it
    /// after each completed burst.
    /// </summary>
    private GameObject[] nodes;
    private int index;
    private Vector3 newPosition;
    /// <summary>
    /// Grows while moving and is reset by every Fire, so each new approach starts slowly and speeds
    /// up.
    /// </summary>
    private float timeAlive;

    [SerializeField] private Transform enemyBulletPos1;

    [SerializeField] private Rigidbody2D rb2D;

    /// <summary>
    /// Scales how fast waitPeriod drains: the 3 s wait lasts 3 / 1.4 ≈ 2.14 s.
    /// </summary>
    private float fireRate = 1.4f;
    /// <summary>
    /// When false, Update skips all movement and firing. lifeTime then runs down only while the
    /// enemy is above y = 21.
    /// </summary>
    private bool fighting = true;
    private bool shouldMove = true;

    /// <summary>
    /// Number of completed bursts before a fleeing enemy stops visiting nodes and climbs off
    /// screen.
    /// </summary>
    private int firedThreshold;

    /// <summary>
    /// Shots per burst. Fire compares fireBurstCount against it, and in animated modes
    /// FireWhileAnimated also uses it to start a 2–4 s pause.
    /// </summary>
    private int firedBurstThreshold;
    private int fireBurstCount;
    private const float fireBurstDelay = 4.0f;
    private const float fireDelay = 0.2f;
    private float remainingFireBurstDelay;
    private float remainingFireDelay;

    private const float maxWaitPeriod = 3.0f;
    private float waitPeriod;
    private int timesFired;

    /// <summary>
    /// Gap between shots inside a regular-mode burst, restored by every Fire.
    /// </summary>
    private const float maxBurstPeriod = 0.2f;
    private float burstPeriod;

    /// <summary>
    /// True while travelling and false once the enemy arrives and starts firing. It returns to true
    /// when a burst completes, so Move only resumes toward the newly picked node.
    /// </summary>
    private bool notFiring;
    /// <summary>
    /// One second of countdown. It drains while fleeing, or while off the top of the screen when
    /// not fighting, and Update destroys the enemy once it goes below zero.
    /// </summary>
    private const float maxLifeTime = 1.0f;
    private float lifeTime;

    /// <summary>
    /// One-time guards. Destroy only takes effect at the end of the frame, so several hits in one
    /// frame can reach CheckForDeath more than once.
    /// </summary>
    private bool pointsAdded;
    private bool powerAdded;
    private bool checkedForLoot;
    private bool explosionSpawned;
    /// <summary>
    /// Makes Fire return before counting a shot. In regular mode the burst then never completes, so
    /// the enemy stays at its first destination.
    /// </summary>
    private bool holdFire = false;
    private bool flee = false;

    /// <summary>
    /// Candidate centres for mode 2. SetUseAnimation picks one at random and strafes around it.
    /// </summary>
    [SerializeField] private GameObject T2Anim2Node1;
    [SerializeField] private GameObject T2Anim2Node2;
    [SerializeField] private GameObject T2Anim2Node3;
    private bool useAnimation = false;
    /// <summary>
    /// Distance in world units that counts as having arrived at a node or target.
    /// </summary>
    private float positionThreshold = 0.25f;

    private bool strafeRight;
    private bool inAnim2Position = false;
    private Vector3 leftStrafePosition;
    private Vector3 rightStrafePosition;

    private int animationNumber = 0;
    private float anim2MoveTimeAlive;

    [SerializeField] private GameObject damageText;

    /// <summary>
    /// Mode 2 strafes this far left and right of the chosen node along x.
    /// </summary>
    private float strafeThreshold = 4.0f;

    /// <summary>
    /// Local offsets for the damage text, picked in Update from the enemy's quadrant.
    /// </summary>
    private Vector3 topLeftMultPos = new Vector3(-2.0f, -8.0f, -0.1f);
    private Vector3 bottomLeftMultPos = new Vector3(2.0f, -8.0f, -0.1f);
    private Vector3 topRightMultPos = new Vector3(-2.0f, 1.0f, -0.1f);
    private Vector3 bottomRightMultPos = new Vector3(2.0f, 1.0f, -0.1f);

    private void Start()
    {
        playerController = GameObject.Find("Player1").GetComponent<PlayerController>();

        notFiring = true;
        lifeTime = maxLifeTime;

        // Integer Random.Range excludes the maximum: the flee threshold is 2 to 4 bursts and the
        // burst length 7 to 10 shots, or the 6 that SetUseAnimation(1) asked for before Start.
        firedThreshold = Random.Range(2, 5);
        firedBurstThreshold = useAnimation ? 6 : Random.Range(7, 11);

        uiController = GameObject.Find("HUD").GetComponent<UIController>();

        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        // Nodes are gathered once, so nodes added to the scene later are not visited. PickTarget
        // can run now because timesFired is still 0 and any index is allowed.
        nodes = GameObject.FindGameObjectsWithTag("Node");

        PickTarget();

        damageAudioSource.volume = audioManager.GetSoundVolume();

        // One movement step right away, before the first Update.
        if (shouldMove)
            Move();

        // A fighting enemy turns off Cutscene1AI so the two scripts do not drive it at once.
        if (fighting && GetComponent<Cutscene1AI>().enabled)
            GetComponent<Cutscene1AI>().enabled = false;

        // Passing true pushes the fade fraction to 1, so the bars start fully transparent until
        // the first hit reveals them.
        FadeHealthBars(true);
    }

    private void Update()
    {
        // Each panel stays on for its countdown, then is switched off on every later frame until
        // Fire or DamageEnemy shows it again.
        if (signalTime > 0.0f)
            signalTime -= Time.deltaTime;
        else
            signalPanel.SetActive(false);

        if (updateTime > 0.0f)
            updateTime -= Time.deltaTime;
        else
            updatePanel.SetActive(false);

        if (resolveTime > 0.0f)
            resolveTime -= Time.deltaTime;
        else
            resolvePanel.SetActive(false);

        if (damageSignalTime > 0.0f)
            damageSignalTime -= Time.deltaTime;
        else
            damageSignalPanel.SetActive(false);

        if (damageUpdateTime > 0.0f)
            damageUpdateTime -= Time.deltaTime;
        else
            damageUpdatePanel.SetActive(false);

        if (damageResolveTime > 0.0f)
            damageResolveTime -= Time.deltaTime;
        else
            damageResolvePanel.SetActive(false);

        if (fighting)
        {
            switch (animationNumber)
            {
                // 0 = Regular move behavior
                case 0:
                    // Node logic runs only while the rigidbody is at rest, so a nonzero
                    // SetVelocity suspends travel and firing in mode 0.
                    if (rb2D.velocity == Vector2.zero)
                    {
                        // After a burst the enemy sits out waitPeriod before moving on.
                        if (waitPeriod > 0.0f)
                        {
                            Wait();
                        }
                        else
                        {
                            if (shouldMove)
                            {
                                // On arrival, shots go out every burstPeriod (0.2 s) until Fire
                                // completes the burst.
                                if (Vector3.Distance(transform.position, nodes[index].transform.position) < positionThreshold)
                                {
                                    notFiring = false;

                                    if (burstPeriod > 0.0f)
                                    {
                                        burstPeriod -= Time.deltaTime;
                                    }
                                    else
                                    {
                                        Fire();
                                    }
                                }
                                else
                                {
                                    if (notFiring)
                                    {
                                        Move();
                                    }
                                }
                            }
                            else
                            {
                                // With movement off, the goal is targetPosition instead of a node.
                                // PickTarget still changes index after each burst, but this branch
                                // ignores it, so the enemy fires again from the same spot after
                                // each wait.
                                if (Vector3.Distance(transform.position, targetPosition) < positionThreshold)
                                {
                                    notFiring = false;

                                    if (burstPeriod > 0.0f)
                                    {
                                        burstPeriod -= Time.deltaTime;
                                    }
                                    else
                                    {
                                        Fire();
                                    }
                                }
                                else
                                {
                                    if (notFiring)
                                    {
                                        MoveToSpecificPosition();
                                    }
                                }
                            }
                        }
                    }

                    break;

                // 1 = T2 Animation
                case 1:
                    // Mode 1 moves to targetPosition and enables the Animator on arrival. From
                    // then on this branch does nothing and the animator.enabled check below keeps
                    // it firing.
                    if (!animator.enabled && useAnimation)
                    {
                        if (Vector3.Distance(transform.position, targetPosition) > positionThreshold)
                        {
                            MoveToSpecificPosition();
                            if (Vector3.Distance(transform.position, targetPosition) <= positionThreshold)
                            {
                                animator.enabled = true;
                            }
                        }
                    }
                    break;

                // 2 = Another Animation, move and fire
                case 2:
                    // Mode 2 first travels to the chosen node, then strafes between its left and
                    // right points while firing.
                    if (!inAnim2Position)
                    {
                        MoveToSpecificPosition();
                        if (Vector3.Distance(transform.position, targetPosition) <= positionThreshold)
                        {
                            inAnim2Position = true;
                        }
                    }
                    else
                    {
                        Animation2MoveBehavior();
                        FireWhileAnimated();
                    }
                    break;
            }
            
            // Whenever the Animator is running, firing follows the FireWhileAnimated timing rather
            // than the node bursts.
            if (animator.enabled)
            {
                FireWhileAnimated();
            }
        }
        else
        {
            // A non-fighting enemy only ages once it has drifted above y = 21.
            if (transform.position.y > 21.0f)
            {
                lifeTime -= Time.deltaTime;
            }
        }

        // Updates damage text position based on which quadrant the enemy is in
        // The enemies move down towards 0,0, so a little bit of buffer is needed so the
        // damage text doesn't appear behind the enemy as it gets closer to origin
        if (transform.position.x > 9.0f)
        {
            // Example: at (12, 15) both tests pass and the text uses bottomLeftMultPos.
            if (transform.position.y > 10.0f)
            {
                damageText.transform.localPosition = bottomLeftMultPos;
            }
            else
            {
                damageText.transform.localPosition = topLeftMultPos;
            }
        }
        else
        {
            if (transform.position.y > 10.0f)
            {
                damageText.transform.localPosition = bottomRightMultPos;
            }
            else
            {
                damageText.transform.localPosition = topRightMultPos;
            }
        }

        // Fading starts one second after the last hit and only while health is above 60. It
        // continues each frame until the fraction reaches 1.
        if (timeSinceTakingDamage < timeUntilFade)
        {
            timeSinceTakingDamage += Time.deltaTime;
        }
        else
        {
            if (currentHealth > alwaysVisibleThreshold)
            {
                if (fadeLerpFraction < 1.0f)
                {
                    FadeHealthBars();
                }
            }
        }

        UpdateEnemyHealth();

        // Checked after all other work, so the enemy finishes this frame before it is destroyed.
        if (lifeTime < 0.0f)
        {
            Destroy(gameObject);
        }
    }

    public void SetHealth(int health)
    {
        // Values below 1 are raised to 1, so SetHealth(0) or a negative value still spawns a
        // living enemy.
        currentHealth = health;

        if (health < 1)
            currentHealth = 1.0f;
    }

    public void SetShouldMove(bool move)
    {
        shouldMove = move;
    }

    public void SetHoldFire(bool dontFire)
    {
        holdFire = dontFire;
    }

    private Vector3 targetPosition;
    /// <summary>
    /// Used as the goal in mode 1, in mode 2 and whenever shouldMove is false.
    /// </summary>
    public void SetTargetPosition(Vector3 position)
    {
        targetPosition = position;
    }

    /// <summary>
    /// Mode 1 fixes bursts at 6 shots. Start also keeps 6 when useAnimation is set, so the value
    /// holds whether this runs before or after Start. Mode 2 picks one of the three nodes.
    /// </summary>
    public void SetUseAnimation(int animNumber)
    {
        animationNumber = animNumber;

        if (animNumber == 1)
        {
            useAnimation = true;
            firedBurstThreshold = 6;
        }
        else
        {
            useAnimation = false;
        }

        if (animationNumber == 2)
        {
            // Example: a chosen node at (5, 12, 0) gives strafe points (1, 12, 0) and (9, 12, 0),
            // and the enemy first travels to (5, 12, 0).
            switch (Random.Range(0, 3))
            {
                case 0:
                    leftStrafePosition.Set(T2Anim2Node1.transform.position.x - strafeThreshold, T2Anim2Node1.transform.position.y, T2Anim2Node1.transform.position.z);
                    rightStrafePosition.Set(T2Anim2Node1.transform.position.x + strafeThreshold, T2Anim2Node1.transform.position.y, T2Anim2Node1.transform.position.z);
                    SetTargetPosition(T2Anim2Node1.transform.position);
                    break;
                case 1:
                    leftStrafePosition.Set(T2Anim2Node2.transform.position.x - strafeThreshold, T2Anim2Node2.transform.position.y, T2Anim2Node2.transform.position.z);
                    rightStrafePosition.Set(T2Anim2Node2.transform.position.x + strafeThreshold, T2Anim2Node2.transform.position.y, T2Anim2Node2.transform.position.z);
                    SetTargetPosition(T2Anim2Node2.transform.position);
                    break;
                case 2:
                    leftStrafePosition.Set(T2Anim2Node3.transform.position.x - strafeThreshold, T2Anim2Node3.transform.position.y, T2Anim2Node3.transform.position.z);
                    rightStrafePosition.Set(T2Anim2Node3.transform.position.x + strafeThreshold, T2Anim2Node3.transform.position.y, T2Anim2Node3.transform.position.z);
                    SetTargetPosition(T2Anim2Node3.transform.position);
                    break;
            }
        }
    }

    public void SetFleeBehavior(bool shouldFlee)
    {
        flee = shouldFlee;
    }

    private const float defaultMaxHealth = 1300.0f;


    private void UpdateEnemyHealth()
    {
        // Example: 650 health gives a target fill of 0.5, which the bar approaches smoothly rather
        // than jumping to.
        float healthScale = (currentHealth / defaultMaxHealth);

        healthBar.GetComponent<Image>().fillAmount = Mathf.Lerp(healthBar.GetComponent<Image>().fillAmount, healthScale, Time.deltaTime * healthRate);
    }

    /// <summary>
    /// The dead flag forces the fraction to 1, and Start uses it to hide the bars. Color.Lerp
    /// clamps its fraction, so values past 1 stay fully clear.
    /// </summary>
    private void FadeHealthBars(bool dead = false)
    {
        if(dead == true)
        {
            fadeLerpFraction = 1.0f;
        }

        fadeLerpFraction += Time.deltaTime * healthFadeRate;
        healthBar.GetComponent<Image>().color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
        enemyHealthMask.GetComponent<Image>().color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
        enemyHealthBorder.GetComponent<Image>().color = Color.Lerp(defaultBorderColor, Color.clear, fadeLerpFraction);
    }

    /// <summary>
    /// Puts back the opaque default colours; DamageEnemy calls it together with resetting the fade
    /// timer.
    /// </summary>
    private void RevealHealthBars()
    {
        healthBar.GetComponent<Image>().color = defaultHealthColor;
        enemyHealthMask.GetComponent<Image>().color = defaultMaskColor;
        enemyHealthBorder.GetComponent<Image>().color = defaultBorderColor;
    }

    /// <summary>
    /// Fires one shot every 1/6 to 0.2 s. After firedBurstThreshold shots it pauses 2–4 s. The
    /// count is reset here because Fire only resets it in regular mode without the Animator.
    /// </summary>
    private void FireWhileAnimated()
    {
        if (remainingFireBurstDelay > 0.0f)
        {
            remainingFireBurstDelay -= Time.deltaTime;
        }
        else
        {
            if (remainingFireDelay > 0.0f)
            {
                remainingFireDelay -= Time.deltaTime;
            }
            else
            {
                Fire();

                remainingFireDelay = Random.Range((1.0f / 6.0f), fireDelay);

                if (fireBurstCount >= firedBurstThreshold)
                {
                    remainingFireBurstDelay = Random.Range(2.0f, fireBurstDelay);
                    fireBurstCount = 0;
                }
            }
        }
    }

    private void MoveToSpecificPosition()
    {
        timeAlive += Time.deltaTime;
        // The Lerp fraction is timeScale * (deltaTime + timeAlive) * 0.37, so the approach speeds
        // up. At timeScale 1 it reaches 1 after about 2.7 s of travel, and Lerp then lands exactly
        // on the target.
        newPosition = Vector3.Lerp(transform.position, targetPosition, Time.timeScale * (Time.deltaTime + timeAlive) * 0.37f);

        transform.position = newPosition;
    }

    /// <summary>
    /// Strafing starts toward the left point because strafeRight is false by default. Reaching
    /// either point flips direction and resets anim2MoveTimeAlive, so each leg starts slowly. The
    /// 0.065 factor makes it much gentler than MoveToSpecificPosition.
    /// </summary>
    private void Animation2MoveBehavior()
    {
        anim2MoveTimeAlive += Time.deltaTime;

        if (!strafeRight)
        {
            newPosition = Vector3.Lerp(transform.position, leftStrafePosition, Time.timeScale * (Time.deltaTime + anim2MoveTimeAlive) * 0.065f);
            if (Vector3.Distance(transform.position, leftStrafePosition) <= positionThreshold)
            {
                anim2MoveTimeAlive = 0.0f;
                strafeRight = !strafeRight;
            }
        }
        else
        {
            newPosition = Vector3.Lerp(transform.position, rightStrafePosition, Time.timeScale * (Time.deltaTime + anim2MoveTimeAlive) * 0.065f);
            if (Vector3.Distance(transform.position, rightStrafePosition) <= positionThreshold)
            {
                anim2MoveTimeAlive = 0.0f;
                strafeRight = !strafeRight;
            }
        }

        transform.position = newPosition;
    }

    private void PlayDamageClip()
    {
        // Stopping the source first means each hit restarts the sound on this source.
        if (damageAudioSource.isPlaying)
            damageAudioSource.Stop();

        damageAudioSource.PlayOneShot(damageClip);
    }

    private void PlayFireBulletClip()
    {
        if (bulletAudioSource.isPlaying)
            bulletAudioSource.Stop();

        bulletAudioSource.PlayOneShot(fireBulletClip);
    }

    public void SetFighting(bool fight)
    {
        fighting = fight;
    }

    /// <summary>
    /// A nonzero velocity pauses regular-mode behaviour until the rigidbody comes back to rest.
    /// </summary>
    public void SetVelocity(Vector3 newVelocity)
    {
        rb2D.velocity = newVelocity;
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

        // Any hit makes the bar fully visible again and restarts the one-second wait before
        // fading.
        fadeLerpFraction = 0.0f;
        timeSinceTakingDamage = 0.0f;
        RevealHealthBars();

        PlayDamageClip();
        damageCircle.IncreaseDamageRadius(hitByLaser);
        // The multiplier is read after IncreaseDamageRadius has run for this hit. Example: 10
        // damage with a multiplier of 0.5 removes 15 health.
        currentHealth -= damage * (1.0f + damageCircle.GetDamageMultiplier());
        ShowDamage();
        CheckForDeath();
    }

    private void ShowDamage()
    {
        damageParticles.Play();
    }

    private void CheckForDeath()
    {
        if (currentHealth <= 0.0f)
        {
            // Base score and kill are counted once. A damage circle wider than 2.5 adds 660 per
            // whole unit of radius: radius 3.7 gives 660 * 3 = 1980.
            if (!pointsAdded)
            {
                pointsAdded = true;
                uiController.IncrementType2Kills(scoreValue);
                SpawnPoints(scoreValue);

                if (damageCircle.GetCircleRadius() > 2.5f)
                {
                    int bonus = 660 * (int)damageCircle.GetCircleRadius();
                    uiController.AddToType2Score(bonus);
                    SpawnPoints(bonus, true);
                }
            }

            // If the laser is active, powerAdded stays false, so a later call with the laser off
            // could still grant overdrive.
            if (!laserBeam.activeSelf && !powerAdded)
            {
                powerAdded = true;
                uiController.AddToPlayerOverdrive(powerValue);
            }

            // Explode runs before Die so the explosion is spawned while the enemy's position is
            // still valid.
            Explode();
            Die();
        }
    }

    private void SpawnPoints(int pointsValue, bool isBonus = false)
    {
        if (isBonus)
        {
            // The bonus text sits 1.5 units above the regular score so the two do not overlap.
            Vector3 spawnPosition = transform.position;
            spawnPosition.y += 1.5f;

            pointsText = Instantiate(points, spawnPosition, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.GetComponent<Points>().SetIsBonus(true);
            pointsText.text = "Skill Bonus: " + pointsValue.ToString();
        }
        else
        {
            pointsText = Instantiate(points, transform.position, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.text = pointsValue.ToString();
        }
    }

    /// <summary>
    /// Loot is rolled once, even if Die is reached more than once before the object is gone.
    /// </summary>
    private void Die()
    {
        if (!checkedForLoot)
        {
            checkedForLoot = true;
            SpawnLoot();
        }

        Destroy(gameObject);
    }

    private void Explode()
    {
        if (!explosionSpawned)
        {
            Instantiate(explosion, transform.position, Quaternion.identity);
            explosionSpawned = true;
        }
    }

    private void SpawnLoot()
    {
        int drop = Random.Range(0, 301); //roll for a drop, most rolls drop nothing

        if (drop >= 296) //rare chance to get an extra life (5/301)
        {
            Instantiate(extraLife, transform.position, Quaternion.identity);
        }
        else if (drop >= 270) //better chance to get a shield (26/301)
        {
            Instantiate(shieldPickup, transform.position, Quaternion.identity);
        }
        else if (drop >= 220) //otherwise one of four weapon upgrades, equally likely (50/301 together)
        {
            switch (Random.Range(0, 4))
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
                    Debug.Log("This shouldn't happen!");
                    break;
            }
            
            if (drop >= 200) //a weapon upgrade also brings a health pickup
            {
                // The health pickup is raised 2 units so it does not overlap the weapon upgrade.
                Vector3 spawnLocation = transform.position;
                spawnLocation.y += 2.0f;
                Instantiate(healthPickup, spawnLocation, Quaternion.identity);
            }
        }
    }

    private void Wait()
    {
        // Counts down faster than real time by fireRate. Update calls it only while the enemy is
        // at rest and waiting.
        waitPeriod -= Time.deltaTime * fireRate;
    }

    private void Fire()
    {
        // Returns before any panel, sound, bullet or counter change, so Update keeps calling Fire
        // every frame while the enemy is held.
        if (holdFire)
            return;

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

        // With the Animator running, the bullet is not aimed at the player and is given a fixed
        // direction of (0, 0, 270). Otherwise the prefab keeps its own aiming.
        if (animator.enabled)
        {
            GameObject tempBullet = Instantiate(enemyBullet1, enemyBulletPos1.position, Quaternion.identity);
            tempBullet.GetComponent<EnemyBullet1>().SetPointAtPlayer(false);
            tempBullet.GetComponent<EnemyBullet1>().SetDirection(new Vector3(0.0f, 0.0f, 270.0f));
        }
        else
        {
            Instantiate(enemyBullet1, enemyBulletPos1.position, Quaternion.identity);
        }

        fireBurstCount++;

        // Resetting timeAlive makes the next approach start slowly again, and burstPeriod spaces
        // out the next shot.
        timeAlive = 0.0f;
        burstPeriod = maxBurstPeriod;

        // A completed burst counts toward the flee threshold, starts the wait and picks a new
        // node. The counter is cleared here only in regular mode, because FireWhileAnimated resets
        // it after its own pause.
        if (fireBurstCount >= firedBurstThreshold)
        {
            timesFired++;
            waitPeriod = maxWaitPeriod;

            if (!animator.enabled && animationNumber == 0)
            {
                fireBurstCount = 0;
            }

            notFiring = true;
            PickTarget();
        }
    }

    private void Move()
    {
        timeAlive += Time.deltaTime;

        // Until a fleeing enemy has completed firedThreshold bursts, it eases toward its node with
        // a fraction of timeScale * (deltaTime + timeAlive) * 0.035.
        if (!flee || (flee && timesFired < firedThreshold))
        {
            newPosition = Vector3.Lerp(transform.position, nodes[index].transform.position, Time.timeScale * (Time.deltaTime + timeAlive) * 0.035f);
        }
        else
        {
            // Fleeing climbs 0.4 units per frame, scaled by timeScale, and drains lifeTime, so the
            // enemy is destroyed after about one second of fleeing.
            newPosition.Set(transform.position.x, transform.position.y + 0.4f * Time.timeScale, transform.position.z);
            lifeTime -= Time.deltaTime;
        }


        transform.position = newPosition;
    }

    private void PickTarget()
    {
        int nodesSize = nodes.Length;

        // After the first burst, a roll that repeats the current node steps to the next node, or
        // back one at the end of the array. With two or more nodes the enemy always moves
        // somewhere new. Example: 4 nodes, index 3, roll 3 gives index 2.
        if (timesFired > 0)
        {
            int temp = Random.Range(0, nodesSize);

            if (index != temp)
            {
                index = temp;
            }
            else
            {
                if (index < nodesSize - 1)
                {
                    index++;
                }
                else
                {
                    index--;
                }
            }
        }
        else
        {
            index = Random.Range(0, nodesSize);
        }
    }
}
