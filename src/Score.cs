/*
 * Keeps the score and streak. A hit extends the streak only when its marble ID follows the
 * previous one, and each hit adds the current streak length to the score.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
    private int score;
    public int scoreStreak;
    
    private int previousID = -1;
    private int highestStreak;

    [SerializeField] 
    private Text scoreText;

    [SerializeField] 
    private TextMeshProUGUI streakText;

    private void StartAnimation()
    {
        Invoke("Stop",1f);
        streakText.GetComponent<Animator>().enabled = true;
        
    }

    void Stop()
    {
        streakText.GetComponent<Animator>().enabled = false;
    }
    
    public void ResetScore()
    {
        score = 0;
    }

    public int GetScore()
    {
        return score;
    }

    public int GetStreak()
    {
        return highestStreak;
    }

    public void AddToScore(int marbleID)
    {
        // IDs 1, 2 and 3 in a row score 1+2+3 = 6. Jumping to ID 5 next resets the streak, so that
        // hit adds only 1.
        if (marbleID != previousID + 1)
        {
            scoreStreak = 0;
        }
        scoreStreak += 1;
        score += scoreStreak;
        scoreText.text = "Score: " + score;

        previousID = marbleID;
        if (scoreStreak > highestStreak)
        {
            highestStreak = scoreStreak;
        }

        // Every even streak length updates the streak label and runs its animator for one second,
        // until Stop is invoked.
        if (scoreStreak % 2 == 0)
        {
            StartAnimation();
            streakText.text = scoreStreak.ToString() + " Streak";
        }
    }
}
