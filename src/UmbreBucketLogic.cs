/*
 * Runs one dialogue flow for both the umbrella and the bucket: enter Dialogue, stop the character
 * facing in, then pick a dialogue by the saved umbrella flag. Accepting the first one plays
 * "CheckU", hides the umbrella and hint, saves the flag and adds the item, returning to Playing
 * once the item is in. On load, an umbrella already taken is hidden at once.
 */
using UnityEngine;

public class UmbreBucketLogic : MonoBehaviour
{
	public Interactable interactableBucket;

	public Interactable interactableUmbre;

	public ItemInterface umbreItem;

	public BubbleDialogueList fanCheckedDialogue;

	public StringContainer fanNotCheckDialogue;

	public BubbleDialogueList umbreTakenDialouge;

	public GameObject umbrellaObject;

	public BigHallStorageSavable savable;

	public GameObject questionHint;

	private void Start()
	{
		if (savable.playerUmbreGot.Value)
		{
			umbrellaObject.SetActive(false);
			questionHint.SetActive(false);
		}
		interactableUmbre.interaction += delegate
		{
			umbreBucketLogic();
		};
		interactableBucket.interaction += delegate
		{
			umbreBucketLogic();
		};
	}

	public void umbreBucketLogic()
	{
		// The delegates stay subscribed, so a disabled component ignores interactions here.
		if (!enabled)
		{
			return;
		}
		GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
		GameCore.instance.mainCharacterController.ForceIdle();
		GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceIn);
		if (!savable.playerUmbreGot.Value)
		{
			GameCore.instance.dialogueManager.StartBubbleDialogue(fanCheckedDialogue, delegate
			{
				GameStateManager.CurrentState = GameStateManager.GameState.Playing;
			}, delegate(bool yesOrNo)
			{
				// Only a yes answer takes the umbrella; in the other case nothing here changes the
				// saved flag.
				if (yesOrNo)
				{
					GameCore.instance.playerCommander.PlayerPlayAnimation("CheckU", delegate
					{
						umbrellaObject.SetActive(false);
						questionHint.SetActive(false);
						savable.playerUmbreGot.Value = true;
						GameCore.instance.itemManager.AddItem(umbreItem, delegate
						{
							GameStateManager.CurrentState = GameStateManager.GameState.Playing;
						});
					});
				}
			}, true, 1f);
		}
		else
		{
			GameCore.instance.dialogueManager.StartBubbleDialogue(umbreTakenDialouge, delegate
			{
				GameStateManager.CurrentState = GameStateManager.GameState.Playing;
			}, null, true, 1f);
		}
	}

	private void Update()
	{
	}
}
