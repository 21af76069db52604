/*
 * Runs level one's tutorial prompts for moving, firing, overdrive and pausing. Each canvas appears
 * once its condition is met and fades out after the player acts on it. Each frame it checks
 * whether any joystick reports a name and swaps the prompt sprites between controller and mouse
 * versions. The move prompt waits for player control, the fire prompt for wave 1, the overdrive
 * prompt for the HUD's full-power status and the pause prompt for wave 5. Each prompt sets its
 * Shown flag when its fade ends, so it does not appear again. The player, spawn manager and HUD
 * are found by name in Start, so those objects must already exist then.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level1Controls : MonoBehaviour
{
    [SerializeField] private GameObject moveCanvas;
    [SerializeField] private GameObject fireCanvas;
    [SerializeField] private GameObject overdriveCanvas;
    [SerializeField] private GameObject pauseCanvas;

    [SerializeField] private Sprite controllerFire;
    [SerializeField] private Sprite controllerOverdrive;
    [SerializeField] private Sprite controllerPause;

    [SerializeField] private Sprite mouseFire;
    [SerializeField] private Sprite mouseOverdrive;
    [SerializeField] private Sprite mousePause;

    [SerializeField] private GameObject moveControllerPanel;
    [SerializeField] private SpriteRenderer bulletFireImagePanel;
    [SerializeField] private SpriteRenderer pauseImagePanel;
    [SerializeField] private SpriteRenderer overdriveImagePanel;

    private Image[] moveCanvasChildren;
    private SpriteRenderer[] moveSpriteChildren;

    private Image[] fireCanvasChildren;
    private SpriteRenderer[] fireSpriteChildren;

    private Image[] overdriveCanvasChildren;
    private SpriteRenderer[] overdriveSpriteChildren;

    private Image[] pauseCanvasChildren;
    private SpriteRenderer[] pauseSpriteChildren;

    private PlayerController playerController;
    private SpawnManager spawnManager;
    private UIController uiController;

    private Color color, pauseColor;
    private float fadeRate = 0.35f;

    private bool moveControlsShown, fireControlsShown, overdriveControlsShown, pauseControlsShown;

    private bool startedMoving;
    private bool pressedFire;
    private bool pressedOverdrive;
    private bool pauseRevealed;

    private bool controllerDetected;
    private bool fullPowerReached;

    private string[] joystickNames;

    private void Start()
    {
        playerController = GameObject.Find( "Player1" ).GetComponent<PlayerController>();
        spawnManager = GameObject.Find( "SpawnManager" ).GetComponent<SpawnManager>();
        uiController = GameObject.Find( "HUD" ).GetComponent<UIController>();

        // The canvases start hidden, so their children are gathered with the inactive ones.
        // Move Controls
        moveCanvasChildren = moveCanvas.GetComponentsInChildren<Image>( true );
        // The true argument includes inactive children, so the arrays also cover the canvases'
        // hidden children.
        moveSpriteChildren = moveCanvas.GetComponentsInChildren<SpriteRenderer>( true );

        // Fire Controls
        fireCanvasChildren = fireCanvas.GetComponentsInChildren<Image>( true );
        fireSpriteChildren = fireCanvas.GetComponentsInChildren<SpriteRenderer>( true );

        // Overdrive Controls
        overdriveCanvasChildren = overdriveCanvas.GetComponentsInChildren<Image>( true );
        overdriveSpriteChildren = overdriveCanvas.GetComponentsInChildren<SpriteRenderer>( true );

        // Pause Controls
        pauseCanvasChildren = pauseCanvas.GetComponentsInChildren<Image>( true );
        pauseSpriteChildren = pauseCanvas.GetComponentsInChildren<SpriteRenderer>( true );
    }

    private void Update()
    {
        // controllerDetected ends up true if any joystick name is non-empty. For ["", "Pad"], it
        // is set false and then true. An empty array leaves the previous value in place.
        joystickNames = Input.GetJoystickNames();

        foreach ( string joystickName in joystickNames )
        {
            if ( joystickName != string.Empty )
            {
                controllerDetected = true;
                break;
            }
            else
                controllerDetected = false;
        }

        UpdateCanvases();

        if ( !moveControlsShown && playerController.GetPlayerHasControl() )
        {
            // The move prompt appears only while the player stands still.
            if ( playerController.GetPlayerVelocity() == Vector3.zero && !moveCanvas.activeSelf )
                ShowMoveCanvas();

            if ( !startedMoving )
            {
                // && binds tighter than ||, so movement counts either when the velocity is
                // non-zero, or when the mouse-move toggle is 1 and the mouse moved horizontally.
                if ( playerController.GetPlayerVelocity() != Vector3.zero || GameObject.Find( "HUD" ).GetComponent<PauseOptions>().GetMouseMoveToggle() == 1 && Input.GetAxis( "Mouse X" ) != 0 )
                    startedMoving = true;
            }

            if ( moveCanvas.activeSelf && startedMoving )
                FadeOutMoveCanvas();
        }

        if ( !fireControlsShown && spawnManager.GetLevel1CurrWave() >= 1 && playerController.GetPlayerHasControl() )
        {
            if ( !fireCanvas.activeSelf )
                ShowFireCanvas();

            if ( !pressedFire )
            {
                // Any of the three fire inputs dismisses the prompt; the flag stays set, so the
                // fade continues on later frames without input.
                if ( Input.GetButtonDown( "Jump" ) || Input.GetAxis( "Fire" ) > 0 || Input.GetMouseButtonDown( 0 ) )
                    pressedFire = true;
            }

            if ( fireCanvas.activeSelf && pressedFire )
                FadeOutFireCanvas();           
        }

        // Latched so that the overdrive prompt stays up even after full power is spent.
        if ( !fullPowerReached && uiController.GetFullPowerStatus() )
            fullPowerReached = true;

        if ( !overdriveControlsShown && fullPowerReached && playerController.GetPlayerHasControl() )
        {
            if ( !overdriveCanvas.activeSelf )
                overdriveCanvas.SetActive( true );

            if ( overdriveCanvas.activeSelf && !pressedOverdrive )
            {
                if ( Input.GetAxis( "Overdrive" ) > 0 || Input.GetMouseButtonDown( 1 ) )
                {
                    // Presses are ignored while the time scale is not 1, so a press made while
                    // paused does not dismiss the prompt.
                    if ( Time.timeScale == 1 )
                        pressedOverdrive = true;
                }
            }

            if ( pressedOverdrive )
                FadeOutOverdriveCanvas();
        }

        // The pause prompt needs no input: it appears at wave 5 and starts fading from the next
        // frame.
        if ( !pauseControlsShown && spawnManager.GetLevel1CurrWave() >= 5 )
        {
            if ( !pauseCanvas.activeSelf )
                pauseCanvas.SetActive( true );
            else if ( !pauseRevealed )
                FadeOutPauseCanvas();
        }
    }

    private void UpdateCanvases()
    {
        // Update the controls based on what type of controller the player is using.
        if ( controllerDetected )
        {
            if ( moveCanvas.activeSelf && gameObject.name == "MoveControls" )
            {
                if ( !moveControllerPanel.activeSelf )
                    moveControllerPanel.SetActive( true );
            }

            if ( fireCanvas.activeSelf && gameObject.name == "FireControls" )
            {
                if ( bulletFireImagePanel.sprite != controllerFire )
                    bulletFireImagePanel.sprite = controllerFire;
            }

            if ( pauseCanvas.activeSelf && gameObject.name == "PauseControls" )
            {
                if ( pauseImagePanel.sprite != controllerPause )
                    pauseImagePanel.sprite = controllerPause;
            }

            if ( overdriveCanvas.activeSelf && gameObject.name == "OverdriveControls" )
            {
                if ( overdriveImagePanel.sprite != controllerOverdrive )
                    overdriveImagePanel.sprite = controllerOverdrive;
            }
        }
        else
        {
            if ( moveCanvas.activeSelf && gameObject.name == "MoveControls" )
            {
                if ( moveControllerPanel.activeSelf )
                    moveControllerPanel.SetActive( false );
            }

            if ( fireCanvas.activeSelf && gameObject.name == "FireControls" )
            {
                if ( bulletFireImagePanel.sprite != mouseFire )
                    bulletFireImagePanel.sprite = mouseFire;
            }

            if ( pauseCanvas.activeSelf && gameObject.name == "PauseControls" )
            {
                if ( pauseImagePanel.sprite != mousePause )
                    pauseImagePanel.sprite = mousePause;
            }

            if ( overdriveCanvas.activeSelf && gameObject.name == "OverdriveControls" )
            {
                if ( overdriveImagePanel.sprite != mouseOverdrive )
                    overdriveImagePanel.sprite = mouseOverdrive;
            }
        }
    }

    private void ShowMoveCanvas()
    {
        moveCanvas.SetActive( true );
    }

    private void ShowFireCanvas()
    {
        fireCanvas.SetActive( true );    
    }

    private void ShowOverdriveCanvas()
    {
        overdriveCanvas.SetActive( true );
    }

    private void ShowPauseCanvas()
    {
        pauseCanvas.SetActive( true );
    }

    private void FadeOutMoveCanvas()
    {
        foreach ( Image image in moveCanvasChildren )
        {
            color = image.color;
            // Alpha drops by 0.35 per second, so a child at full alpha fades in about 2.9 s.
            color.a -= Time.deltaTime * fadeRate;
            image.color = color;
        }

        foreach ( SpriteRenderer sprite in moveSpriteChildren )
        {
            color = sprite.color;
            color.a -= Time.deltaTime * fadeRate;
            sprite.color = color;
        }

        // color holds the last child processed, which is the last SpriteRenderer if there are any,
        // otherwise the last Image, so that child decides when the canvas closes.
        if ( color.a <= 0 )
        {
            moveCanvas.SetActive( false );
            moveControlsShown = true;
        }
    }

    private void FadeOutFireCanvas()
    {
        foreach ( Image image in fireCanvasChildren )
        {
            color = image.color;
            color.a -= Time.deltaTime * fadeRate;
            image.color = color;
        }

        foreach ( SpriteRenderer sprite in fireSpriteChildren )
        {
            color = sprite.color;
            // Sprites here fade at a third of the rate, about 8.6 s from full alpha. The check
            // below reads the last sprite, so the canvas stays up until the sprites are gone.
            color.a -= Time.deltaTime * fadeRate / 3;
            sprite.color = color;
        }

        if ( color.a <= 0 )
        {
            fireCanvas.SetActive( false );
            fireControlsShown = true;
        }
    }

    private void FadeOutOverdriveCanvas()
    {
        foreach ( Image image in overdriveCanvasChildren )
        {
            color = image.color;
            color.a -= Time.deltaTime * fadeRate;
            image.color = color;
        }

        foreach ( SpriteRenderer sprite in overdriveSpriteChildren )
        {
            color = sprite.color;
            color.a -= Time.deltaTime * fadeRate;
            sprite.color = color;
        }

        if ( color.a <= 0 )
        {
            overdriveCanvas.SetActive( false );
            overdriveControlsShown = true;
        }
    }

    private void FadeOutPauseCanvas()
    {
        foreach ( Image image in pauseCanvasChildren )
        {
            pauseColor = image.color;
            // fadeRate / 8 is about 0.044 per second, so the pause prompt takes roughly 23 s to
            // fade. It uses its own pauseColor so that another fade running in the same frame does
            // not overwrite the value checked below.
            pauseColor.a -= Time.deltaTime * ( fadeRate / 8 );
            image.color = pauseColor;
        }

        foreach ( SpriteRenderer sprite in pauseSpriteChildren )
        {
            pauseColor = sprite.color;
            pauseColor.a -= Time.deltaTime * ( fadeRate / 8 );
            sprite.color = pauseColor;
        }

        if ( pauseColor.a <= 0 )
        {
            pauseCanvas.SetActive( false );
            pauseRevealed = true;
            pauseControlsShown = true;
        }
    }
}
