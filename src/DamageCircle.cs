/*
 * Runs a circle, a child of an enemy, whose x scale becomes a damage multiplier shown as a "Damage
 * x" label. Start reads the parent's name to choose a horizontal width threshold and a growth
 * multiplier for that enemy kind. IncreaseDamageRadius grows the scale by an amount set by the
 * player's bullet type and level. Each frame Update shrinks it through DecreaseDamageRadius and
 * refreshes the label. Every change recomputes scaleRadius from the x scale and damageMultiplier
 * as a quarter of it, and GetDamageMultiplier returns that value.
 */
using UnityEngine;

public class DamageCircle : MonoBehaviour
{
    [SerializeField]
    private GameObject multiplierText;

    /// <summary>
    /// Both references are found by object name in Start, so objects named "Player1" and
    /// "SpawnManager" must exist by then.
    /// </summary>
    private SpawnManager spawnManager;
    private PlayerProjectiles playerProjectiles;

    private Vector3 newScale;
    private float scaleRadius;
    private float damageMultiplier;

    private string enemyParent;

    private float radiusIncreaseRate = 3.75f;
    /// <summary>
    /// Start adjusts this per enemy kind: Type1 becomes 8, Type2 and the transport 3 and 3.5, the
    /// turret 5 and the cage 4.5. Type3, Type5 and the orb cannon keep 1, while Type4 is replaced
    /// by 0.55.
    /// </summary>
    private float enemyTypeMultiplier = 1.0f;
    /// <summary>
    /// While the player fires, the circle shrinks fast only if the player is farther than this
    /// distance horizontally from the circle.
    /// </summary>
    private float widthThreshold = 1.0f;
    private float defaultType4enemyMultModifier = 0.55f;
    private float withAllyType4enemyMultModifier = 0.25f;

    

