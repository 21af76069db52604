/*
 * Plays the charge sprites once, advancing a frame each time the cooldown runs out, then hides the
 * renderer and destroys the object once lifeTime is no longer positive. Unlike the pickups, it
 * stops at the last sprite instead of wrapping.
 */
using UnityEngine;

public class FullPower : MonoBehaviour
{
    [SerializeField] private Sprite[] chargeSprites;
    private SpriteRenderer spriteRenderer;
    private const float defaultAnimCooldown = 1.0f;
    private float animCooldown;
    /// <summary>
    /// At 60 fps each frame removes 40/60 ≈ 0.67 from the 1.0 cooldown (1.0, 0.33, -0.33), so a new
    /// sprite appears every third frame.
    /// </summary>
    private float animationRate = 40.0f;
    private int index;
    private const float defaultLifeTime = 1.0f;
    private float lifeTime;
    private float lifeRate = 1.0f;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animCooldown = defaultAnimCooldown;
    }

    void Update()
    {
        if (index < chargeSprites.Length - 1)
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
        }
        else
        {
            spriteRenderer.enabled = false;

            if (lifeTime > 0.0f)
            {
                ReduceLifeTime();
            }
            else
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

        if (index > chargeSprites.Length - 1)
        {
            index = 0;
        }

        spriteRenderer.sprite = chargeSprites[index];
    }
}
