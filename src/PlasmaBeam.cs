using UnityEngine;

/// <summary>
/// Piercing plasma shot fired along its own right axis; it damages whatever it passes through and
/// keeps going, expiring after its lifetime or on a collision that is not a target.
/// </summary>
public class PlasmaBeam : MonoBehaviour
{

    /// <summary>
    /// Four times the cannon's 7 / 5.2 / 4.3 / 3.8 per shot, since plasma fires a quarter as often
    /// (cooldown rate 5 against 20), so a held volley deals the cannon's damage per second.
    /// </summary>
    private const float defaultDamage = 28f;
    private const float level2DamageReduction = 7.2f;
    private const float level3DamageReduction = 3.6f;
    private const float level4DamageReduction = 2f;
    private Rigidbody2D rigidbody2D;
    private const float defaultLifeTime = 2f;
    private float lifeTime;
    /// <summary>
    /// Starts at the full 28 and only ever decreases through SetBulletDamage.
    /// </summary>
    private float totalDamage = defaultDamage;
    private float lifeRate = 1f;
    private int plasmaBulletSpeed = 25;

    private void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        lifeTime = defaultLifeTime;
        LaunchSelf();
    }

    private void Update()
    {
        if(lifeTime > 0)
        {
            CountDown();
        } else {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Higher levels deal less damage per bullet: level 2 gives 28 - 7.2 = 20.8, level 3 gives 28 -
    /// 10.8 = 17.2, level 4 gives 28 - 12.8 = 15.2. Any other level leaves 28. The reductions
    /// subtract from the current value, so a second call on the same bullet stacks them.
    /// </summary>
    public void SetBulletDamage(int bulletLevel)
    {
        switch(bulletLevel)
        {
            case 2:
                totalDamage -= level2DamageReduction;
                break;
            case 3:
                totalDamage -= (level3DamageReduction + level2DamageReduction);
                break;
            case 4:
                totalDamage -= (level4DamageReduction + level3DamageReduction + level2DamageReduction);
                break;
        }
    }

    /// <summary>
    /// Unlike the other shots it is not destroyed by what it damages: pods, cages and enemies take
    /// the full damage and the beam keeps going, so one shot can hit several in a row.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        bool damagedTarget = false;

        switch(collision.tag)
        {
            case "RescuePod":
                RescuePod rescuePod = collision.gameObject.GetComponent<RescuePod>();
                rescuePod.DamagePod(totalDamage);
                damagedTarget = true;
                break;

            case "Cage":
                Cage cage = collision.gameObject.GetComponent<Cage>();
                cage.DamageCage(totalDamage);
                damagedTarget = true;
                break;

            // Every enemy component type is checked, so an object carrying more than one of them
            // takes damage once per component from a single hit.
            case "Enemy":
                EnemyType1 enemy = collision.gameObject.GetComponent<EnemyType1>();
                if(enemy)
                {
                    enemy.DamageEnemy(totalDamage, false);
                    damagedTarget = true;
                }

                EnemyTransport transport1 = collision.gameObject.GetComponent<EnemyTransport>();
                if(transport1)
                {
                    transport1.DamageEnemy(totalDamage, false);
                    damagedTarget = true;
                }

                EnemyType2 enemy2 = collision.gameObject.GetComponent<EnemyType2>();
                if(enemy2)
                {
                    enemy2.DamageEnemy(totalDamage, false);
                    damagedTarget = true;
                }

                EnemyType3 enemy3 = collision.gameObject.GetComponent<EnemyType3>();
                if(enemy3)
                {
                    enemy3.DamageEnemy(totalDamage, false);
                    damagedTarget = true;
                }

                EnemyType4 enemy4 = collision.gameObject.GetComponent<EnemyType4>();
                if(enemy4)
                {
                    enemy4.DamageEnemy(totalDamage, false);
                    damagedTarget = true;
                }

                OrbCannon orbCannon = collision.gameObject.GetComponent<OrbCannon>();
                if(orbCannon)
                {
                    orbCannon.DamageEnemy(totalDamage, false);
                    damagedTarget = true;
                }

                EnemyType5 enemy5 = collision.gameObject.GetComponent<EnemyType5>();
                if(enemy5)
                {
                    enemy5.DamageEnemy(totalDamage, false);
                    damagedTarget = true;
                }

                Turret turretEnemy = collision.gameObject.GetComponent<Turret>();
                if(turretEnemy)
                {
                    turretEnemy.DamageEnemy(totalDamage, false);
                    damagedTarget = true;
                }

                break;

        default:
            break;
        }

        // Anything it damaged is pierced; an "Enemy" without an enemy script still ends it.
        if(!damagedTarget && ShouldBeDestroyed(collision))
        {
            Destroy(gameObject);
        }

    }

    /// <summary>
    /// Bullets pass through the player, other projectiles, pickups, shields and NPCs. Any other
    /// tag, including untagged objects, ends the bullet.
    /// </summary>
    private bool ShouldBeDestroyed(Collider2D collider2D)
    {
        return collider2D.tag != "Player" && collider2D.tag != "PlayerBullet" &&
                collider2D.tag != "PlasmaBullet" && collider2D.tag != "EnemyBullet" &&
                collider2D.tag != "Upgrade" && collider2D.tag != "Shield" &&
                collider2D.tag != "ShieldPickup" && collider2D.tag != "ExtraLife"
                && collider2D.tag != "HealthPickup" && collider2D.tag != "NPC";
    }

    private void CountDown()
    {
        lifeTime -= Time.deltaTime * lifeRate;
    }

    private void LaunchSelf()
    {
        // Speed is set once at launch; nothing else here changes the velocity afterwards.
        rigidbody2D.velocity = transform.right * plasmaBulletSpeed;
    }
}
