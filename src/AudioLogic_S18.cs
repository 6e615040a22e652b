/*
 * Before night arrives, Start sets up the bridge snapshot, lowers the ambience mix by 10
 * immediately and starts curBGM if idle; InitializeAudioLogic runs in every case, after those
 * steps.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Audio;
public class AudioLogic_S18 : AudioLogic
{
    public Scene18_Savable savable;
    // Start is called before the first frame update
    void Start()
    {
        if(!savable.NightArrive.Value)
        {
            SnapshotIni("A0_S9_bridge");
            GameCore.instance.GameAudio.mixAmbVolDown(-10,0.0f);

            if(!GameCore.instance.GameAudio.PresistBGM.isPlaying)
            GameCore.instance.GameAudio.playBGM(curBGM,0f,true,3f);
        }

        InitializeAudioLogic();


    }

   
   
}
