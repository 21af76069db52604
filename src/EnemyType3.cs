/*
 * An enemy that travels between objects tagged "Node", fires single bullets in bursts or a fan of
 * straight bullets, and loses health scaled by its damage circle until it dies and pays out score,
 * overdrive and loot. Update drives it each frame: it counts down the panel timers, then either
 * runs the node cycle (wait, attack at the node, or travel) or an animator-driven mode that
 * attacks on a timer. The attack methods set waitPeriod and call PickTarget, which chooses the
 * next node. DamageEnemy reveals the health bars and calls CheckForDeath, whose one-time flags
 * keep the rewards from repeating. Start must run before Update, because the nodes and the scene
 * controllers are only fetched there.
 */
using UnityEngine;
using UnityEngine.UI;

// Enemy type 3:
// 1. Constantly move around
// 2. Attack player/NPC with homing missile
// 3. Attack player with spread shot
// 4. Can be killed by player
// 5. Drops loot when killed
public class EnemyType3 : MonoBehaviour
{
    /// <summary>
    /// Found in Start on the object named "Player1"; its GetHideSUR result decides whether the
    /// signal, update and resolve panels are shown at all.
    /// </summary>
    private PlayerController playerController;
    [SerializeField] private GameObject signalPanel;
    [SerializeField] private GameObject updatePanel;
    [SerializeField] private GameObject resolvePanel;
    /// <summary>
    /// Countdown timers in seconds. Update lowers each one while it is positive and deactivates its
    /// panel once it reaches zero, so setting a timer to its default shows that panel for that
    /// long.
    /// </summary>
    private float signalTime;
    private float updateTime;
    private float resolveTime;
    private float defaultSignalTime = 0.4f;
    private float defaultUpdateTime = 0.4f;
    private float defaultResolveTime = 0.6f;
    [SerializeField] private GameObject damageSignalPanel;
    [SerializeField] private GameObject damageUpdatePanel;
    [SerializeField] private GameObject damageResolvePanel;
    /// <summary>
    /// The same countdown scheme for the damage panels, restarted by DamageEnemy.
    /// </summary>
    private float damageSignalTime;
    private float damageUpdateTime;
    private float damageResolveTime;
    private float defaultDamageSignalTime = 0.4f;
    private float defaultDamageUpdateTime = 0.7f;
    private float defaultDamageResolveTime = 1f;

    /// <summary>
    /// Distance within which the enemy counts as having reached its node or targetPosition.
    /// </summary>
    private float positionThreshold = 0.25f;

    private const float powerValue = 60f;
    private const int scoreValue = 25000;
    [SerializeField] private GameObject points;
    private TextMesh pointsText;
    [SerializeField] private GameObject enemyBullet1;
    [SerializeField] private GameObject enemyBullet2;
    private EnemyBullet1 bullet1;
    [SerializeField] private GameObject explosion;
    [SerializeField] private ParticleSystem damageParticles;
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
    private AudioManager audioManager;
    /// <summary>
    /// Filled in Start from the "Node" tag. index picks the current destination from this array.
    /// </summary>
    private GameObject[] nodes;
    private int index;
    private Vector3 newPosition;
    private Vector3 targetPosition;
    /// <summary>
    /// Grows on every travel step and is reset to zero after each shot, so the lerp factor in Move
    /// gets larger the longer a trip lasts.
    /// </summary>
    private float timeAlive;
    [SerializeField] private Transform enemyBulletPos1;
    [SerializeField] private Transform enemyBulletPos2;
    [SerializeField] private Transform enemyBulletPos3;
    [SerializeField] private Rigidbody2D rb2D;

    // Enemy health bar
    [SerializeField] private GameObject healthBar;
    [SerializeField] private GameObject enemyHealthMask;
    [SerializeField] private GameObject enemyHealthBorder;
    /// <summary>
    /// timeSinceTakingDamage delays the fade by timeUntilFade seconds. fadeLerpFraction runs from 0
    /// (bars opaque) to 1 (bars clear).
    /// </summary>
    private float timeSinceTakingDamage;
    private float fadeLerpFraction;
    private float healthFadeRate = 0.85f;

