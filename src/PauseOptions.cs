/*
 * Runs the in-level pause menu and its options. A Pause button, Escape or a middle mouse click
 * toggles pause, which sets Time.timeScale to 0, pauses audio and camera shake, frees the cursor
 * and blocks player firing. The mouse-movement option is stored in PlayerPrefs under
 * "MouseMovement" as 1 or 0. It decides whether the cursor is confined and visible or locked and
 * hidden, and it is pushed to the object found as "Player1". Sub-panels for controls, options and
 * confirmations move the EventSystem selection so keyboard or gamepad navigation lands on a
 * matching button. Pausing is disabled in the "MainMenu" scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseOptions : MonoBehaviour {

	AudioManager audioManager;
	CameraShake cameraShake;

	/// <summary>
	/// Flash panels shown briefly when a menu changes; they only appear while hideSUR is false, and
	/// Update counts their timers down.
	/// </summary>
	[SerializeField] GameObject buttonSignalPanel;
	[SerializeField] GameObject buttonUpdatePanel;
	[SerializeField] GameObject buttonResolvePanel;
	float buttonSignalTime;
	float buttonUpdateTime;
	float buttonResolveTime;
	float defaultButtonSignalTime = 0.4f;
	float defaultButtonUpdateTime = 0.6f;
	float defaultButtonResolveTime = 0.8f;

	[SerializeField] GameObject pauseSignalPanel;
	[SerializeField] GameObject pauseUpdatePanel;
	[SerializeField] GameObject pauseResolvePanel;
	float pauseSignalTime;
	float pauseUpdateTime;
	float pauseResolveTime;
	float defaultPauseSignalTime = 0.4f;
	float defaultPauseUpdateTime = 0.6f;
	float defaultPauseResolveTime = 0.8f;

	[SerializeField] Toggle fullScreenToggle;
	[SerializeField] Dropdown resolutionDropdown;
	[SerializeField] Toggle mouseMoveToggle;

	[SerializeField] LevelIntro levelIntro;
	[SerializeField] GameObject pauseText;
	[SerializeField] GameObject pausePanel;
	[SerializeField] GameObject resumeButton;
	[SerializeField] GameObject controlsBackButton;
	[SerializeField] GameObject quitConfirmNoButton;
	[SerializeField] GameObject mainMenuConfirmNoButton;
	[SerializeField] GameObject optionsBackButton;
	[SerializeField] GameObject highScoreMainMenuButton;
	[SerializeField] GameObject highScorePanel;
	[SerializeField] GameObject controlsPanel;
	[SerializeField] GameObject optionsPanel;
	[SerializeField] GameObject quitConfirmPanel;
	[SerializeField] GameObject mainMenuConfirmPanel;

	PlayerController playerController;
	EndLevel endLevel;

	[SerializeField] AudioClip buttonHoverClip;
	[SerializeField] AudioClip buttonClip;
	AudioSource audioSource;
	bool isPaused;
	bool revealButtons;

	string sceneName;

	/// <summary>
	/// Starts true, which keeps the signal, update and resolve panels hidden on every pause and
	/// menu change.
	/// </summary>
	bool hideSUR = true;

	// Use this for initialization
	void Start () {
		sceneName = SceneManager.GetActiveScene().name;

		if (Screen.fullScreen) {
			if (fullScreenToggle) {
				fullScreenToggle.isOn = true;
			}
		}
		else {
			if (fullScreenToggle) {
				fullScreenToggle.isOn = false;
			}
		}

		audioSource = GetComponent<AudioSource>();
		cameraShake = GameObject.Find("Main Camera").GetComponent<CameraShake>();

		// The main menu has no player, so the lookup is skipped here; SetMouseMoveTogglePref and
		// ToggleMouseMovement retry it later.
		if (SceneManager.GetActiveScene().name != "MainMenu") {
			playerController = GameObject.Find("Player1").GetComponent<PlayerController>();
		}

		// A missing preference reads as 0, so mouse movement defaults to off.
		if (PlayerPrefs.GetInt("MouseMovement", 0) == 0) {
			mouseMoveToggle.isOn = false;
		}
		else {
			mouseMoveToggle.isOn = true;
		}

		audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

		if (mouseMoveToggle.isOn) {
			if (Cursor.lockState != CursorLockMode.Confined) {
				Cursor.lockState = CursorLockMode.Confined;
				Cursor.visible = true;
			}
		}
		else {
			// In the main menu the cursor is left as it is here, and Update confines it every
			// frame instead.
			if (sceneName != "MainMenu") {
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible = false;
			}
		}

		// EndLevel must be on this same GameObject, because CanPause calls it every frame outside
		// the main menu.
		endLevel = GetComponent<EndLevel>();
	}
	
	// Update is called once per frame
	void Update () {
		// Button flash timers drop a fixed 0.05 per frame instead of Time.deltaTime, which is 0
		// while timeScale is 0. Values of 0.4, 0.6 and 0.8 therefore last 8, 12 and 16 frames.
		if (buttonSignalTime > 0) {
			buttonSignalTime -= 0.05f;
		}
		else {
			buttonSignalPanel.SetActive(false);
		}

		if (buttonUpdateTime > 0) {
			buttonUpdateTime -= 0.05f;
		}
		else {
			buttonUpdatePanel.SetActive(false);
		}

		if (buttonResolveTime > 0) {
			buttonResolveTime -= 0.05f;
		}
		else {
			buttonResolvePanel.SetActive(false);
		}

		// Pause flash panels may be unassigned, so each one is null-checked before it is hidden.
		if (pauseSignalTime > 0) {
			pauseSignalTime -= Time.deltaTime;
		}
		else if (pauseSignalPanel != null) {
			pauseSignalPanel.SetActive(false);
		}

		if (pauseUpdateTime > 0) {
			pauseUpdateTime -= Time.deltaTime;
		}
		else if (pauseUpdatePanel != null) {
			pauseUpdatePanel.SetActive(false);
		}

		if (pauseResolveTime > 0) {
			pauseResolveTime -= Time.deltaTime;
		}
		else if (pauseResolvePanel != null) {
			pauseResolvePanel.SetActive(false);
		}

		// One press flips the state: it resumes when paused and pauses otherwise.
		if (CanPause()) {
			if (isPaused) {
				UnPauseGame();
			}
			else {
				PauseGame();

				if (hideSUR) {
					buttonSignalPanel.SetActive(false);
					buttonUpdatePanel.SetActive(false);
					buttonResolvePanel.SetActive(false);

					// Only the signal panel is checked; the other two pause panels are treated as
					// assigned along with it.
					if (pauseSignalPanel != null) {
						pauseSignalPanel.SetActive(false);
						pauseUpdatePanel.SetActive(false);
						pauseResolvePanel.SetActive(false);
					}
				}
			}
		}

		if (sceneName == "MainMenu" && Cursor.lockState != CursorLockMode.Confined) {
			Cursor.lockState = CursorLockMode.Confined;
		}
	}

	public bool CanPause() {
		// True only on the frame a pause input is pressed, outside the main menu, before the level
		// has ended and while the high score panel is hidden.
		if ((Input.GetButtonDown("Pause") || Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(2)) && SceneManager.GetActiveScene().name != "MainMenu" && !endLevel.GetEndOfLevel() && !highScorePanel.activeSelf) {
			return true;
		}

		return false;
	}

	/*
	1136x640 idx 0
	1024x768 idx 1
	1280x1024 idx 2
	1366x768 idx 3
	1440x900 idx 4
	1920x1080 idx 5
	*/
	public void ChangeResolution() {
		// Dropdown indices follow the table above, and any other value leaves the resolution
		// unchanged. Each call applies the toggle's current full-screen state.
		switch (resolutionDropdown.value) {
			case 0:
				Screen.SetResolution(1136, 640, fullScreenToggle.isOn);
				break;
			case 1:
				Screen.SetResolution(1024, 768, fullScreenToggle.isOn);
				break;
			case 2:
				Screen.SetResolution(1280, 1024, fullScreenToggle.isOn);
				break;
			case 3:
				Screen.SetResolution(1366, 768, fullScreenToggle.isOn);
				break;
			case 4:
				Screen.SetResolution(1440, 900, fullScreenToggle.isOn);
				break;
			case 5:
				Screen.SetResolution(1920, 1080, fullScreenToggle.isOn);
				break;
		}
	}

	public void ToggleFullScreen() {
		if (fullScreenToggle.isOn) {
			// Turning full screen on keeps the current width and height.
			Screen.SetResolution(Screen.width, Screen.height, true);
		}
		else {
			// Leaving full screen drops to windowed 1136x640 by selecting dropdown entry 0 and
			// applying it.
			resolutionDropdown.value = 0;
			ChangeResolution();
		}
	}

	public void UseDefaultMouseToggle() {
		// Clears the stored key, and ToggleMouseMovement then writes 0 back, so the preference
		// ends up stored as off.
		mouseMoveToggle.isOn = false;
		PlayerPrefs.DeleteKey("MouseMovement");
		ToggleMouseMovement();
	}

	public void SetMouseMoveToggle() {
		if (PlayerPrefs.GetInt("MouseMovement", 0) == 1) {
			mouseMoveToggle.isOn = true;
		}
		else {
			mouseMoveToggle.isOn = false;
		}
	}

	public void SetMouseMoveTogglePref() {
		if (mouseMoveToggle.isOn) {
			PlayerPrefs.SetInt("MouseMovement", 1);
		}
		else {
			PlayerPrefs.SetInt("MouseMovement", 0);
		}

		// The player lookup is lazy: it runs on first use outside the main menu and is skipped
		// once the reference is set.
		if (!playerController) {
			if (SceneManager.GetActiveScene().name != "MainMenu") {
				playerController = GameObject.Find("Player1").GetComponent<PlayerController>();
			}
		}

		if (playerController != null) {
			playerController.SetMouseMovement(mouseMoveToggle.isOn);
		}
	}

	public void ToggleMouseMovement() {
		if (mouseMoveToggle.isOn) {
			PlayerPrefs.SetInt("MouseMovement", 1);
		}
		else {
			PlayerPrefs.SetInt("MouseMovement", 0);
		}

		if (!playerController) {
			if (SceneManager.GetActiveScene().name != "MainMenu") {
				playerController = GameObject.Find("Player1").GetComponent<PlayerController>();
			}
		}

		if (playerController != null) {
			playerController.SetMouseMovement(mouseMoveToggle.isOn);
		}
	}

	/// <summary>
	/// Returns the same 1/0 encoding the "MouseMovement" preference uses.
	/// </summary>
	public int GetMouseMoveToggle() {
		if (mouseMoveToggle.isOn) {
			return 1;
		}

		return 0;
	}

	public void PlayButtonClip() {
		audioSource.PlayOneShot(buttonClip);
	}

	public void PlayHoverClip() {
		audioSource.PlayOneShot(buttonHoverClip);
	}

	public bool GetIsPaused() {
		return isPaused;
	}
	
	public void PauseGame() {
		if (SceneManager.GetActiveScene().name == "MainMenu") {
			return;
		}
		// Audio, camera shake and cursor are released before the menu opens. Firing is blocked
		// before time stops, and resume is selected last for navigation.
		audioManager.PauseAllAudio(true);
		cameraShake.SetPauseShake(true);
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;

		if (!hideSUR) {
			pauseSignalPanel.SetActive(true);
			pauseUpdatePanel.SetActive(true);
			pauseResolvePanel.SetActive(true);
			pauseUpdateTime = defaultPauseUpdateTime;
			pauseSignalTime = defaultPauseSignalTime;
			pauseResolveTime = defaultPauseResolveTime;
		}
		PlayButtonClip();
		DisplayPauseMenu(true);

		if (playerController) {
			playerController.GetComponent<PlayerProjectiles>().SetCanFire(false);
		}
		Time.timeScale = 0f;

		isPaused = true;
		EventSystem.current.SetSelectedGameObject(resumeButton);
	}

	public void UnPauseGame() {
		if (SceneManager.GetActiveScene().name == "MainMenu") {
			// In the main menu a resume request only closes the options panel.
			OptionsBack();
			return;
		}

		audioManager.PauseAllAudio(false);
		cameraShake.SetPauseShake(false);

		if (mouseMoveToggle.isOn) {
			if (Cursor.lockState != CursorLockMode.Confined) {
				Cursor.lockState = CursorLockMode.Confined;
				Cursor.visible = true;
			}
		}
		else {
			if (sceneName != "MainMenu") {
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible = false;
			}
		}

		PlayButtonClip();
		DisplayPauseMenu(false);
		// All sub-panels close, so the next pause opens on the bare pause menu. Each call
		// reselects resume, and MainMenuNoConfirm runs last so the high score button gets focus
		// when that panel is showing.
		ControlsBack();
		OptionsBack();
		QuitNoConfirm();
		MainMenuNoConfirm();

		// Firing comes back only after the level intro has finished, so unpausing during the intro
		// does not enable it early.
		if (playerController && levelIntro.GetFinishedIntroStatus()) {
			playerController.GetComponent<PlayerProjectiles>().SetCanFire(true);
		}
		// timeScale goes back to exactly 1, not to whatever value it had before pausing.
		Time.timeScale = 1f;

		isPaused = false;
	}

	public void DisplayControls() {
		if (!hideSUR) {
			buttonSignalPanel.SetActive(true);
			buttonUpdatePanel.SetActive(true);
			buttonResolvePanel.SetActive(true);
			buttonSignalTime = defaultButtonSignalTime;
			buttonUpdateTime = defaultButtonUpdateTime;
			buttonResolveTime = defaultButtonResolveTime;
		}

		controlsPanel.SetActive(true);
		EventSystem.current.SetSelectedGameObject(controlsBackButton);
	}

	public void DisplayOptions() {
		if (!hideSUR) {
			buttonSignalPanel.SetActive(true);
			buttonUpdatePanel.SetActive(true);
			buttonResolvePanel.SetActive(true);
			buttonSignalTime = defaultButtonSignalTime;
			buttonUpdateTime = defaultButtonUpdateTime;
			buttonResolveTime = defaultButtonResolveTime;
		}

		optionsPanel.SetActive(true);
		EventSystem.current.SetSelectedGameObject(optionsBackButton);
	}

	public void OptionsBack() {
		if (!hideSUR) {
			buttonSignalPanel.SetActive(true);
			buttonUpdatePanel.SetActive(true);
			buttonResolvePanel.SetActive(true);
			buttonSignalTime = defaultButtonSignalTime;
			buttonUpdateTime = defaultButtonUpdateTime;
			buttonResolveTime = defaultButtonResolveTime;
		}

		optionsPanel.SetActive(false);
		EventSystem.current.SetSelectedGameObject(resumeButton);
	}

	public void ControlsBack() {
		if (!hideSUR) {
			buttonSignalPanel.SetActive(true);
			buttonUpdatePanel.SetActive(true);
			buttonResolvePanel.SetActive(true);
			buttonSignalTime = defaultButtonSignalTime;
			buttonUpdateTime = defaultButtonUpdateTime;
			buttonResolveTime = defaultButtonResolveTime;
		}

		controlsPanel.SetActive(false);
		EventSystem.current.SetSelectedGameObject(resumeButton);
	}

	public void QuitGame() {
		quitConfirmPanel.SetActive(true);
		EventSystem.current.SetSelectedGameObject(quitConfirmNoButton);
	}

	public void QuitYesConfirm() {
		// Application.Quit has no effect when running inside the Unity editor.
		Application.Quit();
	}

	public void QuitNoConfirm() {
		quitConfirmPanel.SetActive(false);
		EventSystem.current.SetSelectedGameObject(resumeButton);
	}

	public void MainMenu() {
		mainMenuConfirmPanel.SetActive(true);
		EventSystem.current.SetSelectedGameObject(mainMenuConfirmNoButton);
	}

	public void MainMenuYesConfirm() {
		// Unpausing first resets Time.timeScale to 1. That setting is global and would otherwise
		// stay 0 after the new scene loads.
		UnPauseGame();
		SceneManager.LoadSceneAsync("MainMenu");
	}

	public void MainMenuNoConfirm() {
		mainMenuConfirmPanel.SetActive(false);
		// Focus goes back to the high score screen's main menu button when that screen is open,
		// and to resume otherwise.
		if (highScorePanel.activeSelf) {
			EventSystem.current.SetSelectedGameObject(highScoreMainMenuButton);
		}
		else {
			EventSystem.current.SetSelectedGameObject(resumeButton);
		}
	}

	void DisplayPauseMenu(bool display) {
		pauseText.SetActive(display);
		pausePanel.SetActive(display);
	}
}
