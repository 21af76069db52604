/*
 * Runs a destructible cage holding a Prisoner: it animates through its sprites, shows a fading
 * health bar, gives hit feedback and frees the prisoner once health falls to zero. DamageCage is
 * the entry point for hits. It resets the feedback timers, reveals the bars, scales the damage by
 * the DamageCircle's multiplier and then calls CheckForDeath, which awards score once through the
 * HUD's UIController. Update drives the panel timers, the sprite animation, the bar fade and fill,
 * and a 55 second lifetime after which the cage disappears with no explosion or score.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cage : MonoBehaviour
{
    [SerializeField] private GameObject damageSignalPanel;
    [SerializeField] private GameObject damageUpdatePanel;
    [SerializeField] private GameObject damageResolvePanel;
    
    private float damageSignalTime;
    private float damageUpdateTime;
    private float damageResolveTime;
    
    private float defaultDamageSignalTime = 0.4f;
    private float defaultDamageUpdateTime = 0.7f;
    private float defaultDamageResolveTime = 1;
    /// <summary>
    /// Nothing here changes this, so Start hides the three panels and DamageCage never shows them.
    /// </summary>
    private bool hideSUR = true;

    private const float powerValue = 20f;
    
    private const int scoreValue = 25000;

    private bool pointsAdded;

    [SerializeField] private GameObject healthBar;
    
    [SerializeField] private GameObject enemyHealthMask;
    [SerializeField] private GameObject enemyHealthBorder;
    
    private float healthFadeRate = 0.85f;
    /// <summary>
    /// Measured against a maxHealth of 500. At 165 or below, the bars stay visible after a hit
    /// instead of fading.
    /// </summary>
    private float alwaysVisibleThreshold = 165f;
    private float timeSinceTakingDamage;
    private float timeUntilFade = 1f;
    private float fadeLerpFraction;
    
    [SerializeField] private DamageCircle damageCircle;

    private const float maxHealth = 500f;
    private float currentHealth;

    [SerializeField] private GameObject explosion;

    private float healthRate = 10f;

    [SerializeField] private ParticleSystem damageParticles;

    [SerializeField] private AudioClip damageClip;

    Color defaultHealthColor = Color.red;
    Color defaultMaskColor = Color.black;
    Color defaultBorderColor = Color.white;

    AudioSource audioSource;

    UIController uiController;
    [SerializeField] private Prisoner prisoner;

    [SerializeField] private Sprite[] cageSprites;
    SpriteRenderer spriteRenderer;

    private float animationRate = 25f;
    private const float defaultAnimCooldown = 1f;
    private float animCooldown;

    [SerializeField] private Rigidbody2D rb2D;
    private float driftRate = 2f;

    int index;

    [SerializeField] private GameObject points;
    TextMesh pointsText;

    private const float defaultLifeTime = 55f;
    private float lifeTime;
    private float lifeRate = 1f;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // Needs a scene object named HUD that carries a UIController; otherwise this line throws.
        uiController = GameObject.Find("HUD").GetComponent<UIController>();
        currentHealth = maxHealth;
        spriteRenderer = GetComponent<SpriteRenderer>();

        animCooldown = defaultAnimCooldown;

        lifeTime = defaultLifeTime;

        if (hideSUR)
        {
            damageSignalPanel.SetActive(false);
            damageUpdatePanel.SetActive(false);
            damageResolvePanel.SetActive(false);
        }

        // Passing true sets the fraction to 1 before adding the frame step, and Color.Lerp clamps,
        // so the bars start fully transparent.
        FadeHealthBars(true);
    }

    // Update is called once per frame
    void Update()
    {
        // Each panel is switched off every frame once its timer runs out, so a shown panel would
        // last 0.4, 0.7 or 1 second after the latest hit.
        if (damageSignalTime > 0)
        {
            damageSignalTime -= Time.deltaTime;
        }
        else
        {
            damageSignalPanel.SetActive(false);
        }

        if (damageUpdateTime > 0)
        {
            damageUpdateTime -= Time.deltaTime;
        }
        else
        {
            damageUpdatePanel.SetActive(false);
        }

        if (damageResolveTime > 0)
        {
            damageResolveTime -= Time.deltaTime;
        }
        else
        {
            damageResolvePanel.SetActive(false);
        }

        // The cooldown starts at 1 and drains at 25 per second, so the sprite changes about every
        // 0.04 seconds.
        if (animCooldown > 0)
        {
            Countdown();
        }
        else
        {
            GetNewSprite();
            ResetCooldown();
        }

        // After a hit the bars wait 1 second, then fade over about 1.2 seconds (1 / 0.85), unless
        // health is at or below the threshold.
        if (timeSinceTakingDamage < timeUntilFade)
        {
            timeSinceTakingDamage += Time.deltaTime;
        }
        else if (currentHealth > alwaysVisibleThreshold && fadeLerpFraction < 1)
        {
            FadeHealthBars();
        }

        UpdateEnemyHealth();

        if(lifeTime > 0)
        {
            ReduceLifeTime();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void SetVelocity(Vector3 newVelocity)
    {
        rb2D.velocity = newVelocity;
    }

    void UpdateEnemyHealth()
    {
        float currentHealthFraction = currentHealth / maxHealth;

        // The fill moves a 10 × deltaTime share of the gap each frame instead of jumping. For
        // example, health of 250 eases the fill toward 0.5.
        healthBar.GetComponent<Image>().fillAmount = Mathf.Lerp(healthBar.GetComponent<Image>().fillAmount, currentHealthFraction, Time.deltaTime * healthRate);
    }
    
    void FadeHealthBars(bool dead = false)
    {
        if (dead)
        {
            fadeLerpFraction = 1;
        }

        fadeLerpFraction += Time.deltaTime * healthFadeRate;
        
        healthBar.GetComponent<Image>().color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
        enemyHealthMask.GetComponent<Image>().color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
        enemyHealthBorder.GetComponent<Image>().color = Color.Lerp(defaultBorderColor, Color.clear, fadeLerpFraction);
    }
    
    void RevealHealthBars()
    {
        healthBar.GetComponent<Image>().color = defaultHealthColor;
        enemyHealthMask.GetComponent<Image>().color = defaultMaskColor;
        enemyHealthBorder.GetComponent<Image>().color = defaultBorderColor;
    }

    void PlayDamageClip()
    {
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }

        audioSource.PlayOneShot(damageClip);
    }

    void SpawnPoints(int pointsValue, bool isBonus = false)
    {
        if (isBonus)
        {
            // The bonus text is raised 1.5 units so it does not overlap the regular score text
            // spawned at the cage's position.
            Vector3 spawnPos = transform.position;
            spawnPos.y += 1.5f;
            pointsText = Instantiate(points, spawnPos, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.GetComponent<Points>().SetIsBonus(true);
            pointsText.text = "Skill Bonus: " + pointsValue.ToString();
        }
        else
        {
            pointsText = Instantiate(points, transform.position, Quaternion.identity).GetComponent<TextMesh>();
            pointsText.text = pointsValue.ToString();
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

    void ResetCooldown()
    {
        animCooldown = defaultAnimCooldown;
    }

    void GetNewSprite()
    {
        index++;
        // The index wraps to 0 after the last sprite. Since it starts at 0, the first change shows
        // cageSprites[1], and the array needs at least one sprite.
        if(index > cageSprites.Length - 1)
        {
            index = 0;
        }

        spriteRenderer.sprite = cageSprites[index];
    }

    public void DamageCage(float damage)
    {
        if (!hideSUR)
        {
            damageSignalPanel.SetActive(true);
            damageUpdatePanel.SetActive(true);
            damageResolvePanel.SetActive(true);
        }

        damageSignalTime = defaultDamageSignalTime;
        damageUpdateTime = defaultDamageUpdateTime;
        damageResolveTime = defaultDamageResolveTime;

        fadeLerpFraction = 0;
        timeSinceTakingDamage = 0;
        RevealHealthBars();
        PlayDamageClip();
        // This call happens before the multiplier is read, so whatever it changes already applies
        // to this hit. With a multiplier of 0.5, a 7 damage hit removes 10.5 health.
        damageCircle.IncreaseDamageRadius(false);
        currentHealth -= (damage * (1 + damageCircle.GetDamageMultiplier()));
        ShowDamage();
        CheckForDeath();
    }

    void ShowDamage()
    {
        damageParticles.Play();
    }

    void CheckForDeath()
    {
        if (currentHealth <= 0)
        {
            prisoner.SetVelocity(Vector3.zero);
            prisoner.SetFreed(true);
            Explode();
            // This flag keeps score from being awarded twice. Destroy only takes effect at the end
            // of the frame, so another hit can reach this check first.
            if (!pointsAdded)
            {
                pointsAdded = true;
                uiController.IncrementTransportKills(scoreValue);
                SpawnPoints(scoreValue);

                if (damageCircle.GetCircleRadius() > 1f)
                {
                    // The cast applies to the radius before the multiplication, so a radius of 2.7
                    // gives 2 × 5000 = 10000.
                    int playerBonus = (int)damageCircle.GetCircleRadius() * 5000;
                    uiController.AddToTransportScore(playerBonus);
                    SpawnPoints(playerBonus, true);
                }
                
            }
            
            Destroy(this.gameObject);
        }
    }

    void Explode()
    {
        Instantiate(explosion, this.transform.position, Quaternion.identity);
    }

    void DriftDownwards()
    {
        Vector3 driftDirection;
        driftDirection = new Vector3();
        driftDirection.Set(0, -driftRate, 0);
        rb2D.velocity = driftDirection;
    }
}
