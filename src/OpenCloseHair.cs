/*
 * Toggles the hair animator's Open flag each time the random timer expires, alternating open and
 * closed. Because flipper starts false, the first expiry closes the hair.
 */
using UnityEngine;

public class OpenCloseHair : MonoBehaviour
{
    public Animator hair;
    public RandomRangeTimer spawnTimings;
    private bool timerExpired;
    private bool flipper;
    
    void Update()
    {
        timerExpired = spawnTimings.Loop();
        if (timerExpired)
        {
            if (flipper)
            {
                flipper = false;
                hair.SetBool("Open", true);
            }
            else
            {
                flipper = true;
                hair.SetBool("Open", false);
            }
        }
    }
}
