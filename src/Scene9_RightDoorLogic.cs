/*
 * On interaction, stops the ray in place facing right and cancels pending Invoke calls on the hall
 * ray logic. A dialogue then plays, after which the state returns to Playing and the ray follows
 * again.
 */
using UnityEngine;

public class Scene9_RightDoorLogic : MonoBehaviour {
	public BubbleDialogueList tryOpenDoorDialogue;
	public Interactable interactable;
	public BigHallOutDoorRayLogic rayLogic;
	public RayController raycontroller;
	// Use this for initialization
	void Start () {
		interactable.interaction += () => {
			if (this.enabled) {
				raycontroller.ForceIdle();
				raycontroller.FaceRight();
				rayLogic.CancelInvoke();
				GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
				GameCore.instance.dialogueManager.StartBubbleDialogue (tryOpenDoorDialogue,()=>{
					GameStateManager.CurrentState = GameStateManager.GameState.Playing;
					raycontroller.StartFollow();
				}, null, true, 1f);
			}
		};
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
