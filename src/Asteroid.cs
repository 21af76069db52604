/*
 * Spawned hazard that launches itself once in Start, spins every frame, and destroys itself when
 * its lifetime runs out. Spawners can set aim, direction and speed through the public setters.
 * LaunchSelf reads them only in Start, so they must be called before Start runs, for example
 * straight after instantiation; later calls change nothing. On contact it deals a fixed 20 damage
 * to the player through the HUD's UIController, or directly to NPC and enemy components. Player
 * bullets only trigger a ricochet sound.
 */
using UnityEngine;

public class Asteroid : MonoBehaviour
{
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip ricochetClip;

    private PlayerController playerController;
    private UIController uiController;
    private Rigidbody2D rigidbody2D;

    /// <summary>
    /// Damage applied per hit, in every contact branch below.
    /// </summary>
    private const float damage = 20;

    float lifeTime; // Time until destruction
    const float defaultLifeTime = 30;
    /// <summary>
    /// Scales the countdown: 2.0 would make the 30-second lifetime last 15 seconds of game time.
    /// </summary>
    float lifeRate = 1.0f; // Default: 1.0f

    float rotateSpeed;
    float speed = 10;

    Vector3 newRotation;
    Vector3 newVelocity;
    bool pointAtPlayer = false;

	// Use this for initialization
	void Start ()
    {
        // Get components
        audioSource = GetComponent<AudioSource>(); //play ricochet clip

        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        uiController = GameObject.Find("HUD").GetComponent<UIController>();
        // GetComponentInParent checks this object first, so the body can sit here or on a parent.
        rigidbody2D = GetComponentInParent<Rigidbody2D>();

        // This is the integer overload, so max is exclusive, giving a whole number from 2 to 7
        // degrees per frame.
        rotateSpeed = Random.Range(2, 8);

        // Runs once, and no other code here sets the velocity, so physics alone moves the asteroid
        // after this.
        LaunchSelf();

        lifeTime = defaultLifeTime;

        // Audio
        audioSource.volume = GameObject.Find("AudioManager").GetComponent<AudioManager>().GetSoundVolume();
    }

	// Update is called once per frame
	void Update ()
    {
        Rotate();

        // The frame that drives lifeTime to zero or below does not destroy the asteroid;
        // destruction happens on the next frame.
        if (lifeTime > 0)
            CountDown();
        else
            Destroy(gameObject);
	}

    void PlayRicochetClip()
    {
        // Stops what the source is playing first, so a new hit restarts the ricochet rather than
        // overlapping it.
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }

        audioSource.PlayOneShot(ricochetClip);
    }

    /// <summary>
    /// If true, asteroid shoots directly at the player. Else, value is false.
    /// </summary>
    /// <param name="aim"></param>
    public void SetPointAtPlayer(bool aim)
    {
        pointAtPlayer = aim;
    }

    private void Rotate()
    {
        newRotation = transform.rotation.eulerAngles;
        // Adds degrees per frame, not per second: rotateSpeed 5 at 60 fps turns 300 degrees a
        // second, and a timeScale of 0 freezes the spin.
        newRotation.Set(newRotation.x, newRotation.y, newRotation.z + (rotateSpeed * Time.timeScale));
        transform.rotation = Quaternion.Euler(newRotation);
    }

    /// <summary>
    /// Sets the direction in which the asteroid is launched
    /// </summary>
    /// <param name="direction">Direction of the launch</param>
    public void SetDirection(Vector3 direction)
    {
        newVelocity = direction;        
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        switch (collision.tag)
        {
            case "Player":
                uiController.DamagePlayer(damage);
                break;
            case "NPC":
                NPCController npc = collision.gameObject.GetComponent<NPCController>();
                if (npc)
                {
                    npc.DamageNPC(damage);
                }
                break;
            // Bullets deal no damage here; they only play the ricochet.
            case "PlayerBullet":
            case "PlasmaBullet":
                PlayRicochetClip();
                break;
            // Each of the four enemy scripts found on the object is damaged, so an object carrying
            // two of them takes 20 from each.
            case "Enemy":
                EnemyType1 enemy1 = collision.gameObject.GetComponent<EnemyType1>();
                if (enemy1)
                {
                    enemy1.DamageEnemy(damage, false);
                }

                EnemyType2 enemy2 = collision.gameObject.GetComponent<EnemyType2>();
                if (enemy2)
                {
                    enemy2.DamageEnemy(damage, false);
                }

                EnemyType3 enemy3 = collision.gameObject.GetComponent<EnemyType3>();
                if (enemy3)
                {
                    enemy3.DamageEnemy(damage, false);
                }

                EnemyType4 enemy4 = collision.gameObject.GetComponent<EnemyType4>();
                if (enemy4)
                {
                    enemy4.DamageEnemy(damage, false);
                }
                break;

        }
    }

    /// <summary>
    /// Handles solid collisions; unlike the trigger path it has no NPC or bullet cases.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        switch (collision.collider.tag)
        {
            case "Player":
                uiController.DamagePlayer(damage);
                break;

            case "Enemy":
                EnemyType1 enemy1 = collision.gameObject.GetComponent<EnemyType1>();
                if (enemy1)
                {
                    enemy1.DamageEnemy(damage, false);
                }

                EnemyType2 enemy2 = collision.gameObject.GetComponent<EnemyType2>();
                if (enemy2)
                {
                    enemy2.DamageEnemy(damage, false);
                }

                EnemyType3 enemy3 = collision.gameObject.GetComponent<EnemyType3>();
                if (enemy3)
                {
                    enemy3.DamageEnemy(damage, false);
                }

                EnemyType4 enemy4 = collision.gameObject.GetComponent<EnemyType4>();
                if (enemy4)
                {
                    enemy4.DamageEnemy(damage, false);
                }
                break;

        }
    }

    private void LaunchSelf()
    {
        // Priority is aim at player, else a nonzero SetDirection vector, else the object's local
        // right. Normalizing keeps only the direction, so (3,4,0) with speed 10 gives velocity
        // (6,8).
        if (pointAtPlayer)
            rigidbody2D.velocity = Vector3.Normalize(playerController.transform.position - transform.position) * speed;
        else {
            if (newVelocity != Vector3.zero)
                rigidbody2D.velocity = Vector3.Normalize(newVelocity) * speed;
            else
                rigidbody2D.velocity = this.transform.right * speed;
        }
    }

    void CountDown()
    {
        // Uses scaled deltaTime, so the countdown pauses while timeScale is 0.
        lifeTime -= Time.deltaTime * lifeRate;
    }

    public void SetSpeed(float newSpeed)
    {
        speed = newSpeed;
    }
}
