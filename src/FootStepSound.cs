/*
 * Plays a random footstep for curStepOnMat, one per call until TriggerStepSoundUnLockByTime clears
 * SoundLock.
 */
using UnityEngine;

public class FootStepSound : MonoBehaviour
{
    public GameAudio.StepOnMaterial curStepOnMat;
    public bool SoundLock;
    private AudioSource audioSrc;
    public float Volumn = 1f;
    // Start is called before the first frame update
    void Start()
    {
        audioSrc = GetComponent<AudioSource>();
        // A source is created and configured only when none exists: 3D, audible from 3 to 15 units
        // and routed to the footsteps group. An existing source keeps its own settings.
        if(audioSrc == null)
        {
        audioSrc = gameObject.AddComponent<AudioSource>();
        audioSrc.playOnAwake = false;
        audioSrc.spatialBlend = 1f;
        audioSrc.minDistance = 3f;
        audioSrc.maxDistance = 15f;
        audioSrc.outputAudioMixerGroup = GameCore.instance.GameAudio.FootstepsGroup;
        }
        SoundLock = false;
        
    }

    public void TriggerStepSound()
    {
        if(!Application.isPlaying)
        return;

        if(!SoundLock)
        {
            SoundLock = true; 
            audioSrc.pitch = Random.Range(0.9f, 1.1f);
            // Volumn is reapplied on each step, so a change takes effect on the next one.
            audioSrc.volume = Volumn;
            audioSrc.PlayOneShot(GameCore.instance.GameAudio.ClipManager.randomStep(curStepOnMat));
        }
        
    }

    public void TriggerStepSoundUnLockByTime()
    {
       SoundLock = false;
       
    }
}
