using UnityEngine;

public class EnemyBullet1 : MonoBehaviour
{
    //Set the damager bullet deals.
    private const int damage = 6;
    //Reference to the bullet's rigidbody.
    private Rigidbody2D rigidbody2D;
    //Reference to the player's Transform so the position can be checked.
    private PlayerController playerController;
    //Should the bullet point at the player when fired?
    private bool pointAtPlayer = true;    
    //Variables related to the bullet's movement speed and how long it "lives".    
    private float speed = 15;    
    private const float defaultLifeTime = 15f;
    private float lifeTime;
    private float lifeRate = 1f;
    //Was the bullet fired by a cutscene enemy?
    private bool firedFromCutsceneEnemy;
    
    //Get the player's position and the rigidbody references.
    void Start()
    {      
        // Resolved once per bullet; Start fails with a null reference if no object tagged "Player"
        // exists when the bullet spawns.
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();        
        rigidbody2D = GetComponent<Rigidbody2D>();
        // SetPointAtPlayer must be called before Start runs (same frame as spawning) or the
        // default aim at the player is used.
        if (pointAtPlayer)
        {
            SetDirection();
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
    }    

    public void SetPointAtPlayer(bool aim) {
        pointAtPlayer = aim;
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.tag == "Player") {
            if (firedFromCutsceneEnemy)
            {
                // Returns before the destroy check, so a cutscene bullet passes through the player
                // and keeps flying.
                return;
            }
            UIController uiController = GameObject.Find("HUD").GetComponent<UIController>();
            uiController.DamagePlayer(damage);
        } else if (collision.tag == "RescuePod") {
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

    public void SetDirection(Vector3 newDirection) {        
        // The vector is read as Euler angles in degrees, not as a heading; (0, 0, 90) makes the
        // bullet face straight up.
        transform.rotation = Quaternion.Euler(newDirection);
    }

    bool ShouldBeDestroyed(Collider2D collider2D) {
       // Any tag not listed here, including untagged colliders, destroys the bullet.
       return collider2D.tag != "Enemy" && collider2D.tag != "PlayerBullet" && 
       collider2D.tag != "EnemyBullet" && collider2D.tag != "Upgrade" &&
       collider2D.tag != "ExtraLife" && collider2D.tag != "HealthPickup" && collider2D.tag != "ShieldPickup" &&
       collider2D.tag != "ItemCrate" && collider2D.tag != "Asteroid" && collider2D.tag != "CutsceneEnemy";
    } 

    //This method will force the bullet to point at the player if the bool is true.
    void SetDirection() {
        Vector3 direction = playerController.transform.position - transform.position;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg; 
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }

    //This method launches the bullet towards the player, or along the direction it faces.
    void LaunchSelf() {        
        if (pointAtPlayer) {
            // Velocity is fixed at launch, so the bullet never homes; it keeps the direction
            // toward the player's position at spawn time.
            rigidbody2D.velocity = ((Vector3.Normalize(playerController.transform.position - transform.position) * speed)); 
        } else {
            // transform.right follows the rotation, so SetDirection(Vector3) must be applied
            // before Start to steer a non-aimed shot.
            rigidbody2D.velocity = transform.right * speed; 
        }           
    }

    //This method lowers the bullet lifetime.
    void CountDown() {
        // With lifeRate 1 and 15 seconds of life, the bullet is destroyed about 15 seconds after
        // Start if it hits nothing.
        lifeTime -= Time.deltaTime * lifeRate;
    }

    //Shrink the bullet when a cutscene enemy fired it. Such bullets don't hurt the player, which prevents cheap shots.
    public void SetFiredFromCutsceneEnemy(bool fromCEnemy) {
        firedFromCutsceneEnemy = fromCEnemy;
        if (firedFromCutsceneEnemy) {
            // Multiplies the current scale, so calling this twice with true shrinks the bullet to
            // 0.16 of its size.
            transform.localScale *= 0.4f;            
        }
    }
}
