/*
 * Runs a homing projectile. Start launches it along its right axis and takes a one-time snapshot
 * of every object tagged "Enemy", so enemies that appear later are never targeted. It then picks
 * the nearest living one. FixedUpdate turns it toward that target, re-picking when the target is
 * gone, and sets a speed that grows with timeAlive. On contact it damages enemies, pods and cages.
 * It is destroyed on touching anything outside a list of exempt tags, or when its two-second
 * lifetime ends.
 */
using UnityEngine;

public class ElectroBurst : MonoBehaviour
{
    private const float defaultDamage = 5.4f;
    private const float level2DamageReduction = 2.2f;
    private const float level3DamageReduction = 1.0f;
    private const float level4DamageReduction = 0.6f;
    /// <summary>
    /// SetBulletDamage subtracts from this: level 2 gives 5.4 − 2.2 = 3.2, level 3 gives 5.4 − 3.2
    /// = 2.2 and level 4 gives 5.4 − 3.8 = 1.6. Any other level leaves 5.4. Because it subtracts
    /// from the current value, calling it twice lowers the damage twice.
    /// </summary>
    private float totalDamage = defaultDamage;

    private string parentName;
    private Transform enemyTransform;
    private GameObject[] targets;
    private int index;
    private Rigidbody2D rigidbody2D;
    private Vector3 newPosition;
    private float angle;

    private const float defaultLifeTime = 2.0f;
    private float lifeTime;

    private float turnSpeed = 10.0f;
    /// <summary>
    /// Grows at 5 per second in Update, so after 1 s it is 5. It feeds both the turn rate and the
    /// speed in MoveTowardsTarget.
    /// </summary>
    private float timeAlive;
    private float lifeRate = 1.0f;
    private int electroBulletSpeed = 30;

    // Start is called before the first frame update
    void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        lifeTime = defaultLifeTime;

