/*
 * Defines a circular area centred on this object. Awake sizes a play-area object and a boundary
 * object to match the radius. SpawnObject and NewLocation then return random points inside that
 * circle, at this object's height. In the editor, a translucent red gizmo sphere shows the radius.
 */
using UnityEngine;

public class CircleSpawner : MonoBehaviour
{
    private Vector3 circleMiddle;
    private Vector3 randomLocation;
    private Vector2 randomXY;

    public float circleRadius = 1f;
    private float yScale = 0.005f;

    [SerializeField] 
    private GameObject playAreaObject, boundary;
    

    void Awake()
    {
        circleMiddle = this.gameObject.transform.position;
        // The diameter is padded by 0.125 on each side, so a radius of 1 gives a scale of 2.25
        // across x and z. Raising the play area by half its thin y scale puts its base level with
        // the spawner.
        playAreaObject.transform.localScale = new Vector3((circleRadius + 0.125f) * 2, yScale, (circleRadius + 0.125f) * 2);
        playAreaObject.transform.localPosition = new Vector3(0, yScale / 2, 0);
        boundary.transform.localScale = new Vector3((circleRadius + 0.125f)*2, 10,(circleRadius + 0.125f)*2);
        // The boundary is 10 units tall. Lifting it by 5 puts its base at the spawner's origin
        // when its mesh is centred on its pivot.
        boundary.transform.localPosition = new Vector3(0, 5, 0);

    }

    public GameObject SpawnObject(GameObject objectToSpawn)
    {
        // insideUnitCircle times the radius gives a point up to circleRadius away. Its y component
        // is mapped onto world z, so the circle lies flat.
        Vector2 randomPointInCircle = Random.insideUnitCircle * circleRadius;
        Vector3 spawnPosition = new Vector3(this.gameObject.transform.position.x + randomPointInCircle.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z + randomPointInCircle.y);
        return Instantiate(objectToSpawn, spawnPosition, Quaternion.identity);
    }

    public Vector3 NewLocation()
    {
        Vector2 randomPointInCircle = Random.insideUnitCircle * circleRadius;
        return new Vector3(this.gameObject.transform.position.x + randomPointInCircle.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z + randomPointInCircle.y);
    }

    private void OnDrawGizmos()
    {
        circleMiddle = this.gameObject.transform.position;
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        Gizmos.DrawSphere(circleMiddle,circleRadius);
    }




}
