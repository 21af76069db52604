/*
 * Runs a level's opening sequence. It fades a black panel out, shows "Ready?" and then "Go!", and
 * glides the player and two non-interactive NPC copies up into place. It then swings the NPCs away
 * by rotating their new parent objects, and finally hands control to the player and starts enemy
 * spawning. Start locks the player and spawns the NPC copies. Update then moves everything forward
 * each frame using shared countdowns and flags. The countdowns speed up once the NPCs start
 * leaving.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelIntro : MonoBehaviour
{

    private PlayerController playerController;
    private PlayerProjectiles playerProjectiles;
    [SerializeField]
    private Text introText;
    private SpawnManager spawnManager;
    [SerializeField]
    private GameObject npc;
    private GameObject leftNPC;
    private GameObject rightNPC;
    /// <summary>
    /// Added to the rotation lerp fraction per second, so the swing away starts slowly and tightens
    /// over time.
    /// </summary>
    private float npcRotateSpeed = 0.025f;
    [SerializeField]
    private GameObject emptyLeftNPCParent;
    [SerializeField]
    private GameObject emptyRightNPCParent;
    private float npcMoveFraction;
    private float npcRotateFraction;
    /// <summary>
    /// Largest Euler-angle distance from the left target rotation that still counts as arrived and
    /// triggers NPC destruction.
    /// </summary>
    private const float angleThreshold = 0.3f;
    /// <summary>
    /// Multiplier on both countdowns. It starts at 1 and becomes 6 when the NPCs start leaving.
    /// </summary>
    private float introEndRate = 1f;
    /// <summary>
    /// Added to the shared lerp fraction per second. Reaching 1 would take 20 seconds, but the move
    /// stops when the start countdown runs out.
    /// </summary>
    private float moveSpeed = 0.05f;

    private Vector3 leftNPCSpawnPosition;
    private Vector3 rightNPCSpawnPosition;
    private Vector3 leftNPCMidPosition;
    private Vector3 rightNPCMidPosition;
    private Vector3 leftNPCEndRotation;
    private Vector3 rightNPCEndRotation;
    private Vector3 leftNPCStartPosition;
    private Vector3 rightNPCStartPosition;
    private Vector3 playerStartPosition;

    private const float timeToDisplayStartText = 3f;
    private float remainingTimeToDisplayText; // 3 seconds
    private bool displayText;
    private bool displayReady;
    private bool displayGo;

    private const float timeUntilLevelStart = 5f;
    private float remainingTimeUntilStart; // 5 seconds

    private float fraction;
    private bool npcMoving;
    private bool npcAtMidPoint;
    private bool npcOffScreen;

    [SerializeField]
    private Image fadePanel;
    private const float transitionRate = 1.4f;

    private Color fadePanelColor;

    private bool finishedIntro = false;

    // Start is called before the first frame update
    void Start()
    {
        UpdateBackground();

        // Starts fully black so ReduceAlpha can fade it from alpha 1.
        fadePanel.color = new Color(0f, 0f, 0f, 1f);

        playerController = GameObject.Find("Player1").GetComponent<PlayerController>();
        spawnManager = GameObject.Find("SpawnManager").GetComponent<SpawnManager>();

        if (playerController)
        {
            playerStartPosition = new Vector3(0f, -7f, -0.03f);

            playerController.SetPlayerControl(false);

            playerProjectiles = playerController.GetComponent<PlayerProjectiles>();
            if (playerProjectiles)
            {
                playerProjectiles.SetCanFire(false);
            }
        }

        remainingTimeToDisplayText = timeToDisplayStartText;
        remainingTimeUntilStart = timeUntilLevelStart;

        leftNPCStartPosition = new Vector3(-2f, -8f, -0.03f);
        leftNPCSpawnPosition = new Vector3(-2f, -25f, -0.03f);
        leftNPCEndRotation = new Vector3(0f, 0f, 90f);

        rightNPCStartPosition = new Vector3(2f, -8f, -0.03f);
        rightNPCSpawnPosition = new Vector3(2f, -25f, -0.03f);
        rightNPCEndRotation = new Vector3(0f, 0f, -90f);

        // The NPC copies begin far below the screen at y = -25 and are lerped up to y = -8 beside
        // the player.
        leftNPC = Instantiate(npc, leftNPCSpawnPosition, Quaternion.identity);
        rightNPC = Instantiate(npc, rightNPCSpawnPosition, Quaternion.identity);
        // disable collider, movement script
        leftNPC.GetComponent<BoxCollider2D>().enabled = false;
        leftNPC.GetComponent<Cutscene1AI>().enabled = false;

        rightNPC.GetComponent<BoxCollider2D>().enabled = false;
        rightNPC.GetComponent<Cutscene1AI>().enabled = false;

        fadePanel.gameObject.SetActive(true);

    }

    // Update is called once per frame
    void Update()
    {
        // While the panel is still visible, only the fade runs. Once ReduceAlpha deactivates it,
        // the else branch shows "Ready?" exactly once, guarded by displayText.
        if (fadePanel.gameObject.activeSelf && !finishedIntro)
        {
            ReduceAlpha();
        }
        else if (!displayText)
        {
            displayText = true;
            displayReady = true;
            introText.text = "Ready?";
        }

        if (displayReady)
        {
            // "Ready?" lasts 3 seconds at rate 1. After introEndRate becomes 6, the remaining time
            // drains six times faster.
            if (remainingTimeToDisplayText > 0f)
            {
                // reduce time before switching to Go!
                remainingTimeToDisplayText -= Time.deltaTime * introEndRate;
            }
            else
            {
                introText.text = "Go!";
                // "Go!" gets 6.75 units of countdown. At the raised rate of 6 that is about 1.1
                // seconds.
                remainingTimeToDisplayText = 6.75f;

                displayReady = false;
                displayGo = true;
            }
        }
        else if (displayGo)
        {
            if (remainingTimeToDisplayText > 0f)
            {
                // reduce time before destroying Go! text
                remainingTimeToDisplayText -= Time.deltaTime * introEndRate;
            }
            else
            {
                introText.text = string.Empty;
                introText.gameObject.SetActive(false);

                displayGo = false;
            }
        }

        // This countdown runs from the first frame, in parallel with the fade and text. For
        // example, 5 units at rate 1 fall below 2.5 after 2.5 s. The remaining 2.5 units at rate 6
        // take about 0.42 s, so control returns after roughly 2.9 s.
        if (remainingTimeUntilStart > 0f)
        {
            ReduceTimeUntilStart();

            if (fraction < 1f)
            {
                fraction += Time.deltaTime * moveSpeed;
                // Lerping from the current position with a growing fraction covers part of the
                // remaining distance each frame. This gives an ease-out glide rather than constant
                // speed.
                playerController.transform.position = Vector3.Lerp(playerController.transform.position, playerStartPosition, fraction);

                // Once npcMoving is set, the NPCs are driven by their parents' rotation, so
                // position lerping stops here.
                if (!npcMoving && leftNPC)
                {
                    leftNPC.transform.position = Vector3.Lerp(leftNPC.transform.position, leftNPCStartPosition, fraction);
                }

                if (!npcMoving && rightNPC)
                {
                    rightNPC.transform.position = Vector3.Lerp(rightNPC.transform.position, rightNPCStartPosition, fraction);
                }
            }

            if (!npcMoving && remainingTimeUntilStart < 2.5f)
            {
                npcMoving = true;
                introEndRate += 5f;

                // Reparenting under the empty objects makes the later parent rotation swing each
                // NPC around its parent's pivot.
                leftNPC.transform.parent = emptyLeftNPCParent.transform;
                rightNPC.transform.parent = emptyRightNPCParent.transform;
            }
        }
        else if (!finishedIntro)
        {
            // Runs once, because finishedIntro is set below. That flag also keeps the fade branch
            // from ever running again.
            spawnManager.SetSpawnEnemies(true);

            playerController.SetPlayerControl(true);

            playerProjectiles.SetCanFire(true);

            playerController.gameObject.GetComponent<BoxCollider2D>().enabled = true;

            finishedIntro = true;
        }

        if (npcMoving)
        {
            // Both the Lerp fraction and the already-rotated current value grow together, so the
            // swing accelerates toward its target.
            npcRotateFraction += Time.deltaTime * npcRotateSpeed;

            emptyLeftNPCParent.transform.rotation = Quaternion.Lerp(emptyLeftNPCParent.transform.rotation, Quaternion.Euler(leftNPCEndRotation), npcRotateFraction);
            emptyRightNPCParent.transform.rotation = Quaternion.Lerp(emptyRightNPCParent.transform.rotation, Quaternion.Euler(rightNPCEndRotation), npcRotateFraction);
        }

        if (leftNPC)
        {
            // Only the left parent is checked. Its target of 90 matches eulerAngles' 0–360 form
            // directly, whereas the right target of -90 would read back as 270. After Destroy,
            // Unity's null check on leftNPC turns false, so this block stops running.
            if (Vector3.Distance(emptyLeftNPCParent.transform.rotation.eulerAngles, leftNPCEndRotation) <= angleThreshold)
            {
                Destroy(leftNPC);
                Destroy(rightNPC);
            }
        }

    }

    private void UpdateBackground()
    {
        Scene scene = SceneManager.GetActiveScene();

        Background background = GameObject.Find("Background").GetComponent<Background>();

        // Chooses background 1–3 from the level scene name. Any other scene keeps the background
        // as it is.
        switch (scene.name)
        {
            case "Level1":
                background.SetBackground(1);
                break;
            case "Level2":
                background.SetBackground(2);
                break;
            case "Level3":
                background.SetBackground(3);
                break;
            default: break;
        }
    }

    
    private void ReduceAlpha()
    {
        fadePanelColor = fadePanel.color;
        // At 1.4 alpha per second, fading from 1 takes about 0.71 s.
        fadePanelColor.a -= transitionRate * Time.deltaTime;
        fadePanel.color = fadePanelColor;

        if (fadePanel.color.a <= 0f)
        {
            // Deactivating the panel is the signal Update uses to move from fading to "Ready?".
            // The alpha is clamped to exactly 0 because it may have gone below.
            fadePanel.gameObject.SetActive(false);
            fadePanel.color = new Color(0f, 0f, 0f, 0f);
        }
    }

    // private methods

    private void ReduceTimeUntilStart()
    {
        remainingTimeUntilStart -= Time.deltaTime * introEndRate;
    }

    // public methods
    public bool GetFinishedIntroStatus()
    {
        // Becomes true on the frame control and spawning are handed back, and stays true.
        return finishedIntro;
    }

}
