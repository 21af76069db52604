/*
 * A player projectile that flies straight along its local right axis, damages what it touches and
 * then removes itself. Start launches it once, and Update destroys it after about two seconds. A
 * spawner can lower its damage through SetBulletDamage. The trigger handler uses the other
 * object's tag to decide both whom to damage and whether the blast survives the contact, so it
 * passes through friendly and pickup objects.
 */
using UnityEngine;

public class PhotonBlast : MonoBehaviour
{

    private const float defaultDamage = 8f;
    private const float level2DamageReduction = 2.6f;
    private const float level3DamageReduction = 1.5f;
    private const float level4DamageReduction = 0.6f;
    private string parentName;
    private Vector2 newVelocity;
    private Rigidbody2D rigidbody2D;
    private const float defaultLifeTime = 2f;
    private float lifeTime;
    private float totalDamage = defaultDamage;
    private float lifeRate = 1f;
    private int photonBulletSpeed = 25;

    private void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        // With lifeRate at 1, this gives a two-second flight before Update destroys the blast.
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
    /// Any level other than 2, 3 or 4 keeps the default of 8. The reductions add up by level: 8 -
    /// 2.6 = 5.4 at level 2, 8 - 4.1 = 3.9 at level 3, and 8 - 4.7 = 3.3 at level 4. Each call
    /// subtracts from whatever totalDamage holds at the time, so a second call lowers it again.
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
    /// Pods and cages take damage but are not destroyed here. Their tags fall through to
    /// ShouldBeDestroyed, which removes the blast. For Enemy, each listed enemy component type is
    /// checked in turn. Destroy only takes effect at the end of the frame, so the later checks
    /// still run, and an object holding more than one of these components is damaged by each of
    /// them.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        switch(collision.tag)
        {
           case "RescuePod":
                RescuePod rescuePod = collision.gameObject.GetComponent<RescuePod>();
                rescuePod.DamagePod(totalDamage);
                break;

            case "Cage":
                Cage cage = collision.gameObject.GetComponent<Cage>();
                cage.DamageCage(totalDamage);
                break;

            case "Enemy":
                EnemyType1 enemy = collision.gameObject.GetComponent<EnemyType1>();
                if(enemy)
                {
                    enemy.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }

                EnemyTransport transport1 = collision.gameObject.GetComponent<EnemyTransport>();
                if(transport1)
                {
                    transport1.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }

                EnemyType2 enemy2 = collision.gameObject.GetComponent<EnemyType2>();
                if(enemy2)
                {
                    enemy2.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }

                EnemyType3 enemy3 = collision.gameObject.GetComponent<EnemyType3>();
                if(enemy3)
                {
                    enemy3.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }

                EnemyType4 enemy4 = collision.gameObject.GetComponent<EnemyType4>();
                if(enemy4)
                {
                    enemy4.DamageEnemy(totalDamage, false);

                    Destroy(gameObject);
                }

                OrbCannon orbCannon = collision.gameObject.GetComponent<OrbCannon>();
                if(orbCannon)
                {
                    orbCannon.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }

                EnemyType5 enemy5 = collision.gameObject.GetComponent<EnemyType5>();
                if(enemy5)
                {
                    enemy5.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }

                Turret turretEnemy = collision.gameObject.GetComponent<Turret>();
                if(turretEnemy)
                {
                    turretEnemy.DamageEnemy(totalDamage, false);
                    Destroy(gameObject);
                }

                break;
            
        default:
            break;
        }

        if(ShouldBeDestroyed(collision))
        {
            Destroy(gameObject);
        }

    }

    /// <summary>
    /// Returns true for any tag outside this list, including untagged objects. Players,
    /// projectiles, pickups, shields and NPCs let the blast pass through, while anything else stops
    /// it.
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
        // Velocity is set only here, at 25 units per second along the direction the blast faces.
        rigidbody2D.velocity = transform.right * photonBulletSpeed;
    }
}
