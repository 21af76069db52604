using UnityEngine;

/// <summary>
/// Looping shield animation that moves to the next frame every 1/40 s, driven by the cooldown
/// below.
/// </summary>
public class Shield : MonoBehaviour
{
    [SerializeField]
    private Sprite[] shieldSprites;

    private SpriteRenderer spriteRenderer;

    private const float defaultAnimCooldown = 1f;
    private float animCooldown;
    private float animationRate = 40f;
    private int index;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animCooldown = defaultAnimCooldown;
    }

    // Update is called once per frame
    void Update()
    {
        if (animCooldown>0)
        {
            Countdown();
        } else
        {
            GetNewSprite();
            ResetCooldown();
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
        // Wraps to the first frame, so the animation loops for as long as the object lives.
        if (index > shieldSprites.Length - 1)
        {
            index = 0;
        }

        spriteRenderer.sprite = shieldSprites[index];
    }
}
