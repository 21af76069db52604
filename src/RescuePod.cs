using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Blinking rescue pod that drifts down, is collected by the player or an allied NPC, and costs
/// 50000 points when destroyed by damage.
/// </summary>
public class RescuePod : MonoBehaviour
{
    private PlayerController playerController;

    [SerializeField]
    private GameObject damageSignalPanel;
    [SerializeField]
    private GameObject damageUpdatePanel;
    [SerializeField]
    private GameObject damageResolvePanel;
    private float damageSignalTime;
    private float damageUpdateTime;
    private float damageResolveTime;
    private float defaultDamageSignalTime = 0.4f;
    private float defaultDamageUpdateTime = 0.7f;
    private float defaultDamageResolveTime = 1f;

    private const float maxHealth = 140f;
    private const float defaultAnimCooldown = 1f;
    private const int pointsPenalty = -50000;

    /// <summary>
    /// The health field starts at 140 on creation; SetHealth can override it before damage is
    /// taken.
    /// </summary>
    private float currentHealth = maxHealth;
    private float animCooldown;
    private float animationRate = 25f;
    private float driftRate = 4f;
    private float lifeRate = 1f;

    private int index = 0;

    [SerializeField]
    private GameObject points;
    private TextMesh pointsText;
    [SerializeField]
    private GameObject pickupParticles;
    [SerializeField]
    private GameObject helpCanvas;
    [SerializeField]
    private GameObject helpText;
    [SerializeField]
    private GameObject explosion;

    [SerializeField]
    private ParticleSystem damageParticles;
    [SerializeField]
    private AudioClip damageClip;
    private AudioSource audioSource;
    
    private UIController uiController;

    [SerializeField]
    private Sprite[] podSprites;

    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rb2D;

    private const float defaultLifeTime = 25f;
    private float lifeTime;

    private const float defaultHelpLifeTime = 1f;
    private float helpLifeTime;
    private float helpLifeRate = 3f;

    private bool showHelpMessage = false;

    private float defaultWidth = 50f;
    private float damageWidth = 110f;
    [SerializeField]
    private RectTransform helpPanelRectTransform;
    private string defaultMessage = "Help!";
    private string damageMessage = "Don't shoot!";
    private const float defaultDontShootTime = 1f;
    private float dontShootTime;
    private bool resetMessage = false;
    private bool pointsDeducted = false;

    // Start is called before the first frame update
    void Start()
    {
        playerController = GameObject.Find("Player1").GetComponent<PlayerController>();
        audioSource = GetComponent<AudioSource>();
        uiController = GameObject.Find("HUD").GetComponent<UIController>();
        rb2D = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        
        animCooldown = defaultAnimCooldown;
        lifeTime = defaultLifeTime;
        helpLifeTime = defaultHelpLifeTime;

        DriftDownwards();
    }

    // Update is called once per frame
    void Update()
    {
        if (damageSignalTime>0f)
        {
            damageSignalTime -= Time.deltaTime;
        } else
        {
            // Each damage panel hides once its own timer runs out, so the three panels disappear
            // in order at 0.4, 0.7 and 1s.
            damageSignalPanel.SetActive(false);
        }

        if (damageUpdateTime > 0f)
        {
            damageUpdateTime -= Time.deltaTime;
        }
        else
        {
            damageUpdatePanel.SetActive(false);
        }

        if (damageResolveTime > 0f)
        {
            damageResolveTime -= Time.deltaTime;
        }
        else
        {
            damageResolvePanel.SetActive(false);
        }

        if (animCooldown>0)
        {
            Countdown();
        } else
        {
            GetNewSprite();
            ResetCooldown();
        }

        // After 25s the pod is removed only once it is off screen, so it never vanishes in view.
        if (lifeTime>0)
        {
            ReduceLifeTime();
        }
        else if(!spriteRenderer.isVisible)
        {
            Destroy(this.gameObject);
        }

        // The help message blinks by toggling every third of a second; after damage, blinking
        // pauses for 1s with "Don't shoot!" shown.
        if(showHelpMessage)
        {
            if(helpLifeTime>0f)
            {
                helpLifeTime -= Time.deltaTime * helpLifeRate;
            } else
            {
                helpCanvas.SetActive(!helpCanvas.activeSelf);
                helpLifeTime = defaultHelpLifeTime;
            }
        }
        else if(dontShootTime>0)
        {
            dontShootTime -= Time.deltaTime;
        } else
        {
            // This runs every frame once the don't-shoot timer has expired, and it also restores
            // blinking.
            ResetPanelMessage();
        }
        
    }

