using UnityEngine;

/// <summary>
/// Holds the saved Scene7 flags.
/// </summary>
public class Scene5_Savable : MonoBehaviour {
	public SavableBoolean Scene7FirstTimeCome;
	public SavableBoolean Scene7GateChecked;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
