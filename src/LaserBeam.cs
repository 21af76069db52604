/*
 * Drives one of up to three player laser beams. On Start, its lifetime comes from the HUD's
 * current overdrive amount; it turns on the player's shield for that duration and snaps to a local
 * position chosen by its GameObject name. Each frame it advances a sprite animation and drains its
 * lifetime, and when all three lasers are in use it also sweeps sideways between bounds that
 * depend on which beam it is. Once the lifetime runs out, the animation plays backwards past the
 * first frame, then the beam notifies its parents, resets its own state and deactivates itself.
 */
using UnityEngine;

public class LaserBeam : MonoBehaviour
{
    [SerializeField] private UIController uiController;

    [SerializeField] private GameObject laserBeamParticles;
    private Vector3 particleSpawnPosition;

    /// <summary>
    /// Applied on every OnTriggerStay2D call, so the damage a target takes grows with how many
    /// physics steps it stays inside the beam.
    /// </summary>
    private const float defaultDamage = 20;

    /// <summary>
    /// currentDrift is defaultPosition.x minus the current x, so positive values mean the beam is
    /// left of its default. At 42 units per second, a full 8-unit sweep takes about 0.19 s.
    /// </summary>
    private const float driftDistance = 8;
    private const float driftRate = 42;
    private float currentDrift;

    private int overdriveLevel;
    /// <summary>
    /// lifeTime drops by 60 per second, so a lifetime of 120 lasts 2 s.
    /// </summary>
    private float lifeRate = 60;

    private Vector3 defaultPosition, currentPosition;
    private string beamName;
    private bool moveToTheRight;

    [SerializeField] private Sprite[] laserSprites;
    private PlayerController playerController;
    private SpriteRenderer spriteRenderer;
    private const float defaultAnimCooldown = 1;
    private const float defaultAnimationRate = 25;
    private float animCooldown, animationRate;
    private int index;

    private float currentMaxLifeTime, lifeTime;
    private bool timeToDissipate;

    /// <summary>
    /// After the last frame, the animation shows reverseFramesToUse random frames from the end of
    /// the sheet before stepping forward again.
    /// </summary>
    private bool reverseFrames;
    private int reverseFramesToUse = 4;
    private int reverseFramesUsed;

    private bool useAll3Lasers;

    private void Start()
    {
        playerController = GetComponentInParent<PlayerController>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animCooldown = defaultAnimCooldown;
        // Both the running lifetime and the value restored on reset start from the overdrive
        // amount at the moment this beam first starts.
        lifeTime = currentMaxLifeTime = uiController.GetCurrentOverdriveAmount();
        animationRate = defaultAnimationRate;

        playerController.ActivateShield();
        // The shield is given the same duration value that the beam starts with.
        playerController.SetShieldDuration( currentMaxLifeTime );

        beamName = gameObject.name;

        // A name outside these three cases leaves defaultPosition at zero and does not move the
        // beam.
        switch ( beamName )
        {
            case "LaserBeam":
                defaultPosition = new Vector3( 0.3f, 52, -0.25f );
                gameObject.transform.localPosition = defaultPosition;
                break;
            case "LaserBeam2":
                defaultPosition = new Vector3( 3.3f, 52, 0 );
                gameObject.transform.localPosition = defaultPosition;
                break;
            case "LaserBeam3":
                defaultPosition = new Vector3( -3, 52, 0 );
                gameObject.transform.localPosition = defaultPosition;
                break;
        }
    }

    private void Update()
    {
        if ( useAll3Lasers )
            Level3Lasers();

        if ( animCooldown > 0 )
            Countdown();
        else
        {
            GetNewSprite();
            ResetCooldown();
        }

        // Running out of lifetime only raises the flag; GetNewSprite then plays the frames
        // backwards and shuts the beam down.
        if ( lifeTime > 0 )
            ReduceLifeTime();
        else
            timeToDissipate = true;
    }

