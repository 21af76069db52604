using UnityEngine;

public class EnemyBullet2 : MonoBehaviour
{
    //Deals 24 damage.
    private const int damage = 24;
    //Reference to the rigidbody.
    private Rigidbody2D rigidbody2D;
    //The bullet's particles.
    [SerializeField]
    private ParticleSystem bulletParticles;
    //Reference to the player's transform for positioning checking.
    private PlayerController playerController;
    //Should the bullet point at the player when fired?
    private bool pointAtPlayer = true;     
    //Targeting civilians bullet option. This will reveal multiple possible targets.
    private GameObject[] targets;
    //Chosen random target index and angle based on position.
    private int index;
    private Vector3 newPosition;
    private bool pointAtNPC;
    //Variables related to the bullet's movement speed and how long it "lives".
    private float speed = 19f;
    private const float defaultLifeTime = 15f;
    private float lifeTime;
    private float lifeRate = 1f;
    //Variables related to scale.
    private Vector3 maxScale = new Vector3(0.6f, 0.6f, 0.6f);
    private float scaleRate = 0.4f;
    private float scaleFraction;
    private float timeAlive;
    //Bullet angle and a bool telling whether a cutscene enemy fired the bullet.
    private float angle;
    private bool firedFromCutsceneEnemy;
    /// <summary>
    /// Color takes 0-1 components, so 120 is far above full intensity; the value is kept as
    /// written.
    /// </summary>
    private Color backgroundColor = new Color(120,120,0);
    
    //Get the player's position and the rigidbody references.
    void Start()
    {      
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();        
        rigidbody2D = GetComponent<Rigidbody2D>();        
        if (pointAtPlayer)
        {
            SetDirection();
        } else if (pointAtNPC) {
            targets = GameObject.FindGameObjectsWithTag("NPC");
            index = Random.Range(0, targets.Length);
            // Random.Range with int bounds excludes the maximum, so index stays inside the array;
            // with no NPCs about the bullet flies on the way it faces.
            if (targets.Length > 0 && targets[index])
            {
                // The sprite faces the target the bullet is launched at, above or below it.
                newPosition = targets[index].transform.position - transform.position;
            } else {
                newPosition = transform.right;
            }
            // Atan2(0, 0) is 0, so a zero newPosition points the sprite right.
            angle = Mathf.Atan2(newPosition.y, newPosition.x) * Mathf.Rad2Deg; 
            // A lerp factor of 1 gives the target rotation outright, so this is an instant turn.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, angle), 1);
        }
        LaunchSelf();
        lifeTime = defaultLifeTime;
    }

    //Update is called once per frame
    void Update()
    {
        if (lifeTime > 0f) {
            CountDown();
        } else {
            Destroy(gameObject);
        } 
        // NPC-targeting bullets keep their spawn scale; others grow toward maxScale.
        if (pointAtNPC == false && scaleFraction < 1) {
            scaleFraction += Time.deltaTime * scaleRate;
            // Lerping from the current scale with a rising fraction makes growth speed up; at
            // scaleRate 0.4 the fraction reaches 1 after about 2.5 seconds and the scale ends at
            // exactly 0.6.
            transform.localScale = Vector3.Lerp(transform.localScale, maxScale, scaleFraction);
        }              
    }    

    //This method tells the bullet to either home onto the player or not.
    public void SetPointAtPlayer(bool aim) {
        pointAtPlayer = aim;
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.tag == "Player") {
            if (firedFromCutsceneEnemy)
            {
                return;
            }
            UIController uiController = GameObject.Find("HUD").GetComponent<UIController>();
            uiController.DamagePlayer(damage);
        } else if (collision.tag == "RescuePod") {
            // Cutscene shots also pass through rescue pods, but unlike EnemyBullet1 they still
            // hurt NPCs.
            if (firedFromCutsceneEnemy)
            {
                return;
            }
            RescuePod rescuePod = collision.gameObject.GetComponent<RescuePod>();
            rescuePod.DamagePod(damage);
        } else if (collision.tag == "NPC") {
            NPCController npcController = collision.gameObject.GetComponent<NPCController>();
            npcController.DamageNPC(damage);
        }
        
        //Check if bullet not colliding with allies/powerups
        if (ShouldBeDestroyed(collision)) {
            Destroy(gameObject);
        }
    }    

    bool ShouldBeDestroyed(Collider2D collider2D) {
       return collider2D.tag != "Enemy" && collider2D.tag != "PlayerBullet" && 
       collider2D.tag != "EnemyBullet" && collider2D.tag != "Upgrade" &&
       collider2D.tag != "ExtraLife" && collider2D.tag != "HealthPickup" && collider2D.tag != "ShieldPickup" &&
       collider2D.tag != "ItemCrate" && collider2D.tag != "CutsceneEnemy" && collider2D.tag != "Asteroid";
    }    

    //Set a new Speed for the bullet.
    public void SetSpeed(float newSpeed) {
        // Only affects launch if called before Start, since velocity is set once there.
        speed = newSpeed;
    }

    public void SetTargetNPC(bool targeting) {
        pointAtNPC = targeting;
    }

    public void SetFiredFromCutsceneEnemy(bool fromCEnemy) {
        firedFromCutsceneEnemy = fromCEnemy;
        if (firedFromCutsceneEnemy) {
            // Multiplies the current scale and the one it grows to, so repeated calls keep
            // shrinking the bullet.
            transform.localScale *= 0.4f;
            maxScale *= 0.4f;
            ParticleSystem.MainModule particles = bulletParticles.GetComponent<ParticleSystem>().main;
            particles.startColor = backgroundColor;
            GetComponent<SpriteRenderer>().color = Color.gray;
        }
    }

    //This method will force the bullet to point at the player if the bool is true.
    void SetDirection() {
        Vector3 direction = playerController.transform.position - transform.position;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg; 
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }

    //This method launches the bullet towards the player, a chosen civilian, or along the direction it faces.
    void LaunchSelf() {        
        if (pointAtPlayer) {
            rigidbody2D.velocity = ((Vector3.Normalize(playerController.transform.position - transform.position) * speed)); 
        } else if (pointAtNPC && targets.Length > 0) {
            // NPC shots fly 1.4 times faster; with the default speed of 19 that is 26.6 units per
            // second.
            rigidbody2D.velocity = ((Vector3.Normalize(targets[index].transform.position - transform.position) * speed * 1.4f)); 
        } else {
            rigidbody2D.velocity = transform.right * speed; 
        }           
    }

    //This method lowers the bullet lifetime.
    void CountDown() {
        lifeTime -= Time.deltaTime * lifeRate;
    }
}
