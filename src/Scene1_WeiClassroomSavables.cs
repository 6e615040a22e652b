using UnityEngine;

/// <summary>
/// Holds the saved isIntroEnded flag.
/// </summary>
public class Scene1_WeiClassroomSavables : MonoBehaviour {
	public SavableBoolean isIntroEnded;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
