/*
 * On Start, any scene change moves to originalSnap after 0.45 s, and the main door plays only when
 * coming from Scene13. A reload snaps at once and resumes the Scene13 music ambience unless music
 * is already scheduled. The hard-wind Envir ambience is then started or kept.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Audio;
public class AudioLogic_S14 : AudioSceneLogic
{
    public AudioClip amb_HardWind;

    public AudioClip amb_Scene13;

    public AudioMixerSnapshot originalSnap;

    public AudioSource mainDoor;

    

    // Start is called before the first frame update
    void Start()
    {
        if(GameCore.instance.GameAudio.SceneChanged)
        {
            if(GameCore.instance.GameAudio.changeSceneData.fromScene == "Scene13_ClassroomBuildingB")
            {
                playDelaySFX(mainDoor,0.45f);
            }
            // Unlike the door sound, the snapshot change runs for every scene the player enters
            // from.
            transToSnapWithDelay(originalSnap,0.45f);

            GameCore.instance.GameAudio.SceneChanged = false;

        }
        else
        {
            originalSnap.TransitionTo(0);
            if(!GameCore.instance.GameAudio.ambMusicScheduledToPlay)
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

   
}
