/*
 * Rings the phone on the persistent SFX source through the SpawnHere override, which the shared
 * setup calls only when the scene is entered without a scene change. It rings unless
 * phoneStopRinging is saved as true. Update keeps the phone animation in step with the ring clip,
 * and animatingPhone makes StartRinging and StopRinging each fire once per change.
 */
using UnityEngine;
using System.Collections;


public class AudioLogic_A1_S4 : AudioLogic {
	
    public A1_S4_Savable savable;
    public AudioClip phoneRing;
    public Transform phonePos;//printCopier height -1.148 //principal height +1.721
    public A1_S4_PhoneLogic phoneLogic;
    bool animatingPhone;
	     
	void Start()
	{
        InitializeAudioLogic();
	}

    IEnumerator startPhoneRing()
    {
        yield return new WaitForEndOfFrame();
        GameCore.instance.GameAudio.PresistSFX.Play();
    }

    public override void SpawnHere() //player is at the left comer
    {

        if (!savable.phoneStopRinging.Value) { 
            GameCore.instance.GameAudio.PresistSFX.transform.position = phonePos.position;
            GameCore.instance.GameAudio.PresistSFX.outputAudioMixerGroup = GameCore.instance.GameAudio.EnvirInDoorObjs;
            GameCore.instance.GameAudio.PresistSFX.spatialBlend = 0.0f;
            GameCore.instance.GameAudio.PresistSFX.volume = 0.4f;
            GameCore.instance.GameAudio.PresistSFX.loop = true;
            GameCore.instance.GameAudio.PresistSFX.clip = phoneRing;

            StartCoroutine("startPhoneRing");
            }

        
    }

    void Update()
    {
        if (!savable.phoneStopRinging.Value)
        {
            // The animation runs while timeSamples is above 0 and below 88,200 (44100 * 2), and
            // stops for the rest of the clip and while it is stopped.
            if (GameCore.instance.GameAudio.PresistSFX.timeSamples > 0 && GameCore.instance.GameAudio.PresistSFX.timeSamples < 44100 * 2)
            {
                if (!animatingPhone)
                {
                    animatingPhone = true;
                    phoneLogic.StartRinging();
                }
            }
            else
            {
                if (animatingPhone)
                {
                    animatingPhone = false;
                    phoneLogic.StopRinging();
                }
            }
        }

    }

}
