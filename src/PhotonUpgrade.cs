/*
 * A photon weapon pickup that drifts down the screen, flips through its sprites as an animation
 * and upgrades weapons when touched. Contact with the player or with an allied NPC switches the
 * player and every allied NPC to photon bullets. Start sets the downward velocity and the timers.
 * Update runs the sprite cycle and a 30-second life, after which the pickup waits until it is off
 * camera before removing itself. Both contact branches play the HUD item sound and spawn the
 * pickup particles.
 */
using UnityEngine;

public class PhotonUpgrade : MonoBehaviour
{
    [SerializeField] private Sprite[] upgradeSprites;
    [SerializeField] private GameObject pickupParticles;
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rigidbody2D;
    private const float defaultAnimCooldown = 1f;
    private float animCooldown;
    private int index;
    private const float defaultLifeTime = 30f;
    private float lifeTime;
    /// <summary>
    /// animCooldown starts at 1 and drops by deltaTime * 25, so the sprite advances about every
    /// 0.04 seconds, roughly 25 times a second.
    /// </summary>
    private float animationRate = 25f;
    private float driftRate = 2f;
    private float lifeRate = 1f;

    private void Start() 
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animCooldown = defaultAnimCooldown;
        lifeTime = defaultLifeTime;
        DriftDownwards();
    }

    private void Update() 
    {
        if(animCooldown > 0)
        {
            Countdown();
        } else {
            GetNewSprite();
            ResetCooldown();
        }

        if (lifeTime > 0) {
            ReduceLifeTime();
        } else if (!spriteRenderer.isVisible) {
            Destroy(gameObject);
        }
    }

    private void Countdown()
    {
        animCooldown -= Time.deltaTime * animationRate;
    }

    private void ReduceLifeTime() {
        lifeTime -= Time.deltaTime * lifeRate;
    }

    private void ResetCooldown()
    {
        animCooldown = defaultAnimCooldown;
    }

    /// <summary>
    /// Wraps the index back to 0 after the last sprite. Because index begins at 0, the first change
    /// shows the second sprite. The array needs at least one entry.
    /// </summary>
    private void GetNewSprite()
    {
        index++;
        if(index > upgradeSprites.Length - 1)
        {
            index = 0;
        }
        spriteRenderer.sprite = upgradeSprites[index];
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player") {
            // this function handles the pickup logic FOR BOTH PLAYER AND NPC'S
            UIController uIController = GameObject.Find("HUD").GetComponent<UIController>();
            uIController.PlayItemClip();

            PlayerProjectiles playerProjectiles = collision.gameObject.GetComponent<PlayerProjectiles>();
            playerProjectiles.ChangeBulletToPhoton();
            playerProjectiles.UpgradeBullet();
            Instantiate(pickupParticles, transform.position, Quaternion.identity);
            
            // Allied NPCs are searched only when the spawn manager reports at least one ally.
            if(GameObject.Find("SpawnManager").GetComponent<SpawnManager>().GetAllyCount() > 0) 
            {
                var NPCs = GameObject.FindGameObjectsWithTag("NPC");

                foreach(GameObject npc in NPCs)
                {
                    if(npc.GetComponent<npcProjectiles>().GetFightingWithPlayer()) {
                        npc.GetComponent<npcProjectiles>().ChangeBulletToPhoton();
                        npc.GetComponent<npcProjectiles>().UpgradeBullet();
                    }
                }
            }

            Destroy(gameObject);

        } else if(collision.tag == "NPC" && collision.GetComponent<npcProjectiles>().GetFightingWithPlayer()) {
            // The touching NPC must itself be fighting with the player. All allied NPCs, including
            // the touching one, are upgraded, and the flag limits the particles to a single spawn.
            bool firstNPCProcessed = false;
            bool needToChangePlayerBulletSprite = false;

            
            UIController uIController = GameObject.Find("HUD").GetComponent<UIController>();
            uIController.PlayItemClip();
            
            var NPCs = GameObject.FindGameObjectsWithTag("NPC");

            foreach(GameObject npc in NPCs)
            {
                if(npc.GetComponent<npcProjectiles>().GetFightingWithPlayer()) {
                    if (!firstNPCProcessed) {
                        // Once we find the first NPC, spawn the particles, and set firstNPCProcessed to true.
                        Instantiate(pickupParticles, transform.position, Quaternion.identity);
                        firstNPCProcessed = true;
                        needToChangePlayerBulletSprite = true;
                    }
                    
                    npc.GetComponent<npcProjectiles>().ChangeBulletToPhoton();
                    npc.GetComponent<npcProjectiles>().UpgradeBullet();
                }
            }

            // The player is upgraded and the pickup destroyed only when the search found an allied
            // NPC; otherwise the pickup stays in the scene.
            if(needToChangePlayerBulletSprite) {
                PlayerProjectiles playerProjectiles1 = GameObject.Find("Player1").GetComponent<PlayerProjectiles>();
                playerProjectiles1.ChangeBulletToPhoton();
                playerProjectiles1.UpgradeBullet();
                Destroy(gameObject);
            }
           
        }
    }

    private void DriftDownwards()
    {
        Vector3 vector3 = new Vector3();
        vector3.Set(0f, -driftRate, 0f);
        rigidbody2D.velocity = vector3;
    }
}
