using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
//a0_s5-1
public class AudioLogic_A1_S8 : AudioLogic {
	
	public AudioSource buzzSound;
	public AudioSource glassCrack;
    //for volume and light flickering!
	public AudioLightFlicker flickering;
	
	void Start() 
	{
        InitializeAudioLogic();
		
		
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void startBuzzSound()
	{
		// Playback starts at the source's current volume before the fade to 0.2.
		buzzSound.Play();
        //fading from 0 to 0.2 through 3.4 seconds
        buzzSound.DOFade(0.2f, 3.4f);

    }

	public void stopBuzzSound()
	{
		// Stopping the buzz always plays the glass crack and turns the light back on.
		buzzSound.Stop();
		glassCrack.Play();
		flickering.AudioTurnLightOn();
	}
	
}
