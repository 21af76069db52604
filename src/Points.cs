/*
 * Floating score text that rises for 1.5 seconds through its Rigidbody2D, then fades while sliding
 * toward the HUD score corner. After 2 seconds of life it parses its own text as an integer, adds
 * it to the player's score through UIController once, and destroys itself. Callers set the number
 * with SetPoints and may flag it as a bonus or turn off the crate check before that happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class Points : MonoBehaviour
{
    private UIController uiController;
    private Rigidbody2D rigidbody2D;

    private Vector3 newVelocity;
    private Vector3 scorePosition;
    private Color currentColor;

    /// <summary>
    /// The float phase ends half a second before the life time runs out, which leaves that half
    /// second for the slide toward the score.
    /// </summary>
    private const float defaultFloatTime = 1.5f;
    private const float defaultLifeTime = 2f;

    private float lifeRate = 1f;
    private float driftRate = 2f;
    private float lifeTime;
    private float floatTime;
    private float timeAlive;

    private bool pointsAdded = false;
    private bool isBonus = false;
    private bool checkForCrate = true;

    void Start()
    {
        uiController = GameObject.Find("HUD").GetComponent<UIController>();

        currentColor = GetComponent<TextMesh>().color;
        // The screen-space score corner is converted to world space once, at Start, so the target
        // does not follow later camera moves.
        scorePosition = Camera.main.ScreenToWorldPoint(uiController.GetScoreCorner());
        rigidbody2D = GetComponent<Rigidbody2D>();

        lifeTime = defaultLifeTime;
        floatTime = defaultFloatTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (floatTime > 0f)
        {
            Driftupwards();
            floatTime -= Time.deltaTime;
        }
        else
        {
            MoveTowardsScore();
        }

        if (lifeTime > 0)
        {
            ReduceLifetime();
        } else
        {
            AddPoints();
        }
    }

    public void SetIsBonus(bool bonus)
    {
        isBonus = bonus;
    }

    public void SetCheckForCrate(bool check)
    {
        checkForCrate = check;
    }

    private void AddPoints()
    {
        if (!pointsAdded)
        {
            
            if (isBonus)
            {
                // TrimStart drops any leading characters found in this set, in any order, rather
                // than a fixed prefix. What remains must be text that int.Parse accepts, or the
                // parse throws before Destroy is reached.
                string parsedString = GetComponent<TextMesh>().text.TrimStart(new char[] { 'S', 'k', 'i', 'l', 'l', ' ', 'B', 'o', 'n', 'u', 's', ':', ' ' });
                GetComponent<TextMesh>().text = parsedString;
            }

            uiController.AddToPlayerScore(int.Parse(GetComponent<TextMesh>().text), checkForCrate, false);
            pointsAdded = true;
        }
        Destroy(this.gameObject);
    }

    private void MoveTowardsScore()
    {
        // timeAlive grows at half real time and is used as both lerp fraction and fade input.
        // After 0.5 s of this phase it is 0.25, so the colour is 87.5% faded (0.25 × 3.5) and each
        // frame covers a quarter of the remaining distance.
        timeAlive += Time.deltaTime * 0.5f;
        GetComponent<TextMesh>().color = Color.Lerp(currentColor, Color.clear, timeAlive * 3.5f);
        transform.position = Vector3.Lerp(transform.position, scorePosition, timeAlive);
    }

    private void Driftupwards()
    {
        newVelocity.Set(0, driftRate, 0);
        rigidbody2D.velocity = newVelocity;
    }

    private void ReduceLifetime()
    {
        lifeTime -= Time.deltaTime * lifeRate;
    }

    public void SetPoints(int points)
    {
        gameObject.GetComponent<TextMesh>().text = points.ToString();
    }

}
