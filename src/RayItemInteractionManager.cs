/*
 * Picks the Ray talk set up for an item, or the default one, and hands it to the LiHuei dialogue
 * controller, the bubble dialogue manager, or Ray's own bubble as a timed murmur. Dialogue types
 * may first bring the player and Ray together while the game state is Animating.
 */
using System.Collections.Generic;
using UnityEngine;

public class RayItemInteractionManager : MonoBehaviour {
	[System.Serializable]
	public class RayInteractionNode{
		public ItemInterface item;
		public RayItemInteraction rayItem;
	}
	/// <summary>
	/// Built once, on first access, from ItemInteractions; later list changes are not seen, and a
	/// duplicate item makes Dictionary.Add throw.
	/// </summary>
	Dictionary<ItemInterface, RayInteractionNode> _dic;
	public Dictionary<ItemInterface, RayInteractionNode> Dic{
		get{ 
			if (_dic == null) {
				_dic = new Dictionary<ItemInterface, RayInteractionNode> ();
				foreach (RayInteractionNode d in ItemInteractions) {
					_dic.Add (d.item, d);
				}
			}
			return _dic; 
		}
	}
	public List<RayInteractionNode> ItemInteractions;
	public RayItemInteraction defaultInteraction;

	/// <summary>
	/// With AutoPositionAndFacing set and canMove true, the state is Animating while
	/// ForcePlayerAndRayMinDistance closes the gap to 0.7; then it becomes Dialogue and the talk
	/// starts. Otherwise the talk starts at once with no state change.
	/// </summary>
	public void StartRayInteraction(ItemInterface item, System.Action done = null, bool canMove = true){
		GenericRayTalkLogic.GenericRayStruct currentNode ;
		if (Dic.ContainsKey (item)) {
			currentNode = Dic[item].rayItem.raytalk ;
		} else {
			currentNode = defaultInteraction.raytalk;
		}

		if (currentNode.talkType == GenericRayTalkLogic.RayTalkType.LihueiDialogue) {
			currentNode.ligeuiData.dialogues.CheckDic ();
			if (currentNode.ligeuiData.AutoPositionAndFacing && canMove) {
				GameStateManager.CurrentState = GameStateManager.GameState.Animating;
				GameCore.instance.playerCommander.ForcePlayerAndRayMinDistance (0.7f, () => {
					GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
					GameCore.instance.LiHueiController.PlayList(currentNode.ligeuiData.dialogues, done);
				});
			} else {
				GameCore.instance.LiHueiController.PlayList(currentNode.ligeuiData.dialogues, done);
			}
		} else if (currentNode.talkType == GenericRayTalkLogic.RayTalkType.BubbleDialogue) {
			currentNode.bubbleData.dialogues.CheckDic ();
			if (currentNode.bubbleData.AutoPositionAndFacing && canMove) {
				GameStateManager.CurrentState = GameStateManager.GameState.Animating;
				GameCore.instance.playerCommander.ForcePlayerAndRayMinDistance (0.7f, () => {
					GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
					GameCore.instance.dialogueManager.StartBubbleDialogue(currentNode.bubbleData.dialogues, done);
				});
			} else {
				GameCore.instance.dialogueManager.StartBubbleDialogue(currentNode.bubbleData.dialogues, done);
			}
		} else if (currentNode.talkType == GenericRayTalkLogic.RayTalkType.BubbleMurmur) {
			BubbleDialogueController bubbleController = GameCore.instance.rayControl.GetComponent<BubbleDialogueController>();
			bubbleController.SetOnMission(true);
			bubbleController.side = currentNode.murmurData.data.side;
			bubbleController.SetDialogueText(currentNode.murmurData.data.data);
			// Invoke finds the method by name, so closeDialogue must keep it; done runs right
			// away, before the murmur closes.
			Invoke("closeDialogue", currentNode.murmurData.data.murmurTime);
			if(done != null)
				done();
			
		}
	}

	public void closeDialogue(){
		GameCore.instance.rayControl.GetComponent<BubbleDialogueController>().SetOnMission(false);
	}
		
}
