using UnityEngine;

/// <summary>
/// Toggles two scripts; if one starts enabled and one disabled, they swap.
/// </summary>
public class ScriptSwitcher : MonoBehaviour {
	 public MonoBehaviour script1;
	 public MonoBehaviour script2;
	 

	 public void SwitchScript()
	{
	 // Each is toggled alone, so if both start in the same state they stay matched.
	 script1.enabled = !script1.enabled;
	 script2.enabled = !script2.enabled;
	}


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}



}
