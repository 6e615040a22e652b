/*
 * Runs the shared scene audio setup on start and plays the bowl one-shot at volume 0.5 on request.
 */
using UnityEngine;

public class AudioLogic_A1_S13 : AudioLogic
{

    public AudioClip bowlMove;

    void Start()
    {
        InitializeAudioLogic();
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void triggerBowlSound()
    {
        GameCore.instance.GameAudio.playOneShot(bowlMove, 0.0f, 0.5f);
    }
}
