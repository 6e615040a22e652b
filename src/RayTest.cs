using UnityEngine;
using WellFired;

/// <summary>
/// Plays a uSequencer sequence in a loop at start.
/// </summary>
public class RayTest : MonoBehaviour {

	public USSequencer sequence;

	// Use this for initialization
	void Start () {
		sequence.IsLopping = true;
		sequence.Play ();
	}

	// Update is called once per frame
	void Update () {

	}
}
