/*
 * Editor-invoked demos that start a dialogue only from the Playing state, switch the game to
 * Dialogue and idle the main character first. The first two demos return to Playing from the
 * dialogue's final completion callback: one plays a prepared list, the other chains controller
 * calls so each step starts only when the previous one reports completion.
 */
using UnityEngine;
using System.Linq;
using DG.Tweening;

public class LiHeuiDemo : MonoBehaviour {
	public LiHeuiController liheui;
	public LiHeuiDialogueList demoDialogue;

	[EasyEditor.Inspector]
	public void DemoEasyDialogue(){
		// The guard keeps a demo from starting while a dialogue or any other non-Playing state is
		// active.
		if (GameStateManager.CurrentState != GameStateManager.GameState.Playing) {
			return;
		}

		GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;

		GameCore.instance.mainCharacterController.ForceIdle ();

		// The list drives the whole exchange; Playing is restored only when PlayList invokes this
		// callback.
		liheui.PlayList (demoDialogue,()=>{
			GameStateManager.CurrentState = GameStateManager.GameState.Playing;
		});
	}

	[EasyEditor.Inspector]
	public void DemoSimpleCodeDialogue(){
		if (GameStateManager.CurrentState != GameStateManager.GameState.Playing) {
			return;
		}

		GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;

		GameCore.instance.mainCharacterController.ForceIdle ();

		liheui.StartLiHeui (()=>{
			// Each line receives the next step as its completion callback, so the order is
			// strictly sequential and state returns to Playing only inside the innermost
			// CloseLiHeui callback.
			liheui.RaySayWithInputWait("Hello World",()=>{
				//mainPlayer talk
				liheui.PlayerSayWithInputWait("Fuck You",()=>{
					liheui.RaySayWithInputWait("(\n:",()=>{
						liheui.CloseLiHeui(()=>{
							GameStateManager.CurrentState = GameStateManager.GameState.Playing;
						});
					},LiHeuiController.RayEmotionEnum.Last,10);
				},10);
			},LiHeuiController.RayEmotionEnum.Last,10);
		}, LiHeuiController.RayEmotionEnum.SmileFront);
	}

	[EasyEditor.Inspector]
	public void DemoComplexCodeDialogue(){
		if (GameStateManager.CurrentState != GameStateManager.GameState.Playing) {
			return;
		}
		
		GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;

		GameCore.instance.mainCharacterController.ForceIdle ();
	}
}
