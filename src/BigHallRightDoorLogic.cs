using UnityEngine;
using WellFired;

public class BigHallRightDoorLogic : MonoBehaviour {
	/// <summary>
	/// Private and not serialized, so the Inspector never sets it.
	/// </summary>
	private USSequencer sequence;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}
}
