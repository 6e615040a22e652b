/*
 * Plays a one-time bridge-break scene when the player touch trigger fires while this component is
 * enabled. It sets the Animating state, sends the ray controller and the player toward their ready
 * points, and waits for the player to arrive. On arrival it freezes both controllers and restarts
 * the sequencer. When playback finishes it plays the dialogue list, and the list's callback
 * restores Playing, lets the main character run again and activates the hurt logic.
 */
using UnityEngine;
using WellFired;

public class BridgeBreakLogic : MonoBehaviour {

	public PlayerTouchTrigger trigger;
	public RayController rayController;
	public MainCharacterController weiController;

	public Transform fongReadyPos;
	public Transform weiReadyPos;

	public USSequencer bridgeBreakSequence;
	public LiHeuiDialogueList liHeuiDialogue;

	public Animator fongAnimator;

	public GameObject fongHurtLogic;

	bool fongReady;
	bool weiReady;

	void Start () {

		trigger.triggerEntered += () => {
			// The enabled check makes the trigger act once, because the handler disables the
			// component after a successful move.
			if(enabled)
			{
				GameStateManager.CurrentState = GameStateManager.GameState.Animating;

				rayController.WalkToTarget(fongReadyPos.position.x,()=>{
						
						});

				GameCore.instance.playerCommander.MoveToPosition(weiReadyPos.position,(success)=>{
					if(success)
					{
						rayController.UpdateLinePosition();
						rayController.enabled = false;
						GameCore.instance.mainCharacterController.enabled = false;

						// Stop is called before Play so the sequence always starts again from a
						// stopped state.
						bridgeBreakSequence.Stop();
						bridgeBreakSequence.Play();
						bridgeBreakSequence.PlaybackFinished += (sequence) => {
							GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;

							GameCore.instance.LiHueiController.PlayList(liHeuiDialogue,()=>{
									GameStateManager.CurrentState = GameStateManager.GameState.Playing;
									GameCore.instance.mainCharacterController.enabled = true;
									GameCore.instance.mainCharacterController.updatePlayerPosFaceRight();
									GameCore.instance.mainCharacterController.run = true;
								fongAnimator.enabled = true;
								fongHurtLogic.SetActive(true);
								});
						};
						// Only a successful move disables the component, so if the move fails,
						// entering the trigger again retries the whole scene.
						enabled = false;
					}
						});
			}

		};
	
	}
	
	void Update () {
		
	}
}
