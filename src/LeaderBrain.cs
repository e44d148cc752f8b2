/*
 * Reacts to marbles reaching this object through ColliderInteracted: a trigger hit counts as a
 * success, and a solid collision counts as a miss. Both start the Talking animation, which
 * ResetSpeech clears two seconds later. The marble's hasPlayedSound flag stops it from sounding
 * twice.
 */
using UnityEngine;

public class LeaderBrain : MonoBehaviour
{
    public AudioToPlay audio;
    public Animator speech;
    public ParticleSystem twitter;
    
    public void TriggerActivated(Collider c)
    {
        if (c.CompareTag("Marble"))
        {
            speech.SetBool("Talking", true);
            audio.PlaySuccessfulHit();
            // Destroy takes effect at the end of the frame, so the Marble component can still be
            // read in the following lines.
            c.gameObject.GetComponent<Marble>().DestroyMarble();
            FindObjectOfType<Score>()?.AddToScore(c.gameObject.GetComponent<Marble>().ID);
            Invoke("ResetSpeech", 2f);
            twitter.Play();
            c.gameObject.GetComponent<Marble>().hasPlayedSound = true;
        }
    }
    public void ObjectCollided(Collision c)
    {
        if (c.gameObject.CompareTag("Marble"))
        {
            Marble marble = c.gameObject.GetComponent<Marble>();
            // A marble that already scored through the trigger and then hits the solid collider
            // plays no fail sound.
            if (marble.hasPlayedSound)
            {
                return;
            }
            speech.SetBool("Talking", true);
            Invoke("ResetSpeech",2f);
            audio.PlayFailHit();
            marble.hasPlayedSound = true;
        }
    }

    void ResetSpeech()
    {
        speech.SetBool("Talking",false);
        twitter.Clear();
    }
}
