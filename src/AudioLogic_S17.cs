/*
 * On Start, arrival from a Scene18 FongHurt variant plays the front door for A or the back door
 * for B, 0.45 s later. The move to originalSnap follows after the same delay for any source scene,
 * while a reload snaps at once. The hard-wind Envir ambience starts only if idle.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Audio;
public class AudioLogic_S17 : AudioSceneLogic
{
    public AudioClip amb_HardWind;

    public AudioMixerSnapshot originalSnap;

    public AudioSource frontDoor;

    public AudioSource backDoor;

    // Start is called before the first frame update
    void Start()
    {
        if(GameCore.instance.GameAudio.SceneChanged)
        {
            if(GameCore.instance.GameAudio.changeSceneData.fromScene == "Scene18_WeiClassroom_FongHurtA")
            {
                playDelaySFX(frontDoor,0.45f);
            }
            else if(GameCore.instance.GameAudio.changeSceneData.fromScene == "Scene18_WeiClassroom_FongHurtB")
            {
                playDelaySFX(backDoor,0.45f);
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