    public void SetCurrentMaxLifeTime( float newLifeTime )
    {
        // Start overwrites this field, so the value only takes effect at the next ResetLaserBeam
        // after Start has run.
        currentMaxLifeTime = newLifeTime;
    }

    public void SetUseAll3LasersBool( bool useThemAll )
    {
        useAll3Lasers = useThemAll;
    }

    public bool GetUseAll3LasersBool()
    {
        return useAll3Lasers;
    }

    public float GetCurrentMaxLifeTime()
    {
        return currentMaxLifeTime;
    }

    public void SetTimeToDissipate( bool dissipate )
    {
        timeToDissipate = dissipate;
    }

    public void SetMoveToTheRight( bool moveRight )
    {
        moveToTheRight = moveRight;
    }

    public void ResetPosition()
    {
        // ResetLaserBeam does not move the beam, so this is the only way back to the start
        // position after sweeping.
        transform.localPosition = defaultPosition;
    }

    public float GetLifeTimeDrainRate()
    {
        return lifeRate;
    }

    /// <summary>
    /// The middle beam swings 4 units either side of its default. The right beam sweeps from its
    /// default to 8 units left and back, and the left beam from its default to 8 units right and
    /// back. At each turn, the z value is set to the default plus or minus 0.2, so its depth
    /// changes relative to the other beams.
    /// </summary>
    private void Level3Lasers()
    {
        switch ( beamName )
        {
            // This is the medium beam
            case "LaserBeam":

                if ( moveToTheRight )
                {
                    MoveRight();
                    // Once the LaserBeam has travelled 4 in the right direction, swap!
                    if ( currentDrift <= -( driftDistance / 2 ) )
                    {
                        currentPosition = transform.localPosition;
                        currentPosition.z = defaultPosition.z - 0.2f;
                        transform.localPosition = currentPosition;
                        moveToTheRight = false;
                    }
                }
                else
                {
                    MoveLeft();
                    // Once the LaserBeam has travelled 4 in the left direction, swap!
                    if ( currentDrift >= driftDistance / 2 )
                    {
                        currentPosition = transform.localPosition;
                        currentPosition.z = defaultPosition.z + 0.2f;
                        transform.localPosition = currentPosition;
                        moveToTheRight = true;
                    }
                }

                break;
            // This is the right-most beam
            case "LaserBeam2":

                if ( moveToTheRight )
                {
                    MoveRight();
                    // Once the LaserBeam is back at its default position, swap!
                    if ( currentDrift <= 0 )
                    {
                        currentPosition = transform.localPosition;
                        currentPosition.z = defaultPosition.z - 0.2f;
                        transform.localPosition = currentPosition;
                        moveToTheRight = false;
                    }
                }
                else
                {
                    MoveLeft();
                    // Once the LaserBeam has travelled 8 in the left direction, swap!
                    if ( currentDrift >= driftDistance )
                    {
                        currentPosition = transform.localPosition;
                        currentPosition.z = defaultPosition.z + 0.2f;
                        transform.localPosition = currentPosition;
                        moveToTheRight = true;
                    }
                }

                break;
            // This is the left-most beam
            case "LaserBeam3":

                if ( moveToTheRight )
                {
                    MoveRight();
                    // Once the LaserBeam has travelled 8 in the right direction, swap!
                    if ( currentDrift <= -driftDistance )
                    {
                        currentPosition = transform.localPosition;
                        currentPosition.z = defaultPosition.z - 0.2f;
                        transform.localPosition = currentPosition;
                        moveToTheRight = false;
                    }
                }
                else
                {
                    MoveLeft();
                    // Once the LaserBeam is back at its default position, swap!
                    if ( currentDrift >= 0 )
                    {
                        currentPosition = transform.localPosition;
                        currentPosition.z = defaultPosition.z + 0.2f;
                        transform.localPosition = currentPosition;
                        moveToTheRight = true;
                    }
                }

                break;
        }
    }

