using UnityEngine;

/// <summary>
/// Holds the saved badageGot flag that decides how the door scene is set up.
/// </summary>
public class Scene17_Savable : MonoBehaviour {
	public SavableBoolean badageGot;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
