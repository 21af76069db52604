/*
 * Drives the main menu. The options, high-score, controls, credits and quit-confirm panels toggle
 * open, and each one closes the others when it opens. The EventSystem selection is moved so
 * keyboard or gamepad focus lands on a sensible button. On start it clears the per-run values kept
 * in PlayerPrefs and installs a centred software cursor. Every frame it keeps the cursor visible
 * and confined. Level loaders close all panels before starting an asynchronous scene load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private UIController uiController;

    [SerializeField]
    private GameObject optionsPanel;
    [SerializeField]
    private GameObject highScorePanel;
    [SerializeField]
    private GameObject controlsPanel;
    [SerializeField]
    private GameObject creditsPanel;
    [SerializeField]
    private GameObject quitConfirmPanel;
    [SerializeField]
    private GameObject deleteConfirmPanel;

    [SerializeField]
    private GameObject highScoreButton;
    [SerializeField]
    private GameObject deleteHighScoresButton;
    [SerializeField]
    private GameObject quitConfirmNoButton;
    [SerializeField]
    private GameObject optionsBackButton;
    [SerializeField]
    private GameObject optionsButton;
    [SerializeField]
    private GameObject controlsButton;
    [SerializeField]
    private GameObject creditsButton;

    [SerializeField]
    private AudioClip buttonClip;
    [SerializeField]
    private AudioClip buttonHoverClip;
    private AudioSource audioSource;

    [SerializeField]
    private Texture2D mouseTexture;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        // The UI controller's reset and this class's own reset both run before play starts.
        uiController.ResetPlayerStats();
        EventSystem.current.SetSelectedGameObject(highScoreButton);

        ResetPlayerStats();

        // The hotspot is the texture centre; for example, a 32×32 texture gives (16, 16).
        Cursor.SetCursor(mouseTexture, new Vector2(mouseTexture.width / 2.0f, mouseTexture.height / 2.0f), CursorMode.ForceSoftware);
    }

    // Update is called once per frame
    void Update()
    {
        // These are reapplied every frame, so anything that hides or frees the cursor while the
        // menu is open is undone on the next frame.
        if (!Cursor.visible)
        {
            Cursor.visible = true;
        }

        if (Cursor.lockState != CursorLockMode.Confined)
        {
            Cursor.lockState = CursorLockMode.Confined;
        }

    }

    //methods
    public void PlayButtonClip()
    {
        audioSource.PlayOneShot(buttonClip);
    }

    public void PlayHoverClip()
    {
        audioSource.PlayOneShot(buttonHoverClip);
    }

    public void LoadLevel1()
    {
        PlayButtonClip();

        // Several of these helpers set the selected button. The last call, QuitNoConfirm, leaves
        // focus on the high-score button while the scene loads.
        HideHighScores();
        OptionsBack();
        ControlsBack();
        CreditsBack();
        QuitNoConfirm();

        SceneManager.LoadSceneAsync("Level1");
    }

    public void LoadLevel2()
    {
        PlayButtonClip();

        HideHighScores();
        OptionsBack();
        ControlsBack();
        CreditsBack();
        QuitNoConfirm();

        SceneManager.LoadSceneAsync("Level2");
    }

    public void LoadLevel3()
    {
        PlayButtonClip();

        HideHighScores();
        OptionsBack();
        ControlsBack();
        CreditsBack();
        QuitNoConfirm();

        SceneManager.LoadSceneAsync("Level3");
    }

    /// <summary>
    /// Unlike levels 1–3, these loaders play no sound and leave the panels as they are.
    /// </summary>
    public void LoadLevel4()
    {
        SceneManager.LoadSceneAsync("TestLevel4");
    }

    public void LoadLevel5()
    {
        SceneManager.LoadSceneAsync("TestLevel5");
    }

    public void QuitGame()
    {
        // Toggles, so pressing the quit button again closes the confirmation.
        quitConfirmPanel.SetActive(!quitConfirmPanel.activeSelf);

        if (quitConfirmPanel.activeSelf)
        {
            HideHighScores();
            OptionsBack();
            ControlsBack();
            CreditsBack();

            deleteHighScoresButton.SetActive(false);
            // Focus starts on "No", so a confirm press straight after opening does not quit.
            EventSystem.current.SetSelectedGameObject(quitConfirmNoButton);
        }
    }

    public void QuitYesConfirm()
    {
        Application.Quit();
    }

    public void QuitNoConfirm()
    {
        quitConfirmPanel.SetActive(false);
        
        // This runs as a side step from the other display methods too. Those that set their own
        // selection afterwards override this one.
        EventSystem.current.SetSelectedGameObject(highScoreButton);
    }

//----------------------------------- CONTROLS ----------------------------------------//
    public void DisplayControls()
    {
        controlsPanel.SetActive(!controlsPanel.activeSelf);

        if (controlsPanel.activeSelf)
        {
            HideHighScores();
            OptionsBack();
            QuitNoConfirm();
            CreditsBack();

            deleteHighScoresButton.SetActive(false);
        }

        // Runs whether the panel was opened or closed, so focus stays on the controls button
        // either way.
        EventSystem.current.SetSelectedGameObject(controlsButton);
    }

    public void ControlsBack()
    {
        controlsPanel.SetActive(false);
    }

//----------------------------------- CREDITS ----------------------------------------//
    public void DisplayCredits()
    {
        creditsPanel.SetActive(!creditsPanel.activeSelf);

        if (creditsPanel.activeSelf)
        {
            HideHighScores();
            OptionsBack();
            ControlsBack();
            QuitNoConfirm();

            deleteHighScoresButton.SetActive(false);
        }

        EventSystem.current.SetSelectedGameObject(creditsButton);
    }

    public void CreditsBack()
    {
        creditsPanel.SetActive(false);
    }

//------------------------------------- HIGH SCORE ---------------------------------------//
    public void DisplayHighScores()
    {
        highScorePanel.SetActive(!highScorePanel.activeSelf);

        if (highScorePanel.activeSelf)
        {
            OptionsBack();
            ControlsBack();
            QuitNoConfirm();
            CreditsBack();

            deleteHighScoresButton.SetActive(true);
            // OptionsBack and QuitNoConfirm above each move the selection; this final call decides
            // where focus ends up.
            EventSystem.current.SetSelectedGameObject(deleteHighScoresButton);
        }
        else
        {
            // The delete button only exists alongside the high-score panel, so it is hidden when
            // the panel closes.
            deleteHighScoresButton.SetActive(false);
        }

    }

//----------------------------------- MENU OPTIONS ---------------------------------------//
    public void DisplayOptions()
    {
        optionsPanel.SetActive(!optionsPanel.activeSelf);

        if (optionsPanel.activeSelf)
        {
            deleteHighScoresButton.SetActive(false);

            HideHighScores();
            ControlsBack();
            CreditsBack();
            QuitNoConfirm();

            EventSystem.current.SetSelectedGameObject(optionsBackButton);
        }
    }


    public void OptionsBack()
    {
        optionsPanel.SetActive(false);
        // Because the other display methods call this before setting their own selection, the
        // order of calls decides the final focus.
        EventSystem.current.SetSelectedGameObject(optionsButton);
    }

//--------------------------------------------- PRIVATE METHODS -----------------------------------------------//

    private void HideHighScores()
    {
        highScorePanel.SetActive(false);
        // The delete confirmation belongs to the high-score view and is closed with it.
        deleteConfirmPanel.SetActive(false);
    }

    public void ResetPlayerStats()
    {
        //clear all player prefs
        PlayerPrefs.DeleteKey("CurrentScore");
        PlayerPrefs.DeleteKey("CurrentLives");
        PlayerPrefs.DeleteKey("CurrentPods");
        PlayerPrefs.DeleteKey("CurrentBulletLevel");
        PlayerPrefs.DeleteKey("CurrentShipLevel");
        PlayerPrefs.DeleteKey("CurrentHealth");
        PlayerPrefs.DeleteKey("CurrentOverdrive");
        PlayerPrefs.DeleteKey("CurrentBulletType");
        PlayerPrefs.DeleteKey("MouseMovement");
    }
}
