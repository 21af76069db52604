/*
 * Runs a three-phase boss fight: the boss descends to an entry point, then strafes between two
 * edge points while firing timed chain shots and laser beams. AddToOrbsDestroyed counts destroyed
 * orb cannons and DamageEnemy applies hits, and together they move the boss from phase to phase.
 * Update drives each frame: it runs the entry move, picks the behavior from the phase flags, and
 * on death plays a timed scale, spin and grey-out sequence before destroying the object. Most
 * attacks and effects are countdown fields that Time.deltaTime drains and that reload at zero,
 * with phases 2 and 3 reloading many of them with 0.7 and 0.5 multipliers. The movement methods
 * share timeAlive and timeAliveReset, so a new move restarts the easing ramp only after the
 * previous move has arrived.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyType5 : MonoBehaviour
{
    //points value
    private const float powerHitValue = 0.05f;
    private const float powerValue = 0f;
    private const int scoreValue = 500000;
    [SerializeField]
    private GameObject points; //the score to spawn when enemy gets hit
    [SerializeField]
    private GameObject enemyBullet1; //the enemy bullet used to spread fire
    [SerializeField]
    private GameObject enemyBullet2; //the enemy bullet used to fire in chain shot
    [SerializeField]
    private GameObject T5LaserBeam; //server x laser beam
    [SerializeField]
    private GameObject T5LaserBeam2; //server x laser beam middle
    [SerializeField]
    private GameObject T5LaserBeam3; //server x laser beam bottom
    private SpawnManager spawnManager;
    private TextMesh pointsText;
    private EnemyBullet1 bullet1; //to spread fire upon boss death
    private EnemyBullet2 bullet2; //instance of enemy bullet
    private EnemyLaserBeam enemyLaserBeam;

    //audio
    [SerializeField]
    private AudioClip damageClip;
    [SerializeField]
    private AudioClip fireBulletClip;
    [SerializeField]
    private AudioClip laserBeamClip;
    [SerializeField]
    private AudioSource bulletAudioSource;
    [SerializeField]
    private AudioSource damageAudioSource;
    [SerializeField]
    private AudioSource laserAudioSource;
    private AudioManager audioManager;

    //health bars
    [SerializeField]
    private GameObject healthBar;
    [SerializeField]
    private GameObject enemyHealthMask;
    [SerializeField]
    private GameObject enemyHealthBorder;

    //fade stuff
    private float healthFadeRate = 0.85f;
    /// <summary>
    /// This is 33% of the 20000 maximum. Update fades the bars only while health is above it, so a
    /// badly hurt boss keeps its bars visible.
    /// </summary>
    private float alwaysVisibleThreshold = 6600f;
    /// <summary>
    /// timeSinceTakingDamage counts up to this many seconds before fading begins, and DamageEnemy
    /// sets it back to zero.
    /// </summary>
    private float timeUntilFade = 1f;
    private float timeSinceTakingDamage;
    private float fadeLerpFraction;
    private Color defaultHealthColor = Color.red;
    private Color defaultMaskColor = Color.black;
    private Color defaultBorderColor = Color.white;
    /// <summary>
    /// Holds every object tagged DamageNode at Start. Sparks and death explosions spawn at a random
    /// one and are parented to it, so the array must not be empty when those run.
    /// </summary>
    private GameObject[] damageNodes;

    [SerializeField]
    private GameObject smoke;
    [SerializeField]
    private GameObject lightning;
    [SerializeField]
    private GameObject explosion;
    [SerializeField]
    private ParticleSystem damageParticles;
    [SerializeField]
    private ParticleSystem laserBeamChargeParticles1;
    [SerializeField]
    private ParticleSystem laserBeamChargeParticles2;
    [SerializeField]
    private ParticleSystem laserBeamChargeParticles3;

    //boss stuff
    [SerializeField]
    private GameObject orbCannon1;
    [SerializeField]
    private GameObject orbCannon2;
    [SerializeField]
    private GameObject orbCannon3;
    [SerializeField]
    private GameObject orbCannon4;
    [SerializeField]
    private GameObject orbCannon5;
    [SerializeField]
    private GameObject orbCannon6;
    [SerializeField]
    private GameObject orbCannon7;
    [SerializeField]
    private BoxCollider2D diamondCollider2D;
    [SerializeField]
    private GameObject laserBeam;
    /// <summary>
    /// AddToOrbsDestroyed fills this with smoke anchors for destroyed orb cannons. ShowSmoke picks
    /// among them and does nothing while the list is empty.
    /// </summary>
    private List<Transform> orbPositions = new List<Transform>();
    private float positionThreshold = 0.3f; //how close the boss ship should be to its strafe position before it stops
    /// <summary>
    /// This is how fast timeAlive grows per second in the strafe moves. Phase2Move scales it by
    /// 1.4.
    /// </summary>
    private float moveRate = 0.0002f;
    /// <summary>
    /// Half-width of the strafe. The edge points are set this far left and right of where the boss
    /// stands when the phase 1 weak points are first revealed.
    /// </summary>
    private float strafeDistance = 5f;
    /// <summary>
    /// Both strafe edges drop by this much in phase 2 to match the new height. Entry is 12 below
    /// BossSpawnNode and phase 2 is 25 below it, a difference of 13.
    /// </summary>
    private float phase2DescendDist = 13f;
    private float moveWaitPeriod = 4f;
    /// <summary>
    /// Scales deltaTime when counting down animCooldown. With a cooldown of 1, a new sprite frame
    /// shows every 1/25 = 0.04 seconds.
    /// </summary>
    private float animationRate = 25f;
    private float fireRate = 3f;
    private float bullet2Speed = 12f;
    private float leftMostAngle = 190f;
    private float spiralWidth = 22f;
    /// <summary>
    /// This gap is shorter than any frame, so SpiralShot ends up firing one bullet per frame in
    /// phase 3.
    /// </summary>
    private float timeBetweenSpiralShots = 0.0005f;
    /// <summary>
    /// Step count for the spiral angle. It grows by one per spiral bullet and nothing in this class
    /// resets it.
    /// </summary>
    private int spiralShotModifier = 1;
    [SerializeField]
    private Transform leftPosition;
    [SerializeField]
    private Transform rightPosition;
    [SerializeField]
    private Transform middlePosition;
    /// <summary>
    /// Target for Move: the entry point from Start, then the lower phase 2 point set in
    /// CheckForPhaseChange.
    /// </summary>
    private Vector3 positionToMoveTo;
    /// <summary>
    /// The boss moves here before each laser. Start sets it to the entry point, and nothing later
    /// in this class changes it.
    /// </summary>
    private Vector3 laserBeamPosition;
    /// <summary>
    /// Records where the boss stood when a laser was triggered, so the return trip can bring it
    /// back.
    /// </summary>
    private Vector3 preLaserPosition;
    private UIController uiController;
    private PauseOptions pauseOptions;
    private Vector3 newPosition;
    private Vector3 leftEdgePosition;
    private Vector3 rightEdgePosition;
    /// <summary>
    /// Easing ramp shared by Move and the strafe moves. It grows while a move lasts and feeds the
    /// lerp fraction, so each move starts slow and speeds up.
    /// </summary>
    private float timeAlive;
    private float remainingStrafeDistance;
    private float remainingMoveWaitPeriod;
    private bool strafeRight;
    /// <summary>
    /// Makes sure the strafe edges are computed only once, from the position at the first phase 1
    /// reveal.
    /// </summary>
    private bool edgePositionsSet;
    /// <summary>
    /// While this is false, the next move call zeroes timeAlive and starts a fresh ramp. Each move
    /// sets it false again on arriving within positionThreshold.
    /// </summary>
    private bool timeAliveReset;
    [SerializeField]
    private Transform enemyBulletPos3;
    [SerializeField]
    private Sprite[] shipSprites;
    private SpriteRenderer spriteRenderer;
    private const float defaultAnimCooldown = 1f;
    private float animCooldown;
    /// <summary>
    /// GetNewSprite wraps back to this sprite index once it passes the last sprite, so frames from
    /// 20 to the end loop.
    /// </summary>
    private const int revealedWeakPointIndex = 20;
    /// <summary>
    /// Current frame in shipSprites. GetNewSprite increments it before drawing.
    /// </summary>
    private int index;

    //explosion
    private const float defaultExplosionDuration = 14f;
    private const float defaultTimeBetweenSmokes = 0.6f;
    private const float defaultTimeBetweenSparks = 0.075f;
    private const float defaultTimeBetweenExplosion = 1.8f;
    private float remainingExplosionDuration;
    private float remainingTimeUntilSmoke;
    private float remainingTimeUntilSparks;
    private float remainingTimeUntilExplosion;
    /// <summary>
    /// Grows by 0.005 per second during the death sequence, so after 14 seconds it is only about
    /// 0.07. The death lerps use it as a small, slowly rising step.
    /// </summary>
    private float lerpFraction;
    private Vector3 finalRotation;
    private Vector3 finalScale;
    [SerializeField]
    private DamageCircle damageCircle;

    //health
    private const float defaultMaxHealth = 20000f;
    private float currentHealth;

    //attacks
    private const float maxWaitPeriod = 3f;
    private float waitPeriod;
    private int timesFired;
    /// <summary>
    /// Chain shot cycle: a 10-second cooldown, then a 4-second burst with one shot every 0.5
    /// seconds. Phases 2 and 3 scale all three values by 0.7 and 0.5.
    /// </summary>
    private const float defaultChainShotDuration = 4f;
    private const float longChainShotCooldown = 10f;
    private const float timeBetweenChainShots = 0.5f;
    private float timeUntilNextChainShot;
    private float remainingChainShotCooldown;
    private float remainingChainShotDuration;
    private bool useChainShot;
    /// <summary>
    /// Laser cycle: a 5-second beam fires after this countdown. Phases 2 and 3 drain the countdown
    /// at half speed.
    /// </summary>
    private const float defaultTimeUntilLaserBeam = 10f;
    private const float laserBeamDuration = 5f;
    private float remainingTimeUntilLaserBeam;
    private bool useLaserBeam;
    private bool returnToOldPosition;
    private const float defaultTimeBetweenAimShot = 2.5f;
    private const float longTimeBetweenAimShot = 7f;
    private float timeBetweenAimShots;
    private int aimShotsFired;
    private const float defaultTimeBetweenSpread = 1.5f;
    private const float longTimeBetweenSpread = 7f;
    private const float maxTimeBetweenSpread = 5f;
    private const float minTimeBetweenSpread = 3f;
    private float timeBetweenSpreadShots;
    private float remainingTimeUntilSpread;
    private bool useSpreadShot;
    private int spreadShotsFired;
    private float remainingTimeBetweenSpiral;

    //movement
    private const float defaultTimeUntilMove = 12f;
    private float currentTimeUntilMove;
    private const float phase2SpeedUp = 0.7f;
    private const float phase3SpeedUp = 0.5f;
    /// <summary>
    /// AddToOrbsDestroyed increments this. CheckForPhaseChange starts phase 2 at exactly 2 and ends
    /// phase 2 at exactly 7.
    /// </summary>
    private int orbCannonsDestroyed;

    //phase bools
    private bool phase1Attack;
    private bool phase2Attack;
    private bool readyToFight;
    private bool timeToExplode;
    private bool pointsAdded;
    private bool powerAdded;
    private bool canDamage;
    private bool phase1WeakPointsRevealed;
    private bool phase2WeakPointsRevealed;
    private bool finalWeakPointRevealed;


    void Start()
    {
        //get the boss stuff
        leftPosition = GameObject.Find("LeftNode").GetComponent<Transform>();
        middlePosition = GameObject.Find("MiddleNode").GetComponent<Transform>();
        rightPosition = GameObject.Find("RightNode").GetComponent<Transform>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        phase1Attack = true;
        remainingExplosionDuration = defaultExplosionDuration;
        remainingTimeUntilSmoke = defaultTimeBetweenSmokes;
        remainingTimeUntilSparks = defaultTimeBetweenSparks;
        remainingTimeUntilExplosion = defaultTimeBetweenExplosion;
        remainingChainShotCooldown = longChainShotCooldown;
        remainingTimeUntilLaserBeam = defaultTimeUntilLaserBeam;
        currentTimeUntilMove = defaultTimeUntilMove;
        // The entry point lies below BossSpawnNode by defaultTimeUntilMove, which is 12 units. The
        // same point becomes laserBeamPosition, so every laser is fired from where the boss first
        // settled.
        positionToMoveTo = GameObject.Find("BossSpawnNode").transform.position;
        positionToMoveTo.y -= defaultTimeUntilMove;
        laserBeamPosition = positionToMoveTo;
        currentHealth = defaultMaxHealth;
        uiController = GameObject.Find("HUD").GetComponent<UIController>();
        pauseOptions = GameObject.Find("HUD").GetComponent<PauseOptions>();
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        damageNodes = GameObject.FindGameObjectsWithTag("DamageNode");
        damageAudioSource.volume = audioManager.GetSoundVolume();
        // This is used as the Euler target of the death spin, so the boss ends up rotated 60
        // degrees past its starting angle.
        finalRotation = transform.eulerAngles;
        finalRotation.z += 60;
        finalScale = transform.localScale;
        // The chained assignment lowers z by 0.6 and copies the result to x and y. A scale of (1,
        // 1, 1) becomes (0.4, 0.4, 0.4) as the death-sequence target.
        finalScale.x = finalScale.y = finalScale.z -= defaultTimeBetweenSmokes;
        Move(positionToMoveTo);
        GameObject.Find("AudioManager").GetComponent<AudioManager>().UpdateSoundVolume();
        spawnManager = GameObject.Find("SpawnManager").GetComponent<SpawnManager>();
        // Passing true sets the fade fraction to 1 before adding to it. The health bars therefore
        // start fully clear until the first hit reveals them.
        FadeHealthBars(true);
    }

    void Update()
    {
        // For the first 12 seconds the boss eases toward positionToMoveTo. CheckForPhaseChange
        // later sets this timer to 5, which makes this block move the boss toward the phase 2
        // point again.
        if (currentTimeUntilMove > 0f)
        {
            currentTimeUntilMove -= Time.deltaTime;
            Move(positionToMoveTo);
        }
        else
        {
            // This runs once, when the entry timer ends, and also lets DamageEnemy take effect.
            // The timeToExplode check keeps a dead boss from switching back into fighting.
            if (!readyToFight && !timeToExplode)
            {
                readyToFight = !readyToFight;
                timeAlive = 0;
            }
            // Called every frame until SetRevealWeakPoints(1, true) sets the flag.
            if (!phase1WeakPointsRevealed)
            {
                RevealPhase1Weakpoints();
            }
        }

        // In phase 2, the boss first moves to its lower point, then calls RevealPhase2Weakpoints
        // each frame until that flag is set. Phase 3 waits until the middle beam T5LaserBeam2 is
        // off, plays the reveal animation, and then runs Phase3Behavior.
        if (readyToFight && currentHealth > 0)
        {
            if (phase1Attack)
            {
                Phase1Behavior();
            }
            else if (phase2Attack)
            {
                if (!phase2WeakPointsRevealed)
                {
                    if (Vector3.Distance(transform.position, positionToMoveTo) < positionThreshold)
                    {
                        RevealPhase2Weakpoints();
                    }
                    else
                    {
                        Move(positionToMoveTo);
                    }
                }
                else
                {
                    Phase2Behavior();
                }
            }
            else if (!T5LaserBeam2.activeSelf || finalWeakPointRevealed) //phase 3
            {
                if (!finalWeakPointRevealed)
                {
                    RevealPhase3WeakPoint();
                }
                else
                {

                    Phase3Behavior();
                }
            }
        }

        // CheckForDeath starts this sequence, which lasts remainingExplosionDuration (14 seconds).
        if (timeToExplode)
        {
            if (!spawnManager.GetBossDefeated())
            {
                spawnManager.SetBossDefeated(true);
            }

            //turn off the collider so you can fly through the ship as it blows up; only fly through once you're destroyed
            if (diamondCollider2D.enabled)
            {
                diamondCollider2D.enabled = false;
                gameObject.tag = "Untagged";
            }
            

            // While paused, the explosion timer stays at or below zero, so one explosion fires as
            // soon as play resumes. Each lerp starts from the current value, so scale, rotation
            // and tint creep toward their targets. When the time runs out, Explode and Die run in
            // the same frame.
            if (remainingExplosionDuration > 0)
            {
                if (remainingTimeUntilExplosion > 0)
                {
                    remainingTimeUntilExplosion -= Time.deltaTime;
                }
                else if (!pauseOptions.GetIsPaused())
                {
                    ShowExplosion();
                    remainingTimeUntilExplosion = defaultTimeBetweenExplosion;
                }

                remainingExplosionDuration -= Time.deltaTime;
                transform.localScale = Vector3.Lerp(transform.localScale, finalScale, lerpFraction * 0.25f);
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(finalRotation), lerpFraction * 0.05f);
                spriteRenderer.color = Color.Lerp(spriteRenderer.color, Color.gray, lerpFraction * 0.55f);
                lerpFraction += Time.deltaTime * 0.005f;
            }
            else
            {
                Explode();
                Die();
            }
        }

        // The fadeLerpFraction < 1 check stops fading once the bars are clear. At 6600 health or
        // below, the bars stay as RevealHealthBars left them.
        if (timeSinceTakingDamage < timeUntilFade)
        {
            timeSinceTakingDamage += Time.deltaTime;
        }
        else
        {
            //after a certain period of time, start fading the enemy health
            if (currentHealth > alwaysVisibleThreshold && fadeLerpFraction < 1f)
            {
                FadeHealthBars();
            }
        }

        UpdateEnemyHealth();
    }

    private void UpdateEnemyHealth()
    {
        //lerp the health
        float fillAmount = currentHealth / defaultMaxHealth; //sometimes it dips below 0, so you see nothing
        // Each frame closes 10 × deltaTime of the gap, about a sixth at 60 fps. After a hit takes
        // health from 20000 to 10000, the bar eases from 1.0 toward 0.5 instead of jumping.
        float healthRate = 10f;
        healthBar.GetComponent<Image>().fillAmount = Mathf.Lerp(healthBar.GetComponent<Image>().fillAmount, fillAmount, Time.deltaTime * healthRate);
    }

    /// <summary>
    /// Color.Lerp clamps its fraction, so any value above 1 leaves all three images fully clear.
    /// </summary>
    private void FadeHealthBars(bool dead = false)
    {
        if (dead) //snap the health bar fade to a good 0
        {
            fadeLerpFraction = 1f;
        }

        fadeLerpFraction += Time.deltaTime * healthFadeRate;
        healthBar.GetComponent<Image>().color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
        enemyHealthMask.GetComponent<Image>().color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
        enemyHealthBorder.GetComponent<Image>().color = Color.Lerp(defaultBorderColor, Color.clear, fadeLerpFraction);
    }

    /// <summary>
    /// Restores full colour at once. DamageEnemy calls this after zeroing fadeLerpFraction, so a
    /// later fade starts again from opaque.
    /// </summary>
    private void RevealHealthBars()
    {
        healthBar.GetComponent<Image>().color = defaultHealthColor;
        enemyHealthMask.GetComponent<Image>().color = defaultMaskColor;
        enemyHealthBorder.GetComponent<Image>().color = defaultBorderColor;
    }

    /// <summary>
    /// Stops the source first when it reports playing, then plays the hit clip once.
    /// PlayFireBulletClip follows the same pattern on its own source.
    /// </summary>
    private void PlayDamageClip()
    {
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

    private void PlayLaserBeamClip()
    {
        // Pause is checked here because this is called every frame while the beam is active; the
        // clip starts only while the source is silent, so one copy plays instead of one a frame.
        if (!pauseOptions.GetIsPaused() && !laserAudioSource.isPlaying)
        {
            laserAudioSource.PlayOneShot(laserBeamClip);
        }
    }
    /// <summary>
    /// ResetLaserCooldown calls this when the boss heads back after a laser.
    /// </summary>
    public void StopLaserBeamClip()
    {
        laserAudioSource.Stop();
    }

    public void SetFleeBehavior(bool shouldFlee)
    {

    }

    /// <summary>
    /// Each call adds one to the count, whatever the name. A listed name also adds that cannon's
    /// smoke point and an unknown name adds none. A repeated name adds the same point again, making
    /// it likelier in ShowSmoke.
    /// </summary>
    public void AddToOrbsDestroyed(string name)
    {
        orbCannonsDestroyed++;
        switch (name)
        {
            case "OrbCannon1":
                orbPositions.Add(GameObject.Find("SmokePosition1").transform);
                break;
            case "OrbCannon2":
                orbPositions.Add(GameObject.Find("SmokePosition2").transform);
                break;
            case "OrbCannon3":
                orbPositions.Add(GameObject.Find("SmokePosition3").transform);
                break;
            case "OrbCannon4":
                orbPositions.Add(GameObject.Find("SmokePosition4").transform);
                break;
            case "OrbCannon5":
                orbPositions.Add(GameObject.Find("SmokePosition5").transform);
                break;
            case "OrbCannon6" :  
                orbPositions.Add(GameObject.Find("SmokePosition6").transform);
                break;
            case "OrbCannon7" :
                orbPositions.Add(GameObject.Find("SmokePosition7").transform);
                break;
        }
    }

    /// <summary>
    /// This is the same step RevealPhase3WeakPoint applies inline: at rate 25, a cooldown of 1
    /// lasts 0.04 seconds.
    /// </summary>
    private void Countdown()
    {
        animCooldown -= Time.deltaTime * animationRate;
    }

    private void ResetCooldown()
    {
        animCooldown = defaultAnimCooldown;
    }

    /// <summary>
    /// Example with 24 sprites: indices run from 1 to 23, then each overflow sets 20, so frames 20
    /// to 23 loop. The first overflow enables the collider and damage, sets finalWeakPointRevealed
    /// and retags the object as Enemy, which ends the reveal animation in Update. shipSprites needs
    /// more than 20 entries, or the wrapped index is out of range.
    /// </summary>
    private void GetNewSprite()
    {     
        index++;

        if (index > shipSprites.Length - 1)
        {
            if (!canDamage)
            {
                diamondCollider2D.enabled = true;
                canDamage = true;
            }
            index = revealedWeakPointIndex;

            if (!finalWeakPointRevealed)
            {
                finalWeakPointRevealed = !finalWeakPointRevealed;
                gameObject.tag = "Enemy";
            }
            
        }

        spriteRenderer.sprite = shipSprites[index];
    }

    /// <summary>
    /// Hits are ignored during the entry move and after death, since both leave readyToFight false.
    /// The damage circle grows before its multiplier is read, so this hit already counts its own
    /// growth: with damage 10 and a multiplier of 0.5, health drops by 15. The phase change is
    /// checked before death.
    /// </summary>
    public void DamageEnemy(float damage, bool hitByLaser = false)
    {
        if (readyToFight)
        {
            fadeLerpFraction = 0f;
            timeSinceTakingDamage = 0.0f;
            RevealHealthBars();
            PlayDamageClip();
            damageCircle.IncreaseDamageRadius(hitByLaser);
            currentHealth -= damage * (1 + damageCircle.GetDamageMultiplier());
            uiController.AddToPlayerOverdrive(powerHitValue);
            CheckForPhaseChange();
            ShowDamage();
            CheckForDeath();
        }
    }

    /// <summary>
    /// moves to phase 2 if a certain number of orb cannons were destroyed
    /// </summary>
    public void CheckForPhaseChange()
    {
        // The count is compared for equality, and only when the boss takes damage. The phase
        // therefore changes on the first hit after the count reaches 2, provided it is still
        // exactly 2 at that moment.
        if (orbCannonsDestroyed == 2 && phase1Attack)
        {
            phase2Attack = true;
            phase1Attack = false;
            // Cancels any laser in progress, stops the phase 1 charge effect and restores the full
            // laser countdown.
            useLaserBeam = false;
            laserBeamChargeParticles3.Stop();
            remainingTimeUntilLaserBeam = defaultTimeUntilLaserBeam;
            // The new target is 25 below BossSpawnNode, and the timer of 5 restarts the entry move
            // in Update. The edges drop by 13 so that strafing happens at the new height.
            positionToMoveTo = GameObject.Find("BossSpawnNode").transform.position;
            positionToMoveTo.z = 0.1f;
            positionToMoveTo.y -= 25f; //have it move down 25 in y
            leftEdgePosition.y -= phase2DescendDist;
            rightEdgePosition.y -= phase2DescendDist;
            currentTimeUntilMove = 5f;
            timeAlive = 0f;
        }
        else if (orbCannonsDestroyed == 7 && phase2Attack) //last orb cannon gone!
        {
            // With both phase flags false, Update switches to phase 3.
            phase2Attack = false;
        }
    }

    private void Phase1Behavior()
    {
        // After each strafe leg the boss holds still for 4 seconds. It strafes only once the phase
        // 1 weak points are revealed, and never during a laser.
        if (remainingMoveWaitPeriod > 0)
        {
            remainingMoveWaitPeriod -= Time.deltaTime;
        }
        else
        {  
            if (phase1WeakPointsRevealed)
            {
                if (!useLaserBeam)
                {
                    Phase1Move();
                }
            }
        }

        if (remainingTimeUntilSmoke > 0)
        {
            remainingTimeUntilSmoke -= Time.deltaTime;
        }
        else
        {
            ShowSmoke();
            remainingTimeUntilSmoke = defaultTimeBetweenSmokes;
        }

        //if we're not shooting the chain shot and the laser beam isn't active
        if (!useLaserBeam && remainingChainShotCooldown > 0)
        {
            ReduceChainShotCooldown();
        }
        else if (!useLaserBeam && remainingChainShotCooldown <= 0)
        {
            useChainShot = true;
        }

        // remainingChainShotDuration starts at zero, so the first time the burst flag is set it
        // only loads the 4-second duration and restarts the 10-second cooldown. Shots begin with
        // the next burst, one every 0.5 seconds. The cooldown is frozen while a laser is active.
        if (useChainShot)
        {
            if (remainingChainShotDuration > 0)
            {
                if (timeUntilNextChainShot > 0)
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
                remainingChainShotDuration = defaultChainShotDuration;
                useChainShot = false;
                remainingChainShotCooldown = longChainShotCooldown;
            }
        }

        // ResetLaserCooldown starts this return trip. On arrival the laser state clears, and the
        // next move starts a new ramp.
        if (returnToOldPosition)
        {
            if (Vector3.Distance(transform.position, preLaserPosition) <= positionThreshold)
            {
                useLaserBeam = false;
                returnToOldPosition = false;
                timeAliveReset = false;
            }
            else
            {
                Move(preLaserPosition);
            }
        }
        else if (useLaserBeam)
        {
            // The boss moves to the laser spot at the faster rate while the charge effect plays.
            // The beam fires only after arrival, once the charge has finished and the bottom beam
            // is off. While the beam is on, its sound is requested every frame.
            if (Vector3.Distance(transform.position, laserBeamPosition) <= positionThreshold)
            {
                if (!T5LaserBeam3.activeSelf && !laserBeamChargeParticles3.isPlaying)
                {
                    LaserBeam();
                }

                if (T5LaserBeam3.activeSelf)
                {
                    PlayLaserBeamClip();
                }
            }
            else
            {
                if (!laserBeamChargeParticles3.isPlaying)
                {
                    laserBeamChargeParticles3.Play();
                }
                Move(laserBeamPosition, true);
            }    
        }

        // After 10 seconds the laser takes over: chain shots stop and the current position is
        // saved for the return. The countdown stays at or below zero until ResetLaserCooldown
        // reloads it.
        if (remainingTimeUntilLaserBeam > 0)
        {
            remainingTimeUntilLaserBeam -= Time.deltaTime; 
        }
        else if (!useLaserBeam)
        {
            useLaserBeam = true;
            useChainShot = false;
            preLaserPosition = transform.position;
        }
    }

    private void Phase2Behavior()
    {
        // Keeping timeAlive at zero during the wait makes each strafe leg start from rest.
        if (remainingMoveWaitPeriod > 0)
        {
            remainingMoveWaitPeriod -= Time.deltaTime;
            timeAlive = 0;
        }
        else
        {
            if (phase2WeakPointsRevealed)
            {
                if (!useLaserBeam)
                {
                    Phase2Move();
                }
            }
        }

        ReduceAimShotCooldown();

        //if we're not shooting the chain shot and the laser beam isn't active
        if (!useLaserBeam && remainingChainShotCooldown > 0)
        {
            ReduceChainShotCooldown();
        }
        else if (!useLaserBeam && remainingChainShotCooldown <= 0)
        {
            useChainShot = true;
        }

        // Phase 2 reloads its timers with 0.7: smoke every 0.42 s, sparks every 0.0525 s, and
        // chain shots every 0.35 s in 2.8-second bursts after a 7-second cooldown.
        if (remainingTimeUntilSmoke > 0)
        {
            remainingTimeUntilSmoke -= Time.deltaTime;
        }
        else
        {
            ShowSmoke();
            remainingTimeUntilSmoke = defaultTimeBetweenSmokes * phase2SpeedUp;
        }

        if (remainingTimeUntilSparks > 0)
        {
            remainingTimeUntilSparks -= Time.deltaTime;
        }
        else
        {
            ShowSparks();
            remainingTimeUntilSparks = defaultTimeBetweenSparks * phase2SpeedUp;
        }

        if (useChainShot)
        {
            if (remainingChainShotDuration > 0)
            {
                if (timeUntilNextChainShot > 0)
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
                remainingChainShotDuration = defaultChainShotDuration * phase2SpeedUp;
                useChainShot = false;
                remainingChainShotCooldown = longChainShotCooldown * phase2SpeedUp;
            }
        }

        if (returnToOldPosition)
        {
            if (Vector3.Distance(transform.position, preLaserPosition) <= positionThreshold)
            {
                useLaserBeam = false;
                returnToOldPosition = false;
                timeAliveReset = false;
            }
            else
            {
                Move(preLaserPosition);
            }
        }
        else if (useLaserBeam)
        {
            if (Vector3.Distance(transform.position, laserBeamPosition) <= positionThreshold)
            {
                // In phase 2, LaserBeam turns on the top and middle beams together. Firing waits
                // on the top beam and the first charge effect.
                if (!T5LaserBeam.activeSelf && !laserBeamChargeParticles1.isPlaying)
                {
                    LaserBeam();
                }

                if (T5LaserBeam.activeSelf)
                {
                    PlayLaserBeamClip();
                }
            }
            else
            {
                if (!laserBeamChargeParticles1.isPlaying)
                {
                    laserBeamChargeParticles1.Play();
                    laserBeamChargeParticles2.Play();
                }
                Move(laserBeamPosition, true);
            }
        }

        // At half speed, the 10-second countdown takes 20 seconds.
        if (remainingTimeUntilLaserBeam > 0)
        {
            remainingTimeUntilLaserBeam -= Time.deltaTime * 0.5f; //they shoot twice as many lasers charging at once, so slow it down
        }
        else if (!useLaserBeam)
        {
            useLaserBeam = true;
            useChainShot = false;
            preLaserPosition = transform.position;
        }
    }

    private void Phase3Behavior()
    {
        // The sprite frame and the spiral bullet both advance every frame for the whole phase.
        GetNewSprite();
        SpiralShot();

        if (remainingMoveWaitPeriod > 0)
        {
            remainingMoveWaitPeriod -= Time.deltaTime;
            timeAlive = 0;
        }
        else
        {
            if (finalWeakPointRevealed)
            {
                if (!useLaserBeam)
                {
                    Phase2Move(); //the same movement as phase 2
                }
            }
        }

        ReduceAimShotCooldown();

        // Unlike phases 1 and 2, the chain cooldown keeps running during a laser. Bursts still
        // wait for the laser to end.
        if (remainingChainShotCooldown > 0)
        {
            ReduceChainShotCooldown();
        }
        else
        {
            useChainShot = true;
        }

        // Phase 3 reloads its timers with 0.5: smoke every 0.3 s, sparks every 0.0375 s, and chain
        // shots every 0.25 s in 2-second bursts after a 5-second cooldown.
        if (remainingTimeUntilSmoke > 0)
        {
            remainingTimeUntilSmoke -= Time.deltaTime;
        }
        else
        {
            ShowSmoke();
            remainingTimeUntilSmoke = defaultTimeBetweenSmokes * phase3SpeedUp;
        }

        if (remainingTimeUntilSparks > 0)
        {
            remainingTimeUntilSparks -= Time.deltaTime;
        }
        else
        {
            ShowSparks();
            remainingTimeUntilSparks = defaultTimeBetweenSparks * phase3SpeedUp;
        }

        if (!useLaserBeam && useChainShot)
        {
            if (remainingChainShotDuration > 0)
            {
                if (timeUntilNextChainShot > 0)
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
                remainingChainShotDuration = defaultChainShotDuration * phase3SpeedUp;
                useChainShot = false;
                remainingChainShotCooldown = longChainShotCooldown * phase3SpeedUp;
            }
        }

        if (returnToOldPosition)
        {
            if (Vector3.Distance(transform.position, preLaserPosition) <= positionThreshold)
            {
                useLaserBeam = false;
                returnToOldPosition = false;
                timeAliveReset = false;
            }
            else
            {
                Move(preLaserPosition);
            }
        }
        else if (useLaserBeam)
        {
            if (Vector3.Distance(transform.position, laserBeamPosition) <= positionThreshold)
            {
                if (!T5LaserBeam.activeSelf && !laserBeamChargeParticles1.isPlaying)
                {
                    LaserBeam();
                }

                if (T5LaserBeam.activeSelf)
                {
                    PlayLaserBeamClip();
                }
            }
            else
            {
                // The last phase charges all three effects, and LaserBeam then turns on all three
                // beams.
                if (!laserBeamChargeParticles1.isPlaying)
                {
                    laserBeamChargeParticles1.Play();
                    laserBeamChargeParticles2.Play();
                    laserBeamChargeParticles3.Play();
                }
                Move(laserBeamPosition, true);
            }
        }

        if (remainingTimeUntilLaserBeam > 0)
        {
            remainingTimeUntilLaserBeam -= Time.deltaTime * 0.5f; //they shoot twice as many lasers charging at once, so slow it down
        }
        else if (!useLaserBeam)
        {
            useLaserBeam = true;
            useChainShot = false;
            preLaserPosition = transform.position;
        }
    }

    /// <summary>
    /// Runs every frame until its flag is set, so SetReveal(true) repeats. The edge points are
    /// fixed once, 5 units either side of the position at the first call.
    /// </summary>
    private void RevealPhase1Weakpoints()
    {
        orbCannon1.GetComponent<OrbCannon>().SetReveal(true);
        orbCannon2.GetComponent<OrbCannon>().SetReveal(true);

        if (!edgePositionsSet)
        {
            leftEdgePosition = transform.position;
            leftEdgePosition.x -= strafeDistance;

            rightEdgePosition = transform.position;
            rightEdgePosition.x += strafeDistance;
            edgePositionsSet = true;
        }   
    }

    /// <summary>
    /// Also runs every frame until its flag is set. Clearing returnToOldPosition drops any return
    /// trip left over from a phase 1 laser.
    /// </summary>
    private void RevealPhase2Weakpoints()
    {
        orbCannon3.GetComponent<OrbCannon>().SetReveal(true);
        orbCannon4.GetComponent<OrbCannon>().SetReveal(true);
        orbCannon5.GetComponent<OrbCannon>().SetReveal(true);
        orbCannon6.GetComponent<OrbCannon>().SetReveal(true);
        orbCannon7.GetComponent<OrbCannon>().SetReveal(true);
        timeAlive = 0;
        returnToOldPosition = false;
    }

    /// <summary>
    /// Counts the cooldown down at 25 per second and shows the next sprite when it runs out, one
    /// frame every 0.04 s. This continues until GetNewSprite sets finalWeakPointRevealed.
    /// </summary>
    private void RevealPhase3WeakPoint()
    {
        if (animCooldown > 0)
        {
            animCooldown -= Time.deltaTime * animationRate;
        }
        else
        {
            GetNewSprite();
            animCooldown = defaultAnimCooldown;
        }
    }

    /// <summary>
    /// resets the timer in between laser beams, so the player can finish off a weak point before the attack repeats
    /// </summary>
    public void ResetLaserCooldown()
    {
        returnToOldPosition = true;
        remainingTimeUntilLaserBeam = defaultTimeUntilLaserBeam;
        StopLaserBeamClip();
    }

    /// <summary>
    /// Any other phase number is ignored. Zeroing timeAlive makes the next move begin slowly.
    /// </summary>
    public void SetRevealWeakPoints(int phase, bool revealed)
    {
        switch (phase)
        {
            case 1:
                phase1WeakPointsRevealed = revealed;
                timeAlive = 0;
                break;
            case 2:
                phase2WeakPointsRevealed = revealed;
                timeAlive = 0;
                break;
            case 3:
                finalWeakPointRevealed = revealed;
                timeAlive = 0;
                break;
        }  
    }

    private void ReduceChainShotCooldown()
    {
        remainingChainShotCooldown -= Time.deltaTime;
    }

    private void ReduceChainShotDuration()
    {
        remainingChainShotDuration -= Time.deltaTime;
    }

    private void ReduceAimShotCooldown()
    {
        timeBetweenAimShots -= Time.deltaTime;
    }

    /// <summary>
    /// Copies the target's coordinate onto the chosen axis so that axis drops out of the distance.
    /// Case 1 copies y, leaving the x and z gaps; case 2 copies x, leaving y and z; case 3 copies
    /// both, leaving only z. Example: a boss at (2, 5, 0) and a target at (2.2, 0, 0) give 0.2 in
    /// case 1, within 0.3.
    /// </summary>
    private bool CloseToTargetPosition(int axis, Transform target)
    {
        Vector3 checkPosition = transform.position;
        switch (axis)
        {
            case 1: //y axis
                checkPosition.y = target.position.y;
                return (Vector3.Distance(checkPosition, target.position) <= positionThreshold);
            case 2: //x axis
                checkPosition.x = target.position.x;
                return (Vector3.Distance(checkPosition, target.position) <= positionThreshold);
            case 3: //both axes
                checkPosition.x = target.position.x;
                checkPosition.y = target.position.y;
                return (Vector3.Distance(checkPosition, target.position) <= positionThreshold);
            default: //both axes
                return (Vector3.Distance(transform.position, target.position) <= positionThreshold);
        }
    }

    private Transform WhichNodeIsClosest()
    {
        string closestPosition = string.Empty;
        float closestDistance = float.PositiveInfinity;
        Vector3 currentPosition = transform.position;

        // In phase 1 the boss's y is replaced by the left node's y, so its height difference from
        // that node is ignored. Strict comparisons give ties to the earlier check, in the order
        // left, middle, right.
        if (phase1Attack)
        {
            currentPosition.y = leftPosition.position.y;
        }
        
        float distanceToPosition = Vector3.Distance(currentPosition, leftPosition.position);

        if (closestDistance > distanceToPosition)
        {
            closestPosition = "Left";
            closestDistance = distanceToPosition;
        }

        distanceToPosition = Vector3.Distance(currentPosition, middlePosition.position);
        if (closestDistance > distanceToPosition)
        {
            closestPosition = "Middle";
            closestDistance = distanceToPosition;
        }

        distanceToPosition = Vector3.Distance(currentPosition, rightPosition.position);
        if (closestDistance > distanceToPosition)
        {
            closestPosition = "Right";
            closestDistance = distanceToPosition;
        }

        switch (closestPosition)
        {
            case "Left":
                return leftPosition;
            case "Right":
                return rightPosition;
            case "Middle":
                return middlePosition;
            default:
                Debug.Log("Invalid position");
                return transform;
        }
    }

    /// <summary>
    /// strafe left or right to get away from the closest position
    /// </summary>
    private void Phase1PickTargetPosition(Transform currentPosition)
    {
        // Random.Range with ints returns 0 or 1 here. Only x changes: an end node always leads to
        // the middle, and the middle picks either end evenly. An unknown node name leaves the
        // target as it is.
        int chooseGoRight = Random.Range(0, 2);
        switch (currentPosition.name)
        {
            case "LeftNode":
                positionToMoveTo.x = middlePosition.position.x;
                break;
            case "MiddleNode":
                if (chooseGoRight == 0)
                {
                    positionToMoveTo.x = leftPosition.position.x;
                }
                else
                {
                    positionToMoveTo.x = rightPosition.position.x;
                }
                break;
            case "RightNode":
                positionToMoveTo.x = middlePosition.position.x;
                break;
            default:
                Debug.Log("Invalid node");
                break;
        }
    }

    private void ShowDamage()
    {
        damageParticles.Play();
    }

    private void ShowSmoke()
    {
        if (orbPositions.Count == 0)
        {
            return;
        }

        int randPosition = Random.Range(0, orbPositions.Count);
        // The smoke is spawned without a parent, so it stays where it appeared while the boss
        // moves on.
        GameObject newSmoke = Instantiate(smoke, orbPositions[randPosition].position, Quaternion.identity);
    }

    private void ShowSparks()
    {
        // Random.Range with ints excludes the upper bound, so any damage node may be chosen. The
        // array must not be empty.
        int randNode = Random.Range(0, damageNodes.Length);
        Vector3 sparkPosition = damageNodes[randNode].transform.position;
        Vector3 lightningRotation = transform.rotation.eulerAngles;
        // Offsets x by up to 1 either way and y by up to 1 downward, and gives the spark a
        // whole-degree z rotation from 0 to 359. Parenting to the node keeps the spark on the
        // moving boss.
        sparkPosition.x += Random.Range(-1f, 1f);
        sparkPosition.y += Random.Range(-1f, 0f);
        lightningRotation.z = Random.Range(0, 360);
        GameObject newSpark = Instantiate(lightning, sparkPosition, Quaternion.Euler(lightningRotation), damageNodes[randNode].transform);
    }

    private void ShowExplosion()
    {
        int randNode = Random.Range(0, damageNodes.Length);
        // Parented to a random damage node, like the sparks.
        GameObject newExplosion = Instantiate(explosion, damageNodes[randNode].transform.position, Quaternion.identity, damageNodes[randNode].transform);
    }

    private void CheckForDeath()
    {
        if (currentHealth <= 0)
        {
            FadeHealthBars(true);

            // pointsAdded and powerAdded make sure score and power are granted once. The skill
            // bonus applies when the circle radius is above 4, at 100000 per whole unit: a radius
            // of 5.7 gives 500000.
            if (!pointsAdded)
            {
                pointsAdded = true;
                uiController.SetCheckForLife(false);
                uiController.IncrementType5Kills(scoreValue);
                SpawnPoints(scoreValue, false, false);

                if (damageCircle.GetCircleRadius() > 4)
                {
                    int extraPointValue = 100000 * ((int)damageCircle.GetCircleRadius());
                    uiController.AddToType5Score(extraPointValue);
                    SpawnPoints(extraPointValue, true, false);
                }
            }
            // The power grant is skipped while laserBeam is active.
            if (!laserBeam.activeSelf && !powerAdded)
            {
                powerAdded = true;
                uiController.AddToPlayerOverdrive(powerValue);
            }
            timeToExplode = true;
            readyToFight = false;
            gameObject.tag = "Untagged";
            // The shake runs for the full remaining explosion time, which is still 14 seconds when
            // death first happens.
            GameObject.Find("Main Camera").GetComponent<CameraShake>().SetShakeDuration(remainingExplosionDuration, 1f);
            SpawnManager spawnManager = GameObject.Find("SpawnManager").GetComponent<SpawnManager>();
            if (spawnManager)
            {
                spawnManager.SetBossDefeated(true);
            }
            damageCircle.ResetDamageRadius();
        }
    }

    private void SpawnPoints(int pointsValue, bool isBonus = false, bool checkForCrate = true)
    {
        // Bonus text appears 1.5 units above the boss with a label. Either way, the Points
        // component is told not to check for a crate.
        if (isBonus)
        {
            Vector3 bonusScoreSpawnPosition = transform.position;
            bonusScoreSpawnPosition.y += 1.5f;
            pointsText = Instantiate(points, bonusScoreSpawnPosition, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.GetComponent<Points>().SetIsBonus(true);
            pointsText.text = "Skill Bonus: " + pointsValue.ToString();
        }
        else
        {
            pointsText = Instantiate(points, transform.position, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.text = pointsValue.ToString();
        }
        pointsText.GetComponent<Points>().SetCheckForCrate(false);
    }

    public void ResetMoveSpeed()
    {
        // Restarts the current move's ramp from slow. timeAliveReset is left as it is.
        timeAlive = 0;
    }

    private void LaserBeam()
    {
        // The camera shakes for the beam's 5-second lifetime. The beams turned on depend on the
        // phase: the bottom one in phase 1, top and middle in phase 2, and all three otherwise.
        GameObject.Find("Main Camera").GetComponent<CameraShake>().SetShakeDuration(laserBeamDuration, 1f);
        
        if (phase1Attack)
        {
            T5LaserBeam3.SetActive(true);
            T5LaserBeam3.GetComponent<EnemyLaserBeam>().SetLifeTime(laserBeamDuration);
            T5LaserBeam3.GetComponent<EnemyLaserBeam>().SetTimeToDissipate(false);
        }
        else if (phase2Attack)
        {
            T5LaserBeam.SetActive(true);
            T5LaserBeam.GetComponent<EnemyLaserBeam>().SetLifeTime(laserBeamDuration);
            T5LaserBeam.GetComponent<EnemyLaserBeam>().SetTimeToDissipate(false);

            T5LaserBeam2.SetActive(true);
            T5LaserBeam2.GetComponent<EnemyLaserBeam>().SetLifeTime(laserBeamDuration);
            T5LaserBeam2.GetComponent<EnemyLaserBeam>().SetTimeToDissipate(false);
        }
        else //last attack
        {
            T5LaserBeam.SetActive(true);
            T5LaserBeam.GetComponent<EnemyLaserBeam>().SetLifeTime(laserBeamDuration);
            T5LaserBeam.GetComponent<EnemyLaserBeam>().SetTimeToDissipate(false);
            T5LaserBeam2.SetActive(true);
            T5LaserBeam2.GetComponent<EnemyLaserBeam>().SetLifeTime(laserBeamDuration);
            T5LaserBeam2.GetComponent<EnemyLaserBeam>().SetTimeToDissipate(false);
            T5LaserBeam3.SetActive(true);
            T5LaserBeam3.GetComponent<EnemyLaserBeam>().SetLifeTime(laserBeamDuration);
            T5LaserBeam3.GetComponent<EnemyLaserBeam>().SetTimeToDissipate(false);
        }
    }

    private void ChainShot()
    {
        PlayFireBulletClip();
        // Fires one bullet from enemyBulletPos3, rotated 270 degrees about z, with speed 12 and
        // player aiming turned on.
        Vector3 enemyBullet2Rotation = new Vector3(0, 0, 270);
        bullet2 = Instantiate(enemyBullet2, enemyBulletPos3.position, Quaternion.Euler(enemyBullet2Rotation)).GetComponent<EnemyBullet2>();
        bullet2.SetSpeed(bullet2Speed);
        bullet2.SetPointAtPlayer(true);
    }

    private void SpiralShot()
    {
        // The angle is 190 + 22 × modifier, so shots go out at 212, 234, 256 degrees and onward.
        // Because 22 and 360 share a factor of 2, the pattern repeats every 180 shots. Bullets
        // start at the diamond collider's position with z set to -0.1.
        if (remainingTimeBetweenSpiral > 0)
        {
            remainingTimeBetweenSpiral -= Time.deltaTime;
        }
        else
        {
            PlayFireBulletClip();
            Vector3 enemyBullet1Rotation = new Vector3();
            Vector3 diamondShipPosition = diamondCollider2D.transform.position;
            diamondShipPosition.z = -0.1f;
            enemyBullet1Rotation.Set(0, 0, leftMostAngle);
            enemyBullet1Rotation.z = leftMostAngle + (spiralWidth * spiralShotModifier);
            bullet1 = Instantiate(enemyBullet1, diamondShipPosition, Quaternion.Euler(enemyBullet1Rotation)).GetComponent<EnemyBullet1>();

            bullet1.SetPointAtPlayer(false);
            spiralShotModifier++;
            remainingTimeBetweenSpiral = timeBetweenSpiralShots;
        }
    }

    private void Die()
    {
        Destroy(gameObject);
    }

    private void Explode()
    {
        // The final blast is three times the prefab's scale, and the player gains 300 health.
        GameObject newExplosion = Instantiate(explosion, transform.position, Quaternion.identity);
        newExplosion.transform.localScale *= 3;
        uiController.AddToPlayerHealth(300);
    }

    private void Wait()
    {
        // Counts waitPeriod down three times faster than real time.
        waitPeriod -= Time.deltaTime * fireRate;
    }

    /// <summary>
    /// physical move
    /// </summary>
    /// <param name="targetPosition"></param>
    private void Move(Vector3 targetPosition, bool movingToLaserPos = false)
    {
        // A fresh ramp starts timeAlive at zero, and it then grows by real seconds. The lerp step
        // is timeScale × (deltaTime + timeAlive) × rate of the remaining gap. At 60 fps with rate
        // 0.0025, the step after 4 seconds is about (0.017 + 4) × 0.0025 ≈ 0.01. Laser moves use a
        // rate ten times higher, and a timeScale of 0 gives a step of 0.
        if (!timeAliveReset)
        {
            timeAlive = 0;
            timeAliveReset = true;
        }

        timeAlive += Time.deltaTime;
        float newMoveRate;
        if (movingToLaserPos)
        {
            newMoveRate = 0.025f; //moving into laser position is a bit faster
        }
        else
        {
            newMoveRate = 0.0025f; 
        }
        newPosition = Vector3.Lerp(transform.position, targetPosition, Time.timeScale * (Time.deltaTime + timeAlive) * newMoveRate);
        transform.position = newPosition;

        // Arriving within 0.3 sets the flag false again, so the next move begins a new ramp.
        if (Vector3.Distance(transform.position, targetPosition) <= positionThreshold)
        {
            timeAliveReset = false;
        }
    }

    private void Phase1Move()
    {
        if (!timeAliveReset)
        {
            timeAlive = 0;
            timeAliveReset = true;
        }

        // timeAlive grows by only 0.0002 per second here, so the step is almost deltaTime alone,
        // about 0.017 of the gap per frame at 60 fps. On arriving within 0.3 of an edge, the
        // direction flips and a 4-second wait starts.
        timeAlive += Time.deltaTime * moveRate;
        if (strafeRight)
        {
            newPosition = Vector3.Lerp(transform.position, rightEdgePosition, Time.timeScale * (Time.deltaTime + timeAlive));
            if (Vector3.Distance(transform.position, rightEdgePosition) <= positionThreshold)
            {
                strafeRight = !strafeRight;
                timeAliveReset = false;
                remainingMoveWaitPeriod = moveWaitPeriod;
            }
        }
        else
        {
            newPosition = Vector3.Lerp(transform.position, leftEdgePosition, Time.timeScale * (Time.deltaTime + timeAlive));
            if (Vector3.Distance(transform.position, leftEdgePosition) <= positionThreshold)
            {
                strafeRight = !strafeRight;
                timeAliveReset = false;
                remainingMoveWaitPeriod = moveWaitPeriod;
            }
        }
        transform.position = newPosition;
    }

    private void Phase2Move()
    {
        if (!timeAliveReset)
        {
            timeAlive = 0;
            timeAliveReset = true;
        }

        // Works like Phase1Move, but timeAlive grows 1.4 times as fast. Phase 3 uses this movement
        // too.
        timeAlive += Time.deltaTime * moveRate * 1.4f;
        if (strafeRight)
        {
            newPosition = Vector3.Lerp(transform.position, rightEdgePosition, Time.timeScale * (Time.deltaTime + timeAlive));
            if (Vector3.Distance(transform.position, rightEdgePosition) <= positionThreshold)
            {
                strafeRight = !strafeRight;
                timeAliveReset = false;
                remainingMoveWaitPeriod = moveWaitPeriod;
            }
        }
        else
        {
            newPosition = Vector3.Lerp(transform.position, leftEdgePosition, Time.timeScale * (Time.deltaTime + timeAlive));
            if (Vector3.Distance(transform.position, leftEdgePosition) <= positionThreshold)
            {
                strafeRight = !strafeRight;
                timeAliveReset = false;
                remainingMoveWaitPeriod = moveWaitPeriod;
            }
        }
        transform.position = newPosition;
    }

}
