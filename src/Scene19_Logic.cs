/*
 * When the level starts, the ray is switched to a scripted face-out animation and the player walks
 * to the ready position. On arrival the character controller is disabled, the audio queue is given
 * the scene name, and the flood sequence is replayed from its start.
 */
using UnityEngine;

public class Scene19_Logic : MonoBehaviour {
	public Transform readyPos;
	public WellFired.USSequencer floodSequencer;
	public Animator rayAnimator;
	public RayController rayController;
	// Use this for initialization
	void Start () {
		GameCore.instance.OnLevelStarted.AddListener(()=>{
			rayController.enabled = false;
			rayAnimator.SetBool("Animate",true);
			rayAnimator.Play("rayFaceOut");
			GameStateManager.CurrentState = GameStateManager.GameState.Animating;
			GameCore.instance.playerCommander.MoveToPosition(readyPos.position,(bool success)=>{
				GameCore.instance.mainCharacterController.enabled = false;
				GameCore.instance.GameAudio.sceneChangeQueue(Application.loadedLevelName);

				floodSequencer.Stop ();
				floodSequencer.Play ();

			},true);
		});
		GameCore.instance.OnLevelFadeOutDone.AddListener(()=>{
					GameStateManager.CurrentState = GameStateManager.GameState.Animating;
		});
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
