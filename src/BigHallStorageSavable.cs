using UnityEngine;

/// <summary>
/// Only groups three SavableBoolean fields that are set in the Inspector. It has no behaviour of
/// its own.
/// </summary>
public class BigHallStorageSavable : MonoBehaviour {
	public SavableBoolean playerNecklaceGot;
	public SavableBoolean playerUmbreGot;
	public SavableBoolean fanChecked;

    // Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
