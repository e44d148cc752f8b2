/*
 * Tracks whether the player is inside a Boundary-tagged trigger. Entering counts only in AR mode,
 * but leaving always clears the flag.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public bool inBoundary;
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Boundary" && FindObjectOfType<GameStateManager>().AR)
        {
            inBoundary = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Boundary")
        {
            inBoundary = false;
        }
    }
}
