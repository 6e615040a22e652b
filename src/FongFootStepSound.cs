/*
 * Plays the player character's body sounds: footsteps, heartbeat, gasps and breathing, hits, death
 * and a breath-hold buzz. Start builds extra AudioSources on this object, routes them to the Fong
 * mixer group and subscribes to health changes; other code then calls the public triggers. Steps
 * are gated by SoundLock until TriggerStepSoundUnLockByTime clears it. Gasp and breathing share
 * SFXSrc, so each trigger kills the other's fade first.
 */
using UnityEngine;
using DG.Tweening;

public class FongFootStepSound : MonoBehaviour
{
    RayController Fong;
    
    public GameAudio.StepOnMaterial curStepOnMat;
    public bool SoundLock;

    private AudioSource audioSrc;
    GameAudio.SoundActorEnum curActor;

    public AudioSource SFXSrc;
    public AudioSource HeartSrc;

    /// <summary>
    /// Three hit sources let up to three hit sounds overlap; TriggerHit picks the first idle one.
    /// </summary>
    AudioSource hitSoundSrc1;
    AudioSource hitSoundSrc2;
    AudioSource hitSoundSrc3;

    AudioSource deathSrc;

    AudioSource buzzSrc;

    void Start()
    {
         Fong = GetComponent<RayController>();
         
         // The step source is whatever AudioSource already sits on this object; none is created
         // here.
         audioSrc = GetComponent<AudioSource>();
         curActor = GameAudio.SoundActorEnum.Fong;
         SoundLock = false;

         SFXSrc = GameCore.instance.GameAudio.audioSrcIni(gameObject);
         HeartSrc = GameCore.instance.GameAudio.audioSrcIni(gameObject,true);

        hitSoundSrc1 = GameCore.instance.GameAudio.audioSrcIni(gameObject,false);
        hitSoundSrc1.outputAudioMixerGroup = GameCore.instance.GameAudio.FongSoundGroup;
        hitSoundSrc1.volume = 0.5f;
        hitSoundSrc2 = GameCore.instance.GameAudio.audioSrcIni(gameObject);
        hitSoundSrc2.outputAudioMixerGroup = GameCore.instance.GameAudio.FongSoundGroup;
        hitSoundSrc2.volume = 0.5f;
        hitSoundSrc3 = GameCore.instance.GameAudio.audioSrcIni(gameObject);
        hitSoundSrc3.outputAudioMixerGroup = GameCore.instance.GameAudio.FongSoundGroup;
        hitSoundSrc3.volume = 0.5f;

        deathSrc = GameCore.instance.GameAudio.audioSrcIni(gameObject);
        deathSrc.outputAudioMixerGroup = GameCore.instance.GameAudio.FongSoundGroup;
        deathSrc.volume = 0.5f;

        buzzSrc = GameCore.instance.GameAudio.audioSrcIni(gameObject);
        buzzSrc.outputAudioMixerGroup = GameCore.instance.GameAudio.FongSoundGroup;
        // The buzz loops silently until holdBreatheAudio raises its volume.
        buzzSrc.volume = 0f;
        buzzSrc.loop = true;

 
        // The heartbeat starts silent and 2D, so distance doesn't attenuate it;
        // manualPlayHeartbeat fades it in.
        HeartSrc.volume = 0f;
        HeartSrc.spatialBlend = 0;
        SFXSrc.outputAudioMixerGroup = GameCore.instance.GameAudio.FongSoundGroup;
        HeartSrc.outputAudioMixerGroup = GameCore.instance.GameAudio.FongSoundGroup;

        // Without a MainCharacterController the heartbeat only plays through manualPlayHeartbeat.
        if(GetComponent<MainCharacterController>() !=null)
        {
            GetComponent<MainCharacterController>().healthStateChange += TriggerHeartbeat;
        }
    }

