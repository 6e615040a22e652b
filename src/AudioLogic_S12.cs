/*
 * Sets this scene's audio on Start. After a scene change it moves to originalSnap 0.45 s later,
 * but only when arriving from Scene13; a reload without a scene change snaps to it at once. It
 * then starts the hard-wind Envir ambience, or keeps the one already running.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Audio;
public class AudioLogic_S12 : AudioSceneLogic
{
    
    public AudioClip amb_HardWind;
    
    public AudioMixerSnapshot originalSnap;
   

    void Start()
    {
        if(GameCore.instance.GameAudio.SceneChanged)
        {
            if(GameCore.instance.GameAudio.changeSceneData.fromScene == "Scene13_ClassroomBuildingB")
            {
                transToSnapWithDelay(originalSnap,0.45f);
            }

            // The flag is shared on GameAudio, so clearing it sends the next load without a scene
            // change down the instant-snapshot branch.
            GameCore.instance.GameAudio.SceneChanged = false;

        }
        else
        {
            originalSnap.TransitionTo(0);

        }
        if(!GameCore.instance.GameAudio.PresistAmbEnvir.isPlaying)
        GameCore.instance.GameAudio.playAmb("Envir",amb_HardWind,0f,true,3f);
        else KeepPlaying(GameCore.instance.GameAudio.PresistAmbEnvir);


    }

}
