using UnityEngine;

/// <summary>
/// Swaps the day script for the night script on entry when night has arrived.
/// </summary>
public class Scene4_NightFallLogic : MonoBehaviour {
	public Scene4Savable savable;
	public ScriptSwitcher scriptSwitcher;
	// Use this for initialization
	void Start () {
		Debug.Log("WTTTTFFF:savable.NightArrive.Value");
		if (savable.NightArrive.Value) {
			scriptSwitcher.SwitchScript();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