    public void TriggerStepSound()
    {   
        if(!Application.isPlaying)
        return;
        // One step per unlock: calls that arrive before TriggerStepSoundUnLockByTime are dropped.
        if(!SoundLock)
        {
            SoundLock = true;
            // Pitch varies between 0.9 and 1.1 so repeated clips differ; holding breath drops the
            // step to 0.1 volume.
            audioSrc.pitch = Random.Range(0.9f, 1.1f);
            if(GameCore.instance.mainCharacterController.holdBreath)
            {
                audioSrc.volume = 0.1f;
            }
            else
            {
                audioSrc.volume = 1f;
            }
            
            audioSrc.PlayOneShot(GameCore.instance.GameAudio.ClipManager.randomStep(curStepOnMat));
            
        }
         
    }

    public void TriggerStepSoundUnLockByTime()
    {
        SoundLock = false;
    }
    private void OnTriggerEnter2D(Collider2D other) {
        if(other.GetComponent<SoundMatCollider>())
        {
            // The material stays until another SoundMatCollider is entered; leaving one doesn't
            // reset it.
            curStepOnMat = other.GetComponent<SoundMatCollider>().objMaterial;
            Debug.Log("Change Material to "+curStepOnMat);
        }
    }
    public void TriggerHeartbeat(MainCharacterController.HealthState state)
    {
        
        // Danger (re)starts the heartbeat; any other state fades it out over 3 s, but only if it
        // is playing.
        if(state == MainCharacterController.HealthState.Danger)
        {
            Debug.Log("Heartstate Changing! "+state);
            manualPlayHeartbeat();
        }
        else if(HeartSrc.isPlaying)
        {
            StopHeartBeat();
        }
    }

    public void manualPlayHeartbeat()
    {
        Debug.Log("Start Heartbeat");
        HeartSrc.DOKill();
        HeartSrc.clip = GameCore.instance.GameAudio.ClipManager.OftenUsedSFX.curClips[7];
        // It starts at a random point in the clip, and after DOKill cancels any fade-out it fades
        // from the current volume to 0.7 over 1 s.
        HeartSrc.time = Random.Range(0f,HeartSrc.clip.length);
        HeartSrc.Play();
        HeartSrc.DOFade(0.7f,1f);
    }

    public void TriggerGasp()
    {
        SFXSrc.DOKill();
        // Integer Random.Range excludes the maximum, so clip 3, 4 or 5 is chosen.
        SFXSrc.clip = GameCore.instance.GameAudio.ClipManager.OftenUsedSFX.curClips[Random.Range(3,6)];
        SFXSrc.loop = false;
        SFXSrc.volume = 0.2f;
        SFXSrc.Play();

        // Breathing follows the end of the gasp plus up to 1 s; for example, a 2 s gasp schedules
        // it between 2 and 3 s later.
        Invoke("TriggerBreathing",SFXSrc.clip.length+Random.Range(0f,1f));

    }

    public void TriggerBreathing()
    {
        // if monster has stopped its action then don't breathe
        if(!GameCore.instance.GameAudio.SceneLogic.monsterEngaging)
        return;

        Debug.Log("Start Breathing");
        SFXSrc.DOKill();
        SFXSrc.clip = GameCore.instance.GameAudio.ClipManager.OftenUsedSFX.curClips[6];
        SFXSrc.loop = true;
        SFXSrc.volume = 0f;
        SFXSrc.Play();
        SFXSrc.DOFade(0.3f,1f);


    }

    /// <summary>
    /// Same as TriggerBreathing but without the monsterEngaging check, so it always starts.
    /// </summary>
    public void manualTriggerBreathing()
    {
        Debug.Log("Start Breathing");
        SFXSrc.DOKill();
        SFXSrc.clip = GameCore.instance.GameAudio.ClipManager.OftenUsedSFX.curClips[6];
        SFXSrc.loop = true;
        SFXSrc.volume = 0f;
        SFXSrc.Play();
        SFXSrc.DOFade(0.3f,1f);
        
    }
    public void StopBreathing(float fadeTime = 3f)
    {
        Debug.Log("Stop Breathing");
        SFXSrc.DOKill();
        // A later trigger's DOKill kills this tween before completion, so this Stop never cuts the
        // new sound.
        SFXSrc.DOFade(0f,fadeTime).OnComplete(()=>
        {
             SFXSrc.Stop();

        }
        );
    }
    public void StopHeartBeat(float fadeTime = 3f)
    {
        Debug.Log("Stop Heartbeat");
        HeartSrc.DOKill();
        HeartSrc.DOFade(0f,fadeTime).OnComplete(()=>
        {
             HeartSrc.Stop();

        }
        );
    }