    private void OnBecameInvisible()
    {
        // Off screen the pod drifts faster; the new rate is applied to the velocity at once.
        driftRate = 10f;
        DriftDownwards();
    }

    private void OnBecameVisible()
    {
        driftRate = 4f;
    }

    public void SetDriftRate(float rate)
    {
        driftRate = rate;
    }

    public void SetHealth(float newHealth)
    {
        currentHealth = newHealth;
    }

    private void PlayDamageClip()
    {
        // If we already have an audio playing, stop it so we're not overlapping then restart again
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }

        // PlayOneShot sounds are not cut off by Stop on every Unity version, so clips may still
        // overlap.
        audioSource.PlayOneShot(damageClip);
    }

    private void ResetPanelMessage()
    {
        helpPanelRectTransform.sizeDelta = new Vector2(defaultWidth, helpPanelRectTransform.rect.height);
        showHelpMessage = true;
        helpText.GetComponent<Text>().text = defaultMessage;
    }

    public void SetDamageMessage()
    {
        helpPanelRectTransform.sizeDelta = new Vector2(damageWidth, helpPanelRectTransform.rect.height);
        helpCanvas.SetActive(true);
        showHelpMessage = false;
        helpText.GetComponent<Text>().text = damageMessage;
        dontShootTime = defaultDontShootTime;
    }

    /// <summary>
    /// called from update to count down from animation cooldown so we can swap into a new sprite
    /// </summary>
    private void Countdown()
    {
        animCooldown -= Time.deltaTime * animationRate;
    }

    /// <summary>
    /// called from update to counter down life time before we remove the blinking rescue pod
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
        // Wraps the frame index; an empty sprite array would still throw on the indexing below.
        if (index>podSprites.Length-1)
        {
            index = 0;
        }

        spriteRenderer.sprite = podSprites[index];
    }

    /// <summary>
    /// resolve what happens when the player or specific npc enemies interact with the rescue pod
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        switch (collision.tag)
        {
            case "Player":
                uiController.AddToPlayerRescuePods(1);
                Instantiate(pickupParticles, transform.position, Quaternion.identity);
                Destroy(this.gameObject);

                break;

            case "NPC":
                // Both components must be present on any collider tagged NPC, or GetComponent
                // returns null and this throws.
                if(collision.GetComponent<npcProjectiles>().GetFightingWithPlayer() || collision.GetComponent<NPCController>().GetLayer() == 14)
                {
                    uiController.AddToPlayerRescuePods(1);
                    Instantiate(pickupParticles, collision.transform.position, Quaternion.identity);
                    Destroy(this.gameObject);
                }
                break;
        }
    }

    public void DamagePod(float damage)
    {
        
        // The visual damage panels are skipped when the player hides them, but the sound, message
        // and health loss always apply.
        if (!playerController.GetHideSUR())
        {
            damageSignalPanel.SetActive(true);
            damageUpdatePanel.SetActive(true);
            damageResolvePanel.SetActive(true);
            damageSignalTime = defaultDamageSignalTime;
            damageUpdateTime = defaultDamageUpdateTime;
            damageResolveTime = defaultDamageResolveTime;
        }
        PlayDamageClip();
        SetDamageMessage();
        currentHealth -= damage;
        ShowDamage();
        CheckForDeath();
    }

    private void ShowDamage()
    {
        damageParticles.Play();
    }

    private void CheckForDeath()
    {
        if (currentHealth<=0f)
        {
            // The flag guards against a second penalty if more damage lands before Destroy takes
            // effect.
            if (!pointsDeducted)
            {
                SpawnPoints(pointsPenalty);
                pointsDeducted = true;
            }
            Explode();
            Destroy(this.gameObject);
            
        }
    }

    private void SpawnPoints(int pointsValue)
    {
        pointsText = Instantiate(points, transform.position, Quaternion.identity).GetComponent<TextMesh>();
        // The Points popup parses this text, so "-50000" takes 50000 off the score when it lands.
        pointsText.text = pointsValue.ToString();
        pointsText.color = Color.red;
    }

    /// <summary>
    /// spawn an explosion where the rescue pod was destroyed because it was damaged.
    /// </summary>
    private void Explode()
    {
        Instantiate(explosion, transform.position, Quaternion.identity);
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
        rb2D.velocity = newVelocity;
    }

    

    

}