    private void Countdown()
    {
        animCooldown -= Time.deltaTime * animationRate;
    }

    private void MoveRight()
    {
        currentPosition = gameObject.transform.localPosition;
        currentPosition.x += driftRate * Time.deltaTime;
        gameObject.transform.localPosition = currentPosition;
        // Moving right makes currentDrift negative: from a default of 3.3, reaching x = 4.3 gives
        // -1.
        currentDrift = defaultPosition.x - currentPosition.x;
    }

    private void MoveLeft()
    {
        currentPosition = gameObject.transform.localPosition;
        currentPosition.x -= driftRate * Time.deltaTime;
        gameObject.transform.localPosition = currentPosition;
        currentDrift = defaultPosition.x - currentPosition.x;
    }
    private void ReduceLifeTime()
    {
        lifeTime -= Time.deltaTime * lifeRate;
    }

    private void ResetCooldown()
    {
        animCooldown = defaultAnimCooldown;
    }

    private void GetNewSprite()
    {
        // Forward play: once index passes the last frame, it steps back to the last frame and
        // switches to random frames.
        if ( !timeToDissipate )
        {
            if ( reverseFrames )
            {
                // The int overload of Random.Range excludes the upper bound, so with 4 reverse
                // frames this picks one of the last five frames. Each pick adds 12 to
                // animationRate, and only a reset restores it, so every pass through this loop
                // flickers faster: 25 rises to 73 after one pass.
                index = Random.Range( laserSprites.Length - ( 1 + reverseFramesToUse ), laserSprites.Length );
                reverseFramesUsed++;
                animationRate += 12;
            }
            else
                index++;

            if ( !reverseFrames && index > laserSprites.Length - 1)
            {
                reverseFrames = true;
                reverseFramesUsed = 0;
                index--;
            }

            // After four random frames, forward play resumes from wherever the random pick landed,
            // and it loops back here on reaching the end.
            if ( reverseFramesUsed == reverseFramesToUse )
                reverseFrames = false;
        }
        else
        {
            // Dissipation returns to the base speed and steps back one frame per tick: from frame
            // 9 it takes 10 ticks, or 0.4 s, to reach -1.
            animationRate = defaultAnimationRate;
            index--;
        }

        if (index >= 0 )
            spriteRenderer.sprite = laserSprites[index];
        else
        {
            // The parents are told the laser has stopped before ResetLaserBeam restores lifetime
            // and re-enables firing; deactivation comes last so the beam is ready when it is next
            // activated.
            GetComponentInParent<PlayerProjectiles>().StopLaserBeamClip();
            GetComponentInParent<PlayerController>().SetUsingLaser( false );
            useAll3Lasers = false;
            ResetLaserBeam();
            gameObject.SetActive( false );
        }
    }

    public void DeactivateLaserBeam()
    {
        gameObject.SetActive( false );
    }

    public void SetLifeTime( float currentOverdrive )
    {
        // Start overwrites lifeTime, so a call made before Start has no effect.
        lifeTime = currentOverdrive;
    }

    public float GetCurrentLaserBeamLife()
    {
        return lifeTime;
    }

    public void ResetLaserBeam()
    {
        // Re-enabling firing here lets the player fire again once a beam has finished.
        GetComponentInParent<PlayerProjectiles>().SetCanFire( true );
        timeToDissipate = false;
        lifeTime = currentMaxLifeTime;
        animCooldown = defaultAnimCooldown;
        animationRate = defaultAnimationRate;
        index = 0;
        reverseFrames = false;
    }

