/*
 * Sets up this scene's environment ambience without the shared AudioLogic path. Arriving by scene
 * change only clears SceneChanged, and any other start snaps the mixer to originalSnap. Wind and
 * rain play only if the environment layer is silent.
 */
using UnityEngine;


public class AudioLogic_S05 : AudioSceneLogic {
	public AudioClip amb_WindAndRain;
    public AudioClip amb_WakeUp;

    public UnityEngine.Audio.AudioMixerSnapshot originalSnap;

	void Start()
	{
        if (GameCore.instance.GameAudio.SceneChanged)
        {
            GameCore.instance.GameAudio.SceneChanged = false;
			
        }
        else
        {
            originalSnap.TransitionTo(0.0f);
        }

		if (!GameCore.instance.GameAudio.PresistAmbEnvir.isPlaying)
		{
			GameCore.instance.GameAudio.playAmb("Envir", amb_WindAndRain, 0.0f, true, 3);
		}
	}

}
