/*
 * Runs the main menu. It switches between the main and options panels and loads the AR scene
 * (index 1) or the non-AR scene (index 2). It also shows the stored high score and best streak.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuNavigation : MonoBehaviour
{
    public GameObject MainMenu, Options;
    bool CanSeeMain = true;
    bool CanSeeOptions;

    [SerializeField]
    private TextMeshProUGUI highScoreText, StreakText;

    void Awake()
    {
        MainMenu.SetActive(CanSeeMain);
        Options.SetActive(CanSeeOptions);
        DisplayHighScore();
    }

    public void LoadWithAR()
    {
        SceneManager.LoadScene(1);
    }

    public void LoadNoAR()
    {
        SceneManager.LoadScene(2);
    }

    public void MainOptionsSwap()
    {
        // Both flags are flipped, and Update applies them every frame. The two panels stay
        // mutually exclusive only because the flags start opposite.
        CanSeeOptions = !CanSeeOptions;
        CanSeeMain = !CanSeeMain;
    }

    void Update()
    {
        MainMenu.SetActive(CanSeeMain);
        Options.SetActive(CanSeeOptions);
    }

    void DisplayHighScore()
    {
        int highscore = 0;
        int higheststreak = 0;
        
        if (PlayerPrefs.HasKey("HighScore"))
        {
            highscore = PlayerPrefs.GetInt("HighScore");
            Debug.Log("High Score of "+highscore);
        }
        else
        {
            // A missing key is created as 0, so later reads and comparisons, such as the streak
            // check in EndGame, find a value.
            PlayerPrefs.SetInt("HighScore",highscore);
            Debug.Log("No Previous High Score");
        }
        
        if (PlayerPrefs.HasKey("Streak"))
        {
            higheststreak = PlayerPrefs.GetInt("Streak");
            Debug.Log("Streak Score of "+higheststreak);
        }
        else
        {
            PlayerPrefs.SetInt("Streak",higheststreak);
            Debug.Log("No Previous Streak Score");
        }
        

        highScoreText.text = highscore.ToString();
        StreakText.text = higheststreak.ToString();
    }
}