    public void TriggerHit()
    {
        

        Debug.Log("Fong gets hit sound!");

        if(hitSoundSrc1.isPlaying)
        {
            if(hitSoundSrc2.isPlaying)
            {
                // When all three are busy, the third is restarted with the hit clip after the log.
                if(hitSoundSrc3.isPlaying)
                {
                    Debug.Log("No available src!");
                }
                hitSoundSrc3.clip = GameCore.instance.GameAudio.ClipManager.OftenUsedSFX.curClips[8];
                hitSoundSrc3.Play();
            }
            else
            {
                hitSoundSrc2.clip = GameCore.instance.GameAudio.ClipManager.OftenUsedSFX.curClips[8];
                hitSoundSrc2.Play();
            }
        }
        else
        {
            hitSoundSrc1.clip = GameCore.instance.GameAudio.ClipManager.OftenUsedSFX.curClips[8];
            hitSoundSrc1.Play();
        }
        
    }

    public void TriggerDeath()
    {
        // The integer range picks clip 11, 12 or 13; PlayOneShot lets it overlap anything else on
        // deathSrc.
        deathSrc.PlayOneShot(GameCore.instance.GameAudio.ClipManager.OftenUsedSFX.curClips[Random.Range(11,14)]);
        StopBreathing(3f);
        StopHeartBeat(3f);

       // Breathing and heartbeat fade over 3 s while mixSFXVol takes the SFX mix to -80 with the
       // same 3.
       GameCore.instance.GameAudio.mixSFXVol(-80f,3f);

        
        
    }

    public void TriggerPutBowl()
    {
        GameCore.instance.GameAudio.playSFX(GameCore.instance.GameAudio.ClipManager.OftenUsedSFX.curClips[14],1f,GameCore.instance.GameAudio.FongSoundGroup,transform,0,0.1f);

    }

    // 0 to 100
    public void holdBreatheAudio(float breatheValue)
    {
        
        // Above 70 the SFX mix is reset to 0 dB, written only when it differs.
        if(breatheValue > 70f)
        {
            float outVol;
            GameCore.instance.GameAudio.mainMixer.GetFloat("MainSFXVol", out outVol);
            if(outVol != 0)
            {
                GameCore.instance.GameAudio.mainMixer.SetFloat("MainSFXVol", 0f);
            }
        }
        else 
        {
            if(breatheValue < 40f)
            {
                // Below 40 the buzz loops at volume Lerp(0.5, 0, curve(v/40)); for example, v = 20
                // samples the curve at 0.5.
                if(!buzzSrc.isPlaying)
                {
                    buzzSrc.clip = GameCore.instance.GameAudio.ClipManager.OftenUsedSFX.curClips[15];
                    buzzSrc.Play();
                }
                buzzSrc.volume = Mathf.Lerp(0.5f,0f,GameCore.instance.GameAudio.breathSoundCurve.Evaluate(breatheValue/40f));
            }
            else
            {
                if(buzzSrc.isPlaying)
                    buzzSrc.Stop();
            }
        // At 70 or below, the SFX mix follows Lerp(-80, 0, curve(v/70)) dB; Lerp clamps t, and v =
        // 35 samples the curve at 0.5.
        GameCore.instance.GameAudio.mainMixer.SetFloat("MainSFXVol", Mathf.Lerp(-80f,0f,GameCore.instance.GameAudio.breathSoundCurve.Evaluate(breatheValue/70f)));
        }
            
        
    }
}
