/*
 * Spawns an animated extra-life pickup that is given a downward velocity of 2 units per second at
 * start, loops through its sprites and destroys itself after 20 seconds of scaled time if nobody
 * collects it. Touching the player, or an NPC whose GetFightingWithPlayer returns true, plays the
 * HUD item sound, adds a life, spawns pickup particles and removes the pickup.
 */
using UnityEngine;

public class ExtraLife : MonoBehaviour
{
    [SerializeField] private Sprite[] shipSprites;
    [SerializeField] private GameObject pickupParticles;
    private UIController uiController;
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rigidbody2D;
    private const float defaultAnimCooldown = 1.0f;
    private float animCooldown;
    private float animationRate = 25.0f;
    private int index;
    private const float defaultLifeTime = 20.0f;
    private float lifeTime;
    private float lifeRate = 1.0f;
    private float driftRate = 2.0f;

    void Start()
    {
        // Requires an object named HUD carrying a UIController, or Start throws.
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
            Destroy(gameObject);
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

    /// <summary>
    /// The index wraps to 0 after the last sprite, so the animation loops; the first swap shows
    /// sprite 1, so sprite 0 first appears only after the first wrap.
    /// </summary>
    private void GetNewSprite()
    {
        index += 1;

        if (index > shipSprites.Length - 1)
        {
            index = 0;
        }

        spriteRenderer.sprite = shipSprites[index];
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            uiController.PlayItemClip();
            uiController.AddToPlayerLives();
            Instantiate(pickupParticles, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
        else if (collision.tag == "NPC")
        {
            // Assumes every NPC-tagged collider has an npcProjectiles component; an NPC for which
            // the check is false leaves the pickup in place.
            if (collision.GetComponent<npcProjectiles>().GetFightingWithPlayer())
            {
                uiController.PlayItemClip();
                uiController.AddToPlayerLives();
                Instantiate(pickupParticles, transform.position, Quaternion.identity);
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
