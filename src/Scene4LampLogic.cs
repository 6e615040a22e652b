/*
 * Handles switching on the lamp. If the light is already saved as on at level start, the lit state
 * is applied at once. Otherwise clicking the lamp walks the player to the lamp position and plays
 * the switch animation. After 1.9 seconds lightUpScript saves the flag, and one second later
 * changeScript swaps the dark scripts for the lit ones and enables the other interactables.
 */
using UnityEngine;

public class Scene4LampLogic : MonoBehaviour {
	public Interactable interactable;
	public BoxCollider2D lampCollider;
	public Animator lampAnimator;
	public Scene4Savable savables;
	public ScriptSwitcher ironBarDarkToLight;
	public ScriptSwitcher shelfDarkToLight;
	public Interactable ironBarkInteractable;
	public AnimationClip opneLightClip;
	public Interactable rainCoatInteractable;
	public Interactable postInteractable;
	public Interactable stoveInteractable;
	public Interactable KauMailNoteInteractable;
	public BoxCollider2D rainCoatCollider;
	public Animator playerAnimator;
	public Transform openLampPos;
	public GameObject LightQuestion;
	public GameObject HandleQuestion;
	// Use this for initialization
	void Start () {
		GameCore.instance.OnLevelStarted.AddListener(()=>{
			if (savables.lightOn.Value) {
				lampAnimator.Play("old_light_maintain_anim");
				// changeScript also sets the state to Playing and forces the character to face
				// right, even on this restore path.
				changeScript();
				this.enabled = false;
				interactable.enabled=false;
				HandleQuestion.SetActive(true);
				LightQuestion.SetActive(false);
				lampCollider.enabled = false;

					rainCoatInteractable.enabled=true;
					// These three references are null-checked and may be left unassigned, while
					// the rain coat references are used directly.
					if(KauMailNoteInteractable!=null)
					{
						KauMailNoteInteractable.enabled=true;
					}
					if(stoveInteractable!=null)
					{
						stoveInteractable.enabled=true;
					}
					if(postInteractable!=null)
					{
						postInteractable.enabled=true;
					}
				rainCoatCollider.enabled=true;
			} else {
				HandleQuestion.SetActive(false);
			}
			// Subscribed inside the level-start listener, so clicks before the level starts do
			// nothing. The handler also rechecks the flag and this component's enabled state,
			// which lightUpScript clears.
			interactable.interaction += () => {
				if (this.enabled && !savables.lightOn.Value) {
					GameCore.instance.playerCommander.MoveToPosition(openLampPos.position, (bool success) => {
						// A failed walk leaves the state unchanged and plays nothing.
						if (success) {
							GameStateManager.CurrentState = GameStateManager.GameState.Animating;
							playerAnimator.SetBool("Animate",true);
							playerAnimator.Play("TurnOnLight");
							Invoke ("lightUpScript", 1.9f);
						}
					}, true);
				}
			};
		});
	}

	public void lightUpScript()
	{
		LightQuestion.SetActive(false);
		HandleQuestion.SetActive(true);
		lampAnimator.Play("old_light_open_anim");
		savables.lightOn.Value = true;
		this.enabled = false;
		interactable.enabled=false;
		lampCollider.enabled = false;
		Invoke ("changeScript", 1f);
	}
	
	public void changeScript()
	{
		ironBarDarkToLight.SwitchScript();
		shelfDarkToLight.SwitchScript();
		GameStateManager.CurrentState=GameStateManager.GameState.Playing;
		ironBarkInteractable.cursorType=CursorManager.CursorType.Grab;
		GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceRight);
		playerAnimator.SetBool("Animate",false);

		rainCoatInteractable.enabled=true;
		if(KauMailNoteInteractable!=null)
		{
			KauMailNoteInteractable.enabled=true;
		}
		if(stoveInteractable!=null)
		{
			stoveInteractable.enabled=true;
		}
		if(postInteractable!=null)
		{
			postInteractable.enabled=true;
		}
		rainCoatCollider.enabled=true;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
