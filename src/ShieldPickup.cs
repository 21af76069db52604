using UnityEngine;

/// <summary>
/// Falling shield pickup that gives the player 10s of shield when it is touched by the player or by
/// an NPC fighting alongside them.
/// </summary>
public class ShieldPickup : MonoBehaviour
{
    private const float defaultShieldDuration = 10f;

    [SerializeField]
    private Sprite[] shieldSprites;
    [SerializeField]
    private GameObject pickupParticles;
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rigidbody2D;

    private const float defaultAnimCooldown = 1f;
    private const float defaultLifeTime = 15f;
    private float animCooldown;
    private float animationRate = 25f;
    private float driftRate = 2f;
    private float lifeRate = 1f;
    private float lifeTime;

    private int index = 0;

    // Start is called before the first frame update
    void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animCooldown = defaultAnimCooldown;
        lifeTime = defaultLifeTime;
        DriftDownwards();
    }

    // Update is called once per frame
    void Update()
    {
        if (animCooldown > 0)
        {
            Countdown();
        }
        else
        {
            GetNewSprite();
            ResetCooldown();
        }

        // After 15s the pickup is removed only when it is off screen.
        if (lifeTime > 0)
        {
            ReduceLifeTime();
        }
        else if (!spriteRenderer.isVisible)
        {
            Destroy(this.gameObject);
        }


    }

    /// <summary>
    /// called from update to count down from animation cooldown so we can swap into a new sprite
    /// </summary>
    private void Countdown()
    {
        animCooldown -= Time.deltaTime * animationRate;
    }

    /// <summary>
    /// called from update to counter down life time before we remove the blinking shield pickup
    /// </summary>
    private void ReduceLifeTime()
    {
        lifeTime -= Time.deltaTime * lifeRate;
    }

    /// <summary>
    /// called when we get a new sprite to put back the animation cooldown to 1
    /// </summary>
    private void ResetCooldown()
    {
        animCooldown = defaultAnimCooldown;
    }

    /// <summary>
    /// called to update the renderer with a new sprite in the animation
    /// </summary>
    private void GetNewSprite()
    {
        index++;
        if (index > shieldSprites.Length - 1)
        {
            index = 0;
        }

        spriteRenderer.sprite = shieldSprites[index];
    }

    /// <summary>
    /// resolve what happens when the player or specific npc enemies interact with the shield pickup
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Player contact uses the component of the touching object.
        if (collision.tag == "Player")
        {
            UIController uiController = GameObject.Find("HUD").GetComponent<UIController>();
            uiController.PlayItemClip();
            PlayerController playerController = collision.gameObject.GetComponent<PlayerController>();
            playerController.ActivateShield();
            playerController.SetShieldDuration(defaultShieldDuration);
            Instantiate(pickupParticles, transform.position, Quaternion.identity);
            Destroy(this.gameObject);
        } else if (collision.tag == "NPC" && collision.GetComponent<npcProjectiles>().GetFightingWithPlayer())
        {
            UIController uiController = GameObject.Find("HUD").GetComponent<UIController>();
            uiController.PlayItemClip();
            PlayerController playerController = GameObject.Find("Player1").GetComponent<PlayerController>();
            playerController.ActivateShield();
            playerController.SetShieldDuration(defaultShieldDuration);
            Instantiate(pickupParticles, transform.position, Quaternion.identity);
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// set the velocity going down the screen
    /// </summary>
    private void DriftDownwards()
    {
        Vector3 newVelocity = new Vector3();
        //newVelocity.Set driftRate on the Y axis so we move down towards the player
        //don't change the X or Z axis though
        newVelocity.Set(0, -driftRate, 0);
        // Velocity is set once, so later changes to driftRate have no effect.
        rigidbody2D.velocity = newVelocity;
    }
}
