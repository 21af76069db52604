/*
 * A pickup crate that drifts across or down the screen, cycles through its item sprites, grows
 * toward a fixed scale and, when a player shot hits it, spawns one pickup and an explosion before
 * destroying itself. Callers configure it through SetNoDrift, SetDriftRate, SetSpawnSide and
 * SetItemToSpawn. The drift setters must run before Start, because Start reads noDrift, onRight
 * and driftRate only once to set the velocity. A named item spawns that specific pickup moved to
 * the Cutscene layer; with no name, one of six pickups is chosen at random.
 */
using UnityEngine;

public class ItemCrate : MonoBehaviour
{
    /// <summary>
    /// Scale the crate grows toward from whatever scale it spawned with; see the Lerp at the end of
    /// Update.
    /// </summary>
    private Vector3 maxScale = new Vector3( 0.35f, 0.35f, 0.35f );

    [SerializeField] private GameObject explosion;
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rigidbody2D;

    [SerializeField] private Sprite[] itemSprites;
    /// <summary>
    /// animCooldown starts at this value and drops by animationRate per second, so a rate of 25
    /// swaps the sprite every 1 / 25 = 0.04 s.
    /// </summary>
    private const float defaultAnimCooldown = 1;
    private float animCooldown;
    private int index;

    private float animationRate = 25;
    private float driftRate = 5;
    /// <summary>
    /// With a rate of 1, lifeTime drains in real seconds: an unshot crate lasts 15 s, or 30 s when
    /// it drifts downwards.
    /// </summary>
    private float lifeRate = 1;
    private float scaleRate = 0.25f;

    private const float defaultLifeTime = 15;
    private float lifeTime;
    private float timeAlive;
    /// <summary>
    /// True when the crate is set to move leftwards, starting from the right side.
    /// </summary>
    private bool onRight;
    private bool lootSpawned;
    private bool noDrift;

    private string itemToSpawn;

    [SerializeField] private GameObject cannonUpgrade;
    [SerializeField] private GameObject electroUpgrade;
    [SerializeField] private GameObject photonUpgrade;
    [SerializeField] private GameObject plasmaUpgrade;
    [SerializeField] private GameObject healthPickup;
    [SerializeField] private GameObject shieldpickup;

    private void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        animCooldown = defaultAnimCooldown;
        lifeTime = defaultLifeTime;

