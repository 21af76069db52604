using UnityEngine;

public class EnemyLaserBeam : MonoBehaviour
{
    //Reference to the UIController.
    [SerializeField]
    private UIController uiController;    
    //Damage dealt by the beam.
    private const float defaultDamage = 1f;
    //Variables related to the horizontal sprite movement. Type 4 horizonatal laser method.
    //Drift distance is the max distance in both directions the lasers can go.
    private const float driftDistance = 8f;    
    private const float driftRate = 30f;
    //The current drift of the laser. Used to calculate current drift speed.
    private float currentDrift;
    //Current overdrive level of the beam.
    private int overdriveLevel;    
    //Variables related to their default and current positions.
    private Vector3 defaultPosition;
    private Vector3 currentPosition;
    private string beamName;
    //Bool that tells the beam to move to the right or not.
    private bool moveToTheRight;
    //Variables related to the animation of the sprite.
    [SerializeField]
    private Sprite[] laserSprites;
    private const float defaultAnimCooldown = 1f;
    private float animCooldown;
    private const float defaultAnimationRate = 25f;
    private float animationRate;
    private SpriteRenderer spriteRenderer;
    private int index;
    //Variables related to the laser's life-time and how long it takes to despawn.
    private float lifeRate = 1f;
    private const float defaultMaxLifeTime = 5f;
    private float currentMaxLifeTime;
    private float lifeTime;
    private bool timeToDissipate;    
    //Variables related to the animation reversal, which uses 4 random frames.
    private bool reverseFrames;
    private int reverseFramesUsed;
    private int reverseFramesToUse = 4;
    //External reason why all 3 lasers need to move.
    private bool useAll3Lasers;
    
