using UnityEngine;

/// <summary>
/// Scene controller that only runs the shared initialisation.
/// </summary>
public class AudioLogic_S09 : AudioLogic {
	
	// Use this for initialization
	void Start () {
        InitializeAudioLogic();
	}
	
}