        // The velocity is set once here and never changed afterwards, so later calls to the drift
        // setters have no effect.
        if ( noDrift )
            DriftDownwards();
        else
            DriftSideways();
    }

    private void Update()
    {
        if ( animCooldown > 0 )
            Countdown();
        else
        {
            GetNewSprite();
            ResetCooldown();
        }

        // Expiring destroys the crate without spawning loot or an explosion.
        if ( lifeTime > 0 )
            ReduceLifeTime();
        else
            Destroy( gameObject );

        // timeAlive rises by 0.25 per second and reaches 1 after 4 s, after which scaling stops.
        // Because Lerp starts from the current scale each frame and t keeps growing, the crate
        // eases quickly toward maxScale.
        if ( timeAlive < 1 )
        {
            timeAlive += Time.deltaTime * scaleRate;
            transform.localScale = Vector3.Lerp( transform.localScale, maxScale, timeAlive );
        }
    }

    public void SetNoDrift( bool drift )
    {
        noDrift = drift;
    }

    public void SetDriftRate( float rate )
    {
        driftRate = rate;
    }

    public void SetItemToSpawn( string item )
    {
        itemToSpawn = item;
    }

    private void Countdown()
    {
        animCooldown -= Time.deltaTime * animationRate;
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
        index++;

        // Wraps to the first sprite after the last one, so the frames loop.
        if ( index > itemSprites.Length - 1 )
            index = 0;

        spriteRenderer.sprite = itemSprites[index];
    }

    private void OnTriggerEnter2D( Collider2D collision )
    {
        // Plasma bullets pop the crate only when it is not on the Cutscene layer; player bullets
        // always do.
        if ( collision.tag == "PlayerBullet" || ( collision.tag == "PlasmaBullet" && gameObject.layer != LayerMask.NameToLayer( "Cutscene" ) ) )
        {
            // The flag keeps a second trigger in the same frame from spawning loot and an
            // explosion twice before Destroy takes effect.
            if ( !lootSpawned )
            {
                SpawnLoot();
                lootSpawned = true;
                Explode();
            }

            Destroy( gameObject );
        }
    }

    private void SpawnLoot( bool spawnInCutsceneLayer = false )
    {
        // A named item takes precedence over the random roll, and the early return stops the
        // random spawn from running as well.
        if ( itemToSpawn != null && itemToSpawn != string.Empty )
        {
            GameObject newPickup = null;

            switch ( itemToSpawn )
            {
                case "Cannon":
                    newPickup = Instantiate( cannonUpgrade, transform.position, Quaternion.identity );
                    break;
                case "Electro Burst":
                    newPickup = Instantiate( electroUpgrade, transform.position, Quaternion.identity );
                    break;
                case "Photon Blast":
                    newPickup = Instantiate( photonUpgrade, transform.position, Quaternion.identity );
                    break;
                case "Plasma Beam":
                    newPickup = Instantiate( plasmaUpgrade, transform.position, Quaternion.identity );
                    break;
                case "Health":
                    newPickup = Instantiate( healthPickup, transform.position, Quaternion.identity );
                    break;
                case "Shield":
                    newPickup = Instantiate( shieldpickup, transform.position, Quaternion.identity );
                    break;
            }

            if ( itemToSpawn != null && itemToSpawn != string.Empty)
            {
                // The pickup from a named item gets the CutsceneEnemy tag, goes on the Cutscene
                // layer and has its PickupMagnet turned off.
                newPickup.tag = "CutsceneEnemy";
                newPickup.layer = LayerMask.NameToLayer( "Cutscene" );
                newPickup.GetComponent<PickupMagnet>().enabled = false;
            }

            return;
        }

        // The int overload of Random.Range excludes the upper bound, so it yields 0 to 5 and each
        // pickup has a one-in-six chance.
        switch (  Random.Range( 0, 6 ) )
        {
            // Cannon
            case 0:
                Instantiate( cannonUpgrade, transform.position, Quaternion.identity );
                break;
            // Electro
            case 1:
                Instantiate( electroUpgrade, transform.position, Quaternion.identity );
                break;
            // Photon
            case 2:
                Instantiate( photonUpgrade, transform.position, Quaternion.identity );
                break;
            // Plasma
            case 3:
                Instantiate( plasmaUpgrade, transform.position, Quaternion.identity );
                break;
            // Health
            case 4:
                Instantiate( healthPickup, transform.position, Quaternion.identity );
                break;
            // Shield
            case 5:
                Instantiate( shieldpickup, transform.position, Quaternion.identity );
                break;
            default:
                Debug.Log( "Invalid number specified" );
                Instantiate( cannonUpgrade, transform.position, Quaternion.identity );
                break;
        }
    }

    private void DriftSideways()
    {
        Vector3 newVelocity = new Vector3();

        if ( onRight )
            newVelocity.Set( -driftRate, -driftRate / 4, 0 );
        else
            newVelocity.Set( driftRate, -driftRate / 4, 0 );

        rigidbody2D.velocity = newVelocity;
    }

    private void DriftDownwards()
    {
        Vector3 newVelocity = new Vector3();
        // Falls straight down at a quarter of driftRate. Start has just set lifeTime, so doubling
        // it gives 30 s.
        newVelocity.Set( 0, -driftRate / 4, 0 );

        rigidbody2D.velocity = newVelocity;
        lifeTime *= 2;
    }

    private void Explode()
    {
        Instantiate( explosion, transform.position, Quaternion.identity );
    }

    public void SetSpawnSide( bool status )
    {
        onRight = status;
    }
}