    // Colors of the health bars
    private Color defaultHealthColor = Color.red;
    private Color defaultMaskColor = Color.black;
    private Color defaultBorderColor = Color.white;
    /// <summary>
    /// While currentHealth is at or below this value, about a third of the 3400 maximum, the bars
    /// are never faded, so a weakened enemy keeps its bar on screen.
    /// </summary>
    private float alwaysVisibleThreshold = 1122f;
    private float timeUntilFade = 1f;

    // Force field outline
    [SerializeField] private DamageCircle damageCircle;

    // Gameplay values
    private const float defaultMaxHealth = 3400f;
    private float currentHealth;
    private float healthRate = 10f;
    /// <summary>
    /// Shots per burst. It is rolled once in Start as 7 to 10, because Random.Range excludes its
    /// integer maximum.
    /// </summary>
    private int firedBurstThreshold;
    private int fireBurstCount;
    /// <summary>
    /// Pause between single shots while the enemy sits at a node.
    /// </summary>
    private const float maxBurstPeriod = 1.2f;
    private float burstPeriod;
    private const float defaultAttackDelay = 3f;
    private float remainingAttackDelay;
    /// <summary>
    /// Wait lowers this by deltaTime times fireRate, so the 3 second value lasts about 3 / 1.4 ≈
    /// 2.1 real seconds.
    /// </summary>
    private const float maxWaitPeriod = 3f;
    private float waitPeriod;
    private float fireRate = 1.4f;
    private int timesFired;
    /// <summary>
    /// Fan geometry: 10 bullets 15 degrees apart starting at 190, giving angles 190, 205, … up to
    /// 325.
    /// </summary>
    private float spreadWidth = 15f;
    private int spreadLength = 10;
    private const float leftMostAngle = 190f;
    private bool fighting = true;
    /// <summary>
    /// Only counts down while the enemy is not fighting and sits above y = 21. Once it drops below
    /// zero, the object is destroyed.
    /// </summary>
    private const float maxLifeTime = 1f;
    private float lifeTime;
    /// <summary>
    /// One-time guards, so that score, overdrive, loot and the explosion each happen once even if
    /// CheckForDeath runs again before the object is gone.
    /// </summary>
    private bool pointsAdded;
    private bool powerAdded;
    private bool checkedForLoot;
    private bool explosionSpawned;
    private bool useAnimation = false;

    // "Anchors" for damage text
    [SerializeField] private GameObject damageText;
    /// <summary>
    /// Local positions for the damage text. Update picks the anchor on the side away from the
    /// enemy's screen position.
    /// </summary>
    private Vector3 topLeftMultPos = new Vector3(-10.5f, 3.55f, -0.1f);
    private Vector3 bottomLeftMultPos = new Vector3(-10.5f, -2f, -0.1f);
    private Vector3 topRightMultPos = new Vector3(3.25f, 3.55f, -0.1f);
    private Vector3 bottomRightMultPos = new Vector3(3.25f, -2f, -0.1f);

    // Start is called before the first frame update
    private void Start()
    {
        // GameObject.Find looks these up by exact name, so the scene has to contain "Player1",
        // "HUD" and "AudioManager".
        playerController = GameObject.Find("Player1").GetComponent<PlayerController>();
        currentHealth = defaultMaxHealth;
        lifeTime = maxLifeTime;
        firedBurstThreshold = Random.Range(7, 11);
        uiController = GameObject.Find("HUD").GetComponent<UIController>();
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        nodes = GameObject.FindGameObjectsWithTag("Node");
        // With timesFired still zero, PickTarget may choose any node. One Move step then starts
        // the trip toward it.
        PickTarget();
        Move();
        damageAudioSource.volume = audioManager.GetSoundVolume();
        // fighting starts true, so a Cutscene1AI on the same object is switched off as soon as
        // this enemy starts.
        if (fighting)
        {
            if (GetComponent<Cutscene1AI>().enabled)
            {
                GetComponent<Cutscene1AI>().enabled = false;
            }
        }
        // Passing true sets the fraction to 1 before adding the frame step, so the bars start
        // fully transparent.
        FadeHealthBars(true);
    }

