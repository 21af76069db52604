/*
 * Drives a prisoner that rides an EnemyTransport, taking the transport's velocity while it stands
 * still and has not been freed. Once freed, it shows a thanks panel for one second, then turns
 * toward a side and flies along its facing direction with rising speed. Passing x ±50 while freed,
 * or a SetReturning call, switches it to returning: it flips direction, and inside the central
 * band x -10..10 it halts, waits and drops an item crate before flying on. When a freed prisoner
 * gets more than 35 units from the origin or leaves the camera, it asks SpawnManager for allies
 * and destroys itself.
 */
using UnityEngine;

public class Prisoner : MonoBehaviour
{
    [SerializeField]
    private GameObject spawnManager;
    [SerializeField]
    private GameObject thankPanel;
    [SerializeField]
    private GameObject itemCrate;
    private GameObject itemCrateScript;
    private Thrusters[] thrusters;
    [SerializeField]
    private Rigidbody2D rb2D;
    private Vector3 rightTurn;
    private Vector3 leftTurn;

    private float rightTurnAround = 50f;
    private float leftTurnAround = -50f;
    private const float maxTimeToDisplayThanks = 1f;
    private float remainingTimeToDisplayThanks;
    private float decrementRate = 1f;
    private float turnRate = 0.2f;
    /// <summary>
    /// Slerp fraction shared by both legs of the flight. It grows by 0.2 per second and stops
    /// turning at 1, after five seconds. Nothing shown resets it.
    /// </summary>
    private float turnCompletion=0f;

    private const float defaultMoveSpeed = 5f;
    private float moveSpeed;
    private const float defaultMoveRate = 8f;
    private float moveRate;
    private int numberOfItemsToDrop = 1;
    private int currentItemsDropped = 0;
    private const float timeBetweenItemDrops = 1f;
    private const float timeTowaitForDrop = 0.6f;
    private float timeBeforeDrop;
    /// <summary>
    /// Starts at 0, so the first crate drop skips this cooldown. DropOffCrates sets it to 1, and at
    /// 3.6× it runs out in about 0.28 s.
    /// </summary>
    private float timeUntilItemDrop;
    private bool droppingCrate = false;

    private bool isFreed = false;
    private bool goingRight = false;
    private bool flyingAway = false;
    private bool returning = false;
    private bool dropItems = false;
    private bool spawnedForItems = false;
    private float itemCounterDecrementRate = 3.6f;


    void Start()
    {
        rightTurn = new Vector3(0, 0, -90f);
        leftTurn = new Vector3(0, 0, 90f);
        remainingTimeToDisplayThanks = maxTimeToDisplayThanks;
        timeBeforeDrop = timeTowaitForDrop;
        moveSpeed = defaultMoveSpeed;
        moveRate = defaultMoveRate;
        spawnManager = GameObject.Find("SpawnManager");
    }
    
    void Update()
    {
        // A zero velocity is the cue to take the parent transport's velocity. Once freed, the
        // prisoner keeps whatever velocity it has.
        if(rb2D.velocity == Vector2.zero && !isFreed)
        {
            EnemyTransport parentTransport = GetComponentInParent<EnemyTransport>();
            if (parentTransport)
            {
                rb2D.velocity = parentTransport.GetVelocity();
                    
            }
        }
        // keep panel from rotating with this object
        thankPanel.transform.rotation = Quaternion.identity;

        // destroy the prisoner if they go off the side of the screen
        if (transform.position.x > 80f || transform.position.x < -80f)
        {
            // Past ±80 the parent transport is destroyed, and the prisoner is destroyed with it as
            // a child. A prisoner that has no parent is left alone here.
            if (transform.parent)
            {
                Destroy(transform.parent.gameObject);
            }
        }      
        
        if (isFreed)
        {
            thankPanel.SetActive(true);

            // Once the one-second counter runs out, flyingAway latches true and stays true while
            // freed.
            if (!flyingAway && remainingTimeToDisplayThanks > 0)
            {
                ReduceThanksCounter();
            }
            else
            {
                flyingAway = true;
            }

            if (flyingAway)
            {
                FlyAway();
            }

            // TimeToReturn clears isFreed, so this turn-back fires only once per freeing.
            if (transform.position.x < leftTurnAround || transform.position.x > rightTurnAround)
            {
                TimeToReturn();
            }

        }

        if (returning)
        {
            // While a crate drop is pending, and items remain to drop, the prisoner is held still
            // instead of flying.
            if (!droppingCrate || currentItemsDropped >= numberOfItemsToDrop)
            {
                FlyAway();
            }
            else
            {
                rb2D.velocity = Vector2.zero;
            }

            // Entering the central band arms the drop. DropOffCrates disarms it, so later drops
            // need another pass through the band.
            if (transform.position.x > -10f && transform.position.x < 10f)
            {
                dropItems = true;
            }

            if (dropItems && currentItemsDropped < numberOfItemsToDrop)
            {
                if (timeUntilItemDrop > 0)
                {
                    timeUntilItemDrop -= Time.deltaTime * itemCounterDecrementRate;
                } else
                {
                    // Setting droppingCrate here stops the flight on the next frame, through the
                    // check above, while timeBeforeDrop counts down 0.6 s.
                    if (!droppingCrate)
                    {
                        droppingCrate = true;
                    }

                    if (timeBeforeDrop > 0)
                    {
                        timeBeforeDrop -= Time.deltaTime;
                    } else
                    {
                        DropOffCrates();
                        timeBeforeDrop = timeTowaitForDrop;
                        droppingCrate = false;
                    }
                }
                
            }
        }

        // Only freed prisoners reach this check, because TimeToReturn clears isFreed. The return
        // skips the rest of the frame after Destroy has been requested.
        if (Vector3.Distance(transform.position, Vector3.zero) > 35f && isFreed)
        {
            if (spawnManager)
            {
                spawnManager.GetComponent<SpawnManager>().SpawnAllies();
            }
            Destroy(this.gameObject);
            return;
        }

    }

