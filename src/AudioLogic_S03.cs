/*
 * Runs the shared setup, then starts the music ambience if nothing is playing or scheduled,
 * passing a random 1 to 5 where the shared setup passes 0.
 */
using UnityEngine;

public class AudioLogic_S03 : AudioLogic {

    void Start()
    {
        InitializeAudioLogic();

        if (!GameCore.instance.GameAudio.ambMusicScheduledToPlay && !GameCore.instance.GameAudio.PresistAmbMusic.isPlaying)
        {
            GameCore.instance.GameAudio.playAmb("Music", curMusicAmbAudio, Random.Range(1.0f, 5.0f), true, 3, null);
        }
    }
}
