/*
 * Sizes and places four wall objects just around the main camera's visible area, using
 * Camera.main's view to find the world-space half-extents. Only Start calls UpdateBoundaries here,
 * so the walls stay where they are unless it is called again after the camera moves or the screen
 * size changes.
 */
using UnityEngine;

public class Boundary : MonoBehaviour
{
    [SerializeField] private GameObject leftBoundary;
    
    [SerializeField] private GameObject rightBoundary;
    
    [SerializeField] private GameObject topBoundary;

    [SerializeField] private GameObject bottomBoundary;
    
    /// <summary>
    /// Nothing here assigns this, so every wall sits at z 0.
    /// </summary>
    private float zPosition;
    
    private float colDepth = 4;
    
    private Vector3 cameraPos;

    /// <summary>
    /// This padding pulls only the left and right walls inward. The top and bottom walls sit just
    /// outside the view.
    /// </summary>
    private float hudPadding = 8f;

    Vector2 screenSize;

    // Start is called before the first frame update
    void Start()
    {
        UpdateBoundaries();
    }

    // Update is called once per frame
    void Update()
    {
    }
    
    public void UpdateBoundaries()
    {
        cameraPos = Camera.main.transform.position;

        //Camera's Corners
        screenSize.x = Vector2.Distance(Camera.main.ScreenToWorldPoint(new Vector2(0, 0)), Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0))) / 2;
        screenSize.y = Vector2.Distance(Camera.main.ScreenToWorldPoint(new Vector2(0, 0)), Camera.main.ScreenToWorldPoint(new Vector2(0, Screen.height))) / 2;

        rightBoundary.transform.localScale = new Vector3(colDepth, screenSize.y * 2, colDepth);
        // The centre is the edge plus half the wall thickness, minus the padding. With a half
        // width of 20, the centre is camera x + 20 + 2 - 8 = +14 and the inner face is at +12.
        rightBoundary.transform.position = new Vector3(cameraPos.x + screenSize.x + rightBoundary.transform.localScale.x * 0.5f - hudPadding, cameraPos.y, zPosition);

        leftBoundary.transform.localScale = new Vector3(colDepth, screenSize.y * 2, colDepth);
        leftBoundary.transform.position = new Vector3(cameraPos.x - screenSize.x - leftBoundary.transform.localScale.x * 0.5f + hudPadding, cameraPos.y, zPosition);

        topBoundary.transform.localScale = new Vector3(screenSize.x * 2, colDepth, colDepth);
        topBoundary.transform.position = new Vector3(cameraPos.x, cameraPos.y + screenSize.y + topBoundary.transform.localScale.y * 0.5f, zPosition);

        bottomBoundary.transform.localScale = new Vector3(screenSize.x * 2, colDepth, colDepth);
        bottomBoundary.transform.position = new Vector3(cameraPos.x, cameraPos.y - screenSize.y - bottomBoundary.transform.localScale.y * 0.5f, zPosition);
    }
}
