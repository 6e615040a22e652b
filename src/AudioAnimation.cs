/*
 * Plays sound once at volume soundVol on this object's AudioSource. Awake adds an AudioSource when
 * the object has none. Awake also overwrites any soundSource set in the inspector.
 */
using UnityEngine;

public class AudioAnimation : MonoBehaviour
{
    public AudioClip sound;
    public AudioSource soundSource;

    void Awake()
    {
        soundSource = GetComponent<AudioSource>();
        if (soundSource == null)
        {
            soundSource = this.gameObject.AddComponent<AudioSource>();
        }
    }

    public float soundVol = 1.0f;
    public void playAnimSound()
    {
        if (sound != null)
        {
            soundSource.PlayOneShot(sound, soundVol);
        }
        else
        {
            Debug.Log("No clip for animation audio!");
        }
    }

}
