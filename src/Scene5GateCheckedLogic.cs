/*
 * Shows the gate in its before or after look from a saved flag. When interacted with, it asks
 * through a choice dialogue whether to go to the auditorium. Accepting enables and fires the
 * TeleportScript and InteractAudio on the interactable's object, and declining returns the state
 * to Playing.
 */
using UnityEngine;
using DG.Tweening;

public class Scene5GateCheckedLogic : MonoBehaviour {
	public Scene5_Savable sav;
	public Interactable interactable;
	public BubbleDialogueList firstCheckDialogue;
	public GameObject beforeGate;
	public GameObject afterGate;
	public GameObject beforeGate_gate;
	public GameObject afterGate_gate;
	// Use this for initialization
	void Start () {
		beforeGate.SetActive(!sav.Scene7GateChecked.Value);
		afterGate.SetActive(sav.Scene7GateChecked.Value);
		beforeGate_gate.SetActive(!sav.Scene7GateChecked.Value);
		afterGate_gate.SetActive(sav.Scene7GateChecked.Value);
		interactable.interaction += () => {
			if (this.enabled) {
				FirstTimeCheckPortal();
			}
		};
	}
	
	/// <summary>
	/// Sets the flag and refreshes the four objects the same way Start does.
	/// </summary>
	public void FirstCheck()
	{
		sav.Scene7GateChecked.Value=true;
		beforeGate.SetActive(!sav.Scene7GateChecked.Value);
		afterGate.SetActive(sav.Scene7GateChecked.Value);
		beforeGate_gate.SetActive(!sav.Scene7GateChecked.Value);
		afterGate_gate.SetActive(sav.Scene7GateChecked.Value);
	}

	public void FirstTimeCheckPortal() {
		GameStateManager.CurrentState = GameStateManager.GameState.Animating;
		GameCore.instance.dialogueManager.StartBubbleDialogue(firstCheckDialogue, null, (bool result) => {
			chooseGotoAuditorium (result);
		},true,1);
	}


	/// <summary>
	/// The state stays Animating from FirstTimeCheckPortal on the accepting path, and only
	/// declining sets Playing.
	/// </summary>
	public void chooseGotoAuditorium(bool go){
		if (go) {
			Debug.Log ("Goto Auditorium");
			interactable.GetComponent<TeleportScript>().enabled=true;
			interactable.GetComponent<TeleportScript>().MenuallyTeleport();
			interactable.GetComponent<InteractAudio>().enabled=true;
			interactable.GetComponent<InteractAudio>().triggerInteractAudio();
		} else {
			GameStateManager.CurrentState = GameStateManager.GameState.Playing;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
