/*
 * Plays the LightSwitch clip once on this object's AudioSource, with pitch reset to 1 and volume
 * switchSound. If no clip is assigned, it only logs.
 */
using UnityEngine;

public class AudioActorAnim : MonoBehaviour
{
    public AudioClip LightSwitch;
    public float switchSound=0.2f;
    private AudioSource audioSrc;

    void Awake()
    {
        audioSrc = GetComponent<AudioSource>();
    }

    public void TurnOnLight()
    {
        if (LightSwitch != null)
        {
            audioSrc.pitch = 1f;
            audioSrc.PlayOneShot(LightSwitch, switchSound);
        }
        else
        {
            Debug.Log("Missing Light Switch Clip!");
        }
    }

}
