/*
 * Sets audio on Start from the scene just left and from Scene13_Savable progress, then ensures the
 * hard-wind Envir ambience. Arriving from Scene12 starts the Scene13 music ambience if it is idle.
 * Arriving from Scene14 plays the health door and may silence the music. Arriving from any other
 * scene touches neither the snapshot nor the music. startGhostReachAmb is called from outside to
 * put the ghost clip on the Music channel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Audio;
public class AudioLogic_S13 : AudioSceneLogic
{
    
    public AudioClip amb_HardWind;

    public AudioClip amb_Scene13;
    
    public AudioMixerSnapshot originalSnap;

    public AudioSource healthDoor;

    public AudioClip amb_GhostReaching;

    public Scene13_Savable savable;

    // Start is called before the first frame update
    void Start()
    {
        if(GameCore.instance.GameAudio.SceneChanged)
        {
            if(GameCore.instance.GameAudio.changeSceneData.fromScene == "Scene12_ClassroomBuildingConnect")
            {
                transToSnapWithDelay(originalSnap,0.45f);
                if(!GameCore.instance.GameAudio.PresistAmbMusic.isPlaying)
                GameCore.instance.GameAudio.playAmb("Music",amb_Scene13,0f,true,3f);
            }
            else if(GameCore.instance.GameAudio.changeSceneData.fromScene == "Scene14_HealthCenter")
            {
                playDelaySFX(healthDoor,0.45f);
                transToSnapWithDelay(originalSnap,0.45f);
                
                // Music stops instantly only when the bandage has been taken, the lamp is still on
                // and the ghost hasn't appeared; any other combination leaves the music ambience
                // as it is.
                if(savable.BandageGot.Value && !savable.S13_LampClosed.Value && !savable.GhostShown.Value)
                {
                    GameCore.instance.GameAudio.stopMusicAmbience(0f);
                }
                    
            }

            GameCore.instance.GameAudio.SceneChanged = false;

        }
        else
        {
            originalSnap.TransitionTo(0);
            // On a reload the music resumes only if nothing is scheduled on the music channel and
            // the bandage hasn't been taken yet.
            if(!GameCore.instance.GameAudio.ambMusicScheduledToPlay && !savable.BandageGot.Value)
            {
                if(!GameCore.instance.GameAudio.PresistAmbMusic.isPlaying)
                GameCore.instance.GameAudio.playAmb("Music",amb_Scene13,0f,true,3f);
                else KeepPlaying(GameCore.instance.GameAudio.PresistAmbMusic);
            }


        }
        if(!GameCore.instance.GameAudio.PresistAmbEnvir.isPlaying)
        GameCore.instance.GameAudio.playAmb("Envir",amb_HardWind,0f,true,3f);
        else KeepPlaying(GameCore.instance.GameAudio.PresistAmbEnvir);

    }

    public void startGhostReachAmb(float delay)
    {
        GameCore.instance.GameAudio.playAmb("Music",amb_GhostReaching,delay,fadeIn:true,fadeTime:2f);
    }
}
