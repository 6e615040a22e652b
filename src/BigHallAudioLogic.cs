/*
 * Drives Big Hall audio on Start after the shared InitializeAudioLogic. On the first visit it
 * jumps to the intro snapshot and runs startActingAudio. On later visits it resumes the music and
 * Envir ambiences and, once Fong is awake, the BGM. playFongBGM is a public entry point that
 * starts the BGM and records it in MusicTriggered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Audio;

public class BigHallAudioLogic : AudioLogic
{
    private bool musicPlayed = false;

    public SavableBoolean MusicTriggered;

    public BigHall_IntroLogic introLogic;

    public AudioClip FrontGate;

    public AudioMixerSnapshot intro;

    public BigHallRayLogic rayLogic;
     
    void Start()
    {
        
        InitializeAudioLogic(); 

        if(introLogic.FirstTimeCome.Value)
        {
            stopStartSnapTrans = true;
            intro.TransitionTo(0f);

            StartCoroutine("startActingAudio");

        }
        else
        {
            if(!GameCore.instance.GameAudio.PresistAmbMusic.isPlaying)
            GameCore.instance.GameAudio.playAmb("Music",curMusicAmbAudio,0f,true,3f);

            if(!GameCore.instance.GameAudio.PresistAmbEnvir.isPlaying)
            GameCore.instance.GameAudio.playAmb("Envir",curEnvirAmbAudio,0f,true,3f);

            if(rayLogic.FongWaked.Value)
            {
                if(!GameCore.instance.GameAudio.PresistBGM.isPlaying)
                GameCore.instance.GameAudio.playBGM(curBGM,Random.Range(1f,3f));

            }

        }

        
    }

    IEnumerator startActingAudio()
    {
        // Deferred to the end of the frame, after Start has returned.
        yield return new WaitForEndOfFrame();
        if(!GameCore.instance.GameAudio.PresistAmbEnvir.isPlaying)
        {
            Debug.Log("Start Intro Audio!");
            // The callback handed to playAmb moves from the intro to originalSnap over 13 seconds;
            // it is passed only when the Envir channel was idle here.
            GameCore.instance.GameAudio.playAmb("Envir",curEnvirAmbAudio,0f,true,3f,()=>{
                originalSnap.TransitionTo(13);
            });
            
        }


        if(!GameCore.instance.GameAudio.PresistAmbMusic.isPlaying)
        GameCore.instance.GameAudio.playAmb("Music",curMusicAmbAudio,0f);
    }
    public void playFongBGM()
    {
        GameCore.instance.GameAudio.playBGM(curBGM);
        if(!MusicTriggered.Value)
            {
                MusicTriggered.Value = true;
            }
    }
}
