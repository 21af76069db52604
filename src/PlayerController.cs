using UnityEngine;

/// <summary>
/// The player's ship: moves by input while it has control, and owns the shield, the hit effect
/// and the thrusters. Health lives in UIController.
/// </summary>
public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private Rigidbody2D rb2D;
    [SerializeField]
    private GameObject shield;
    [SerializeField]
    private ParticleSystem damageParticles;
    [SerializeField]
    private LaserBeam laserBeam;
    private Thrusters[] thrusters;

    // LevelIntro.Start may take control away before this Start runs, so control starts on here.
    private bool playerHasControl = true;
    private bool mouseMovement;
    private bool hideSUR = true;
    private const float moveSpeed = 1000f;
    private Vector2 newVelocity = new Vector2();

    private float shieldDuration;
    private bool usingLaser;
    private bool justSpawned;

    // Awake runs before any Start, as UIController.Start may reposition the thrusters first.
    void Awake()
    {
        thrusters = GetComponentsInChildren<Thrusters>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // A missing key reads as 0, so mouse movement defaults to off.
        mouseMovement = PlayerPrefs.GetInt("MouseMovement", 0) == 1;
        shield.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (playerHasControl)
        {
            Move();
        }
        else
        {
            rb2D.velocity = Vector2.zero;
        }
        if (shieldDuration > 0f)
        {
            ReduceShieldDuration();
        }
    }

    /// <summary>
    /// Sets the body's velocity from the axes, the mouse axes added only while mouse movement is
    /// on: 1000 units a second times deltaTime across, two thirds of that up and down.
    /// </summary>
    private void Move()
    {
        newVelocity.x = Input.GetAxis("Horizontal");
        newVelocity.y = Input.GetAxis("Vertical");
        if (mouseMovement)
        {
            newVelocity.x += Input.GetAxis("Mouse X");
            newVelocity.y += Input.GetAxis("Mouse Y");
        }
        newVelocity.x *= moveSpeed * Time.deltaTime;
        newVelocity.y *= moveSpeed * 0.67f * Time.deltaTime;
        rb2D.velocity = newVelocity;
    }

    /// <summary>
    /// While the laser is in use the duration is an overdrive amount and drains at the beams'
    /// rate, so the shield ends with them; otherwise it is in seconds. A respawn ends any laser
    /// state left by a death.
    /// </summary>
    private void ReduceShieldDuration()
    {
        if (usingLaser && !justSpawned)
        {
            shieldDuration -= Time.deltaTime * laserBeam.GetLifeTimeDrainRate();
        }
        else
        {
            shieldDuration -= Time.deltaTime;
        }
        if (shieldDuration <= 0f)
        {
            DeactivateShield();
        }
    }

    public bool GetHideSUR()
    {
        return hideSUR;
    }

    public void SetPlayerControl(bool control)
    {
        playerHasControl = control;
    }

    public bool GetPlayerHasControl()
    {
        return playerHasControl;
    }

    public Vector3 GetPlayerVelocity()
    {
        return rb2D.velocity;
    }

    public void SetMouseMovement(bool mouseMove)
    {
        mouseMovement = mouseMove;
    }

    public void ActivateShield()
    {
        shield.SetActive(true);
    }

    public void DeactivateShield()
    {
        shield.SetActive(false);
    }

    public void SetShieldDuration(float duration)
    {
        shieldDuration = duration;
    }

    public void SetUsingLaser(bool laser)
    {
        usingLaser = laser;
    }

    public void SetJustSpawned(bool spawned)
    {
        justSpawned = spawned;
    }

    public void ShowDamage()
    {
        damageParticles.Play();
    }

    public void EnableThrusters(bool enable)
    {
        foreach (Thrusters thrust in thrusters)
        {
            thrust.MovingFast(enable);
        }
    }

    /// <summary>
    /// Expects three thrusters, in hierarchy order: left, centre and right, placed in the hull's
    /// local units (the ship is a unit box scaled up). The level 3 hull draws the centre one
    /// larger, as the main menu's ship does.
    /// </summary>
    public void RepositionThrusters(int shipLevel)
    {
        switch (shipLevel)
        {
            case (int)WeaponEnums.ShipLevels.Level2:
                thrusters[0].transform.localPosition = new Vector3(-0.12f, -0.3f, 0f);
                thrusters[0].transform.localScale = new Vector3(0.24f, 0.24f, 0.24f);
                thrusters[1].transform.localPosition = new Vector3(0f, -0.36f, 0f);
                thrusters[1].transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                thrusters[2].transform.localPosition = new Vector3(0.12f, -0.3f, 0f);
                thrusters[2].transform.localScale = new Vector3(0.24f, 0.24f, 0.24f);
                break;
            case (int)WeaponEnums.ShipLevels.Level3:
                thrusters[0].transform.localPosition = new Vector3(-0.13f, -0.29f, 0f);
                thrusters[0].transform.localScale = new Vector3(0.26f, 0.26f, 0.26f);
                thrusters[1].transform.localPosition = new Vector3(0f, -0.42f, 0f);
                thrusters[1].transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                thrusters[2].transform.localPosition = new Vector3(0.13f, -0.3f, 0f);
                thrusters[2].transform.localScale = new Vector3(0.26f, 0.26f, 0.26f);
                break;
        }
    }
}