    //Get the required components.
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animCooldown = defaultAnimCooldown;        
        // Both start at 5 seconds; SetCurrentMaxLifeTime only takes effect on the next
        // ResetLaserBeam, while SetLifeTime changes the running countdown.
        lifeTime = currentMaxLifeTime = defaultMaxLifeTime;
        animationRate = defaultAnimationRate;
        beamName = gameObject.name;
        // Only these three names get a fixed start position; any other name keeps defaultPosition
        // at zero, so drift and ResetPosition measure from the parent's origin.
        switch (gameObject.name) {
            case "T5LaserBeam":
                defaultPosition = new Vector3(0, -11.27f, 0);
                gameObject.transform.localPosition = defaultPosition;                
                break;
            case "T5LaserBeam2":
                defaultPosition = new Vector3(0.16f, -11.27f, 0);
                gameObject.transform.localPosition = defaultPosition;
                break;
            case "T5LaserBeam3":
                defaultPosition = new Vector3(0.15f, -10, 0);
                gameObject.transform.localPosition = defaultPosition;
                break;
        }
        if (uiController == null) {
            uiController = GameObject.Find("HUD").GetComponent<UIController>();
        }
    }

    void Update() {
        if (useAll3Lasers) {
            Level3Lasers();
        }
        // animCooldown of 1 drained at 25 per second gives a new frame about every 0.04 seconds;
        // each reverse frame adds 12 to the rate, speeding the animation up.
        if (animCooldown > 0) {
            Countdown();
        } else {
            GetNewSprite();
            ResetCooldown();
        }
        if (lifeTime > 0) {
            ReduceLifeTime();         
        } else {
            // Once life runs out the animation plays backward in GetNewSprite until the index
            // drops below zero, which deactivates the beam.
            timeToDissipate = true;
        }
    }

    //SET time.
    public void SetCurrentMaxLifeTime(float newLifeTime) {
        currentMaxLifeTime = newLifeTime;
    }
    //SET & GET methods.
    public void SetUseAll3LasersBool(bool useThemAll) {
        useAll3Lasers = useThemAll;
    }
    public bool GetUseAll3LasersBool() {
        return useAll3Lasers;
    }
    public float GetCurrentMaxLifeTime() {
        return currentMaxLifeTime;
    }

    public void SetTimeToDissipate(bool dissipate) {
        timeToDissipate = dissipate;
    }

    public void SetMoveToTheRight(bool moveRight) {
        moveToTheRight = moveRight;
    }

    public void ResetPosition() {
        transform.localPosition = defaultPosition;
    }

    public float GetLifeTimeDrainRate() {
        return lifeRate;
    }

    private void Level3Lasers() {
        //Beam is on the left.
        if (beamName == "LaserBeam") {
            if (moveToTheRight) {
                MoveRight();
                //If the position is right of the drift tolerance, move left.
                if (currentDrift <= -driftDistance/2f) {
                    currentPosition = transform.localPosition;
                    // Each turn nudges z by 0.2 from the default, so beams going in opposite
                    // directions sit at different depths.
                    currentPosition.z = defaultPosition.z - 0.2f;
                    transform.localPosition = currentPosition;
                    moveToTheRight = false;
                }
            } else {
                MoveLeft();
                if (currentDrift >= driftDistance/2f) {
                    currentPosition = transform.localPosition;
                    currentPosition.z = defaultPosition.z + 0.2f;
                    transform.localPosition = currentPosition;
                    moveToTheRight = true;
                }
            }
        }
        //Beam is on the middle.
        if (beamName == "LaserBeam2") {
            if (moveToTheRight) {
                MoveRight();
                // The middle beam sweeps between its start and 8 units to the left of it.
                if (currentDrift <= 0f) {
                    currentPosition = transform.localPosition;
                    currentPosition.z = defaultPosition.z - 0.2f;
                    transform.localPosition = currentPosition;
                    moveToTheRight = false;
                }
            } else {
                MoveLeft();
                if (currentDrift >= driftDistance) {
                    currentPosition = transform.localPosition;
                    currentPosition.z = defaultPosition.z + 0.2f;
                    transform.localPosition = currentPosition;
                    moveToTheRight = true;
                }
            }
        }
        //Beam is on the right.
        if (beamName == "LaserBeam3") {
            if (moveToTheRight) {
                MoveRight();
                // The right beam sweeps between its start and 8 units to the right of it.
                if (currentDrift <= -driftDistance) {
                    currentPosition = transform.localPosition;
                    currentPosition.z = defaultPosition.z - 0.2f;
                    transform.localPosition = currentPosition;
                    moveToTheRight = false;
                }
            } else {
                MoveLeft();
                //If the position is left of the drift tolerance, move right.
                if (currentDrift >= 0f) {
                    currentPosition = transform.localPosition; 
                    currentPosition.z = defaultPosition.z + 0.2f;
                    transform.localPosition = currentPosition;
                    moveToTheRight = true;
                }
            }
        }
    }

    void Countdown() {
        animCooldown -= Time.deltaTime * animationRate;
    }

    void MoveRight() {
        currentPosition = gameObject.transform.localPosition;
        // At 30 units per second an 8-unit sweep takes about 0.27 seconds.
        currentPosition.x += driftRate * Time.deltaTime;                
        gameObject.transform.localPosition = currentPosition;
        currentDrift =  defaultPosition.x - currentPosition.x;
    }    

    void MoveLeft() {
        currentPosition = gameObject.transform.localPosition;
        currentPosition.x -= driftRate * Time.deltaTime;                
        gameObject.transform.localPosition = currentPosition;
        currentDrift =  defaultPosition.x - currentPosition.x;
    }
    //Reduce the lifetime.
    void ReduceLifeTime() {
        lifeTime -= Time.deltaTime * lifeRate;
    }

    void ResetCooldown() {
        animCooldown = defaultAnimCooldown;
    }

    void GetNewSprite() {
        if (!timeToDissipate) {
            if (reverseFrames) {
            //If the current reverseFrames are less than the max specified, get a random middle frame to show.
                index = Random.Range(laserSprites.Length - (1 + reverseFramesToUse), laserSprites.Length);
                //Add to the reverse frames to unleash the loop.
                reverseFramesUsed++;
                animationRate += 12;
            } else {
            //Normal animation flow.
                index++;
            }
            //Have the laser reserve its animation if the end was reached. Done only ONCE.
            if (!reverseFrames && index > laserSprites.Length-1) {
                reverseFrames = !reverseFrames;
                reverseFramesUsed = 0;
                //Subrtact 1 to make length to actual index. (Count to index.)
                index--;
            } if (reverseFramesUsed == reverseFramesToUse) {                
                reverseFrames = false;
            }
        } else {
            // Dissipating restores the base rate and walks back one frame per tick toward zero.
            animationRate = defaultAnimationRate;
            index--;
        }
        if (index >= 0) {
            spriteRenderer.sprite = laserSprites[index];
        } else {
            // Requires an EnemyType5 on a parent; deactivation throws without one.
            GetComponentInParent<EnemyType5>().ResetLaserCooldown();
            useAll3Lasers = false;
            ResetLaserBeam();
            gameObject.SetActive(false);
        }        
    }

    public void DeactivateLaserBeam() {
        gameObject.SetActive(false);
    }

    public void SetLifeTime(float newLifeTime) {
        lifeTime = newLifeTime;
    }

    public float GetCurrentLaserBeamLife() {
        return lifeTime;
    }
    //Reset the laser beam's bool variables and the one related to lifetime. Used internally and during it's deactivation process.
    public void ResetLaserBeam() {
        timeToDissipate = false;
        lifeTime = currentMaxLifeTime;
        animCooldown = defaultAnimCooldown;
        animationRate = defaultAnimationRate;
        // Index 0 restarts the animation at the first frame but does not clear reverseFrames or
        // move the beam back to its start.
        index = 0;
    }    

    /// <summary>
    /// Stay fires every physics step while overlapping, so damage per second depends on the fixed
    /// timestep, not on a per-hit amount.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision) {
        if (collision.tag == "RescuePod") {
            RescuePod rescuePod = collision.gameObject.GetComponent<RescuePod>();
            rescuePod.DamagePod(defaultDamage);
        }
     if (collision.tag == "Player") {
        uiController.DamagePlayer(defaultDamage);
        }
        if (collision.tag == "NPC") {
            NPCController npcController = collision.gameObject.GetComponent<NPCController>();
            npcController.DamageNPC(defaultDamage);
        }
    }
}
