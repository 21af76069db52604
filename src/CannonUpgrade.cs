/*
 * Runs a falling pickup that animates through a sprite list and hands out the cannon bullet
 * upgrade when touched. Start caches the rigidbody and renderer, then gives the object a fixed
 * downward velocity. Update runs two timers side by side: a short animation timer that advances
 * the sprite, and a life timer. When the life timer reaches zero, the object is removed only once
 * its renderer is no longer visible. OnTriggerEnter2D uses the tag of the touching collider to
 * choose who gets the upgrade. It also plays the HUD item sound, spawns the particle prefab and
 * destroys the pickup.
 */
using UnityEngine;

public class CannonUpgrade : MonoBehaviour
{
    [SerializeField]
    private Sprite[] upgradeSprites;
    [SerializeField]
    private GameObject pickupParticles;

    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rigidbody2D;

    private const float defaultAnimCooldown = 1.0f;
    /// <summary>
    /// Counts down from 1.0 at 25 per second, so the sprite changes roughly every 0.04 s. The frame
    /// that swaps the sprite only resets the timer and does not count down.
    /// </summary>
    private float animCooldown;
    /// <summary>
    /// Starts at 0 but is incremented before use, so the first swap shows element 1 and element 0
    /// appears only after the wrap.
    /// </summary>
    private int index;

    private const float defaultLifeTime = 30.0f;
    /// <summary>
    /// Counts down from 30.0 at lifeRate 1, so the pickup lives about 30 seconds before it may be
    /// removed.
    /// </summary>
    private float lifeTime;

