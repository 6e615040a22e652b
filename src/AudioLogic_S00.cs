/*
 * Sets up the opening scene's audio on its own, without InitializeAudioLogic. On start the mixer
 * snaps to originalSnap, and the birds-and-environment ambience starts only if the environment
 * layer is silent. A listener on OnLevelStartChange then crossfades the environment to rain over 2
 * seconds and stops the BGM. playBGM starts the theme, and turnOnInstructor raises the instructor
 * source to 0.5.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioLogic_S00 : AudioSceneLogic {
	
	public AudioClip amb_BirdsAndEnvir;
	public AudioClip amb_Rain;
	public AudioClip bgm_Scene0_Theme;
    public UnityEngine.Audio.AudioMixerSnapshot originalSnap;
    public AudioSource instructorSound;
	
	
	
	// Use this for initialization
	void Start () {
        originalSnap.TransitionTo(0.0f);
        if (!GameCore.instance.GameAudio.PresistAmbEnvir.isPlaying) { //cuz dialogue keeps playing
            Debug.Log("play environment sound!");
            GameCore.instance.GameAudio.playAmb("Envir", amb_BirdsAndEnvir, 0.0f, true, 1.5f);
            }
        

        GameCore.instance.OnLevelStartChange.AddListener(
            ()=> {

                GameCore.instance.GameAudio.AmbEnvirCrossFadeTo(amb_Rain, 2.0f);
                GameCore.instance.GameAudio.stopBGM(0.0f, true, 3f);
                });

    }
	
	public void playBGM()
	{
       GameCore.instance.GameAudio.playBGM(bgm_Scene0_Theme, 0.0f, false, 0.0f);
		
	}

    public void turnOnInstructor()//trigger it during S00
    {
        instructorSound.volume = 0.5f;
    }
}
