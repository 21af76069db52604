/*
 * Spawns a looping animated health pickup that drifts down at 2 units per second and, after 30
 * seconds of scaled time, waits until no camera renders it before destroying itself. Collection by
 * the player heals the player by 40 and, when SpawnManager reports allies, also heals every NPC
 * whose GetFightingWithPlayer is true. Collection by such an NPC heals every allied NPC, itself
 * included, and the player once. Either way the item sound and particles play a single time and
 * the pickup is removed.
 */
using UnityEngine;

public class HealthPickup : MonoBehaviour
{
    [SerializeField] private Sprite[] healthSprites;
    [SerializeField] private GameObject pickupParticles;
    private UIController uiController;
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rigidbody2D;
    private const float defaultAnimCooldown = 1.0f;
    private float animCooldown;
    private float animationRate = 25.0f;
    private int index;
    private const float defaultLifeTime = 30.0f;
    private float lifeTime;
    private float lifeRate = 1.0f;
    private float driftRate = 2.0f;
    private const int healthValue = 40;

    void Start()
    {
        uiController = GameObject.Find("HUD").GetComponent<UIController>();
        rigidbody2D = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animCooldown = defaultAnimCooldown;
        lifeTime = defaultLifeTime;
        DriftDownwards();
    }

    void Update()
    {
        if (animCooldown > 0.0f)
        {
            Countdown();
        }
        else
        {
            GetNewSprite();
            ResetCooldown();
        }

        if (lifeTime > 0.0f)
        {
            ReduceLifeTime();
        }
        else
        {
            // isVisible stays true while any camera renders the sprite, so an expired pickup that
            // is still on screen lingers until it leaves view.
            if (!spriteRenderer.isVisible)
            {
                Destroy(gameObject);
            }
        }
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
        index += 1;

        if (index > healthSprites.Length - 1)
        {
            index = 0;
        }

        spriteRenderer.sprite = healthSprites[index];
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            uiController.PlayItemClip();
            uiController.AddToPlayerHealth(healthValue);
            Instantiate(pickupParticles, transform.position, Quaternion.identity);

            // Requires an object named SpawnManager with a SpawnManager component; the NPC search
            // is skipped entirely when the ally count is zero.
            if (GameObject.Find("SpawnManager").GetComponent<SpawnManager>().GetAllyCount() > 0)
            {
                GameObject[] allNPCs = GameObject.FindGameObjectsWithTag("NPC");

                foreach (GameObject npc in allNPCs)
                {
                    if (npc.GetComponent<npcProjectiles>().GetFightingWithPlayer())
                    {
                        npc.GetComponent<NPCController>().AddToNPCHealth(healthValue);
                    }
                }
            }

            Destroy(gameObject);
        }
        else if (collision.tag == "NPC" && collision.GetComponent<npcProjectiles>().GetFightingWithPlayer())
        {
            bool healPlayer = false;
            bool destroyPickup = false;
            GameObject[] allNPCs = GameObject.FindGameObjectsWithTag("NPC");

            foreach (GameObject npc in allNPCs)
            {
                if (npc.GetComponent<npcProjectiles>().GetFightingWithPlayer())
                {
                    // healPlayer limits the clip and particles to the first ally found, while each
                    // ally still gets its 40 health.
                    if (!healPlayer)
                    {
                        uiController.PlayItemClip();
                        Instantiate(pickupParticles, transform.position, Quaternion.identity);
                        healPlayer = true;
                        destroyPickup = true; // destroy pickup if player or npc has collected it //
                    }

                    npc.GetComponent<NPCController>().AddToNPCHealth(healthValue);
                }
            }

            // Both flags are set together, so the player is healed and the pickup destroyed only
            // if at least one allied NPC was found.
            if (destroyPickup)
            {
                uiController.AddToPlayerHealth(healthValue);
                Destroy(gameObject);
            }
        }
    }

    private void DriftDownwards()
    {
        Vector3 driftVelocity = new Vector3();
        driftVelocity.Set(0.0f, -driftRate, 0.0f);
        rigidbody2D.velocity = driftVelocity;
    }
}
