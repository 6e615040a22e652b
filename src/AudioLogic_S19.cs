/*
 * Sets outro audio on Start. Arrival from the Scene17 night corridor plays the front door and the
 * snapshot change 0.45 s later and starts the outro music ambience. A reload snaps at once and
 * starts that ambience only if idle. Wind and rain Envir plays when that channel is idle.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Audio;
public class AudioLogic_S19 : AudioSceneLogic
{
    public AudioClip amb_Outro;

    public AudioMixerSnapshot originalSnap;

    public AudioSource frontDoor;

    public AudioClip amb_WindAndRain;


    // Start is called before the first frame update
    void Start()
    {
        if(GameCore.instance.GameAudio.SceneChanged)
        {
            if(GameCore.instance.GameAudio.changeSceneData.fromScene == "Scene17_ClassroomBuildingA_2F_night")
            {
                playDelaySFX(frontDoor,0.45f);
                transToSnapWithDelay(originalSnap,0.45f);
                
                // There is no isPlaying check on this path, so the outro ambience is requested
                // even when music is already running.
                GameCore.instance.GameAudio.playAmb("Music",amb_Outro,0f,true,3f);
            }

            GameCore.instance.GameAudio.SceneChanged = false;

        }
        else
        {
            originalSnap.TransitionTo(0);
            if(!GameCore.instance.GameAudio.PresistAmbMusic.isPlaying)
            GameCore.instance.GameAudio.playAmb("Music",amb_Outro,0f,true,3f);
            

        }
        if(!GameCore.instance.GameAudio.PresistAmbEnvir.isPlaying)
        GameCore.instance.GameAudio.playAmb("Envir",amb_WindAndRain,0f,true,3f);


    }

}
