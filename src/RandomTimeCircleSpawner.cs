/*
 * Once switched on, keeps one object moving inside a CircleSpawner's circle. On each random-timer
 * expiry, it spawns the object if none exists and picks a new target point and spin direction.
 * Every frame, it then moves and spins the object toward that target.
 */
using UnityEngine;

public class RandomTimeCircleSpawner : MonoBehaviour
{
    public GameObject ObjectToSpawn;
    public CircleSpawner spawnArea;
    public RandomRangeTimer spawnTimings;
    private Vector3 targetLocation;
    private float speed = 0.1f;

    private bool spawnerIsOn;
    
    private bool ShouldSpawnNow;

    private GameObject jar;
    private float startTime;
    private float journeyLength;
    private int[] negPos = { -1, 1 };
    private int rotationDirection;
    void Update()
    {
        if (spawnerIsOn)
        {
            ShouldSpawnNow = spawnTimings.Loop();
        
            if (ShouldSpawnNow)
            {
                if (jar == null)
                {
                    jar = spawnArea.SpawnObject(ObjectToSpawn);
                }
                targetLocation = spawnArea.NewLocation();
                journeyLength = Vector3.Distance(jar.transform.position, targetLocation);
                startTime = Time.time;
                // Picks -1 or 1, which sets whether the object spins clockwise or anticlockwise.
                rotationDirection = negPos[Random.Range(0, negPos.Length)];
            }
        
            if (jar)
            {
                float distanceCovered = (Time.time - startTime) * speed;
                float fractionOfJourney = distanceCovered / journeyLength;
                // Spins 60 degrees per second around the object's own up axis, in the chosen
                // direction.
                jar.transform.Rotate(jar.transform.up, 60 * Time.deltaTime * rotationDirection);
                // Lerp runs from the current position rather than the start, with a growing
                // fraction, so the object eases toward the target and reaches it once the fraction
                // hits 1. With a length of 0.5 at speed 0.1, that takes 5 seconds.
                jar.transform.position = Vector3.Lerp(jar.transform.position, targetLocation, fractionOfJourney);
            }
        }
        
    }
    
    public void SpawnerOn()
    {
        spawnerIsOn = true;
        spawnTimings.StartTimer();
    }
    
    public void PauseSpawner()
    {
        spawnerIsOn = false;
        spawnTimings.PauseTimer();
    }
    
    public void ResetSpawner()
    {
        spawnerIsOn = true;
        spawnTimings.NewTimer();
    }
}
