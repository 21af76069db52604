/*
 * Runs a falling pickup with the same sprite flipbook, downward drift and lifetime handling as the
 * cannon pickup, but it grants the electro bullet and raises its level. A player touch upgrades
 * the player, and also every NPC fighting with the player when SpawnManager reports any allies. An
 * NPC touch is handled only when that NPC is fighting with the player. It then upgrades all such
 * NPCs and the player, spawns particles once and destroys the pickup. A touch from any other
 * collider is ignored.
 */
using UnityEngine;

public class ElectroUpgrade : MonoBehaviour
{
    [SerializeField]
    private Sprite[] upgradeSprites;
    [SerializeField]
    private GameObject pickupParticles;

    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rigidbody2D;

    private const float defaultAnimCooldown = 1.0f;
    /// <summary>
    /// Counts down from 1.0 at animationRate 25, so the sprite advances roughly every 0.04 s.
    /// </summary>
    private float animCooldown;
    private int index;

    private const float defaultLifeTime = 30.0f;
    /// <summary>
    /// Counts down from 30.0 at lifeRate 1, giving about 30 seconds before the pickup may be
    /// removed.
    /// </summary>
    private float lifeTime;

    private float animationRate = 25.0f;
    private float driftRate = 2.0f;
    private float lifeRate = 1.0f;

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
        if (animCooldown > 0f)
        {
            Countdown();
        }
        else
        {
            GetNewSprite();
            ResetCooldown();
        }

        if (lifeTime > 0f)
        {
            ReduceLifeTime();
        } else {
            // After its life ends, the pickup is destroyed only once its renderer is no longer
            // visible, so it never disappears on screen.
            if (spriteRenderer.isVisible == false)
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
        index++;
        // Wraps to 0 after the last sprite. The list must not be empty, because with none, element
        // 0 is read and throws.
        if (index > upgradeSprites.Length - 1)
        {
            index = 0;
        }
        spriteRenderer.sprite = upgradeSprites[index];
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            UIController hudScript = GameObject.Find("HUD").GetComponent<UIController>();
            hudScript.PlayItemClip();
            PlayerProjectiles playerProjectilesScript = collision.gameObject.GetComponent<PlayerProjectiles>();
            playerProjectilesScript.ChangeBulletToElectro();
            playerProjectilesScript.UpgradeBullet();
            Instantiate(pickupParticles, transform.position, Quaternion.identity);
            // The NPC scan runs only when SpawnManager reports at least one ally.
            if (GameObject.Find("SpawnManager").GetComponent<SpawnManager>().GetAllyCount() > 0)
            {
                GameObject[] npcPool = GameObject.FindGameObjectsWithTag("NPC");
                foreach (GameObject npc in npcPool)
                {
                    if (npc.GetComponent<npcProjectiles>().GetFightingWithPlayer())
                    {
                        npc.GetComponent<npcProjectiles>().ChangeBulletToElectro();
                        npc.GetComponent<npcProjectiles>().UpgradeBullet();
                    }
                }
            }
            Destroy(gameObject);
        }
        else if(collision.tag == "NPC" && collision.GetComponent<npcProjectiles>().GetFightingWithPlayer())
        {
            // npcFirstTouch limits the particles to a single spawn. touchingNPC records that some
            // NPC took the upgrade.
            bool npcFirstTouch = false;
            bool touchingNPC = false;
            UIController hudScript = GameObject.Find("HUD").GetComponent<UIController>();
            // Only an NPC fighting with the player takes the pickup, as with the shield pickup.
            hudScript.PlayItemClip();
            GameObject[] npcPool = GameObject.FindGameObjectsWithTag("NPC");
            foreach (GameObject npc in npcPool)
            {
                // The touching NPC itself passes this check, so touchingNPC ends true whenever the
                // tag search finds it.
                if (npc.GetComponent<npcProjectiles>().GetFightingWithPlayer())
                {
                    if (npcFirstTouch == false)
                    {
                        Instantiate(pickupParticles, transform.position, Quaternion.identity);
                        npcFirstTouch = true;
                        touchingNPC = true;
                    }
                    npc.GetComponent<npcProjectiles>().ChangeBulletToElectro();
                    npc.GetComponent<npcProjectiles>().UpgradeBullet();
                }
            }
            // The player is upgraded and the pickup destroyed only after at least one NPC took the
            // upgrade.
            if (touchingNPC)
            {
                PlayerProjectiles playerProjectilesScript = GameObject.Find("Player1").GetComponent<PlayerProjectiles>();
                playerProjectilesScript.ChangeBulletToElectro();
                playerProjectilesScript.UpgradeBullet();
                Destroy(gameObject);
            }
        }
    }

    private void DriftDownwards()
    {
        Vector3 vector3 = new Vector3();
        // Sets a fixed velocity of (0, -2, 0) once; nothing else in this class changes it.
        vector3.Set(0f, -driftRate, 0f);
        rigidbody2D.velocity = vector3;
    }
}
