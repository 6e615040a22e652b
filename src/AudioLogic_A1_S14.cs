using UnityEngine;

/// <summary>
/// Scene controller that only runs the shared initialisation.
/// </summary>
public class AudioLogic_A1_S14 : AudioLogic
{

    void Start()
    {
        InitializeAudioLogic();
    }


    // Update is called once per frame
    void Update()
    {

    }
}
