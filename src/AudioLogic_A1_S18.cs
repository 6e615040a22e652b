/*
 * Runs the shared scene audio setup on start. changeToSnap switches the mixer to changeSnap with a
 * zero transition time.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioLogic_A1_S18 : AudioLogic
{
    public AudioMixerSnapshot changeSnap;

    void Start()
    {
        InitializeAudioLogic();
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void changeToSnap()
    {
        changeSnap.TransitionTo(0.0f);
    }
}