    /// <summary>
    /// A freed prisoner that leaves the view is handled the same way as one that drifts past 35
    /// units: allies are spawned and it is removed.
    /// </summary>
    private void OnBecameInvisible()
    {
        if(isFreed)
        {
            if (spawnManager)
            {
                spawnManager.GetComponent<SpawnManager>().SpawnAllies();
            }
            
            Destroy(this.gameObject);
            return;
        }

        // A returning prisoner is removed off-camera only after all its crates are dropped and
        // only when it is no longer parented to a transport.
        if (currentItemsDropped >= numberOfItemsToDrop && transform.parent == null)
        {
            Destroy(this.gameObject);
        }
    }

    #region Setters
    public void SetReturning(bool isReturning)
    {
        returning = isReturning;
    }

    public void SetGoingRight(bool goRight)
    {
        goingRight = goRight;
    }

    public void SetFreed(bool free)
    {
        isFreed = free;
    }

    public void SetVelocity(Vector3 newVelocity)
    {
        rb2D.velocity = newVelocity;
    }
    #endregion

    private void ReduceThanksCounter()
    {
        remainingTimeToDisplayThanks -= Time.deltaTime * decrementRate;
    }

    private void FlyAway()
    {
        // Either direction sets velocity along transform.up, so the heading comes only from the
        // rotation that TurnRight applies.
        TurnRight();
        if (goingRight)
        {
            rb2D.velocity = transform.up * moveSpeed;
        }
        else
        {
            rb2D.velocity = transform.up * moveSpeed;
        }

        // Speed builds by 8 units per second and is not reset on return, so the way back starts at
        // the speed reached on the way out.
        moveSpeed += Time.deltaTime * moveRate;  
    }

    private void TurnRight()
    {
        if (turnCompletion<1f)
        {
            if (goingRight)
            {
                // A z rotation of -90 points transform.up toward +x, and +90 points it toward -x.
                // Feeding a growing fraction into Slerp from the current rotation makes the turn
                // ease in.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(rightTurn), turnCompletion);
            }
            else
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(leftTurn), turnCompletion);
            }
            turnCompletion += Time.deltaTime * turnRate;
        }
        
    }

    private void TimeToReturn()
    {
        isFreed = false;
        returning = true;
        // Flipping goingRight makes TurnRight aim at the opposite side for the way back.
        goingRight = !goingRight;
        moveRate = defaultMoveRate;
        thankPanel.SetActive(false);

        // A prisoner above 15 or below -2 is snapped to height 8 before it crosses back.
        if (transform.position.y > 15f || transform.position.y < -2f)
        {
            Vector3 newPos = new Vector3(transform.position.x, 8f, transform.position.z);
            transform.position = newPos;
        }

    }

    private void DropOffCrates()
    {
        Vector3 dropOffPosition = transform.position;
        // The fixed z places the crate at a set depth for rendering.
        dropOffPosition.z = -0.03f;
        itemCrateScript = Instantiate(itemCrate, dropOffPosition, Quaternion.identity);
        itemCrateScript.GetComponent<ItemCrate>().SetNoDrift(true);
        currentItemsDropped++;
        // This restarts the cooldown that runs before any further drop.
        timeUntilItemDrop = timeBetweenItemDrops;
        droppingCrate = false;
        dropItems = false;
    }
}
