/*
 * Scrolls a stack of child sprite layers downward every frame and moves each one back to the top
 * when it passes the bottom, so the backdrop never runs out. Start caches the child renderers and
 * transforms. Update calls Scroll, which splits the transforms by tag into small stars, big stars
 * and everything else. Each group moves at its own rate and shares one reset flag. SetBackground
 * swaps the level sprites, and SetScrollingSpeed rescales all three rates while keeping their
 * ratios.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Background : MonoBehaviour
{
    /// <summary>
    /// SetBackground indexes this by level minus one, so levels 1 to 3 need at least three entries.
    /// </summary>
    [SerializeField] private Sprite[] backgroundTypes;
    [SerializeField] private Sprite redNebula;
    [SerializeField] private SpriteRenderer background1;
    [SerializeField] private SpriteRenderer background2;

    [SerializeField] private SpriteRenderer[] mainBackgrounds;
    SpriteRenderer[] spriteRenderers;

    Transform[] backgrounds;

    Vector3 topPosition;
    Vector3 newPosition;

    /// <summary>
    /// Base speed in world units per second. The star rates are derived from it, so set it through
    /// SetScrollingSpeed to keep them in step.
    /// </summary>
    private float scrollRate = 10f;

    float smallStarScrollRate;
    float bigStarScrollRate;

    /// <summary>
    /// One flag per group. It is set when a layer of that group wraps, and cleared when the next
    /// layer of the same group is visited and snapped to y 0.
    /// </summary>
    bool needToReset;
    bool smallStarsNeedToReset;
    bool bigStarsNeedToReset;

    private bool newBackgroundSet;

    private string sceneName;
    
    // Start is called before the first frame update
    void Start()
    {
        sceneName = SceneManager.GetActiveScene().name;
        
        // The default case of SetBackground walks this array, so calling it before Start would
        // find the array unassigned.
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>();

        // This also picks up this object's own transform and any grandchildren. Scroll skips only
        // transforms that have no parent.
        backgrounds = GetComponentsInChildren<Transform>();

        topPosition.Set(0, 81.92f, 0);

        // With the default rate of 10, small stars move at 15 and big stars at 30 units per
        // second.
        smallStarScrollRate = scrollRate * 1.5f;
        bigStarScrollRate = scrollRate * 3f;

        // This check runs only once, in Start. A later SetBackground call replaces these sprites
        // if these renderers are also in mainBackgrounds.
        if (PlayerPrefs.GetInt("NewMainMenu", 0) == 1 && sceneName == "MainMenu")
        {
            background1.sprite = redNebula;
            background2.sprite = redNebula;
        }
    }

    // Update is called once per frame
    void Update()
    {
        Scroll();
    }

    public void SetBackground(int level)
    {
        switch (level)
        {
            case 1:
                foreach (SpriteRenderer sr in mainBackgrounds)
                {
                    sr.sprite = backgroundTypes[0];
                }
                break;
            case 2:
                foreach (SpriteRenderer sr in mainBackgrounds)
                {
                    sr.sprite = backgroundTypes[1];
                }
                break;
            case 3:
                foreach (SpriteRenderer sr in mainBackgrounds)
                {
                    sr.sprite = backgroundTypes[2];
                }
                break;
            default:
                Debug.Log("Invalid level specified.");
                // Unlike levels 1 to 3, this sets every cached child renderer, star layers
                // included, not just mainBackgrounds.
                foreach (SpriteRenderer sr in spriteRenderers)
                {
                    sr.sprite = backgroundTypes[0];
                }
                break;
        }
    }

    void Scroll()
    {
        foreach (Transform bg in backgrounds)
        {
            if (bg.transform.parent != null)
            {
                if (bg.tag == "SmallStars")
                {
                    // The first layer of the group visited after a wrap does not move this frame;
                    // it is set to exactly y 0, which clears the drift left by frame-time steps.
                    // If the wrapped layer was last in iteration order, this happens to the
                    // group's first layer on the next frame.
                    if (smallStarsNeedToReset)
                    {
                        newPosition.Set(bg.localPosition.x, 0, bg.localPosition.z);
                        bg.localPosition = newPosition;
                        smallStarsNeedToReset = false;
                    }
                    else if (bg.localPosition.y <= -81.92f)
                    {
                        Reposition(bg);
                        smallStarsNeedToReset = true;
                    }
                    else
                    {
                        // At 60 fps with a rate of 15, each frame lowers y by about 0.25.
                        newPosition.Set(bg.localPosition.x, bg.localPosition.y - (Time.deltaTime * smallStarScrollRate), bg.localPosition.z);
                        bg.localPosition = newPosition;
                    }
                }
                else if (bg.tag == "BigStars")
                {
                    if (bigStarsNeedToReset)
                    {
                        newPosition.Set(bg.localPosition.x, 0, bg.localPosition.z);
                        bg.localPosition = newPosition;
                        bigStarsNeedToReset = false;
                    }
                    else if (bg.localPosition.y <= -81.92f)
                    {
                        Reposition(bg);
                        bigStarsNeedToReset = true;
                    }
                    else
                    {
                        newPosition.Set(bg.localPosition.x, bg.localPosition.y - (Time.deltaTime * bigStarScrollRate), bg.localPosition.z);
                        bg.localPosition = newPosition;
                    }
                }
                else
                {
                    if (needToReset)
                    {
                        newPosition.Set(bg.localPosition.x, 0, bg.localPosition.z);
                        bg.localPosition = newPosition;
                        needToReset = false;
                    }
                    else if (bg.localPosition.y <= -81.92f)
                    {
                        Reposition(bg);
                        needToReset = true;
                    }
                    else
                    {
                        newPosition.Set(bg.localPosition.x, bg.localPosition.y - (Time.deltaTime * scrollRate), bg.localPosition.z);
                        bg.localPosition = newPosition;
                    }
                }
            }

        }
    }

    void Reposition(Transform background)
    {
        if (background.tag == "SmallStars" || background.tag == "BigStars")
        {
            Vector3 newStarPosition = topPosition;
            // Star layers are placed 0.5 lower on z than backdrop layers. The later snap to y 0
            // keeps whatever z is set here.
            newStarPosition.z -= 0.5f;
            background.localPosition = newStarPosition;
        }
        else
        {
            background.localPosition = topPosition;
        }
    }

    public void SetScrollingSpeed(float speed)
    {
        scrollRate = speed;

        smallStarScrollRate = speed * 1.5f;
        bigStarScrollRate = speed* 3f;
    }

    public float GetScrollSpeed()
    {
        return scrollRate;
    }
}
