/*
 * Configures components on its own object from the saved light flag. With the light on, the bar's
 * cursor becomes Grab; otherwise it becomes Check. In both cases the grabber is enabled and the
 * Interactable is disabled.
 */
using UnityEngine;

public class Scene4IronBarLogic : MonoBehaviour {
	private Interactable ironBarInteractable;
	private SimpleItemGrabberScript grabScript;
	private Observable ironObservable;
	private Scene4Savable savables;
	// Use this for initialization
	void Start () {
		ironBarInteractable = GetComponent<Interactable> ();
		grabScript = GetComponent<SimpleItemGrabberScript> ();
		ironObservable = GetComponent<Observable> ();
		savables = FindObjectOfType<Scene4Savable> ();
		if (savables.lightOn.Value) {
			ironBarInteractable.cursorType=CursorManager.CursorType.Grab;
			grabScript.enabled=true;
			ironBarInteractable.enabled=false;
		} else {
			ironBarInteractable.cursorType=CursorManager.CursorType.Check;
			grabScript.enabled=true;
			ironBarInteractable.enabled=false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