        LaunchSelf();
        targets = GameObject.FindGameObjectsWithTag("Enemy");
        PickTarget();
    }

    // Update is called once per frame
    void Update()
    {
        timeAlive += Time.deltaTime * 5;
        
        if (lifeTime > 0f)
        {
            CountDown();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void FixedUpdate()
    {
        // With no enemies in the snapshot, the projectile never steers and keeps its launch
        // velocity of 30.
        if (targets.Length > 0)
        {
            MoveTowardsTarget();
        }
    }

    public void SetBulletDamage(int bulletLevel) {
        switch (bulletLevel) {
            case 2:
                totalDamage -= level2DamageReduction;
                break;
            case 3:
                totalDamage -= level2DamageReduction + level3DamageReduction;
                break;
            case 4:
                totalDamage -= level2DamageReduction + level3DamageReduction + level4DamageReduction;
                break;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        switch (collision.tag)
        {
            // Pods and cages take damage without an immediate Destroy here; ShouldBeDestroyed then
            // removes the projectile, since their tags are not exempt.
            case "RescuePod":
                RescuePod rescuePodScript = collision.gameObject.GetComponent<RescuePod>();
                rescuePodScript.DamagePod(totalDamage);
                break;
            case "Cage":
                Cage cageScript = collision.gameObject.GetComponent<Cage>();
                cageScript.DamageCage(totalDamage);
                break;
            // Every enemy script is checked in turn. Destroy only marks the projectile for removal
            // at the end of the frame, so the checks after a match still run.
            case "Enemy":
                EnemyType1 enemyType1Script = collision.gameObject.GetComponent<EnemyType1>();
                if(enemyType1Script) {
                    enemyType1Script.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }
                EnemyTransport enemyTransportScript = collision.gameObject.GetComponent<EnemyTransport>();
                if (enemyTransportScript)
                {
                    enemyTransportScript.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }
                EnemyType2 enemyType2Script = collision.gameObject.GetComponent<EnemyType2>();
                if (enemyType2Script)
                {
                    enemyType2Script.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }
                EnemyType3 enemyType3Script = collision.gameObject.GetComponent<EnemyType3>();
                if (enemyType3Script)
                {
                    enemyType3Script.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }
                EnemyType4 enemyType4Script = collision.gameObject.GetComponent<EnemyType4>();
                if (enemyType4Script)
                {
                    enemyType4Script.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }
                OrbCannon cannonScript = collision.gameObject.GetComponent<OrbCannon>();
                if (cannonScript)
                {
                    cannonScript.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }
                EnemyType5 enemyType5Script = collision.gameObject.GetComponent<EnemyType5>();
                if (enemyType5Script)
                {
                    enemyType5Script.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }
                Turret turretScript = collision.gameObject.GetComponent<Turret>();
                if (turretScript)
                {
                    turretScript.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }
                break;
            default:
                break;
        }

        // Runs for every tag, so anything not exempt, including walls, enemies, pods and cages,
        // ends the projectile.
        if (ShouldBeDestroyed(collision))
        {
            Destroy(gameObject);
        }
    }

    private bool ShouldBeDestroyed(Collider2D collider2D)
    {
        return collider2D.tag != "Player" && collider2D.tag != "PlayerBullet" && collider2D.tag != "PlasmaBullet" && collider2D.tag != "EnemyBullet" && collider2D.tag != "Upgrade" && collider2D.tag != "Shield" && collider2D.tag != "ShieldPickup" && collider2D.tag != "ExtraLife" && collider2D.tag != "HealthPickup" && collider2D.tag != "NPC" && collider2D.tag != "CutsceneEnemy";
    }

    private void CountDown()
    {
        lifeTime -= Time.deltaTime * lifeRate;
    }

    private void LaunchSelf()
    {
        // Moving along local right matches the Atan2 angle convention used in MoveTowardsTarget,
        // where 0° points along +x.
        rigidbody2D.velocity = transform.right * electroBulletSpeed;
    }

    /// <summary>
    /// Compares each target with the pick so far and keeps the nearest one still alive; a
    /// destroyed entry is picked only when every target is destroyed.
    /// </summary>
    private void PickTarget()
    {
        int size = targets.Length;
        // With one target, or none, index stays 0. With none, FixedUpdate never indexes the array,
        // because it checks the length first.
        if (size > 1)
        {
            index = 0;
            for (int i = 1; i < size; i++)
            {
                // Example: A destroyed, B alive at 5 units and C alive at 3 units. At i = 1 only B
                // is alive, so index becomes 1. At i = 2 both are alive and 3 < 5, so index
                // becomes 2.
                if (targets[i] && targets[index])
                {
                    if (Vector3.Distance(transform.position, targets[i].transform.position) < Vector3.Distance(transform.position, targets[index].transform.position))
                    {
                        index = i;
                    }
                }
                else if (targets[i])
                {
                    index = i;
                }
            }
        }
        else
        {
            index = 0;
        }
    }

    private void MoveTowardsTarget()
    {
        if (targets[index])
        {
            newPosition = targets[index].transform.position - transform.position;
            angle = Mathf.Atan2(newPosition.y, newPosition.x) * Mathf.Rad2Deg;
            // The Lerp factor is deltaTime × (10 + timeAlive × 5), so turning tightens over time.
            // With a 0.02 s fixed step and 1 s alive, the factor is 0.02 × 35 = 0.7.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, angle), Time.deltaTime * (turnSpeed + (timeAlive * 5)));
        }
        else
        {
            // A lost target triggers a new pick from the same array, which lands on a destroyed
            // entry again only when all are destroyed.
            PickTarget();
        }
        // Speed is 30 + timeAlive × 15. After 1 s (timeAlive 5) that is 105, and near the 2 s
        // lifetime it approaches 180.
        rigidbody2D.velocity = transform.right * (electroBulletSpeed + timeAlive * 15.0f);
    }
}
