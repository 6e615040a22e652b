using UnityEngine;

public class AudioLightFlicker : MonoBehaviour
{
    public AudioClip LightOnClip;
    public AudioClip LightFlickerClip;
    public AudioSource LightAudioSource;
    public AudioSource LightAmbience;

    public float LightOnVol = 0.4f;
    public float LightFlickerVolMin = 0.135f;
    public float LightFlickerVolMax = 0.4f;

    // Use this for initialization
    void Awake()
    {

    }

    public void AudioTurnLightOn()
    {
        // With an ambience source set, that loop plays, and LightOnClip too if the one-shot source is
        // set. Otherwise the clip plays only if both the clip and the source are set.
        if (LightAmbience != null)
        {
            LightAmbience.Play();
            if (LightAudioSource != null)
            {
                // Random pitch within ±10% so repeated switches sound different.
                LightAudioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
                LightAudioSource.volume = LightOnVol;
                LightAudioSource.PlayOneShot(LightOnClip);
            }
        }
        else if (LightOnClip != null && LightAudioSource != null)
        {
            LightAudioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
            LightAudioSource.volume = LightOnVol;
            LightAudioSource.PlayOneShot(LightOnClip);
        }
    }

    public void AudioTurnLightOff()
    {
        if (LightAmbience != null)
        {
            LightAmbience.Stop();
        }
    }

    public void AudioFlickering()
    {
        if (LightAudioSource != null)
        {
            // Each flicker gets a random volume between the min and max, and pitch within ±10%.
            LightAudioSource.volume = UnityEngine.Random.Range(LightFlickerVolMin, LightFlickerVolMax);
            LightAudioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
            LightAudioSource.PlayOneShot(LightFlickerClip);
        }


    }
}
