/*
 * On any collision with a Marble-tagged object, plays a fail sound through the first AudioToPlay
 * found in the scene, if there is one.
 */
using UnityEngine;

public class BaseCollisionDetection : MonoBehaviour
{
    private void OnCollisionEnter(Collision c)
    {
        ObjectCollided(c);
    }

    public void ObjectCollided(Collision c)
    {
        if (c.gameObject.CompareTag("Marble"))
        {
            FindObjectOfType<AudioToPlay>()?.PlayFailHit();
        }
    }
}
