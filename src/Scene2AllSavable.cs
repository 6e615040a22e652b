using UnityEngine;

/// <summary>
/// Holds this scene's saved flags for the box cover, the gate and the flower.
/// </summary>
public class Scene2AllSavable : MonoBehaviour {
	public SavableBoolean metalCoverOpened;
	public SavableBoolean gateOpened;
	public SavableBoolean flowerGot;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
