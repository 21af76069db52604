/*
 * Animates a thruster by showing a random sprite from one of two arrays at a fixed rate, either on
 * the SpriteRenderer or, in the MainMenu scene, on a UI Image. Update drains a cooldown and, once
 * it runs out, swaps the sprite and refills it. MovingFast chooses between the normal and fly
 * arrays, and SetNewThrusters switches to the blue set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Thrusters : MonoBehaviour
{
    [SerializeField] Sprite[] normalThrusters;
    [SerializeField] Sprite[] flyThrusters;
    Image thrusterImage;
    SpriteRenderer spriteRenderer;
    /// <summary>
    /// The cooldown of 1 drains at 25 per second, so a new sprite is picked roughly every 0.04
    /// seconds.
    /// </summary>
    float animationRate = 25f;
    const float defaultAnimCooldown = 1f;
    float animCooldown;
    bool flying;
    bool useImage;
    bool useBlue;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animCooldown = defaultAnimCooldown;
        // Only the MainMenu scene finds and uses the Image component.
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            thrusterImage = GetComponent<Image>();
            useImage = true;   
        }
    }

    void Update()
    {
        if (animCooldown > 0f)
        {
            Countdown();
        }
        else
        {
            if (flying)
            {
                GetNewFlySprite();
            }
            else
            {
                GetNewNormalSprite();
            }
            ResetCooldown();
        }
    }

    public void SetNewThrusters()
    {
        useBlue = true;
    }

    public void MovingFast(bool fast)
    {
        flying = fast;
    }

    void Countdown()
    {
        animCooldown -= Time.deltaTime * animationRate;
    }

    void ResetCooldown()
    {
        animCooldown = defaultAnimCooldown;
    }

    void GetNewNormalSprite()
    {
        if (useImage && !useBlue)
        {
            thrusterImage.sprite = normalThrusters[Random.Range(0, normalThrusters.Length)];
        }
        else if (useBlue)
        {
            thrusterImage.sprite = flyThrusters[Random.Range(0, flyThrusters.Length)];
        }
        else
        {
            spriteRenderer.sprite = normalThrusters[Random.Range(0, normalThrusters.Length)];
        }
    }
    
    void GetNewFlySprite()
    {
        spriteRenderer.sprite = flyThrusters[Random.Range(0, flyThrusters.Length)];
    }
}
