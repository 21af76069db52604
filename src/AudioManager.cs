using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives one music source: picks its clip from the scene name, fades to boss or credits tracks,
/// and pushes slider volumes to every active AudioSource.
/// </summary>
public class AudioManager : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private AudioSource musicAudioSource;

    [SerializeField]
    private AudioClip mainMenuMusic;
    [SerializeField]
    private AudioClip level1Music;
    [SerializeField]
    private AudioClip level2Music;
    [SerializeField]
    private AudioClip level3Music;
    [SerializeField]
    private AudioClip boss1Music;
    [SerializeField]
    private AudioClip boss2Music;
    [SerializeField]
    private AudioClip creditsMusic;
    [SerializeField]
    private AudioClip newMainMenuMusic;

    // These additional clips are volume-sensitive sounds that are loud
    // enough to require a volume offset
    [SerializeField]
    private AudioClip laserClip;
    [SerializeField]
    private AudioClip bulletClip;
    [SerializeField]
    private AudioClip enemyBulletClip;
    [SerializeField]
    private AudioClip noOverdriveClip;

    [SerializeField]
    private Sprite level3Ship;

    [SerializeField]
    private Slider musicVolumeSlider;
    [SerializeField]
    private Slider soundVolumeSlider;

    // Volume contstants
    private const float defaultMusicVolume = 0.6f;
    private const float defaultSoundVolume = 0.3f;
    /// <summary>
    /// Fade speed in volume per second: from 0.6, a fade takes 1.2 s.
    /// </summary>
    private const float volumeRate = 0.5f;

    // Offsets for specific volume-sensitive sounds
    private float laserSoundOffset = 0.25f;
    private float bulletSoundOffset = 0.13f;
    private float enemyBulletSoundOffset = 0.45f;
    private float noOverdriveSoundOffset = 0.55f;

    // Variables used to store the player's audio settings persistently
    private float currentSoundVolume;
    private float currentMusicVolume;

    // Variables used for the boss battle music transition
    private float musicVolumeBeforeChange;
    /// <summary>
    /// 0 returns to the scene music, 1 is boss 1, 2 is boss 2 and 3 is credits.
    /// </summary>
    private int bossMusicNumber = 0;
    private bool transitionToNewMusic = false;


    #endregion

    #region Methods
    	
    /// <summary>
    /// Called when the AudioManager awakes
    /// </summary>
	void Awake()
    {
        // Selects audio according to the current active scene
        SetBackgroundMusic();
	}
	
    
    /// <summary>
    /// Called when the AudioManager component is enabled
    /// </summary>
	void Start()
    {
        // Plays the background music
        musicAudioSource.Play();

        // Default audio volumes are set
        currentMusicVolume = defaultMusicVolume;
        currentSoundVolume = defaultSoundVolume;
        // Runs before the sliders are set below, so it takes whatever value the sound slider holds
        // in the scene. It also sets the music to 0.6 and throws if soundVolumeSlider is
        // unassigned.
        UpdateSoundVolume();

        if (musicVolumeSlider)
        {
            // If the audio manager is placed in the main menu, the music volume is set to 15% before the manager
            // can read the player's chosen volume (so that the volume is not burstingly loud)
            if (SceneManager.GetActiveScene().name == "MainMenu")
            {
                // Also written straight to the source, because UpdateSoundVolume just set it to
                // 0.6.
                musicVolumeSlider.value = 0.15f;
                musicAudioSource.volume = 0.15f;
            }
            else                        // Otherwise, the quiet music volume is set as default
                musicVolumeSlider.value = defaultMusicVolume;
        }

        if (soundVolumeSlider)
            soundVolumeSlider.value = defaultSoundVolume;

        // Checks if the NewMainMenu option is checked (if player wants new or old main menu)
        if (SceneManager.GetActiveScene().name == "MainMenu" && PlayerPrefs.GetInt("NewMainMenu") == 1)
        {
            // If player wants new main menu, new background music is played
            musicAudioSource.Stop();
            musicAudioSource.clip = newMainMenuMusic;
            musicAudioSource.Play();

            // Also, the player's ship is changed to the 3rd level ship ship and its thrusters are manipulated
            GameObject shipImage = GameObject.Find("Ship1Image");
            shipImage.GetComponent<Image>().sprite = level3Ship;
            // Expects three thrusters, in hierarchy order: left, centre and right, matching the x
            // positions below. The centre one is drawn larger.
            Thrusters[] shipThrusters = shipImage.GetComponentsInChildren<Thrusters>();

            shipThrusters[0].GetComponent<RectTransform>().localPosition = new Vector3(-10.6f, -23.5f, -0.1f);
            shipThrusters[0].transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            shipThrusters[0].SetNewThrusters();

            shipThrusters[1].GetComponent<RectTransform>().localPosition = new Vector3(-0.3f, -33.7f, -0.1f);
            shipThrusters[1].transform.localScale = new Vector3(2f, 2f, 2f);
            shipThrusters[1].SetNewThrusters();

            shipThrusters[2].GetComponent<RectTransform>().localPosition = new Vector3(10f, -23.8f, -0.1f);
            shipThrusters[2].transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            shipThrusters[2].SetNewThrusters();
        }
    }

    /// <summary>
    /// Called on every frame
    /// </summary>
    void Update()
    {
        // Music transition to a new music track
        if (transitionToNewMusic)
        {
            // Fades the current music out by the given fixed rate
            if (musicAudioSource.volume > 0)
                musicAudioSource.volume -= Time.deltaTime * volumeRate;
            else    // Once the current music has faded out
            {
                // Selects the new music track according to what boss music the player wants for the boss fight
                switch (bossMusicNumber)
                {
                    // Picks again by scene name; scenes not listed keep the current clip.
                    case 0:     // Resets music to "BossNone", or where the audio manager is on the scene
                        musicAudioSource.Stop();
                        SetBackgroundMusic();
                        musicAudioSource.Play();
                        break;

                    case 1:     // Sets music to boss 1 music
                        musicAudioSource.Stop();
                        musicAudioSource.clip = boss1Music;
                        musicAudioSource.Play();
                        break;

                    case 2:     // Sets music to boss 2 music
                        musicAudioSource.Stop();
                        musicAudioSource.clip = boss2Music;
                        musicAudioSource.Play();
                        break;

                    case 3:     // Sets music to credits music
                        musicAudioSource.Stop();
                        musicAudioSource.clip = creditsMusic;
                        musicAudioSource.Play();
                        break;
                }

                // Restores the level saved when the transition started, not the faded value.
                musicAudioSource.volume = musicVolumeBeforeChange;      // Retrieves the volume from before the music transition
                transitionToNewMusic = false;       // Music transition complete
            }
        }
    }

    /// <summary>
    /// Chooses a music clip given the opened/active scene
    /// </summary>
    private void SetBackgroundMusic()
    {
        // Unlisted scenes keep the clip assigned to the source in the inspector.
        switch (SceneManager.GetActiveScene().name)
        {
            case "MainMenu":
                musicAudioSource.clip = mainMenuMusic;
                break;

            case "Level1":
            case "TestLevel1":
                musicAudioSource.clip = level1Music;
                break;

            case "Level2":
            case "TestLevel2":
                musicAudioSource.clip = level2Music;
                break;

            case "Level3":
            case "TestLevel3":
                musicAudioSource.clip = level3Music;
                break;

            case "TestLevel4":
                musicAudioSource.clip = boss1Music;
                break;

            case "TestLevel5":
                musicAudioSource.clip = boss2Music;
                break;
        }
    }

    /// <summary>
    /// Allows an external script to call this method and change the music
    /// </summary>
    /// <param name="bossNumber">Music number of new music track</param>
	public void SetBossMusic(int bossNumber)
    {
        // Stored even when out of range. If a fade is already running, it ends with no case
        // matching, and the old clip resumes at the saved volume.
        bossMusicNumber = bossNumber;
        if (bossNumber >= 0 && bossNumber <= 3)
        {
            transitionToNewMusic = true;
            // Taken from the slider value, not from the source, so a lower volume set directly on
            // the source is not what returns.
            musicVolumeBeforeChange = currentMusicVolume;       // Music volume is stored/remembered before any changes
        }
    }

    /// <summary>
    /// Used to retrieve the sound volume
    /// </summary>
    /// <returns>SFX volume</returns>
	public float GetSoundVolume()
    {
        return currentSoundVolume;
    }

    /// <summary>
    /// Used to retrieve the music volume
    /// </summary>
    /// <returns>Background music volume</returns>
    public float GetMusicVolume()
    {
        return currentMusicVolume;
    }

    /// <summary>
    /// Sets the sound volume to the sound slider value and sets the AudioSources to the slider volume
    /// </summary>
    public void UpdateSoundVolume()
    {
        // Throws if soundVolumeSlider is unassigned.
        currentSoundVolume = soundVolumeSlider.value;

        // Changes the volume of all AudioSources on the scene
        AudioSource[] audioSources = GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        foreach (AudioSource audio in audioSources)
        {
            audio.volume = currentSoundVolume;

            // Compare audioclips to these specific clips and adjust the volumes of the volume-sensitive sounds
            if (audio.clip == laserClip)
            {
                // Volume clamps to 0–1. At the 0.3 default, the laser is 0.05, bullet 0.17, enemy
                // bullet 0.75 and no-overdrive 0.85. At a slider value of 0.2 the laser is silent.
                audio.volume -= laserSoundOffset;
            }
            else if (audio.clip == bulletClip)
            {
                audio.volume -= bulletSoundOffset;
            }
            else if (audio.clip == enemyBulletClip)
            {
                audio.volume += enemyBulletSoundOffset;
            }
            else if (audio.clip == noOverdriveClip)
            {
                audio.volume += noOverdriveSoundOffset;
            }
        }

        // Keeps the background music volume constant
        musicAudioSource.volume = currentMusicVolume;
    }

    /// <summary>
    /// Sets the music AudioSource volume to the music slider value
    /// </summary>
    public void UpdateMusicVolume()
    {
        currentMusicVolume = musicVolumeSlider.value;

        musicAudioSource.volume = currentMusicVolume;
    }

    /// <summary>
    /// Used to reset the sliders and AudioSources back to the default values
    /// </summary>
    public void UseDefaultAudioVolumes()
    {
        // Sliders are set first, because both Update methods below read them back.
        soundVolumeSlider.value = currentSoundVolume = defaultSoundVolume;
        musicVolumeSlider.value = currentMusicVolume = defaultMusicVolume;

        UpdateSoundVolume();
        UpdateMusicVolume();
    }

    /// <summary>
    /// Used to pause or unpause all of the AudioSources when the game is paused
    /// </summary>
    /// <param name="pause"></param>
    public void PauseAllAudio(bool pause)
    {
        // true if pausing, false if unpausing
        AudioSource[] audioSources = GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];

        // Only sources active now are paused; ones spawned during the pause play normally.
        if (pause)
        {
            foreach (AudioSource audio in audioSources)
            {
                audio.Pause();
            }
        }
        else
        {
            foreach (AudioSource audio in audioSources)
            {
                audio.UnPause();
            }
        }
    }
    
    /// <summary>
    /// Used to determine if the audio source is from an enemy or a player/environment
    /// </summary>
    /// <param name="audioSource">The audio to check if it's the enemy's audiosource</param>
    /// <returns>True if it is on the enemy layer, false otherwise</returns>
    private bool IsEnemyAudioSource(AudioSource audioSource)
    {
        // 9 is the enemy layer
        return audioSource.transform.gameObject.layer == 9;
    }

    #endregion
}
