using UnityEngine;

/// <summary>
/// Holds a touch controller reference and a keyboard-in-use flag.
/// </summary>
public class KeyboardManager : MonoBehaviour {

    public TouchController touchController;


    public bool OnKeyboardUsed;

	
	// Update is called once per frame
	void Update () {
	
	}
}
