/*
 * Runs the shared setup, starts the music ambience if it is still silent, and plays riverFlow
 * while fading its volume to 0.3 over 3 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class AudioLogic_S11 : AudioLogic {
    public AudioSource riverFlow;

    void Start()
    {
        InitializeAudioLogic();

        if (!GameCore.instance.GameAudio.PresistAmbMusic.isPlaying)
        {
            GameCore.instance.GameAudio.playAmb("Music", curMusicAmbAudio, 0, true, 3, null);//extremely creepy
        }
        riverFlow.Play();
        riverFlow.DOFade(0.3f, 3);
    }
}
