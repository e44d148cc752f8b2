using UnityEngine;

public class BaseCollisionDetection : MonoBehaviour
{
    /// <summary>
    /// Only marbles trigger the fail sound, and nothing plays when the scene has no AudioToPlay.
    /// </summary>
    public void ObjectCollided(Collision c)
    {
        if (c.gameObject.CompareTag("Marble"))
        {
            FindObjectOfType<AudioToPlay>()?.PlayFailHit();
        }
    }
}
