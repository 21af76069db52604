/*
 * Drives one scripted ship in a cutscene; the kind is chosen from the object's tag in Start. An
 * object tagged "NPC" flies along its up axis and fires cannon bullets at random short intervals.
 * Any other object is moved through EnemyType3 along its down axis. It fires NPC-targeting enemy
 * bullets only once SetIsT3(true) has been called and only below the y threshold. Both kinds
 * destroy themselves after a fixed lifetime. Start reads npcSpeed once, so SetNPCSpeed only has an
 * effect when called before Start.
 */
using UnityEngine;

public class Cutscene1AI : MonoBehaviour
{
    [SerializeField]
    private GameObject cannonBullet;

    [SerializeField]
    private GameObject enemyBullet2;

    /// <summary>
    /// Counts down from 16.0 at lifeRate 1, so the ship exists about 16 seconds.
    /// </summary>
    private const float defaultLifeTime = 16.0f;
    private float lifeTime;
    private float remainingCooldown;
    private float defaultCooldown = 1.0f;
    private float npcSpeed = 5.0f;
    private float lifeRate = 1.0f;
    /// <summary>
    /// Defaults to 0, so without SetYThreshold a type-3 ship fires only below world y = 0.
    /// </summary>
    private float yPositionThreshold;
    private bool holdFire;

    private bool isNPC;
    private bool isT3;

    // Start is called before the first frame update
    void Start()
    {
        lifeTime = defaultLifeTime;
        remainingCooldown = defaultCooldown;

        // Only the "NPC" tag sets isNPC; every other tag takes the EnemyType3 path below.
        switch (gameObject.tag)
        {
            case "NPC":
                isNPC = true;
                break;
        }

        if (isNPC)
        {
            gameObject.GetComponent<NPCController>().SetVelocity(transform.up * npcSpeed);
        } else {
            gameObject.GetComponent<EnemyType3>().SetVelocity(-transform.up * npcSpeed, 1f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isNPC)
        {
            if (remainingCooldown > 0f) {
                remainingCooldown -= Time.deltaTime;
            } else {
                // Random.Range with ints excludes the upper bound, giving 0 to 9; values 6 to 9
                // pass, a 40% chance. The cooldown is re-rolled whether or not a shot is fired,
                // including while holdFire is set.
                if(Random.Range(0, 10) > 5 && !holdFire) {
                    FireNPCBullet();
                }
                remainingCooldown = Random.Range(0.15f, 0.6f);
            }
        } else if (isT3) {
            // The cooldown only ticks while the ship is below the threshold, so no shots are
            // counted above it.
            if(transform.position.y < yPositionThreshold) {
                if (remainingCooldown > 0f)
                {
                    remainingCooldown -= Time.deltaTime;
                } else {
                    // Values 3 to 9 out of 0 to 9 pass, so a shot follows 70% of cooldown
                    // expiries.
                    if (Random.Range(0, 10) > 2) {
                        FireEnemyBullet();
                    }
                    remainingCooldown = Random.Range(0.2f, 0.5f);
                }
            }
        }

        if (lifeTime > 0f)
        {
            lifeTime -= Time.deltaTime * lifeRate;
        } else {
            Destroy(gameObject);
        }
    }

    public void SetHoldFire(bool hold) {
        holdFire = hold;
    }

    public void SetYThreshold(float position) {
        yPositionThreshold = position;
    }

    public void SetNPCSpeed(float speed) {
        // Multiplies rather than assigns. SetNPCSpeed(2) turns 5 into 10, and a second call makes
        // it 20.
        npcSpeed *= speed;
    }

    private void FireNPCBullet()
    {
        // The spawn rotation is a fixed 90° about z; the travel direction comes separately from
        // this ship's euler angles.
        var tempBullet = Instantiate(cannonBullet, transform.position, Quaternion.Euler(new Vector3(0f, 0f, 90f)));
        tempBullet.GetComponent<Bullet1>().SetBulletDirection(transform.eulerAngles);
        tempBullet.GetComponent<Bullet1>().SetFiredFromNPC(true);
    }

    private void FireEnemyBullet()
    {
        var tempBullet = Instantiate(enemyBullet2, transform.position, Quaternion.Euler(new Vector3(0f, 0f, 90f)));
        tempBullet.GetComponent<EnemyBullet2>().SetPointAtPlayer(false);
        tempBullet.GetComponent<EnemyBullet2>().SetTargetNPC(true);
        tempBullet.GetComponent<EnemyBullet2>().SetFiredFromCutsceneEnemy(true);
    }

    public void SetIsT3(bool isType3) {
        isT3 = isType3;
    }
}