    // Start is called before the first frame update
    void Start()
    {
        playerProjectiles = GameObject.Find("Player1").GetComponent<PlayerProjectiles>();
        spawnManager = GameObject.Find("SpawnManager").GetComponent<SpawnManager>();

        // The checks run in order and the first match wins. "sport" matches a name such as
        // "EnemyTransport". If no branch matches, enemyParent stays null, no case in Update runs
        // and the label is never written. transform.parent must not be null.
        if (transform.parent.name.Contains("Type1")) {
            enemyParent = "EnemyType1";
            widthThreshold = 1.3f;
            enemyTypeMultiplier = enemyTypeMultiplier + 7f;
        }
        else if (transform.parent.name.Contains("Type2")) {
            enemyParent = "EnemyType2";
            widthThreshold = 2.0f;
            enemyTypeMultiplier = enemyTypeMultiplier + 2f;
        }
        else if (transform.parent.name.Contains("Type3")) {
            enemyParent = "EnemyType3";
            widthThreshold = 3.0f;
        }
        else if (transform.parent.name.Contains("Type4")) {
            enemyParent = "EnemyType4";
            widthThreshold = 12.0f;
            enemyTypeMultiplier = defaultType4enemyMultModifier;
        }
        else if (transform.parent.name.Contains("Type5")) {
            enemyParent = "EnemyType5";
            widthThreshold = 2.3f;
        } 
        else if (transform.parent.name.Contains("Turret")) {
            enemyParent = "Turret";
            widthThreshold = 1.3f;
            enemyTypeMultiplier = enemyTypeMultiplier + 4f;

        } 
        else if (transform.parent.name.Contains("sport")) {
            enemyParent = "EnemyTransport";
            widthThreshold = 1f;
            enemyTypeMultiplier = enemyTypeMultiplier + 2.5f;

        }
        else if (transform.parent.name.Contains("Cage")) {
            enemyParent = "Cage";
            widthThreshold = 2.0f;
            enemyTypeMultiplier = enemyTypeMultiplier + 3.5f;
        } 
        else if (transform.parent.name.Contains("Orb")) {
            enemyParent = "OrbCannon";
            widthThreshold = 2.5f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Shrinking runs only while the x scale is positive; a step that would pass zero stops at
        // zero.
        if (transform.localScale.x > 0f) {
            DecreaseDamageRadius();
        }

        // Each case shows the label only when scaleRadius exceeds 1, that is, a multiplier above
        // 0.25, and clears it otherwise.
        switch(enemyParent) {
            case "EnemyType1":
                if(scaleRadius > 1.0f) {
                    UpdateMultiplierText();
                } else {
                    multiplierText.GetComponent<TextMesh>().text = string.Empty;
                }
                break;
            case "EnemyType2":
                if (scaleRadius > 1.0f)
                {
                    UpdateMultiplierText();
                }
                else
                {
                    multiplierText.GetComponent<TextMesh>().text = string.Empty;
                }
                break;
            case "EnemyType3":
                if (scaleRadius > 1.0f)
                {
                    UpdateMultiplierText();
                }
                else
                {
                    multiplierText.GetComponent<TextMesh>().text = string.Empty;
                }
                break;
            case "EnemyType4":
                // Type4's growth multiplier is re-chosen every frame from the ally count: 0.25
                // with any allies, 0.55 without.
                if(spawnManager.GetAllyCount() > 0) {
                    enemyTypeMultiplier = withAllyType4enemyMultModifier;
                } else {
                    enemyTypeMultiplier = defaultType4enemyMultModifier;
                }
                if (scaleRadius > 1.0f)
                {
                    UpdateMultiplierText();
                }
                else
                {
                    multiplierText.GetComponent<TextMesh>().text = string.Empty;
                }
                break;
            case "EnemyType5":
                if (scaleRadius > 1.0f)
                {
                    UpdateMultiplierText();
                }
                else
                {
                    multiplierText.GetComponent<TextMesh>().text = string.Empty;
                }
                break;
            case "Turret":
                multiplierText.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
                // The world rotation is set to identity each frame, so the label stays upright
                // whatever the parent's rotation.
                multiplierText.transform.rotation = Quaternion.identity;
                if (scaleRadius > 1.0f)
                {
                    UpdateMultiplierText();
                }
                else
                {
                    multiplierText.GetComponent<TextMesh>().text = string.Empty;
                }
                break;
            case "EnemyTransport":
                if (scaleRadius > 1.0f)
                {
                    UpdateMultiplierText();
                }
                else
                {
                    multiplierText.GetComponent<TextMesh>().text = string.Empty;
                }
                break;
            case "Cage":
                if (scaleRadius > 1.0f)
                {
                    UpdateMultiplierText();
                }
                else
                {
                    multiplierText.GetComponent<TextMesh>().text = string.Empty;
                }
                break;
            case "OrbCannon":
                if (scaleRadius > 1.0f)
                {
                    UpdateMultiplierText();
                }
                else
                {
                    multiplierText.GetComponent<TextMesh>().text = string.Empty;
                }
                break;
        }
    }

    public float GetDamageMultiplier() {
        return damageMultiplier;
    }

    /// <summary>
    /// Sets the scale to zero, which also zeroes scaleRadius and the multiplier, and so clears the
    /// label on the next Update.
    /// </summary>
    public void ResetDamageRadius() {
        newScale.Set(0f, 0f, 0f);
        scaleRadius = newScale.x;
        damageMultiplier = scaleRadius * 0.25f;
        transform.localScale = newScale;
    }

    /// <summary>
    /// Each axis grows by deltaTime × 3.75 × (base / bullet level × enemyTypeMultiplier). The bases
    /// are Cannon 0.85, Electro Burst 0.35, Photon Blast 1.05 and Plasma Beam 1.35. Example: a
    /// level 1 Cannon on Type1 (multiplier 8) grows 3.75 × 0.85 × 8 = 25.5 per second, and level 2
    /// halves that to 12.75. A bullet type not listed adds nothing here.
    /// </summary>
    public void IncreaseDamageRadius(bool hitByLaser=false) {
        newScale = transform.localScale;

        switch (playerProjectiles.GetBulletType())
        {
            case "Cannon":
                newScale.Set(newScale.x + (Time.deltaTime * radiusIncreaseRate * (0.85f / playerProjectiles.GetBulletLevel() * enemyTypeMultiplier)), newScale.y + (Time.deltaTime * radiusIncreaseRate * (0.85f / playerProjectiles.GetBulletLevel() * enemyTypeMultiplier)), newScale.z + (Time.deltaTime * radiusIncreaseRate * (0.85f / playerProjectiles.GetBulletLevel() * enemyTypeMultiplier)));
                break;
            case "Electro Burst":
                // With one ally the enemy multiplier is divided by 1.1 and with two by 1.5. Any
                // other count, including zero, uses it undivided.
                switch (spawnManager.GetAllyCount())
                {
                    case 1:
                        newScale.Set(newScale.x + (Time.deltaTime * radiusIncreaseRate * (0.35f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier / 1.1f))), newScale.y + (Time.deltaTime * radiusIncreaseRate * (0.35f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier / 1.1f))), newScale.z + (Time.deltaTime * radiusIncreaseRate * (0.35f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier / 1.1f))));
                        break;
                    case 2:
                        newScale.Set(newScale.x + (Time.deltaTime * radiusIncreaseRate * (0.35f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier / 1.5f))), newScale.y + (Time.deltaTime * radiusIncreaseRate * (0.35f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier / 1.5f))), newScale.z + (Time.deltaTime * radiusIncreaseRate * (0.35f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier / 1.5f))));
                        break;
                    default:
                        newScale.Set(newScale.x + (Time.deltaTime * radiusIncreaseRate * (0.35f / playerProjectiles.GetBulletLevel() * enemyTypeMultiplier)), newScale.y + (Time.deltaTime * radiusIncreaseRate * (0.35f / playerProjectiles.GetBulletLevel() * enemyTypeMultiplier)), newScale.z + (Time.deltaTime * radiusIncreaseRate * (0.35f / playerProjectiles.GetBulletLevel() * enemyTypeMultiplier)));
                        break;
                }
                
                break;
            case "Photon Blast":
                newScale.Set(newScale.x + (Time.deltaTime * radiusIncreaseRate * (1.05f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier))), newScale.y + (Time.deltaTime * radiusIncreaseRate * (1.05f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier))), newScale.z + (Time.deltaTime * radiusIncreaseRate * (1.05f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier))));
                break;
            case "Plasma Beam":
                newScale.Set(newScale.x + (Time.deltaTime * radiusIncreaseRate * (1.35f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier))), newScale.y + (Time.deltaTime * radiusIncreaseRate * (1.35f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier))), newScale.z + (Time.deltaTime * radiusIncreaseRate * (1.35f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier))));
                break;
        }

        // A laser hit adds a 0.75-base term on top of the bullet-type growth, so both apply on the
        // same call.
        if(hitByLaser) {
            newScale.Set(newScale.x + (Time.deltaTime * radiusIncreaseRate * (0.75f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier))), newScale.y + (Time.deltaTime * radiusIncreaseRate * (0.75f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier))), newScale.z + (Time.deltaTime * radiusIncreaseRate * (0.75f / playerProjectiles.GetBulletLevel() * (enemyTypeMultiplier))));
        }
        transform.localScale = newScale;
        scaleRadius = newScale.x;
        // Example: an x scale of 2 gives a multiplier of 0.5, shown as "Damage x1.50".
        damageMultiplier = scaleRadius * 0.25f;
    }

    private void UpdateMultiplierText() {
        // "#.00" prints two decimals; 1f plus the multiplier is always at least 1, so the integer
        // part is never blank.
        multiplierText.GetComponent<TextMesh>().text = "Damage x" + (1f + damageMultiplier).ToString("#.00");
    }

    /// <summary>
    /// While the player fires beyond widthThreshold, the scale shrinks 10 per second for Electro
    /// Burst and 7 per second for other bullets. While firing within the threshold it does not
    /// shrink at all. When not firing it shrinks 0.5 per second. Example: around a Type4 enemy, the
    /// player must be more than 12 units to the side for fast shrinking.
    /// </summary>
    public void DecreaseDamageRadius() {
        newScale = transform.localScale;
        if (playerProjectiles.IsFiring()) {
            if(Mathf.Abs(transform.position.x - playerProjectiles.transform.position.x) > widthThreshold) {
                if(playerProjectiles.GetBulletType() == "Electro Burst")
                {
                    newScale.Set(newScale.x - (Time.deltaTime * 10.0f), newScale.y - (Time.deltaTime * 10.0f), newScale.z - (Time.deltaTime * 10.0f));
                } else {
                    newScale.Set(newScale.x - (Time.deltaTime * 7.0f), newScale.y - (Time.deltaTime * 7.0f), newScale.z - (Time.deltaTime * 7.0f));
                }
            }
        } else {
            newScale.Set(newScale.x - (Time.deltaTime * 0.5f), newScale.y - (Time.deltaTime * 0.5f), newScale.z - (Time.deltaTime * 0.5f));
        }
        if (newScale.x < 0f) {
            newScale.Set(0f, 0f, 0f);
        }
        scaleRadius = newScale.x;
        damageMultiplier = scaleRadius * 0.25f;
        transform.localScale = newScale;
    }

    /// <summary>
    /// Returns the x scale, which is the same value damageMultiplier is derived from.
    /// </summary>
    public float GetCircleRadius() {
        return scaleRadius;
    }
}
