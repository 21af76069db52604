/*
 * Shows a ten-row high-score table whose UI Text components hold the working copy of the scores,
 * filled at start from PlayerPrefs keys HighScore1–10 and HighScoreName1–10 or from built-in
 * defaults. After a game, CheckIfScoreIsAHighScore finds the row the current score earns and opens
 * name entry; SetName then shifts lower rows down, writes the new entry, saves every row and lets
 * Update flash the new row. SetName relies on moveIndex from that check, so the check must come
 * first. The delete buttons open a confirmation panel, and ResetHighScores clears the stored keys
 * and restores the defaults.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class HighScores : MonoBehaviour
{
    [SerializeField] private GameObject deleteConfirmPanel;
    [SerializeField] private GameObject deleteHighScoresButton;
    [SerializeField] private GameObject noButton;
    [SerializeField] private GameObject mainMenuButton;
    [SerializeField] private GameObject inputNamePanel;
    [SerializeField] private GameObject inputField;
    /// <summary>
    /// Row 0 is the top score, and index i matches the PlayerPrefs keys numbered i + 1. Both arrays
    /// must hold ten entries, because saving, loading and the rank check address indices 0–9
    /// directly.
    /// </summary>
    [SerializeField] private GameObject[] highScoreNames = new GameObject[10];
    [SerializeField] private GameObject[] highScoreTexts = new GameObject[10];
    /// <summary>
    /// Fallback rows used per slot when its HighScore key is absent; the scores descend from
    /// 1,500,000 to 150,000, so the default table is already in order.
    /// </summary>
    private string defaultFirstName = "Alan Pike";
    private string defaultSecondName = "Mira Vance";
    private string defaultThirdName = "Tomas Ferro";
    private string defaultFourthName = "Lena Hart";
    private string defaultFifthName = "NovaRunner";
    private string defaultSixthName = "Owen Lake";
    private string defaultSeventhName = "Felix Dunn";
    private string defaultEighthName = "Ivy Marsh";
    private string defaultNinthName = "NPC";
    private string defaultTenthName = "Rhea Stone";
    private int defaultFirstScore = 1500000;
    private int defaultSecondScore = 1400000;
    private int defaultThirdScore = 1300000;
    private int defaultFourthScore = 1000000;
    private int defaultFifthScore = 800000;
    private int defaultSixthScore = 650000;
    private int defaultSeventhScore = 500000;
    private int defaultEighthScore = 350000;
    private int defaultNinthScore = 275000;
    private int defaultTenthScore = 150000;
    private UIController uiController;
    /// <summary>
    /// The row the new score will take, 0–9, or -1 while no qualifying score has been found.
    /// </summary>
    private int moveIndex = -1;
    private string playerName = "Player";
    /// <summary>
    /// flashIndex is the row being flashed, revealScore is the enabled state the next toggle
    /// applies, and remainingTimeBetweenFlashes is the time left before that toggle.
    /// </summary>
    private int flashIndex;
    private bool flashScore;
    private bool revealScore;
    private float remainingTimeBetweenFlashes;
    private float timeBetweenFlashes = 0.5f;
    private bool newNameSet;
    private bool checkedForHighScore;

    void Start()
    {
        // The UIController must sit on the same GameObject; it supplies the current score.
        uiController = GetComponent<UIController>();
        SetHighScores();
    }

    void Update()
    {
        if (flashScore && newNameSet)
        {
            // Flashing starts only after InsertNewScore has set flashScore and a name has been
            // submitted, so the table stays still while the name panel is open.
            FlashNewHighScore();
        }
    }

    // called by input field input button //
    public void SetName(string newName)
    {
        if (newName != "Enter name..." && newName != string.Empty) // if input field has not been clicked while empty //
        {
            // Placeholder or empty input keeps playerName at its default of Player.
            playerName = newName;
        }

        // Together with the flashScore set by InsertNewScore, this enables the flash in Update.
        newNameSet = true;
        inputNamePanel.SetActive(false);
        inputField.SetActive(false);
        mainMenuButton.SetActive(true);
        // UI selection moves to the main menu button because the input field that held it is now
        // hidden.
        EventSystem.current.SetSelectedGameObject(mainMenuButton);
        MoveScoresDown(moveIndex); // move scores down even if name has not been entered so update to high scores can occur with player name default //
    }

    // called by delete high scores button //
    public void RevealDeleteConfirmPanel()
    {
        deleteConfirmPanel.SetActive(true);
        deleteHighScoresButton.SetActive(false);
        // The default selection becomes the No button rather than the delete confirmation.
        EventSystem.current.SetSelectedGameObject(noButton);
    }

    // called by no button //
    public void HideDeleteConfirmPanel()
    {
        deleteConfirmPanel.SetActive(false);
        deleteHighScoresButton.SetActive(true);
        // Returns selection to the delete button that the confirm panel had replaced.
        EventSystem.current.SetSelectedGameObject(deleteHighScoresButton);
    }

    private void FlashNewHighScore()
    {
        // remainingTimeBetweenFlashes starts at 0 and revealScore at false, so the first call
        // hides the new row at once; after that it toggles every 0.5 s, for example hidden at 0 s,
        // shown at 0.5 s, hidden at 1.0 s.
        if (remainingTimeBetweenFlashes > 0.0f)
        {
            remainingTimeBetweenFlashes -= Time.deltaTime;
        }
        else
        {
            // Name and score toggle together, and only enabled changes while the text stays, so
            // saving during the flash is unaffected.
            highScoreNames[flashIndex].GetComponent<Text>().enabled = revealScore;
            highScoreTexts[flashIndex].GetComponent<Text>().enabled = revealScore;
            revealScore = !revealScore;
            remainingTimeBetweenFlashes = timeBetweenFlashes;
        }
    }

    private void MoveScoresDown(int index) // called if player gets a high score //
    {
        // Walks upward from the last row so each row is copied before being overwritten, and the
        // old tenth entry is dropped. With index 4: rows 9←8, 8←7, 7←6, 6←5, 5←4, then row 4 gets
        // the new entry.
        for (int i = highScoreNames.Length - 1; i > index; i--) // automatically moves 10th score off of the list //
        {
            highScoreNames[i].GetComponent<Text>().text = highScoreNames[i - 1].GetComponent<Text>().text;
            highScoreTexts[i].GetComponent<Text>().text = highScoreTexts[i - 1].GetComponent<Text>().text;
        }

        InsertNewScore(index);
        // Saving happens only after the insert, so the stored table already contains the new
        // entry.
        SaveAllScores();
    }

    /// <summary>
    /// Writes each row to its 1-based keys. int.Parse throws FormatException if a score Text holds
    /// anything but an integer; every writer in this class stores int.ToString() output there.
    /// </summary>
    public void SaveAllScores()
    {
        PlayerPrefs.SetInt("HighScore1", int.Parse(highScoreTexts[0].GetComponent<Text>().text));
        PlayerPrefs.SetString("HighScoreName1", highScoreNames[0].GetComponent<Text>().text);
        PlayerPrefs.SetInt("HighScore2", int.Parse(highScoreTexts[1].GetComponent<Text>().text));
        PlayerPrefs.SetString("HighScoreName2", highScoreNames[1].GetComponent<Text>().text);
        PlayerPrefs.SetInt("HighScore3", int.Parse(highScoreTexts[2].GetComponent<Text>().text));
        PlayerPrefs.SetString("HighScoreName3", highScoreNames[2].GetComponent<Text>().text);
        PlayerPrefs.SetInt("HighScore4", int.Parse(highScoreTexts[3].GetComponent<Text>().text));
        PlayerPrefs.SetString("HighScoreName4", highScoreNames[3].GetComponent<Text>().text);
        PlayerPrefs.SetInt("HighScore5", int.Parse(highScoreTexts[4].GetComponent<Text>().text));
        PlayerPrefs.SetString("HighScoreName5", highScoreNames[4].GetComponent<Text>().text);
        PlayerPrefs.SetInt("HighScore6", int.Parse(highScoreTexts[5].GetComponent<Text>().text));
        PlayerPrefs.SetString("HighScoreName6", highScoreNames[5].GetComponent<Text>().text);
        PlayerPrefs.SetInt("HighScore7", int.Parse(highScoreTexts[6].GetComponent<Text>().text));
        PlayerPrefs.SetString("HighScoreName7", highScoreNames[6].GetComponent<Text>().text);
        PlayerPrefs.SetInt("HighScore8", int.Parse(highScoreTexts[7].GetComponent<Text>().text));
        PlayerPrefs.SetString("HighScoreName8", highScoreNames[7].GetComponent<Text>().text);
        PlayerPrefs.SetInt("HighScore9", int.Parse(highScoreTexts[8].GetComponent<Text>().text));
        PlayerPrefs.SetString("HighScoreName9", highScoreNames[8].GetComponent<Text>().text);
        PlayerPrefs.SetInt("HighScore10", int.Parse(highScoreTexts[9].GetComponent<Text>().text));
        PlayerPrefs.SetString("HighScoreName10", highScoreNames[9].GetComponent<Text>().text);
    }

    /// <summary>
    /// The score Texts must parse as integers here too; SetHighScores fills them in Start.
    /// </summary>
    public void CheckIfScoreIsAHighScore() // called by game over controller //
    {
        // Rows are tested top-down and the first one the score equals or beats wins, so a tie
        // places the new entry above the existing one. Against the defaults, 900,000 fails rows
        // 0–3 (1,500,000 down to 1,000,000) and beats 800,000, which gives moveIndex 4.
        int playerScore = uiController.GetCurrentScore();

        // check each score for higher value //
        if (playerScore >= int.Parse(highScoreTexts[0].GetComponent<Text>().text))
        {
            moveIndex = 0;
        }
        else if (playerScore >= int.Parse(highScoreTexts[1].GetComponent<Text>().text))
        {
            moveIndex = 1;
        }
        else if (playerScore >= int.Parse(highScoreTexts[2].GetComponent<Text>().text))
        {
            moveIndex = 2;
        }
        else if (playerScore >= int.Parse(highScoreTexts[3].GetComponent<Text>().text))
        {
            moveIndex = 3;
        }
        else if (playerScore >= int.Parse(highScoreTexts[4].GetComponent<Text>().text))
        {
            moveIndex = 4;
        }
        else if (playerScore >= int.Parse(highScoreTexts[5].GetComponent<Text>().text))
        {
            moveIndex = 5;
        }
        else if (playerScore >= int.Parse(highScoreTexts[6].GetComponent<Text>().text))
        {
            moveIndex = 6;
        }
        else if (playerScore >= int.Parse(highScoreTexts[7].GetComponent<Text>().text))
        {
            moveIndex = 7;
        }
        else if (playerScore >= int.Parse(highScoreTexts[8].GetComponent<Text>().text))
        {
            moveIndex = 8;
        }
        else if (playerScore >= int.Parse(highScoreTexts[9].GetComponent<Text>().text))
        {
            moveIndex = 9;
        }

        if (moveIndex > -1) // if player has scored higher than the 10th high score //
        {
            // Name entry leads to SetName, which completes the insert using moveIndex.
            inputNamePanel.SetActive(true);
            inputField.SetActive(true);
        }
        else
        {
            // With no qualifying score, name entry is skipped and only the main menu button is
            // offered; moveIndex stays -1.
            mainMenuButton.SetActive(true);
        }
    }

    /// <summary>
    /// Expects an index of 0–9; the row it overwrites has already been copied down by
    /// MoveScoresDown.
    /// </summary>
    private void InsertNewScore(int index)
    {
        flashIndex = index; // as new high score is flashed, it is stored so it can be indentified when deactivated and reactivated during flash //
        flashScore = true;            
        highScoreNames[index].GetComponent<Text>().text = playerName;
        // Reads the score again from UIController rather than from the check, so it is whatever
        // GetCurrentScore returns when the name is submitted.
        highScoreTexts[index].GetComponent<Text>().text = uiController.GetCurrentScore().ToString();
    }

    public void ResetHighScores() // called by delete button //
    {
        PlayerPrefs.DeleteKey("HighScore1");
        PlayerPrefs.DeleteKey("HighScoreName1");
        PlayerPrefs.DeleteKey("HighScore2");
        PlayerPrefs.DeleteKey("HighScoreName2");
        PlayerPrefs.DeleteKey("HighScore3");
        PlayerPrefs.DeleteKey("HighScoreName3");
        PlayerPrefs.DeleteKey("HighScore4");
        PlayerPrefs.DeleteKey("HighScoreName4");
        PlayerPrefs.DeleteKey("HighScore5");
        PlayerPrefs.DeleteKey("HighScoreName5");
        PlayerPrefs.DeleteKey("HighScore6");
        PlayerPrefs.DeleteKey("HighScoreName6");
        PlayerPrefs.DeleteKey("HighScore7");
        PlayerPrefs.DeleteKey("HighScoreName7");
        PlayerPrefs.DeleteKey("HighScore8");
        PlayerPrefs.DeleteKey("HighScoreName8");
        PlayerPrefs.DeleteKey("HighScore9");
        PlayerPrefs.DeleteKey("HighScoreName9");
        PlayerPrefs.DeleteKey("HighScore10");
        PlayerPrefs.DeleteKey("HighScoreName10");
        PlayerPrefs.DeleteKey("NewMainMenu");
        // Reloads the table from the now-missing keys, so every row shows its default; the
        // defaults reach PlayerPrefs only when SaveAllScores next runs.
        SetHighScores();
        // This also brings back the delete button and selects it.
        HideDeleteConfirmPanel();
    }

    private void SetHighScores()
    {
        // Each slot is loaded on its own: when its score key is present, the score and its name
        // come from PlayerPrefs; otherwise both come from the defaults.
        if (PlayerPrefs.HasKey("HighScore1"))
        {
            highScoreTexts[0].GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore1").ToString();
            highScoreNames[0].GetComponent<Text>().text = PlayerPrefs.GetString("HighScoreName1");
        }
        else
        {
            highScoreTexts[0].GetComponent<Text>().text = defaultFirstScore.ToString();
            highScoreNames[0].GetComponent<Text>().text = defaultFirstName;
        }

        if (PlayerPrefs.HasKey("HighScore2"))
        {
            highScoreTexts[1].GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore2").ToString();
            highScoreNames[1].GetComponent<Text>().text = PlayerPrefs.GetString("HighScoreName2");
        }
        else
        {
            highScoreTexts[1].GetComponent<Text>().text = defaultSecondScore.ToString();
            highScoreNames[1].GetComponent<Text>().text = defaultSecondName;
        }

        if (PlayerPrefs.HasKey("HighScore3"))
        {
            highScoreTexts[2].GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore3").ToString();
            highScoreNames[2].GetComponent<Text>().text = PlayerPrefs.GetString("HighScoreName3");
        }
        else
        {
            highScoreTexts[2].GetComponent<Text>().text = defaultThirdScore.ToString();
            highScoreNames[2].GetComponent<Text>().text = defaultThirdName;
        }

        if (PlayerPrefs.HasKey("HighScore4"))
        {
            highScoreTexts[3].GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore4").ToString();
            highScoreNames[3].GetComponent<Text>().text = PlayerPrefs.GetString("HighScoreName4");
        }
        else
        {
            highScoreTexts[3].GetComponent<Text>().text = defaultFourthScore.ToString();
            highScoreNames[3].GetComponent<Text>().text = defaultFourthName;
        }

        if (PlayerPrefs.HasKey("HighScore5"))
        {
            highScoreTexts[4].GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore5").ToString();
            highScoreNames[4].GetComponent<Text>().text = PlayerPrefs.GetString("HighScoreName5");
        }
        else
        {
            highScoreTexts[4].GetComponent<Text>().text = defaultFifthScore.ToString();
            highScoreNames[4].GetComponent<Text>().text = defaultFifthName;
        }

        if (PlayerPrefs.HasKey("HighScore6"))
        {
            highScoreTexts[5].GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore6").ToString();
            highScoreNames[5].GetComponent<Text>().text = PlayerPrefs.GetString("HighScoreName6");
        }
        else
        {
            highScoreTexts[5].GetComponent<Text>().text = defaultSixthScore.ToString();
            highScoreNames[5].GetComponent<Text>().text = defaultSixthName;
        }

        if (PlayerPrefs.HasKey("HighScore7"))
        {
            highScoreTexts[6].GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore7").ToString();
            highScoreNames[6].GetComponent<Text>().text = PlayerPrefs.GetString("HighScoreName7");
        }
        else
        {
            highScoreTexts[6].GetComponent<Text>().text = defaultSeventhScore.ToString();
            highScoreNames[6].GetComponent<Text>().text = defaultSeventhName;
        }

        if (PlayerPrefs.HasKey("HighScore8"))
        {
            highScoreTexts[7].GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore8").ToString();
            highScoreNames[7].GetComponent<Text>().text = PlayerPrefs.GetString("HighScoreName8");
        }
        else
        {
            highScoreTexts[7].GetComponent<Text>().text = defaultEighthScore.ToString();
            highScoreNames[7].GetComponent<Text>().text = defaultEighthName;
        }

        if (PlayerPrefs.HasKey("HighScore9"))
        {
            highScoreTexts[8].GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore9").ToString();
            highScoreNames[8].GetComponent<Text>().text = PlayerPrefs.GetString("HighScoreName9");
        }
        else
        {
            highScoreTexts[8].GetComponent<Text>().text = defaultNinthScore.ToString();
            highScoreNames[8].GetComponent<Text>().text = defaultNinthName;
        }

        if (PlayerPrefs.HasKey("HighScore10"))
        {
            highScoreTexts[9].GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore10").ToString();
            highScoreNames[9].GetComponent<Text>().text = PlayerPrefs.GetString("HighScoreName10");
        }
        else
        {
            highScoreTexts[9].GetComponent<Text>().text = defaultTenthScore.ToString();
            highScoreNames[9].GetComponent<Text>().text = defaultTenthName;
        }
    }
}
