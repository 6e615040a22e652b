/*
 * Runs the shared scene audio setup when the scene starts.
 */
using UnityEngine;

public class AudioLogic_A1_S5 : AudioLogic
{

    void Start()
    {
        InitializeAudioLogic();
    }
}
