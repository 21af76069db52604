using UnityEngine;

public class NPCController : MonoBehaviour
{
    [SerializeField]
    private GameObject cannonBullet;

    private PlayerController playerController;
    private Transform target;
    private const float npcDefaultMaxHealth = 50f;
    private float npcCurrentHealth;
    private bool allyDestroyed;
    [SerializeField]
    private AudioSource damageAudioSource;
    [SerializeField]
    private AudioClip damageClip;
    [SerializeField]
    private GameObject explosion;
    [SerializeField]
    private ParticleSystem damageParticles;
    [SerializeField]
    private GameObject ionTrail;
    private Thrusters[] thrusters;
    private bool followPlayer;
    private bool moveToPlayer;
    [SerializeField]
    private Rigidbody2D rb2D;
    private const float moveSpeed = 1000f;
    private bool healthSet;
    private Vector2 newVelocity = new Vector2();
    private Vector3 defaultRotation;
    private float remainingCutscene1Delay;
    private float cutscene1FireDelay = 0.5f;
    private float timeRotating;
    private float maxRotationAmount = 90f;
    private float rotationRate = 0.05f;
    private float cutscene1MoveSpeed = 10f;
    private float positionThreshold = 0.1f;
    private bool inCutscene1;
    private bool firedSingleBullet;

