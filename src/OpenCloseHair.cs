using UnityEngine;

public class OpenCloseHair : MonoBehaviour
{
    public Animator hair;
    public RandomRangeTimer spawnTimings;
    private bool hairOpen;
    private bool flipper;
    
    void Update()
    {
        // Each timer expiry toggles the hair. The first expiry sets Open to false, because flipper
        // starts false.
        hairOpen = spawnTimings.Loop();
        if (hairOpen)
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
