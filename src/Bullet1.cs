/*
 * Drives a cannon bullet that flies along its local right axis at a fixed speed and counts down a
 * short lifetime. On trigger contact it damages whatever target component it finds, then destroys
 * itself unless the tag is on a pass-through list. The velocity is set once, in Start or in
 * LaunchDownwards, so SetBulletDirection only shapes the path if it runs before Start. Only
 * bullets marked as fired by an NPC can hurt objects tagged CutsceneEnemy.
 */
using UnityEngine;

public class Bullet1 : MonoBehaviour
{
    Vector2 newVelocity;
    Rigidbody2D rigidbody2D;

    /// <summary>
    /// Starts at 7 and is lowered by SetBulletDamage: level 2 gives 5.2, level 3 gives 4.3 and
    /// level 4 gives 3.8. Any other level keeps 7.
    /// </summary>
    private float totalDamage = defaultDamage;
    private const float defaultDamage = 7f;
    private const float level2DamageReduction = 1.8f;
    private const float level3DamageReduction = 0.9f;
    private const float level4DamageReduction = 0.5f;

    /// <summary>
    /// Measured in seconds at a lifeRate of 1. At speed 40, a bullet covers about 80 units before
    /// it is destroyed.
    /// </summary>
    private const float defaultLifeTime = 2f;
    private float lifeTime;
    private float lifeRate = 1f;

    int cannonBulletSpeed = 40;
    
    /// <summary>
    /// LaunchDownwards sets this so that Start does not overwrite the downward velocity with the
    /// default launch.
    /// </summary>
    bool launched = false;
    
    bool firedFromNPC;

    // Start is called before the first frame update
    void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();

        lifeTime = defaultLifeTime;
        
