/*
 * Runs the shared scene audio setup when the scene starts.
 */
using UnityEngine;

public class AudioLogic_S10 : AudioLogic {

	void Start()
	{
        InitializeAudioLogic();
	}
}
