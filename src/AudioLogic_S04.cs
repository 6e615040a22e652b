/*
 * Runs the shared scene audio setup when the scene starts.
 */
using UnityEngine;

public class AudioLogic_S04 : AudioLogic {
    public Scene4Savable savable;

    void Start()
    {
        InitializeAudioLogic();
    }
}
