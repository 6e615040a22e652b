using UnityEngine;

/// <summary>
/// Sets a 0.5 second fade on the teleport when Scene7FirstTimeCome is false.
/// </summary>
public class Scene5ExitLogic : MonoBehaviour {
	public Scene5_Savable savable;
	public TeleportScript teleportScript;
	// Use this for initialization
	void Start () {
		if(!savable.Scene7FirstTimeCome.Value)
		{
			teleportScript.FadeoutTime=0.5f;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
