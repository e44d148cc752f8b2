/*
 * Gives each title-screen marble a random material and rotation on Awake, then destroys it after a
 * random 10 to 15 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class TitleMarbles : MonoBehaviour
{
   [SerializeField] 
   private List<Material> materials;
    [SerializeField]
    private Renderer rend;

    private float randomKillTime;


    private void Awake()
    {
        randomKillTime = Random.Range(10f, 15f);
        Invoke("DestroyMarble", randomKillTime);
        RandomMaterial();
        this.transform.rotation = Random.rotation;
    }

    public void DestroyMarble()
    {
        Destroy(this.gameObject);
    }
    
    public void RandomMaterial()
    {
        // The integer Random.Range excludes its upper bound, so any material in the list can be
        // chosen.
        rend.material = materials[Random.Range(0, materials.Count)];
    }

}
