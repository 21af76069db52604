/*
 * Drives a boss enemy that glides between three scene nodes, fires timed bullet patterns, takes
 * damage and plays a timed death sequence. Start looks up scene objects by name and sets the
 * starting timers. Update then does all per-frame work: panel timers, node movement, phase
 * attacks, the explosion countdown and the health bar. DamageEnemy is the public entry point for
 * hits. It lowers currentHealth, which selects the attack phase through CheckForPhaseChange and
 * starts the death sequence through CheckForDeath. The flags readyToFight and timeToExplode,
 * shared by Update and DamageEnemy, decide whether the boss can be hurt, can attack, or explodes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boss behaviour component. Every timer is counted down with Time.deltaTime inside Update, so
/// timers advance only while Update runs and scale with Time.timeScale.
/// </summary>
public class EnemyType4 : MonoBehaviour
{
    // SignalUpdateResolvePanels
    private PlayerController playerController;

    /// <summary>
    /// The three panels are shown together on every shot unless the player hides them. Each has its
    /// own lifetime of 0.4, 0.4 and 0.6 seconds, after which Update deactivates it.
    /// </summary>
    [SerializeField] private GameObject signalPanel;
    [SerializeField] private GameObject updatePanel;
    [SerializeField] private GameObject resolvePanel;
    private float defaultSignalTime = 0.4f;
    private float defaultUpdateTime = 0.4f;
    private float defaultResolveTime = 0.6f;
    private float signalTime;
    private float updateTime;
    private float resolveTime;

    /// <summary>
    /// Same mechanism for hits, with longer lifetimes of 0.4, 0.7 and 1 second, restarted on every
    /// DamageEnemy call.
    /// </summary>
    [SerializeField] private GameObject damageSignalPanel;
    [SerializeField] private GameObject damageUpdatePanel;
    [SerializeField] private GameObject damageResolvePanel;
    private float damageSignalTime;
    private float damageUpdateTime;
    private float damageResolveTime;
    private float defaultDamageSignalTime = 0.4f;
    private float defaultDamageUpdateTime = 0.7f;
    private float defaultDamageResolveTime = 1f;

    /// <summary>
    /// powerHitValue goes to player overdrive on each damaging hit. powerValue is given once on
    /// death, and only while the laser beam is inactive. scoreValue is the fixed kill score.
    /// </summary>
    private const float powerHitValue = 0.05f;
    private const float powerValue = 200f;
    private const int scoreValue = 150000;
    [SerializeField] private GameObject points;
    private TextMesh pointsText;
    [SerializeField] private GameObject shield;
    [SerializeField] private ParticleSystem shieldParticles;
    
    [SerializeField] private GameObject enemyBullet1;
    [SerializeField] private GameObject enemyBullet2;
    private EnemyBullet1 bullet1;
    private EnemyBullet2 bullet2;
    [SerializeField] private AudioClip damageClip;
    [SerializeField] private AudioClip fireBulletClip;
    [SerializeField] private AudioSource bulletAudioSource;
    [SerializeField] private AudioSource damageAudioSource;
    private AudioManager audioManager;
    /// <summary>
    /// Filled in Start from every object tagged DamageNode. Smoke and explosions pick one at
    /// random, so at least one such object must exist before they run.
    /// </summary>
    private GameObject[] damageNodes;
    [SerializeField] private GameObject smoke;
    [SerializeField] private GameObject explosion;
    [SerializeField] private ParticleSystem damageParticles;
    [SerializeField] private DamageCircle damageCircle;
    [SerializeField] private GameObject laserBeam;
    /// <summary>
    /// Start replaces the inspector values with the scene objects named LeftNode, MiddleNode and
    /// RightNode. PickTarget relies on those exact names.
    /// </summary>
    [SerializeField] private Transform leftPosition;
    [SerializeField] private Transform rightPosition;
    [SerializeField] private Transform middlePosition;
    private Transform nodeToMoveTo;

    private UIController uiController;

    private PauseOptions pauseOptions;

    [SerializeField] private GameObject healthBar;
    [SerializeField] private GameObject enemyHealthMask;
    [SerializeField] private GameObject enemyHealthBorder;
    /// <summary>
    /// Fading begins only after a full second without a hit. Once it begins, the bars reach clear
    /// in about 1.2 seconds (1 / 0.85).
    /// </summary>
    private float healthFadeRate = 0.85f;
    /// <summary>
    /// At or below 19800 health, a third of the 60000 maximum, the bars stop fading and stay
    /// visible.
    /// </summary>
    private float alwaysVisibleThreshold = 19800f;
    private float timeUntilFade = 1f;
    private float healthRate = 10f;
    private Color defaultHealthColor = Color.red;
    private Color defaultMaskColor = Color.black;
    private Color defaultBorderColor = Color.white;
    private float timeSinceTakingDamage;
    private float fadeLerpFraction;

    /// <summary>
    /// The boss counts as being at a node when it is within 0.1 units of it.
    /// </summary>
    private float positionThreshold = 0.1f;
    private float fireRate = 3f;
    private Vector3 newPosition;
    private float timeAlive;
    [SerializeField] private Transform enemyBulletPos1;
    [SerializeField] private Transform enemyBulletPos2;
    [SerializeField] private Transform enemyBulletPos3;
    [SerializeField] private Transform enemyBulletPos4;
    [SerializeField] private Transform enemyBulletPos5;
    [SerializeField] private Transform enemyBulletPos6;
    /// <summary>
    /// Start replaces this with the object's own SpriteRenderer, which the death sequence tints
    /// gray.
    /// </summary>
    [SerializeField] private SpriteRenderer spriteRenderer;
    /// <summary>
    /// The death sequence lasts 7 seconds, with a new explosion at a random damage node every 0.8
    /// seconds. Start also uses the smoke interval to shrink finalScale.
    /// </summary>
    private const float defaultExplosionDuration = 7f;
    private const float defaultTimeBetweenSmokes = 0.6f;
    private const float defaultTimeBetweenExplosion = 0.8f;
    private float remainingExplosionDuration;
    private float remainingTimeUntilSmoke;
    private float remainingTimeUntilExplosion;
    private float lerpFraction;
    private Vector3 finalRotation;
    private Vector3 finalScale;
    /// <summary>
    /// Health thresholds elsewhere are absolute: phase 2 below 30000, phase 3 below 15000, death at
    /// zero or less.
    /// </summary>
    private const float defaultMaxHealth = 60000f;
    private float currentHealth;
    private const float maxWaitPeriod = 3f;
    private float waitPeriod;
    private int timesFired;
    /// <summary>
    /// Spread fan: bullets start at 190 degrees and step 18 degrees apart, spreadLength bullets per
    /// fan, two fans per volley.
    /// </summary>
    private const float leftMostAngle = 190f;
    private float spreadWidth = 18f;
    private int spreadLength = 30;
    private int spreadShotsFired = 0;
    private int spreadShotTimes = 2;
    private const float defaultTimeBetweenSpread = 1.5f;
    private const float longTimeBetweenSpread = 7f;
    private float timeBetweenSpreadShots;
    private bool useSpreadShot = false;
    /// <summary>
    /// Chain bursts in phase 1 fire every 0.5 seconds for 4 seconds, followed by a 10 second
    /// cooldown. Phases 2 and 3 scale or replace these values.
    /// </summary>
    private const float defaultChainShotDuration = 4f;
    private const float longChainShotCooldown = 10f;
    private const float timeBetweenChainShots = 0.5f;
    private float timeUntilNextChainShot = 0f;
    private float remainingChainShotCooldown;
    private float remainingChainShotDuration;
    private bool useChainShot = false;
    /// <summary>
    /// Only phases 2 and 3 use aim shots. timeBetweenAimShots starts at zero, so the first aimed
    /// run begins almost as soon as phase 2 starts.
    /// </summary>
    private const float defaultTimeBetweenAimShot = 2.5f;
    private const float longTimeBetweenAimShot = 7f;
    private float timeBetweenAimShots;
    private int aimShotTimes = 3;
    private int aimShotsFired = 0;
    private bool useAimShot = false;
    private const float defaultTimeUntilMove = 9f;
    private float currentTimeUntilMove;
    /// <summary>
    /// Phase 1 runs while phase1Attack is set and phase 2 while phase2Attack is set; otherwise
    /// phase 3 runs. CheckForPhaseChange only clears flags, so phase 3 is the state with both
    /// false.
    /// </summary>
    private bool phase1Attack;
    private bool phase2Attack;
    private const float phase2SpeedUp = 0.7f;
    private const float phase3SpeedUp = 0.5f;
    /// <summary>
    /// readyToFight becomes true when the first move timer expires and false on death. While it is
    /// false, hits do nothing and no attacks run. timeToExplode starts the death sequence and keeps
    /// readyToFight from being set again.
    /// </summary>
    private bool readyToFight;
    private bool timeToExplode;
    /// <summary>
    /// Guards so the kill score and the death overdrive are each awarded at most once.
    /// </summary>
    private bool pointsAdded;
    private bool powerAdded;

    // Start is called before the first frame update
    void Start()
    {
        // Requires scene objects with exactly these names, each carrying the requested component.
        leftPosition = GameObject.Find("LeftNode").GetComponent<Transform>();
        middlePosition = GameObject.Find("MiddleNode").GetComponent<Transform>();
        rightPosition = GameObject.Find("RightNode").GetComponent<Transform>();
        playerController = GameObject.Find("Player1").GetComponent<PlayerController>();
        // The boss starts in phase 1 with readyToFight false, so the shield stays up and attacks
        // wait until the first move timer runs out.
        phase1Attack = true;
        spriteRenderer = this.GetComponent<SpriteRenderer>();
        remainingExplosionDuration = defaultExplosionDuration;
        remainingTimeUntilSmoke = defaultTimeBetweenSmokes;
        remainingTimeUntilExplosion = defaultTimeBetweenExplosion;
        timeBetweenSpreadShots = defaultTimeBetweenSpread;
        // Phase 1 waits this full cooldown, then a second one, before its first chain burst. The
        // first time the cooldown expires, remainingChainShotDuration is still zero, so
        // Phase1Behavior only resets the burst and restarts the cooldown.
        remainingChainShotCooldown = longChainShotCooldown;
        currentTimeUntilMove = defaultTimeUntilMove;
        nodeToMoveTo = middlePosition;
        currentHealth = defaultMaxHealth;
        uiController = GameObject.Find("HUD").GetComponent<UIController>();
        pauseOptions = GameObject.Find("HUD").GetComponent<PauseOptions>();
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        damageNodes = GameObject.FindGameObjectsWithTag("DamageNode");
        damageAudioSource.volume = audioManager.GetSoundVolume();

        // Target for the death spin: 60 degrees more about z than the starting rotation.
        finalRotation = this.transform.eulerAngles;
        finalRotation.z += 60;

        finalScale = this.transform.localScale;
        // All three axes become the starting z scale minus 0.6. A z scale of 2 gives a final scale
        // of (1.4, 1.4, 1.4).
        finalScale.x = finalScale.y = finalScale.z = finalScale.z - defaultTimeBetweenSmokes;

        // First step toward the middle node; Update continues the approach for the next 9 seconds.
        Move(nodeToMoveTo);

        // Passing true pushes the fade fraction to at least 1, so the bars start fully clear;
        // Color.Lerp clamps the fraction.
        FadeHealthBars(true);
    }

    // Update is called once per frame
    void Update()
    {
        // Each panel timer counts down while positive. Once it runs out, the panel is deactivated
        // every frame until a shot or hit restarts it.
        if(signalTime > 0)
        {
            signalTime -= Time.deltaTime;
        }
        else
        {
            signalPanel.SetActive(false);
        }
        if(updateTime > 0)
        {
            updateTime -= Time.deltaTime;
        }
        else
        {
            updatePanel.SetActive(false);
        }
        if(resolveTime > 0)
        {
            resolveTime -= Time.deltaTime;
        }
        else
        {
            resolvePanel.SetActive(false);
        }
        if(damageSignalTime > 0)
        {
            damageSignalTime -= Time.deltaTime;
        }
        else
        {
            damageSignalPanel.SetActive(false);
        }
        if(damageUpdateTime > 0)
        {
            damageUpdateTime -= Time.deltaTime;
        }
        else
        {
            damageUpdatePanel.SetActive(false);
        }
        if(damageResolveTime > 0)
        {
            damageResolveTime -= Time.deltaTime;
        }
        else
        {
            damageResolvePanel.SetActive(false);
        }

        // Move timer: for 9 seconds the boss keeps easing toward nodeToMoveTo. When the timer
        // expires, the boss picks a new node and the timer restarts.
        if(currentTimeUntilMove > 0)
        {
            // move to the middle first
            currentTimeUntilMove -= Time.deltaTime;
            // This runs regardless of readyToFight, so the boss keeps drifting toward its node
            // during the death sequence too.
            Move(nodeToMoveTo);
        }
        else
        {
            // This runs only on the first expiry, and not once the boss is dying. It drops the
            // shield and enables both damage and attacks.
            if(!readyToFight && !timeToExplode)
            {
                readyToFight = true;
                shield.SetActive(false);
                shieldParticles.Stop();
            }
            // The next target is chosen from whichever node the boss is closest to now, not the
            // one it was heading for.
            Transform currentPosition = WhichNodeIsClosest();
            PickTarget(currentPosition);
            currentTimeUntilMove = defaultTimeUntilMove;
            // Resetting timeAlive makes Move start each new trip with a small step that grows over
            // time.
            timeAlive = 0;
        }

        // behavior start
        if(readyToFight && currentHealth > 0)
        {
            // Phase behaviours run only while fighting with health above zero, and the flags pick
            // exactly one phase per frame.
            if(phase1Attack)
            {
                Phase1Behavior();
            }
            else if(phase2Attack)
            {
                Phase2Behavior();
            }
            else
            {
                Phase3Behavior();
            }
        }
        
        // behavior end

        if(timeToExplode)
        {
            // Counts the 7 seconds down while spawning explosions and shrinking, spinning and
            // graying the sprite, then explodes and destroys the object.
            if(remainingExplosionDuration > 0)
            {
                if(remainingTimeUntilExplosion > 0)
                {
                    remainingTimeUntilExplosion -= Time.deltaTime;
                }
                else
                {
                    // One explosion every 0.8 seconds; none is spawned while the game is paused.
                    if(!pauseOptions.GetIsPaused())
                    {
                        ShowExplosion();
                        remainingTimeUntilExplosion = defaultTimeBetweenExplosion;
                    }
                }
                remainingExplosionDuration -= Time.deltaTime;
                // Each lerp closes a small share of the remaining gap every frame, so the change
                // eases out. The factors 0.25, 0.05 and 0.55 set the relative speeds of scale,
                // rotation and tint.
                this.transform.localScale = Vector3.Lerp(this.transform.localScale, finalScale, lerpFraction * 0.25f);
                this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.Euler(finalRotation), lerpFraction * 0.05f);
                spriteRenderer.color = Color.Lerp(spriteRenderer.color, Color.gray, lerpFraction * 0.55f);
                // lerpFraction rises only 0.005 per second and reaches about 0.035 after 7
                // seconds. Even the scale, the fastest of the three, therefore closes under 1
                // percent of its gap per frame.
                lerpFraction += Time.deltaTime * 0.005f;
            }
            else
            {
                // The final, triple-size explosion is spawned before Destroy removes the boss in
                // the same frame.
                Explode();
                Die();
            }
        }
       
        // Fading runs only after one second without a hit and while health is above 19800.
        // DamageEnemy resets both this timer and the fade fraction.
        if(timeSinceTakingDamage < timeUntilFade)
        {
            timeSinceTakingDamage += Time.deltaTime;
        }
        else if(currentHealth > alwaysVisibleThreshold && fadeLerpFraction < 1f)
        {
            FadeHealthBars();
        }
        // Called every frame, so the fill keeps easing toward the true health after each hit.
        UpdateEnemyHealth();
    }

    /// <summary>
    /// Eases the health bar fill toward currentHealth / 60000, closing a share of the gap equal to
    /// 10 times deltaTime each frame.
    /// </summary>
    void UpdateEnemyHealth()
    {
        // For example, 45000 health gives 0.75. At 60 frames per second, each frame closes about a
        // sixth of the gap (10 × 0.0167).
        float newHealth = currentHealth / defaultMaxHealth;

        healthBar.GetComponent<Image>().fillAmount = Mathf.Lerp(
            healthBar.GetComponent<Image>().fillAmount,
            newHealth,
            t: Time.deltaTime * healthRate); // greater the value, faster it depletes
    }

    /// <summary>
    /// Advances the shared fade fraction and lerps the fill, mask and border colors toward clear.
    /// With dead set to true, it jumps straight to fully clear.
    /// </summary>
    void FadeHealthBars(bool dead = false)
    {
        if(dead)
        {
            fadeLerpFraction = 1f;
        }

        // At 0.85 per second, a fade started from zero reaches clear after about 1.18 seconds of
        // calls.
        fadeLerpFraction += Time.deltaTime * healthFadeRate;

        healthBar.GetComponent<Image>().color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
        enemyHealthMask.GetComponent<Image>().color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
        enemyHealthBorder.GetComponent<Image>().color = Color.Lerp(defaultBorderColor, Color.clear, fadeLerpFraction);
    }

    /// <summary>
    /// Restores full colors at once. DamageEnemy pairs this with resetting fadeLerpFraction so the
    /// next fade starts from fully visible.
    /// </summary>
    void RevealHealthBars()
    {
        healthBar.GetComponent<Image>().color = defaultHealthColor;
        enemyHealthMask.GetComponent<Image>().color = defaultMaskColor;
        enemyHealthBorder.GetComponent<Image>().color = defaultBorderColor;
    }

    /// <summary>
    /// Stopping the source first cuts any clip still playing, so rapid hits restart the sound
    /// instead of stacking copies.
    /// </summary>
    void PlayDamageClip()
    {
        if(damageAudioSource.isPlaying)
        {
            damageAudioSource.Stop();
        }
        damageAudioSource.PlayOneShot(damageClip);
    }

    /// <summary>
    /// Same restart behaviour for shot sounds on a separate source, so shots and hits don't cut
    /// each other off.
    /// </summary>
    void PlayFireBulletClip()
    {
        if(bulletAudioSource.isPlaying)
        {
            bulletAudioSource.Stop();
        }
        bulletAudioSource.PlayOneShot(fireBulletClip);
    }

    public void SetFleeBehavior(bool shouldFlee)
    {
        // do nothing
    }

    /// <summary>
    /// Shows the damage panels on any hit. Health, sounds, overdrive, phase and death change only
    /// while readyToFight, so the shielded approach and the death sequence ignore damage.
    /// </summary>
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

        if(readyToFight)
        {
            fadeLerpFraction = 0f;
            timeSinceTakingDamage = 0f;
            RevealHealthBars();
            PlayDamageClip();
            // The damage circle is grown before its multiplier is read, so whatever this hit
            // changes there applies to the same hit.
            damageCircle.IncreaseDamageRadius(hitByLaser);
            // With a multiplier of 0.5, a 100 damage hit removes 150 health.
            currentHealth -= (damage * (1 + damageCircle.GetDamageMultiplier()));
            uiController.AddToPlayerOverdrive(powerHitValue);
            // Phase is checked before death, so a killing hit may still flip a phase flag.
            // Behaviours no longer run once health is zero or less.
            CheckForPhaseChange();
            ShowDamage();
            CheckForDeath();
        }
    }

    /// <summary>
    /// Moves at most one phase per call. A single hit taking health from above 30000 to below 15000
    /// only enters phase 2; phase 3 starts on the next hit while health is below 15000.
    /// </summary>
    void CheckForPhaseChange()
    {
        if(currentHealth < 30000 && phase1Attack)
        {
            phase2Attack = true;
            phase1Attack = false;
        }
        else if(currentHealth < 15000 && phase2Attack)
        {
            phase2Attack = false;
        }
    }

    /// <summary>
    /// Phase 1: drift toward the target node, run chain bursts on a 10 second cooldown, and fire
    /// spread volleys.
    /// </summary>
    void Phase1Behavior()
    {
        Transform currentPosition = WhichNodeIsClosest();
        // Movement is skipped while within 0.1 units of the nearest node, which is not necessarily
        // nodeToMoveTo.
        if(!CloseToTargetPosition(currentPosition))
        {
            Move(nodeToMoveTo);
        }
        
        ReduceSpreadCooldown();

        // Once the cooldown is spent, useChainShot is set again every frame until the burst branch
        // restores the cooldown.
        if(remainingChainShotCooldown > 0)
        {
            ReduceChainShotCooldown();
        }
        else
        {
            useChainShot = true;
        }

        // During a burst, timeUntilNextChainShot starts at zero, so the first shot fires at once.
        // After that one fires every 0.5 seconds for 4 seconds, about 8 shots in all.
        if(useChainShot)
        {
            if(remainingChainShotDuration > 0)
            {
                if(timeUntilNextChainShot > 0)
                {
                    timeUntilNextChainShot -= Time.deltaTime;
                }
                else
                {
                    ChainShot();
                    timeUntilNextChainShot = timeBetweenChainShots;
                }
                ReduceChainShotDuration();

            }
            else
            {
                // Reached when the burst time is used up, including on the first activation while
                // the duration is still zero. It prepares the next burst and restarts the
                // cooldown.
                remainingChainShotDuration = defaultChainShotDuration;
                useChainShot = false;
                remainingChainShotCooldown = longChainShotCooldown;
            }
        }


        // The first spread volley fires as soon as the countdown passes zero; later volleys fire
        // every 1.5 seconds.
        if (useSpreadShot)
        {
            if(timeBetweenSpreadShots < 0)
            {
                SpreadShot();
                spreadShotsFired += 1;
                timeBetweenSpreadShots = defaultTimeBetweenSpread;
                // The strict greater-than after the increment makes a run spreadShotTimes + 1
                // volleys. In phase 1 that is 3 volleys, then a 7 second pause.
                if(spreadShotsFired > spreadShotTimes)
                {
                    useSpreadShot = false;
                    spreadShotsFired = 0;
                    timeBetweenSpreadShots = longTimeBetweenSpread;
                }
            }
        }
        else if(timeBetweenSpreadShots < 0)
        {
            useSpreadShot = true;
            // Integer Random.Range excludes its upper bound, so this always yields 2.
            spreadShotTimes = UnityEngine.Random.Range(2, 3);
        }
    }

    /// <summary>
    /// Phase 2 reuses phase 1's movement, chain and spread logic with intervals scaled by 0.7, and
    /// adds smoke puffs and aimed shots.
    /// </summary>
    void Phase2Behavior()
    {
        Transform currentPosition = WhichNodeIsClosest();
        if(!CloseToTargetPosition(currentPosition))
        {
            Move(nodeToMoveTo);
        }
        ReduceSpreadCooldown();
        ReduceAimShotCooldown();

        if(remainingChainShotCooldown > 0)
        {
            ReduceChainShotCooldown();
        }
        else
        {
            useChainShot = true;
        }

        // Smoke appears every 0.42 seconds (0.6 × 0.7) at a random damage node.
        if(remainingTimeUntilSmoke > 0)
        {
            remainingTimeUntilSmoke -= Time.deltaTime;
        }
        else
        {
            ShowSmoke();
            remainingTimeUntilSmoke = defaultTimeBetweenSmokes * phase2SpeedUp;
        }

        if(useChainShot)
        {
            if(remainingChainShotDuration > 0)
            {
                if(timeUntilNextChainShot > 0)
                {
                    timeUntilNextChainShot -= Time.deltaTime;
                }
                else
                {
                    ChainShot();
                    timeUntilNextChainShot = timeBetweenChainShots * phase2SpeedUp;
                }
               
                ReduceChainShotDuration();

            }
            else
            {
                // The next burst lasts 2.8 seconds with shots 0.35 seconds apart. The cooldown
                // becomes 7 seconds, the value of longTimeBetweenSpread.
                remainingChainShotDuration = defaultChainShotDuration * phase2SpeedUp;
                useChainShot = false;
                remainingChainShotCooldown = longTimeBetweenSpread;
            }
        }

        // spread shot
        if (useSpreadShot)
        {
            if(timeBetweenSpreadShots < 0)
            {
                SpreadShot();
                spreadShotsFired += 1;
                timeBetweenSpreadShots = defaultTimeBetweenSpread * phase2SpeedUp;
                if(spreadShotsFired > spreadShotTimes)
                {
                    useSpreadShot = false;
                    spreadShotsFired = 0;
                    timeBetweenSpreadShots = longTimeBetweenSpread * phase2SpeedUp;
                }
            }
        }
        else if (timeBetweenSpreadShots < 0)
        {
            useSpreadShot = true;
            // Always 3, giving runs of 4 volleys 1.05 seconds apart, then a 4.9 second pause.
            spreadShotTimes = UnityEngine.Random.Range(3, 4);
        }

        // aim shot
        if (useAimShot)
        {
            // Aimed volleys are counted the same way as spread volleys: aimShotTimes + 1 per run.
            if (timeBetweenAimShots < 0)
            {
                AimShot();
                aimShotsFired += 1;
                timeBetweenAimShots = defaultTimeBetweenAimShot * phase2SpeedUp;
                if (aimShotsFired > aimShotTimes)
                {
                    useAimShot = false;
                    aimShotsFired = 0;
                    timeBetweenAimShots = longTimeBetweenAimShot * phase2SpeedUp;
                }
            }
        }
        else if (timeBetweenAimShots < 0)
        {
            useAimShot = true;
            // Always 4, giving 5 aimed volleys 1.75 seconds apart, then 4.9 seconds of rest.
            aimShotTimes = UnityEngine.Random.Range(4, 5);
        }
    }

    /// <summary>
    /// Phase 3 follows phase 2's pattern with intervals scaled by 0.5 and a shorter chain cooldown.
    /// </summary>
    void Phase3Behavior()
    {
        Transform currentPosition = WhichNodeIsClosest();
        if(!CloseToTargetPosition(currentPosition))
        {
            Move(nodeToMoveTo);
        }
        ReduceSpreadCooldown();
        ReduceAimShotCooldown();

        if(remainingChainShotCooldown > 0)
        {
            ReduceChainShotCooldown();
        }
        else
        {
            useChainShot = true;
        }

        if(remainingTimeUntilSmoke > 0)
        {
            remainingTimeUntilSmoke -= Time.deltaTime;
        }
        else
        {
            ShowSmoke();
            // Smoke appears every 0.3 seconds.
            remainingTimeUntilSmoke = defaultTimeBetweenSmokes * phase3SpeedUp;
        }

        if(useChainShot)
        {
            if(remainingChainShotDuration > 0)
            {
                if(timeUntilNextChainShot > 0)
                {
                    timeUntilNextChainShot -= Time.deltaTime;
                }
                else
                {
                    ChainShot();
                    timeUntilNextChainShot = timeBetweenChainShots * phase3SpeedUp;
                }
                ReduceChainShotDuration();

            }
            else
            {
                // The next burst lasts 2 seconds with shots 0.25 seconds apart, and the cooldown
                // is 7 - 2 = 5 seconds.
                remainingChainShotDuration = defaultChainShotDuration * phase3SpeedUp;
                useChainShot = false;
                remainingChainShotCooldown = longTimeBetweenSpread - 2;
            }
        }

        // spread shot
        if (useSpreadShot)
        {
            if(timeBetweenSpreadShots < 0)
            {
                SpreadShot();
                spreadShotsFired += 1;
                timeBetweenSpreadShots = defaultTimeBetweenSpread * phase3SpeedUp;
                if(spreadShotsFired > spreadShotTimes)
                {
                    useSpreadShot = false;
                    spreadShotsFired = 0;
                    timeBetweenSpreadShots = longTimeBetweenSpread * phase3SpeedUp;
                }
            }
        }
        else if (timeBetweenSpreadShots < 0)
        {
            useSpreadShot = true;
            // Always 4, giving runs of 5 spread volleys 0.75 seconds apart, then 3.5 seconds of
            // rest.
            spreadShotTimes = UnityEngine.Random.Range(4, 5);
        }

        //aim shot
        if (useAimShot)
        {
            if (timeBetweenAimShots < 0)
            {
                AimShot();
                aimShotsFired += 1;
                timeBetweenAimShots = defaultTimeBetweenAimShot * phase3SpeedUp;
                if (aimShotsFired > aimShotTimes)
                {
                    useAimShot = false;
                    aimShotsFired = 0;
                    timeBetweenAimShots = longTimeBetweenAimShot * phase3SpeedUp;
                }
            }
        }
        else if(timeBetweenAimShots < 0)
        {
            useAimShot = true;
            // Yields 5, 6 or 7, so each run has 6 to 8 aimed volleys 1.25 seconds apart, then 3.5
            // seconds of rest.
            aimShotTimes = UnityEngine.Random.Range(5,8);
        }
    }

    /// <summary>
    /// Cooldowns keep decreasing below zero. The behaviours test for values below or above zero and
    /// reset the cooldowns when they act.
    /// </summary>
    void ReduceSpreadCooldown()
    {
        timeBetweenSpreadShots -= Time.deltaTime;
    }

    void ReduceChainShotCooldown()
    {
        remainingChainShotCooldown -= Time.deltaTime;
    }

    void ReduceChainShotDuration()
    {
        remainingChainShotDuration -= Time.deltaTime;
    }

    void ReduceAimShotCooldown()
    {
        timeBetweenAimShots -= Time.deltaTime;
    }

    /// <summary>
    /// True within positionThreshold (0.1 units), boundary included.
    /// </summary>
    bool CloseToTargetPosition(Transform target)
    {
        return Vector3.Distance(this.transform.position, target.position) <= positionThreshold;
    }

    /// <summary>
    /// Compares distances to the left, middle and right nodes in that order with a strict
    /// greater-than, so on a tie the earlier node wins.
    /// </summary>
    Transform WhichNodeIsClosest()
    {
        string closestNode = String.Empty;
        float closestDistance = float.PositiveInfinity;
        
        float tempDistance = Vector3.Distance(this.transform.position, leftPosition.position);
        if(closestDistance > tempDistance)
        {
            closestNode = "Left";
            closestDistance = tempDistance;
        }
        
        tempDistance = Vector3.Distance(this.transform.position, middlePosition.position);
        if(closestDistance > tempDistance)
        {
            closestNode = "Middle";
            closestDistance = tempDistance;
        }

        tempDistance = Vector3.Distance(this.transform.position, rightPosition.position);
        if(closestDistance > tempDistance)
        {
            closestNode = "Right";
            closestDistance = tempDistance;
        }

        switch(closestNode)
        {
            case "Left":
                return leftPosition;
            case "Right":
                return rightPosition;
            case "Middle":
                return middlePosition;
            // Reached only if no comparison succeeds, for example when every distance is infinite
            // or NaN. The boss's own transform is returned, and PickTarget then matches none of
            // its cases.
            default:
                Debug.Log("Invalid position");
                return this.transform;
        }
    }

    /// <summary>
    /// From an outer node the boss always heads to the middle; from the middle it goes left or
    /// right with equal chance. Matching is done on GameObject names.
    /// </summary>
    void PickTarget(Transform currentPosition)
    {
        int randomDestination = UnityEngine.Random.Range(0,2);
        switch(currentPosition.name)
        {
            case "LeftNode":
                nodeToMoveTo = middlePosition;
                break;
            case "MiddleNode":
                if(randomDestination == 0)
                {
                    nodeToMoveTo = leftPosition;
                }
                else
                {
                    nodeToMoveTo = rightPosition;
                }
                break;
            case "RightNode":
                nodeToMoveTo = middlePosition;
                break;
            // An unrecognised name leaves nodeToMoveTo unchanged.
            default:
                Debug.Log("Invalid node");
                break;
        }
    }

    void ShowDamage()
    {
        damageParticles.Play();
    }

    /// <summary>
    /// Parents the smoke to the chosen damage node so it moves with the boss.
    /// </summary>
    void ShowSmoke()
    {
        int randomNode = UnityEngine.Random.Range(0, damageNodes.Length);
        Instantiate(smoke, damageNodes[randomNode].transform.position, Quaternion.identity,
            damageNodes[randomNode].transform);
    }

    void ShowExplosion()
    {
        int randomNode = UnityEngine.Random.Range(0, damageNodes.Length);
        Instantiate(explosion, damageNodes[randomNode].transform.position, Quaternion.identity,
            damageNodes[randomNode].transform);
    }

    /// <summary>
    /// Runs once health is zero or less. It awards the score and bonus, grants overdrive, starts
    /// the explosion sequence and camera shake, and reports the defeat.
    /// </summary>
    void CheckForDeath()
    {
        if(currentHealth <= 0)
        {
            FadeHealthBars(true);
            if(!pointsAdded)
            {
                pointsAdded = true;
                uiController.IncrementType4Kills(scoreValue);
                SpawnPoints(scoreValue, false, false);
                // The bonus is 30000 per whole unit of circle radius, paid only when the radius is
                // above 5. A radius of 6.7 truncates to 6, giving 180000.
                if(damageCircle.GetCircleRadius() > 5)
                {
                    // bonus
                    int totalBonusPoints = 30000 * (int)damageCircle.GetCircleRadius();
                    uiController.AddToType4Score(totalBonusPoints);
                    SpawnPoints(totalBonusPoints, true, false);
                }
            }
            // No death overdrive is given while the laser beam object is active, and the flag
            // ensures it is given at most once.
            if(!laserBeam.activeSelf && !powerAdded)
            {
                powerAdded = true;
                uiController.AddToPlayerOverdrive(powerValue);
            }
            // Clearing readyToFight stops further damage handling and attacks, and Update takes
            // over the 7 second sequence.
            timeToExplode = true;
            readyToFight = false;
            // The shake lasts as long as the remaining explosion time, which is still the full 7
            // seconds because the countdown has not started yet.
            GameObject.Find("Main Camera").GetComponent<CameraShake>().SetShakeDuration(remainingExplosionDuration, 1f);
            SpawnManager spawnManager = GameObject.Find("SpawnManager").GetComponent<SpawnManager>();
            // Unity's null check on the component: the defeat is reported only when a SpawnManager
            // component was found.
            if(spawnManager)
            {
                spawnManager.SetBossDefeated(true);
            }
            damageCircle.ResetDamageRadius();
        }
    }

    /// <summary>
    /// Spawns a floating score text. Bonus texts sit 1.5 units higher, are flagged as bonus and
    /// read "Skill Bonus: " followed by the value. Both kill-time calls pass checkForCrate as
    /// false.
    /// </summary>
    void SpawnPoints(int pointsValue, bool isBonus = false, bool checkForCrate = true)
    {
        if(isBonus)
        {
            Vector3 bonusPosition = this.transform.position;
            bonusPosition.y += 1.5f;
            pointsText = Instantiate(points, bonusPosition, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.GetComponent<Points>().SetIsBonus(true);
            pointsText.GetComponent<Points>().SetCheckForCrate(checkForCrate);
            pointsText.text = "Skill Bonus: " + pointsValue;
        }
        else
        {
            pointsText = Instantiate(points, this.transform.position, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.GetComponent<Points>().SetCheckForCrate(checkForCrate);
            pointsText.text = pointsValue.ToString();
        }
        
    }

    /// <summary>
    /// Shows the shot panels, plays the shot sound, then fires two fans of 30 unaimed bullets, one
    /// fan from each of the first two muzzles.
    /// </summary>
    void SpreadShot()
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
        Vector3 bulletRotation;
        bulletRotation = new Vector3();
        bulletRotation.Set(0,0,leftMostAngle);

         // Angles run 190, 208, 226 … 712 degrees. Each angle is set for the next bullet after
         // spawning, which leaves 730 degrees when the loop ends.
         for(int i = 0; i < spreadLength; i++)
         {
            bullet1 =  Instantiate(enemyBullet1, enemyBulletPos1.position, 
                Quaternion.Euler(bulletRotation)).GetComponent<EnemyBullet1>();
            bullet1.SetPointAtPlayer(false);
            bulletRotation.z = leftMostAngle + (spreadWidth * (i+1));
         }
         // This fan doesn't reset the angle, so its first bullet uses 730 degrees (the same
         // direction as 10). The rest follow 208, 226 … 712.
         for(int i = 0; i < spreadLength; i++)
         {
            bullet1 = Instantiate(enemyBullet1, enemyBulletPos2.position,
                Quaternion.Euler(bulletRotation)).GetComponent<EnemyBullet1>();
            bullet1.SetPointAtPlayer(false);
            bulletRotation.z = leftMostAngle + (spreadWidth * (i+1));
         }
         // Wait counts waitPeriod down three times faster than real time (fireRate 3).
         timesFired += 1;
         waitPeriod = maxWaitPeriod;
    }

    /// <summary>
    /// Two unaimed bullets pointing at 270 degrees, fired from the third and sixth muzzles.
    /// </summary>
    void ChainShot()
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
        Vector3 bulletRotation;
        bulletRotation = new Vector3(0,0,270);

        bullet2 = Instantiate(enemyBullet2, enemyBulletPos3.position, 
            Quaternion.Euler(bulletRotation)).GetComponent<EnemyBullet2>();
        bullet2.SetPointAtPlayer(false);

        bullet2 = Instantiate(enemyBullet2, enemyBulletPos6.position, 
            Quaternion.Euler(bulletRotation)).GetComponent<EnemyBullet2>();
        bullet2.SetPointAtPlayer(false);
    }

    /// <summary>
    /// Two bullets fired from the fourth and fifth muzzles and told to point at the player; no
    /// rotation is set here.
    /// </summary>
    void AimShot()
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
        bullet2 = Instantiate(enemyBullet2, enemyBulletPos4.position, Quaternion.identity).GetComponent<EnemyBullet2>();
        bullet2.SetPointAtPlayer(true);
        bullet2 = Instantiate(enemyBullet2, enemyBulletPos5.position, Quaternion.identity).GetComponent<EnemyBullet2>();
        bullet2.SetPointAtPlayer(true);
    }

    void Die()
    {
        Destroy(this.gameObject);
    }

    void Explode()
    {
        GameObject explosionObj;
        explosionObj = Instantiate(explosion, this.transform.position, Quaternion.identity);
        explosionObj.transform.localScale *= 3;
    }

    void Wait()
    {
         waitPeriod -= Time.deltaTime * fireRate;
    }
    /// <summary>
    /// Eases toward the target. Each call moves the fraction timeScale × (deltaTime + timeAlive) ×
    /// 0.0025 of the remaining gap, and timeAlive grows with every call, so the step speeds up over
    /// a trip.
    /// </summary>
    void Move(Transform targetTransform)
    {
        timeAlive += Time.deltaTime;
        // At timeAlive 4 seconds, 60 fps and timeScale 1, the fraction is about 0.01, so 1 percent
        // of the gap per frame. With timeScale 0 the fraction is zero and the boss stops.
        newPosition = Vector3.Lerp(transform.position, targetTransform.position, 
            Time.timeScale * (Time.deltaTime + timeAlive) * 0.0025f);
        transform.position = newPosition;
    }
}
