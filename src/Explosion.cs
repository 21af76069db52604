/*
 * Plays an explosion as a one-shot sprite animation and, unless the PlayerController reports
 * GetHideSUR as true, times three panels: the signal panel shows at once and hides after 0.4 s,
 * the update panel appears after 0.4 s and the resolve panel after 0.6 s. Once the last sprite has
 * been assigned, Update switches the renderer off, which makes ExplosionDone return true, and
 * destroys the object about one second later. PlayExplosionClip plays at the volume read from the
 * AudioManager in Start.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    private PlayerController playerController;
    [SerializeField] private GameObject signalPanel;
    [SerializeField] private GameObject updatePanel;
    [SerializeField] private GameObject resolvePanel;
    private float defaultSignalTime = 0.4f;
    private float defaultUpdateTime = 0.4f;
    private float defaultResolveTime = 0.6f;
    private float signalTime;
    private float updateTime;
    private float resolveTime;
    [SerializeField] private Sprite[] explosionSprites;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip explosionClip;
    private SpriteRenderer spriteRenderer;
    private const float defaultAnimCooldown = 1.0f;
    private float animCooldown;
    private float animationRate = 25.0f;
    private int index;
    private const float defaultLifeTime = 1.0f;
    private float lifeTime;
    private float lifeRate = 1.0f;

    void Start()
    {
        // Start throws unless the scene has an object named Player1 with a PlayerController and
        // one named AudioManager with an AudioManager.
        playerController = GameObject.Find("Player1").GetComponent<PlayerController>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animCooldown = defaultAnimCooldown;
        lifeTime = defaultLifeTime;

        if (!playerController.GetHideSUR())
        {
            signalPanel.SetActive(true);
            signalTime = defaultSignalTime;
            updateTime = defaultUpdateTime;
            resolveTime = defaultResolveTime;
        }

        audioSource.volume = GameObject.Find("AudioManager").GetComponent<AudioManager>().GetSoundVolume();
    }

    void Update()
    {
        if (signalTime > 0.0f)
        {
            signalTime -= Time.deltaTime;
        }
        else
        {
            signalPanel.SetActive(false);
        }

        // GetHideSUR is read every frame, so if it turns false later, the update and resolve
        // timers are still zero and both panels appear at once.
        if (!playerController.GetHideSUR())
        {
            if (updateTime > 0.0f)
            {
                updateTime -= Time.deltaTime;
            }
            else
            {
                updatePanel.SetActive(true);
            }

            if (resolveTime > 0.0f)
            {
                resolveTime -= Time.deltaTime;
            }
            else
            {
                resolvePanel.SetActive(true);
            }
        }

        // At 60 fps each step removes 25/60 ≈ 0.42 from the 1.0 cooldown, so it goes 1.0, 0.58,
        // 0.17, -0.25 and the fourth frame swaps the sprite; each sprite therefore stays about
        // four frames.
        if (index < explosionSprites.Length - 1)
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
            // From here on ExplosionDone reports true, and lifeTime counts down about one second
            // of scaled time before the object is destroyed.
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

        if (index > explosionSprites.Length - 1)
        {
            index = 0;
        }

        spriteRenderer.sprite = explosionSprites[index];
    }

    public bool ExplosionDone()
    {
        return (!spriteRenderer.enabled);
    }

    public void PlayExplosionClip()
    {
        audioSource.PlayOneShot(explosionClip);
    }
}
