/*
 * Counts a fixed game length down while running and writes the remaining seconds, to two decimals,
 * into a text field. When the time reaches zero, it ends the game through GameStateManager.
 */
using UnityEngine;
using UnityEngine.UI;
public class GameTimer : MonoBehaviour
{
    public float gameLength = 60f;
    private float timeleft;
    private bool TimerRunning;

    [SerializeField] 
    private Text timerText;
    
    public void ResetTimer()
    {
        timeleft = gameLength;
    }

    public void PauseTimer()
    {
        TimerRunning = false;
    }

    public void StartTimer()
    {
        timeleft = gameLength;
        TimerRunning = true;
    }

    void Update()
    {
        if (TimerRunning)
        {
            timeleft -= Time.deltaTime;
            timerText.text = timeleft.ToString("0.00");
            if (timeleft <= 0)
            {
                TimerFinished();
            }
        }
    }
    void TimerFinished()
    {  
        // Clearing the flag first means Update stops calling this method, so EndGame runs once per
        // StartTimer.
        TimerRunning = false;
        Debug.Log("Timer has ended");
        FindObjectOfType<GameStateManager>().EndGame();
    }
}