    private float animationRate = 25.0f;
    private float driftRate = 2.0f;
    private float lifeRate = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        // Must be fetched before DriftDownwards runs, because that method writes this rigidbody's
        // velocity.
        rigidbody2D = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        animCooldown = defaultAnimCooldown;
        lifeTime = defaultLifeTime;
        DriftDownwards();
    }

    // Update is called once per frame
    void Update()
    {
        if(animCooldown > 0f) {
            Countdown();
        } else {
            GetNewSprite();
            ResetCooldown();
        }

        if(lifeTime > 0f) {
            ReduceLifeTime();
        } else {
            // Once its life is spent, the pickup waits until it is off every camera, so it never
            // vanishes in view.
            if(spriteRenderer.isVisible == false) {
                Destroy(gameObject);
            }
        }
    }

    private void Countdown() {
        animCooldown -= Time.deltaTime * animationRate;
    }

    private void ReduceLifeTime() {
        lifeTime -= Time.deltaTime * lifeRate;
    }

    private void ResetCooldown() {
        animCooldown = defaultAnimCooldown;
    }

    private void GetNewSprite() {
        index++;
        // Wraps past the last element. With 4 sprites the index runs 1, 2, 3, then 4 becomes 0.
        // The array needs at least one sprite, because with none, element 0 is read and throws.
        if(index > upgradeSprites.Length - 1) {
            index = 0;
        }
        spriteRenderer.sprite = upgradeSprites[index];
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        // A player touch upgrades that player's PlayerProjectiles. It also upgrades every NPC
        // whose GetFightingWithPlayer is true, but the NPC scan is skipped when SpawnManager
        // reports no allies.
        if(collision.tag == "Player") {
            UIController hudScript = GameObject.Find("HUD").GetComponent<UIController>();
            hudScript.PlayItemClip();
            PlayerProjectiles playerProjectilesScript = collision.gameObject.GetComponent<PlayerProjectiles>();
            playerProjectilesScript.ChangeBulletToCannon();
            playerProjectilesScript.UpgradeBullet();
            Instantiate(pickupParticles, transform.position, Quaternion.identity);
            if (GameObject.Find("SpawnManager").GetComponent<SpawnManager>().GetAllyCount() > 0) {
                GameObject[] npcPool = GameObject.FindGameObjectsWithTag("NPC");
                foreach (GameObject npc in npcPool)
                {
                    if (npc.GetComponent<npcProjectiles>().GetFightingWithPlayer())
                    {
                        npc.GetComponent<npcProjectiles>().ChangeBulletToCannon();
                        npc.GetComponent<npcProjectiles>().UpgradeBullet();
                    }
                }
            }
            Destroy(gameObject);
        } else if(collision.tag == "NPC") {
            // npcFirstTouch keeps the particles to one spawn per pickup. touchingNPC records that
            // at least one NPC received the upgrade.
            bool npcFirstTouch = false;
            bool touchingNPC = false;
            UIController hudScript = GameObject.Find("HUD").GetComponent<UIController>();
            // An NPC that is fighting with the player or sits on layer 14 upgrades itself and the
            // NPCs fighting with the player.
            if(collision.GetComponent<npcProjectiles>().GetFightingWithPlayer() || collision.GetComponent<NPCController>().GetLayer() == 14) {
                hudScript.PlayItemClip();
                GameObject[] npcPool = GameObject.FindGameObjectsWithTag("NPC");
                foreach (GameObject npc in npcPool)
                {
                    // The particles spawn on the first pass through the loop, whichever NPC comes
                    // first, so they appear once whenever the tag search finds any NPC.
                    if (npcFirstTouch == false)
                    {
                        Instantiate(pickupParticles, transform.position, Quaternion.identity);
                        npcFirstTouch = true;
                        touchingNPC = true;
                    }
                    // The touching NPC is upgraded even when it is not fighting with the player,
                    // which is the layer 14 case.
                    if (npc == collision.gameObject || npc.GetComponent<npcProjectiles>().GetFightingWithPlayer())
                    {
                        npc.GetComponent<npcProjectiles>().ChangeBulletToCannon();
                        npc.GetComponent<npcProjectiles>().UpgradeBullet();
                    }
                }
                // An ally fighting with the player takes it for the player as well, as the other
                // weapon pickups do; a layer 14 NPC keeps it to itself.
                if (collision.GetComponent<npcProjectiles>().GetFightingWithPlayer())
                {
                    PlayerProjectiles playerProjectilesScript = GameObject.Find("Player1").GetComponent<PlayerProjectiles>();
                    playerProjectilesScript.ChangeBulletToCannon();
                    playerProjectilesScript.UpgradeBullet();
                }
                // The intro text component is optional; when present, its panel is closed.
                NPCIntroText introTextScript = collision.GetComponent<NPCIntroText>();
                if (introTextScript)
                {
                    introTextScript.DisablePanel();
                }
                Destroy(gameObject);
            } else {
                // The touching NPC is neither fighting with the player nor on layer 14. The item
                // sound plays before the scan, so it is heard even when no ally is found and the
                // pickup stays.
                hudScript.PlayItemClip();
                GameObject[] npcPool = GameObject.FindGameObjectsWithTag("NPC");
                foreach (GameObject npc in npcPool)
                {
                    if (npc.GetComponent<npcProjectiles>().GetFightingWithPlayer())
                    {
                        if(npcFirstTouch == false) {
                            Instantiate(pickupParticles, transform.position, Quaternion.identity);
                            npcFirstTouch = true;
                            touchingNPC = true;
                        }
                        npc.GetComponent<npcProjectiles>().ChangeBulletToCannon();
                        npc.GetComponent<npcProjectiles>().UpgradeBullet();
                    }
                }
                // The player is upgraded and the pickup destroyed only after some NPC fighting
                // with the player took the upgrade.
                if (touchingNPC)
                {
                    PlayerProjectiles playerProjectilesScript = GameObject.Find("Player1").GetComponent<PlayerProjectiles>();
                    playerProjectilesScript.ChangeBulletToCannon();
                    playerProjectilesScript.UpgradeBullet();
                    Destroy(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Sets the velocity to (0, -2, 0) once. Nothing else in this class changes the velocity
    /// afterwards.
    /// </summary>
    private void DriftDownwards() {
        Vector3 vector3 = new Vector3();
        vector3.Set(0f, - driftRate, 0f);
        rigidbody2D.velocity = vector3;
    }
}