    // Update is called once per frame
    private void Update()
    {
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
        if (damageSignalTime > 0f)
        {
            damageSignalTime -= Time.deltaTime;
        }
        else
        {
            damageSignalPanel.SetActive(false);
        }
        if (damageUpdateTime > 0f)
        {
            damageUpdateTime -= Time.deltaTime;
        }
        else
        {
            damageUpdatePanel.SetActive(false);
        }
        if (damageResolveTime > 0f)
        {
            damageResolveTime -= Time.deltaTime;
        }
        else
        {
            damageResolvePanel.SetActive(false);
        }

        if (fighting)
        {
            // The node cycle only runs while the rigidbody is still. A velocity given through
            // SetVelocity suspends it.
            if (rb2D.velocity == Vector2.zero)
            {
                // Priority order: finish waiting first; at a node, count down the burst pause and
                // then attack; otherwise keep travelling.
                if (waitPeriod > 0f)
                {
                    Wait();
                }
                else if (Vector3.Distance(transform.position, nodes[index].transform.position) < positionThreshold)
                {
                    if (burstPeriod > 0f)
                    {
                        burstPeriod -= Time.deltaTime;
                    }
                    else
                    {
                        Attack();
                    }
                }
                else
                {
                    Move();
                }
            }

            // Entry path: while useAnimation is set and the animator is off, the enemy lerps
            // toward targetPosition. Once it is within the threshold, it hands control to the
            // animator.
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

            // This attack timer runs apart from the node branch above, so in a frame where both
            // conditions hold, Attack can be called twice.
            if (animator.enabled)
            {
                if (remainingAttackDelay > 0f)
                {
                    remainingAttackDelay -= Time.deltaTime;
                }
                else
                {
                    Attack();
                }
            }
        }
        else
        {
            // Outside combat, lifeTime only counts down once the enemy has moved above y = 21.
            if (transform.position.y > 21f)
            {
                lifeTime -= Time.deltaTime;
            }
        }

        // Change location of damage text
        if (transform.position.x > 9f)
        {
            // Still near top right corner
            if (transform.position.y > 10)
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
            if (transform.position.y > 10f)
            {
                damageText.transform.localPosition = bottomRightMultPos;
            }
            else
            {
                damageText.transform.localPosition = topRightMultPos;
            }
        }

        // The fade only advances once a full second has passed without damage and health is above
        // the visibility threshold. It stops once the fraction reaches 1.
        if (timeSinceTakingDamage < timeUntilFade)
        {
            timeSinceTakingDamage += Time.deltaTime;
        }
        else if (currentHealth > alwaysVisibleThreshold && fadeLerpFraction < 1f)
        {
            FadeHealthBars();
        }

        UpdateEnemyHealth();

        if (lifeTime < 0)
        {
            Destroy(this.gameObject);
        }
    }

    public void SetTargetPosition(Vector3 position)
    {
        targetPosition = position;
    }

    /// <summary>
    /// Only an argument of exactly 1 turns the animated entry on; any other value turns it off.
    /// </summary>
    public void SetUseAnimation(int animNumber)
    {
        if (animNumber == 1)
        {
            useAnimation = true;
        }
        else
        {
            useAnimation = false;
        }
    }

