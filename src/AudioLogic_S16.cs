/*
 * On Start, a scene change moves to originalSnap after 0.45 s and adds the storage door only when
 * arriving from Scene4; a reload snaps at once. The hard-wind Envir ambience starts if idle, and
 * one already playing is left untouched, fades included.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Audio;
public class AudioLogic_S16 : AudioSceneLogic
{
    public AudioClip amb_HardWind;
    
    public AudioMixerSnapshot originalSnap;
    
     public AudioSource storageDoor;
    
    // Start is called before the first frame update
    void Start()
    {
        if(GameCore.instance.GameAudio.SceneChanged)
        {
            if(GameCore.instance.GameAudio.changeSceneData.fromScene == "Scene4_BuildingToolRoom")
            {
                playDelaySFX(storageDoor,0.45f);
            }
            transToSnapWithDelay(originalSnap,0.45f);

            GameCore.instance.GameAudio.SceneChanged = false;

        }
        else
        {
            originalSnap.TransitionTo(0);

        }
        if(!GameCore.instance.GameAudio.PresistAmbEnvir.isPlaying)
        GameCore.instance.GameAudio.playAmb("Envir",amb_HardWind,0f,true,3f);


    }

  
   
}
