/*
 * Runs a two-step puzzle on a metal box. The first check offers to open its cover. Once the cover
 * is open, using the gate item plays the gate sequence, removes the iron gate behind a black cover
 * and enables the exit. Both steps store their result in saved flags, which Start reads to restore
 * the cover, the gate and the exit. Timed Invoke calls chain the gate opening: the sequence plays,
 * 5.2 seconds later the cover fades in and the gate is removed, and 3 seconds after that the cover
 * fades out and control returns.
 */
using UnityEngine;

public class Scene2MetalBoxLogic : MonoBehaviour {
	public Interactable interactable;
	public GameObject coverClosed;
	public GameObject coverOpen;
	public Scene2AllSavable savable;
	public BubbleDialogueList firstCheckDialogue;
	public BubbleDialogueList afterOpenBoxDialogue;
	public BubbleDialogueList afterOpenIronGateDialogue;
	public WellFired.USSequencer openGateSequence;
	public ItemInterface openGateItem;
	public GameObject IronGate;
	public Interactable goOutDoorInteract;
	public GameObject questionMark;
	public AudioLogic_S02 audioLogic;
	// Use this for initialization
	void Start () {
		if (savable.metalCoverOpened.Value) {
			openCover ();
		} else { 
			closeCover ();
		}
		if (savable.gateOpened.Value) {
			IronGate.SetActive(false);
			goOutDoorInteract.enabled=true;
			questionMark.SetActive(false);
		} else {
		}
		// Branches on the saved flags in order: cover closed, then cover open with the gate
		// closed, then gate open.
		interactable.interaction += () => {
			if (this.enabled) {
				if (!savable.metalCoverOpened.Value) {
					FirstTimeCheckMetalBox();
				} else if (!savable.gateOpened.Value) {
					AfterOpenBoxMetalBox();
				} else if (savable.gateOpened.Value) {
					AfterOpenGate();
				}
			}
		};
		interactable.onItemInteraction += (ItemInterface item) => {
			if (this.enabled) {
				// The item is accepted only while the cover is open and the gate is still closed.
				// Any other item, or this item at any other time, shows the default no-use bubble.
				if (openGateItem == item && !savable.gateOpened.Value && savable.metalCoverOpened.Value) {
					GameCore.instance.mainCharacterController.enabled=false;
					GameStateManager.CurrentState = GameStateManager.GameState.Animating;
					openGateSequence.Stop ();
					openGateSequence.Play ();
					Invoke("blackScreenIronGateOpen",5.2f);
					GameCore.instance.tutorialManager.CloseTutorial ();
					GameCore.instance.itemManager.ShowCounter=-1;
				} else {
					GameCore.instance.itemManager.ShowDefaultNoUSEDialogueBubble();
				}
			}
		};
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void blackScreenIronGateOpen()
	{
	questionMark.SetActive(false);
	GameCore.instance.blackCoverManager.FadeInBlackCover(0.5f,()=>{
		GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceIn);
			IronGate.SetActive(false);
			// The flag is saved while the screen is covered, so the gate vanishes behind the black
			// cover.
			savable.gateOpened.Value = true;
			Invoke("blackScreenFadeOut",3);
	});
	}

	public void blackScreenFadeOut()
	{
		GameCore.instance.blackCoverManager.FadeOutBlackCover(0.5f,()=>{
			GameCore.instance.mainCharacterController.enabled=true;
	GameCore.instance.itemManager.RemoveItem (openGateItem);
			GameStateManager.CurrentState = GameStateManager.GameState.Playing;
			goOutDoorInteract.enabled=true;
		});
	}

	public void openCover()
	{
		coverClosed.SetActive (false);
		coverOpen.SetActive (true);
	}

	public void closeCover()
	{
		coverClosed.SetActive (true);
		coverOpen.SetActive (false);
	}

	public void FirstTimeCheckMetalBox()
	{
		GameStateManager.CurrentState = GameStateManager.GameState.Animating;
		GameCore.instance.dialogueManager.StartBubbleDialogue (firstCheckDialogue, null, (bool result) => {
			chooseOpenCover (result);
		});
	}


	public void AfterOpenGate()
	{
		GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
			GameCore.instance.dialogueManager.StartBubbleDialogue (afterOpenIronGateDialogue, () => {
				GameStateManager.CurrentState = GameStateManager.GameState.Playing;
			});
	}

	public void AfterOpenBoxMetalBox()
	{
		GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
		GameCore.instance.dialogueManager.StartBubbleDialogue(afterOpenBoxDialogue,()=>{
			GameStateManager.CurrentState = GameStateManager.GameState.Playing;
			// The drag tutorial and the counter increase happen only when the gate item is already
			// in the inventory.
			if(GameCore.instance.itemManager.myItems.Contains (openGateItem))
			{
				GameCore.instance.itemManager.ShowCounter+=5;
				GameCore.instance.tutorialManager.ShowTutorial(TutorialHintManager.TutorialType.Drag);
			}
		});
	}

	public void chooseOpenCover(bool open)
	{
		// Opening plays the circuit-box sound and turns the character to face up. Only in that
		// callback is the cover opened and its flag saved. Declining just returns to Playing.
		if (open) {

			audioLogic.OpenCircuitBox();

			GameCore.instance.mainCharacterController.FacingAndInteract (MainCharacterController.FacingDirection.Up, () => {
				GameStateManager.CurrentState = GameStateManager.GameState.Playing;
				openCover ();
				savable.metalCoverOpened.Value = true;
			});
		} else {
			GameStateManager.CurrentState = GameStateManager.GameState.Playing;
		}
	}
}
