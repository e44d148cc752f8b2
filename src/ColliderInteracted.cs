/*
 * Forwards trigger and collision events from this collider to the LeaderBrain on a parent object.
 */
using UnityEngine;

public class ColliderInteracted : MonoBehaviour
{
    private void OnTriggerEnter(Collider c)
    {
        gameObject.GetComponentInParent<LeaderBrain>().TriggerActivated(c);
    }

    private void OnCollisionEnter(Collision c)
    {
        gameObject.GetComponentInParent<LeaderBrain>().ObjectCollided(c);
    }
}
