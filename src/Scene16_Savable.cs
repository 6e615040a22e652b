using UnityEngine;

/// <summary>
/// Holds the saved flags for this scene; other scripts read them to decide how the scene looks on
/// entry.
/// </summary>
public class Scene16_Savable : MonoBehaviour {
	public SavableBoolean NightArrive;
	public SavableBoolean flowerGot;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
