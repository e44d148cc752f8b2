/*
 * Plays a randomly chosen success or fail clip on this object's AudioSource, which the
 * RequireComponent attribute guarantees is present.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioToPlay : MonoBehaviour
{
    public List<AudioClip> Fail;
    public List<AudioClip> Success;
    public AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void PlaySuccessfulHit()
    {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Count-1 can be
        // picked; an empty list throws here.
        audioSource.clip = Success[Random.Range(0, Success.Count)];
        audioSource.Play();
    }

    public void PlayFailHit()
    {
        audioSource.clip= Fail[Random.Range(0,Fail.Count)];
        audioSource.Play();
    }
}