    // Start is called before the first frame update
    void Start()
    {
        thrusters = GetComponentsInChildren<Thrusters>();
        playerController = GameObject.Find("Player1").GetComponent<PlayerController>();
        // SetHealth may run before Start, so the default of 50 is applied only when no health was
        // set earlier.
        if (!healthSet)
        {
            npcCurrentHealth = npcDefaultMaxHealth;
        }
        damageAudioSource.volume = GameObject.Find("AudioManager").GetComponent<AudioManager>().GetSoundVolume();
        if (inCutscene1)
        {
            remainingCutscene1Delay = cutscene1FireDelay;
            defaultRotation = transform.rotation.eulerAngles;
            defaultRotation.z += maxRotationAmount;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (followPlayer)
        {
            Move();
        }
        if (moveToPlayer)
        {
            GetIntoPosition();
        }
        if (inCutscene1 && !firedSingleBullet)
        {
            if (remainingCutscene1Delay > 0f)
            {
                remainingCutscene1Delay -= Time.deltaTime;
                // While the fire delay counts down, this return also skips FlyAway for the frame.
                // The follow and move-into-position steps above have already run.
                return;
            }
            FireNPCBullet();
            firedSingleBullet = true;
        }
        if (firedSingleBullet)
        {
            FlyAway();
        }
    }

    public void SetTargetPosition(Transform targetTransform)
    {
        target = targetTransform;
    }

    public int GetLayer()
    {
        return gameObject.layer;
    }

    private void FireNPCBullet()
    {
        GameObject npcBullet = Instantiate(cannonBullet, transform.position, Quaternion.Euler(new Vector3(0, 0, 90)));
        npcBullet.GetComponent<Bullet1>().SetBulletDirection(transform.eulerAngles);
        npcBullet.GetComponent<Bullet1>().SetFiredFromNPC(true);
        // Set the NPC's cannonBullet layer to be the Cutscene Destructible layer in order to destroy the Cutscene1 portal walls
        npcBullet.layer = LayerMask.NameToLayer("Cutscene");
    }

    // Fly straight up slightly rotating to face straight up
    private void FlyAway()
    {
        timeRotating += Time.deltaTime * rotationRate;
        // The lerp factor grows by 0.05 per second and starts from the current rotation each
        // frame, so the ship eases toward 90 degrees past its start angle.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(defaultRotation), timeRotating);
        rb2D.velocity = transform.up * cutscene1MoveSpeed;
    }

    // Destroy the NPC when it leaves the screen
    private void OnBecameInvisible()
    {
        // The ship may leave the screen before firing, so it is only destroyed once the cutscene
        // shot is out.
        if (firedSingleBullet)
        {
            Destroy(gameObject);
        }
    }

    public void PlayNPCDamageClip()
    {
        damageAudioSource.PlayOneShot(damageClip);
    }

    public void SetInCutscene1(bool inCutscene)
    {
        inCutscene1 = inCutscene;
    }

    private void Move()
    {
        // The speed includes deltaTime. With an axis sum of 1 at 0.016 s, x is 16 and y is about
        // 10.72 after the 0.67 vertical factor.
        newVelocity.x = (Input.GetAxis("Horizontal") + Input.GetAxis("Mouse X")) * moveSpeed * Time.deltaTime;
        newVelocity.y = (Input.GetAxis("Vertical") + Input.GetAxis("Mouse Y")) * moveSpeed * 0.67f * Time.deltaTime;
        // For some reason assigning the vector fields individually does not work
        rb2D.velocity = newVelocity;
        // Assume moving fast and disable the thruster sound, they will get enabled if necessary
        foreach (Thrusters thrust in thrusters)
        {
            thrust.MovingFast(false);
        }
        // Snap to the target once it is further away than the threshold
        if (Vector3.Distance(transform.position, target.position) > positionThreshold)
        {
            transform.position = target.position;
        }
    }

    public void SetMoveToPosition(bool move)
    {
        moveToPlayer = move;
        // The collider stays off while the ship flies into formation and is turned back on when
        // it arrives or the move is called off.
        GetComponent<BoxCollider2D>().enabled = !move;
    }

    private void GetIntoPosition()
    {
        // The ship flies at a constant 18 units per second toward the slot until it is within one
        // frame's step of it, so it cannot overshoot the slot back and forth.
        Vector3 direction = Vector3.Normalize(target.position - transform.position) * 18;
        rb2D.velocity = direction;
        if (Vector3.Distance(transform.position, target.position) <= 18 * Time.deltaTime)
        {
            moveToPlayer = false;
            followPlayer = true;
            // Parent npc to Player1
            transform.parent = playerController.gameObject.transform;
            var npcProjectilesComponent = GetComponent<npcProjectiles>();
            npcProjectilesComponent.MatchPlayerBullets();
            npcProjectilesComponent.SetCanFire(true);
            GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    public void SetVelocity(Vector3 newVelocity)
    {
        rb2D.velocity = newVelocity;
    }

    public void SetPosition(Vector3 newPosition)
    {
        transform.position = newPosition;
    }

    public void EnableIonTrail(bool enable)
    {
        ionTrail.SetActive(enable);
    }

    public void ShowDamage()
    {
        damageParticles.Play();
    }

    public void DamageNPC(float damage)
    {
        PlayNPCDamageClip();
        npcCurrentHealth -= damage;
        ShowDamage();
        // Destroy takes effect only after the frame, so several hits in one frame can each reach
        // KillNPC.
        if (npcCurrentHealth <= 0f)
        {
            KillNPC();
        }
    }

    // In case the player's buff happens to reach the NPC's position
    public void AddToNPCHealth(float health)
    {
        // Healing is capped at the maximum, so 45 plus 10 gives 50.
        npcCurrentHealth += health;
        if (npcCurrentHealth > npcDefaultMaxHealth)
        {
            npcCurrentHealth = npcDefaultMaxHealth;
        }
    }

    // In the interest of not segmenting the NPC's code too much
    // the NPC's death is handled here to avoid sharing excessive
    // variables with the NPCHealth script
    private void KillNPC()
    {
        // No need to decrement twice when shot and exploded
        if (!allyDestroyed)
        {
            // NPC was not in cutscene 
            if (!GetComponent<Cutscene1AI>().enabled)
            {
                GameObject.Find("SpawnManager").GetComponent<SpawnManager>().DecrementAllyCount();
                allyDestroyed = true;
            }
            else
            {
                GameObject.Find("Main Camera").GetComponent<CameraShake>().SetShakeDuration(0.8f, 2.2f);
            }
        }
        // Stop audio
        ionTrail.SetActive(false);
        Explode();
        Destroy(gameObject);
    }

    private void Explode()
    {
        GameObject explosionEffect = Instantiate(explosion, transform.position, Quaternion.identity);
        SpawnManager spawnManager = GameObject.Find("SpawnManager").GetComponent<SpawnManager>();
        // In the cutscene, the explosion is handed to SpawnManager to be placed in the background.
        if (gameObject.GetComponent<Cutscene1AI>().enabled)
        {
            spawnManager.SetExplosionInBackground(ref explosionEffect);
        }
        explosionEffect.GetComponent<Explosion>().PlayExplosionClip();
    }

    public void SetHealth(int health)
    {
        npcCurrentHealth = health;
        // Marks health as set so that Start does not reset it to the default.
        healthSet = true;
    }
}
