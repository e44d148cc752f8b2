/*
 * Holds a thrown marble's sequence ID and a flag that limits it to one hit sound. It can pick a
 * random material and destroy itself at once or after five seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class Marble : MonoBehaviour
{
    [SerializeField]
    private List<Material> materials;
    [SerializeField]
    private Renderer rend;
    public int ID;
    public bool hasPlayedSound;
    
    public void InvokeDestroyMarble()
    {
        Invoke("DestroyMarble",5);
    }
    
    public void DestroyMarble()
    {
        Destroy(this.gameObject);
    }

    public void AssignID(int id)
    {
        ID = id;
    }

    public void RandomMaterial()
    {
        rend.material = materials[Random.Range(0,materials.Count)];
    }

}
