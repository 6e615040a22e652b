using UnityEngine;

/// <summary>
/// Holds the saved NightArrive flag that decides whether the intro plays.
/// </summary>
public class Scene18_Savable : MonoBehaviour {
	public SavableBoolean NightArrive;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
