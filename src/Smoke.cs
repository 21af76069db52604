using UnityEngine;

/// <summary>
/// One-shot smoke animation: plays the frames once, hides the sprite, then waits 1s before it is
/// destroyed.
/// </summary>
public class Smoke : MonoBehaviour
{
    [SerializeField]
    private Sprite[] smokeSprites;

    private SpriteRenderer spriteRenderer;

    private const float defaultAnimCooldown = 1f;
    private const float defaultLifeTime = 1f;
    private float animCooldown;
    private float animationRate = 25f;
    private float lifeRate = 1f;
    private float lifeTime;
    private int index;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animCooldown = defaultAnimCooldown;
        lifeTime = defaultLifeTime;
    }

    // Update is called once per frame
    void Update()
    {
        // The last frame still runs out its cooldown, so it shows for a full animation step
        // before the sprite is hidden.
        if (index<smokeSprites.Length-1 || animCooldown > 0)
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
        } else
        {
            // The sprite is hidden first so SmokeDone reports true during the 1s wait before
            // Destroy.
            spriteRenderer.enabled = false;
            if (lifeTime>0)
            {
                ReduceLifeTime();
            } else
            {
                Destroy(this.gameObject);
            }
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
    /// called from update to counter down life time before we remove the smoke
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
        // With the guard in Update the wrap here is never reached.
        if (index > smokeSprites.Length - 1)
        {
            index = 0;
        }

        spriteRenderer.sprite = smokeSprites[index];
    }

    /// <summary>
    /// used to return whether the smoke has been triggered since we cannot use bools for GameObjects
    /// </summary>
    /// <returns>boolean value to indicate if the smoke sprite is done rendering</returns>
    public bool SmokeDone()
    {
        // Returns true once the frames are finished, even though the object still exists for
        // another second.
        return !spriteRenderer.enabled;
    }
}
