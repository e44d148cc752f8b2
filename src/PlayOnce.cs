/*
 * Destroys its GameObject ObjectKillDelay seconds after Start, ten by default.
 */
using UnityEngine;

public class PlayOnce : MonoBehaviour
{
    public float ObjectKillDelay = 10;
    
    void Start()
    {
        Invoke("DestroySelf", ObjectKillDelay);
    }

    void DestroySelf()
    {
        Destroy(this.gameObject);
    }

}
