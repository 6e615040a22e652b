/*
 * Runs the shared scene audio setup when the scene starts.
 */
using UnityEngine;

public class AudioLogic_GG_S1 : AudioLogic {
	
	void Start()
	{
        InitializeAudioLogic();
	}
}
