/*
 * Counts down a random interval and reports expiry from Loop. The owner must call Loop once per
 * frame for the timer to advance.
 */
using UnityEngine;


public class RandomRangeTimer : MonoBehaviour
{
    public float TimeRemaining;
    public float MinimumTime = 1;
    public float MaximumTime = 5;
    private bool TimerRunning;

    public void NewTimer()
    {
        TimeRemaining = Random.Range(MinimumTime, MaximumTime);
    }

    public void PauseTimer()
    {
        TimerRunning = false;
    }

    public void StartTimer()
    {
        TimerRunning = true;
    }

    void Awake()
    {
        TimerRunning = true;
    }
    
    public bool Loop()
    {
        if (TimerRunning)
        {
            // On expiry, Loop picks a new interval between MinimumTime and MaximumTime and returns
            // true for that frame only. A TimeRemaining of zero expires on the first call.
            TimeRemaining -= Time.deltaTime;
            if (TimeRemaining <= 0)
            {
                NewTimer();
                return true;
            }
        }
        return false;
    }
}