    private void UpdateEnemyHealth()
    {
        // The fill eases toward the true fraction rather than jumping. At 60 fps, deltaTime × 10 ≈
        // 0.17, so each frame closes about 17% of the remaining gap.
        float healthFraction = currentHealth / defaultMaxHealth;
        healthBar.GetComponent<Image>().fillAmount = Mathf.Lerp(healthBar.GetComponent<Image>().fillAmount, healthFraction, Time.deltaTime * healthRate);
    }

    private void FadeHealthBars(bool dead = false)
    {
        // With dead set, the fraction ends just above 1. Color.Lerp clamps this to fully clear,
        // and the check in Update against 1 then stops further fading.
        if (dead)
        {
            fadeLerpFraction = 1f;
        }

        fadeLerpFraction += Time.deltaTime * healthFadeRate;
        healthBar.GetComponent<Image>().color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
        enemyHealthMask.GetComponent<Image>().color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
        enemyHealthBorder.GetComponent<Image>().color = Color.Lerp(defaultBorderColor, Color.clear, fadeLerpFraction);
    }

    private void RevealHealthBars()
    {
        healthBar.GetComponent<Image>().color = defaultHealthColor;
        enemyHealthMask.GetComponent<Image>().color = defaultMaskColor;
        enemyHealthBorder.GetComponent<Image>().color = defaultBorderColor;
    }

    private void PlayDamageClip()
    {
        // Any sound still playing on this source is stopped before the damage clip starts.
        if (damageAudioSource.isPlaying)
        {
            damageAudioSource.Stop();
        }
        damageAudioSource.PlayOneShot(damageClip);
    }

    private void PlayFireBulletClip()
    {
        if (bulletAudioSource.isPlaying)
        {
            bulletAudioSource.Stop();
        }
        bulletAudioSource.PlayOneShot(fireBulletClip);
    }

    public void SetFleeBehavior(bool shouldFlee)
    {

    }

    public void SetFighting(bool fight)
    {
        fighting = fight;
    }

    /// <summary>
    /// The direction is multiplied by speed before it is assigned. Any nonzero result pauses the
    /// node cycle in Update.
    /// </summary>
    public void SetVelocity(Vector3 newVelocity, float speed = 1f)
    {
        newVelocity *= speed;
        rb2D.velocity = newVelocity;
    }

    public void DamageEnemy(float damage, bool hitByLaser = false)
    {
        // Damage panels appear only while the player is not hiding SUR.
        if (!playerController.GetHideSUR())
        {
            damageSignalPanel.SetActive(true);
            damageUpdatePanel.SetActive(true);
            damageResolvePanel.SetActive(true);
            damageSignalTime = defaultDamageSignalTime;
            damageUpdateTime = defaultDamageUpdateTime;
            damageResolveTime = defaultDamageResolveTime;
        }

        // Resetting both fade values restores full opacity and restarts the one-second delay
        // before fading.
        fadeLerpFraction = 0f;
        timeSinceTakingDamage = 0f;
        RevealHealthBars();
        PlayDamageClip();
        // The circle grows before its multiplier is read, so this hit already uses the raised
        // multiplier. Damage 100 with a multiplier of 0.5 removes 150 health.
        damageCircle.IncreaseDamageRadius(hitByLaser);
        currentHealth -= (damage * (1 + damageCircle.GetDamageMultiplier()));
        ShowDamage();
        CheckForDeath();
    }

    private void ShowDamage()
    {
        damageParticles.Play();
    }

    private void CheckForDeath()
    {
        // Health at or below zero counts as death, so an exact-zero hit kills too.
        if (currentHealth <= 0f)
        {
            if (!pointsAdded)
            {
                pointsAdded = true;
                uiController.IncrementType3Kills(scoreValue);
                SpawnPoints(scoreValue);
                // The skill bonus needs a circle radius above 4 and is 5000 times the truncated
                // radius. A radius of 4.7 gives 5000 × 4 = 20000.
                if (damageCircle.GetCircleRadius() > 4f)
                {                
                    int bonusAmount = 5000 * (int)damageCircle.GetCircleRadius();
                    uiController.AddToType3Score(bonusAmount);
                    SpawnPoints(bonusAmount, true);
                }
            }
            // Players don't get a power charge if the laser is spawned on kill
            if (!laserBeam.activeSelf && !powerAdded)
            {
                powerAdded = true;
                uiController.AddToPlayerOverdrive(powerValue);
            }
            Explode();
            Die();
        }
    }