        if(!launched)
        {
            LaunchSelf();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (lifeTime > 0)
        {
            CountDown();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// The vector is read as Euler angles in degrees, not as a heading. The extra 90 on z turns
    /// local right to world up, so (0,0,0) sends the bullet straight up.
    /// </summary>
    public void SetBulletDirection(Vector3 direction)
    {
        transform.rotation = Quaternion.Euler(new Vector3(direction.x, direction.y, direction.z + 90));
    }

    /// <summary>
    /// Reductions come off the current value, not the default, so a second call lowers the damage
    /// again.
    /// </summary>
    public void SetBulletDamage(int bulletLevel)
    {
        switch (bulletLevel)
        {
            case 2:
                totalDamage -= level2DamageReduction;
                break;
            case 3:
                totalDamage -= level3DamageReduction + level2DamageReduction;
                break;
            case 4:
                totalDamage -= level3DamageReduction + level4DamageReduction + level2DamageReduction;
                break;
        }


    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // The RescuePod and Cage cases assume the hit object carries that component. The bullet is
        // then removed by the ShouldBeDestroyed check below.
        switch (collision.tag)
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
                // Each enemy component type is tested in turn, and every one present takes damage.
                // Destroy only takes effect at the end of the frame, so an object carrying several
                // of these components is damaged by each.
                EnemyType1 type1 = collision.gameObject.GetComponent<EnemyType1>();
                if (type1)
                {
                    type1.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }

                EnemyTransport enemyTransport = collision.gameObject.GetComponent<EnemyTransport>();
                if (enemyTransport)
                {
                    enemyTransport.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }
                
                EnemyType2 type2 = collision.gameObject.GetComponent<EnemyType2>();
                if (type2)
                {
                    type2.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }
                
                EnemyType3 type3 = collision.gameObject.GetComponent<EnemyType3>();
                if (type3)
                {
                    type3.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }
          
                EnemyType4 type4 = collision.gameObject.GetComponent<EnemyType4>();
                if (type4)
                {
                    type4.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }
                
                OrbCannon orbCannon = collision.gameObject.GetComponent<OrbCannon>();
                if (orbCannon)
                {
                    orbCannon.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }

                EnemyType5 type5 = collision.gameObject.GetComponent<EnemyType5>();
                if (type5)
                {
                    type5.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }

                Turret turret = collision.gameObject.GetComponent<Turret>();
                if (turret)
                {
                    turret.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }
                break;
            case "CutsceneEnemy":
                // Player bullets return here, before the final check, so they pass through
                // cutscene enemies without dealing damage or being destroyed.
                if (!firedFromNPC)
                {
                    return;
                }
                EnemyType1 type1Cutscene = collision.gameObject.GetComponent<EnemyType1>();
                if (type1Cutscene)
                {
                    type1Cutscene.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }

                EnemyTransport enemyTransportCutscene = collision.gameObject.GetComponent<EnemyTransport>();
                if (enemyTransportCutscene)
                {
                    enemyTransportCutscene.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }
                
                EnemyType2 type2Cutscene = collision.gameObject.GetComponent<EnemyType2>();
                if (type2Cutscene)
                {
                    type2Cutscene.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }
                
                EnemyType3 type3Cutscene = collision.gameObject.GetComponent<EnemyType3>();
                if (type3Cutscene)
                {
                    type3Cutscene.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }
          
                EnemyType4 type4Cutscene = collision.gameObject.GetComponent<EnemyType4>();
                if (type4Cutscene)
                {
                    type4Cutscene.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }
                
                OrbCannon orbCannonCutscene = collision.gameObject.GetComponent<OrbCannon>();
                if (orbCannonCutscene)
                {
                    orbCannonCutscene.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }

                EnemyType5 type5Cutscene = collision.gameObject.GetComponent<EnemyType5>();
                if (type5Cutscene)
                {
                    type5Cutscene.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }
                Turret turretCutscene = collision.gameObject.GetComponent<Turret>();
                if (turretCutscene)
                {
                    turretCutscene.DamageEnemy(totalDamage, false);
                    Destroy(this.gameObject);
                }
                break;
        }

        // This check runs for every tag that reaches it, including enemies already hit. Any tag
        // outside the pass-through list removes the bullet.
        if (ShouldBeDestroyed(collision))
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Turrets are also handled for solid, non-trigger contact, because OnTriggerEnter2D does not
    /// fire for those.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.collider.tag == "Enemy")
        {
            Turret turret = collision.gameObject.GetComponent<Turret>();
            if(turret)
            {
                turret.DamageEnemy(totalDamage, false);
                Destroy(this.gameObject);
            }
        }
    }

    bool ShouldBeDestroyed(Collider2D collider2D)
    {
        // The player, other bullets, shields, pickups and NPCs are passed through. Every other tag
        // ends the bullet.
        return collider2D.tag != "Player" && collider2D.tag != "PlayerBullet" &&
               collider2D.tag != "PlasmaBullet" && collider2D.tag != "EnemyBullet" && collider2D.tag != "Upgrade"
               && collider2D.tag != "Shield" && collider2D.tag != "ShieldPickup" && collider2D.tag != "ExtraLife" 
               && collider2D.tag != "HealthPickup" && collider2D.tag != "NPC";
    }

    private void CountDown()
    {
        lifeTime -= Time.deltaTime * lifeRate;
    }

    private void LaunchSelf()
    {
        //Calculates the velocity of the cannon bullets
        rigidbody2D.velocity = transform.right * cannonBulletSpeed;
    }

    /// <summary>
    /// This can run before Start, so it fetches the Rigidbody2D itself. It fires along local left,
    /// opposite to LaunchSelf.
    /// </summary>
    public void LaunchDownwards()
    {
        if (!rigidbody2D)
        {
            rigidbody2D = GetComponent<Rigidbody2D>();
        }

        rigidbody2D.velocity = -transform.right * cannonBulletSpeed;

        launched = true;
    }

    public void SetFiredFromNPC(bool fromNPC)
    {
        firedFromNPC = fromNPC;
        if (firedFromNPC)
        {
            // This scales the current size, so repeated true calls compound: 0.75, then 0.5625.
            transform.localScale *= 0.75f;
        }
    }
}
