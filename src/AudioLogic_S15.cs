/*
 * Handles outro audio on Start. Arrival from Scene19 starts only the outro BGM and leaves the
 * snapshot and music ambience alone. A reload snaps to originalSnap and, if the music ambience is
 * idle, starts both it and the BGM.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Audio;
public class AudioLogic_S15 : AudioSceneLogic
{
    public AudioClip amb_Outro;

    public AudioClip bgm_Outro;

    public AudioMixerSnapshot originalSnap;

    public AudioClip amb_WindAndRain;


    // Start is called before the first frame update
    void Start()
    {
        if(GameCore.instance.GameAudio.SceneChanged)
        {


            if(GameCore.instance.GameAudio.changeSceneData.fromScene == "Scene19_WeiClassroom_Flooded")
            {
                
                GameCore.instance.GameAudio.playBGM(bgm_Outro,3f);
            }

            GameCore.instance.GameAudio.SceneChanged = false;

        }
        else
        {
            originalSnap.TransitionTo(0);
            if(!GameCore.instance.GameAudio.PresistAmbMusic.isPlaying)
            {
                GameCore.instance.GameAudio.playAmb("Music",amb_Outro,0f,true,3f);
            
                GameCore.instance.GameAudio.playBGM(bgm_Outro,3f);
            }
            
        }

        // With no KeepPlaying here, a fade already running on the Envir source is left to finish.
        if(!GameCore.instance.GameAudio.PresistAmbEnvir.isPlaying)
        GameCore.instance.GameAudio.playAmb("Envir",amb_WindAndRain,0f,true,3f);


    }

}
