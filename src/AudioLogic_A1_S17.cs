/*
 * Runs the shared scene audio setup on start. showInstructor starts the player's breathing and
 * heartbeat through fongAudio, and hideInstructor stops both, passing 3.0.
 */
using UnityEngine;

public class AudioLogic_A1_S17 : AudioLogic
{

    public FongFootStepSound fongAudio;

    void Start()
    {
        InitializeAudioLogic();
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void showInstructor()
    {
        fongAudio.manualTriggerBreathing();
        fongAudio.manualPlayHeartbeat();
    }

    public void hideInstructor()
    {
        fongAudio.StopBreathing(3.0f);
        fongAudio.StopHeartBeat(3.0f);
    }
}
