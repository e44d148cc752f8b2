using UnityEngine;

public class TitleSpawner : MonoBehaviour
{
    //Units in the circle range
    public float circleRadius = 1f;
    public GameObject objectTospawn;

    Vector3 circleMiddle;
    Vector3 randomLocation;
    Vector2 randomXY;

    // Start is called before the first frame update
    void Start()
    {
        circleMiddle = gameObject.transform.position;
        SpawnMore();
    }

    /// <summary>
    /// The circle's y maps to world z, so spawns lie on a flat disc at the spawner's current
    /// height.
    /// </summary>
    private void SpawnObject(GameObject objectToSpawn)
    {
        //creates a position within circle

        Vector2 randomPos = Random.insideUnitCircle * circleRadius;

        //get current pos, and add pos of circle to middle
        Vector3 pos = new Vector3(gameObject.transform.position.x + randomPos.x,
            gameObject.transform.position.y, gameObject.transform.position.z + randomPos.y);
        
        Instantiate(objectToSpawn, pos, Quaternion.identity);
    }

    //displays the circle in the editor
    private void OnDrawGizmos()
    {
        circleMiddle = gameObject.transform.position;

        Gizmos.color = new Color(1, 0, 0, 0.5f);
        Gizmos.DrawSphere(circleMiddle, circleRadius);
    }


    private void SpawnMore()
    {
        for (int i = 0; i < 10; i++)
        {
            SpawnObject(objectTospawn);
        }
        // Reschedules itself by name, so renaming SpawnMore silently stops the repeat; ten objects
        // spawn every 7.5 seconds.
        Invoke("SpawnMore", 7.5f);
    }

}
