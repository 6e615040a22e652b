using UnityEngine;

/// <summary>
/// Marks night as arrived as soon as this scene loads.
/// </summary>
public class Scene16_NightFallLogic : MonoBehaviour {
	public Scene16_Savable savable;
	// Use this for initialization
	void Start () {
		// Set in Start, so the flag is true before any later scene reads it.
		savable.NightArrive.Value = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