    private void OnTriggerStay2D( Collider2D collision )
    {
        // Pods and cages are damaged without particles, and each check runs independently, so one
        // collider can match several of them.
        if ( collision.tag == "RescuePod" )
        {
            RescuePod rescuePod = collision.gameObject.GetComponent<RescuePod>();
            rescuePod.DamagePod( defaultDamage );
        }

        if ( collision.tag == "Cage" )
        {
            Cage cage = collision.gameObject.GetComponent<Cage>();
            cage.DamageCage( defaultDamage );
        }

        if ( collision.tag == "Enemy" )
        {
            switch ( collision.tag )
            {
                case "Enemy":

                    EnemyType1 regular = collision.gameObject.GetComponent<EnemyType1>();

                    // Each enemy component is checked on its own, so an object carrying more than
                    // one is damaged once for each. Particles spawn at the beam's x, one
                    // local-scale height below the target's centre.
                    if ( regular )
                    {
                        particleSpawnPosition.Set( transform.position.x, regular.transform.position.y - regular.transform.localScale.y, 0.1f );
                        Instantiate( laserBeamParticles, particleSpawnPosition, Quaternion.identity );

                        regular.DamageEnemy( defaultDamage, true );
                    }

                    EnemyTransport transport = collision.gameObject.GetComponent<EnemyTransport>();

                    if ( transport )
                    {
                        particleSpawnPosition.Set( transform.position.x, transport.transform.position.y - transport.transform.localScale.y, 0.1f );
                        Instantiate( laserBeamParticles, particleSpawnPosition, Quaternion.identity );

                        transport.DamageEnemy( defaultDamage, true );
                    }

                    EnemyType2 fast = collision.gameObject.GetComponent<EnemyType2>();

                    if ( fast )
                    {
                        particleSpawnPosition.Set( transform.position.x, fast.transform.position.y - fast.transform.localScale.y, 0.1f );
                        Instantiate( laserBeamParticles, particleSpawnPosition, Quaternion.identity );

                        fast.DamageEnemy( defaultDamage, true );
                    }

                    EnemyType3 tank = collision.gameObject.GetComponent<EnemyType3>();

                    if ( tank )
                    {
                        particleSpawnPosition.Set( transform.position.x, tank.transform.position.y - tank.transform.localScale.y, 0.1f );
                        Instantiate( laserBeamParticles, particleSpawnPosition, Quaternion.identity );

                        tank.DamageEnemy( defaultDamage, true );
                    }

                    EnemyType4 kamikaze = collision.gameObject.GetComponent<EnemyType4>();

                    if ( kamikaze )
                    {
                        particleSpawnPosition.Set( transform.position.x, kamikaze.transform.position.y - kamikaze.transform.localScale.y, 0.1f );
                        Instantiate( laserBeamParticles, particleSpawnPosition, Quaternion.identity );

                        kamikaze.DamageEnemy( defaultDamage, true );
                    }

                    OrbCannon orb = collision.gameObject.GetComponent<OrbCannon>();

                    if ( orb )
                    {
                        particleSpawnPosition.Set( transform.position.x, orb.transform.position.y - orb.transform.localScale.y, 0.1f );
                        Instantiate( laserBeamParticles, particleSpawnPosition, Quaternion.identity );

                        orb.DamageEnemy( defaultDamage, true );
                    }

                    EnemyType5 boss = collision.gameObject.GetComponent<EnemyType5>();

                    if ( boss )
                    {
                        // The boss uses a fixed offset of 1 below its centre instead of its scale.
                        particleSpawnPosition.Set( transform.position.x, boss.transform.position.y - 1, 0.1f );
                        Instantiate( laserBeamParticles, particleSpawnPosition, Quaternion.identity );

                        boss.DamageEnemy( defaultDamage, true );
                    }

                    Turret turret = collision.gameObject.GetComponent<Turret>();

                    if ( turret )
                    {
                        particleSpawnPosition.Set( transform.position.x, turret.transform.position.y - turret.transform.localScale.y, 0.1f );
                        Instantiate( laserBeamParticles, particleSpawnPosition, Quaternion.identity );

                        turret.DamageEnemy( defaultDamage, true );
                    }

                    break;
            }
        }
    }
}
