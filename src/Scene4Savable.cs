using UnityEngine;

/// <summary>
/// Holds the saved lamp and night flags.
/// </summary>
public class Scene4Savable : MonoBehaviour {
	public SavableBoolean lightOn;
	public SavableBoolean NightArrive;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