    private void SpawnPoints(int pointsValue, bool isBonus = false)
    {
        if (isBonus)
        {
            // The bonus text is raised 1.5 units so it sits above the plain score text spawned at
            // the same spot.
            Vector3 bonusTextPosition = transform.position;
            bonusTextPosition.y += 1.5f;
            pointsText = Instantiate(points, bonusTextPosition, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.GetComponent<Points>().SetIsBonus(true);
            pointsText.text = "Skill Bonus: " + pointsValue.ToString();
        }
        else
        {
            pointsText = Instantiate(points, transform.position, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.text = pointsValue.ToString();
        }
    }

    private void Attack()
    {
        // Outside combat, every attack is a single shot marked to target an NPC.
        if (!fighting)
        {
            Fire(true);
            return;
        }

        // Random.Range(0, 10) yields 0 to 9, so 6 to 9 (40%) fire the spread and 0 to 5 (60%) fire
        // a single shot.
        int randomChoice = Random.Range(0, 10);
        if (randomChoice > 5)
        {
            SpreadShot();
            if (animator.enabled)
            {
                // In the animator mode, the next attack comes 3 seconds after a spread, or 0.75
                // seconds after a single shot.
                remainingAttackDelay = defaultAttackDelay;
            }
        }
        else
        {
            Fire();
            if (animator.enabled)
            {
                remainingAttackDelay = 0.75f;
            }
        }
    }

    private void SpreadShot()
    {
        // Reveal all traits by default, won't matter if SUR is off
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
        Vector3 currTargetAngle;
        currTargetAngle = new Vector3();
        currTargetAngle.Set(0, 0, leftMostAngle);
        // The angle is updated after each bullet is spawned, so bullet i flies at 190 + 15i. The
        // reset before the second loop gives the second muzzle an identical fan.
        for (int i = 0; i < spreadLength; i++)
        {
            bullet1 = Instantiate(enemyBullet1, enemyBulletPos1.position, Quaternion.Euler(currTargetAngle)).GetComponent<EnemyBullet1>();
            bullet1.SetPointAtPlayer(false);
            currTargetAngle.z = leftMostAngle + (spreadWidth * (i + 1));
        }
        currTargetAngle.z = leftMostAngle;
        for (int i = 0; i < spreadLength; i++)
        {
            bullet1 = Instantiate(enemyBullet1, enemyBulletPos2.position, Quaternion.Euler(currTargetAngle)).GetComponent<EnemyBullet1>();
            bullet1.SetPointAtPlayer(false);
            currTargetAngle.z = leftMostAngle + (spreadWidth * (i + 1));
        }
        // A spread always ends the cycle: it counts as a completed attack, starts the 3 second
        // wait and picks a new node.
        timeAlive = 0f;
        timesFired++;
        waitPeriod = maxWaitPeriod;
        PickTarget();
    }

    private void Die()
    {
        // The flag keeps the loot roll to once, even though Die runs on every call of
        // CheckForDeath where health is at or below zero.
        if (!checkedForLoot)
        {
            checkedForLoot = true;
            SpawnLoot();
        }
        Destroy(this.gameObject);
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
        // The roll covers 0 to 300 (301 values): 296 to 300 gives an extra life (5), 275 to 295 a
        // shield (21), 250 to 274 a random upgrade (25), 240 to 249 health (10), and anything
        // lower drops nothing from this table.
        int rand = Random.Range(0, 301);
        if (rand >= 296)
        {
            // Spawn extra life instead
            Instantiate(extraLife, transform.position, Quaternion.identity);
        }
        else if (rand >= 275)
        {
            // Spawn shield pickup
            Instantiate(shieldPickup, transform.position, Quaternion.identity);
        }
        else if (rand >= 250)
        {
            // Random chance to drop guaranteed upgrade item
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
        }
        else if (rand >= 240)
        {
            // Spawn health pickup
            Instantiate(healthPickup, transform.position, Quaternion.identity);
        }

        // Random chance to drop a weapon upgrade independent from other pickups
        if (Random.Range(0, 301) >= 150)
        {
            Vector3 upgradePosition = transform.position;
            upgradePosition.y += 2f;
            switch (Random.Range(0, 4))
            {
                case 0:
                    Instantiate(cannonUpgrade, upgradePosition, Quaternion.identity);
                    break;
                case 1:
                    Instantiate(electroUpgrade, upgradePosition, Quaternion.identity);
                    break;
                case 2:
                    Instantiate(photonUpgrade, upgradePosition, Quaternion.identity);
                    break;
                case 3:
                    Instantiate(plasmaUpgrade, upgradePosition, Quaternion.identity);
                    break;
                default:
                    Debug.Log("This shouldn't happen!");
                    break;
            }
        }
    }

    private void Wait()
    {
        // Scaled by fireRate, so the wait runs faster than real time.
        waitPeriod -= Time.deltaTime * fireRate;
    }

    private void Fire(bool targetNPC = false)
    {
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
        GameObject fireBullet = Instantiate(enemyBullet2, enemyBulletPos3.transform.position, Quaternion.identity);
        if (targetNPC)
        {
            fireBullet.GetComponent<EnemyBullet2>().SetTargetNPC(true);
        }
        // Every shot counts toward the burst, including shots aimed at an NPC. Below the
        // threshold, the 1.2 second pause spaces the shots. At the threshold, the count resets,
        // the wait starts and a new node is chosen.
        fireBurstCount++;
        timeAlive = 0f;
        burstPeriod = maxBurstPeriod;
        if (fireBurstCount == firedBurstThreshold)
        {
            timesFired++;
            waitPeriod = maxWaitPeriod;
            fireBurstCount = 0;
            PickTarget();
        }
    }

    private void Move()
    {
        timeAlive += Time.deltaTime;
        // The lerp factor grows with travel time. At 60 fps, one second into a trip it is about
        // (0.017 + 1) × 0.035 ≈ 0.036 of the remaining distance per frame, and the factor reaches
        // 1 after roughly 28.5 seconds. Time.timeScale freezes movement while the game is paused.
        newPosition = Vector3.Lerp(transform.position, nodes[index].transform.position, Time.timeScale * (Time.deltaTime + timeAlive) * 0.035f);
        transform.position = newPosition;
    }

    private void MoveToSpecificPosition()
    {
        timeAlive += Time.deltaTime;
        // Same easing as Move, but the 0.37 factor is over ten times larger, so the entry approach
        // closes quickly.
        newPosition = Vector3.Lerp(transform.position, targetPosition, Time.timeScale * (Time.deltaTime + timeAlive) * 0.37f);
        transform.position = newPosition;
    }

    private void PickTarget()
    {
        int length = nodes.Length;
        // The first pick may be any node. Later picks avoid keeping the same index: a node the
        // enemy already sits at would give it no path to travel.
        if (timesFired > 0)
        {
            int temp = Random.Range(0, length);
            // If the indices are equal the enemy will stop moving,
            // so pick a different index... unless the current
            // index is already at its max.
            if (index != temp)
            {
                index = temp;
            }
            else
            {
                // A repeated index steps up, or down if it is already the last. For example, with
                // 5 nodes, index 4 becomes 3 and index 2 becomes 3.
                if (index < length - 1)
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
            index = Random.Range(0, length);
        }
    }
}
