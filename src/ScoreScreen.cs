/*
 * Shows the end-of-game panel with the player's score and the best score. A new best is saved to
 * PlayerPrefs under HighScore. ReturnToMenu loads scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScoreScreen : MonoBehaviour
{
    [SerializeField]
    private Text yourScore, highScore;
    [SerializeField]
    private GameObject scoreUI;
    
    void DisplayScore(int score)
    {
        yourScore.text = score.ToString();
    }

    void DisplayHighScore(int playerScore)
    {
        // GetInt returns 0 for a missing key, so with no saved key any positive score becomes the
        // new best.
        int bestScore = PlayerPrefs.GetInt("HighScore");
        if (playerScore > bestScore)
        {
            bestScore = playerScore;
            PlayerPrefs.SetInt("HighScore",playerScore);
        }
        highScore.text = bestScore.ToString();
    }

    public void DisplayHighScoreScreen(int playerScore)
    {
        scoreUI.SetActive(true);
        DisplayHighScore(playerScore);
        DisplayScore(playerScore);
    }

    public void ReturnToMenu()
    {
        SceneManager.LoadScene(0);
    }
}
