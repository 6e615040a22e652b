/*
 * Drives a flower interaction that reads its flag from whichever savable reference is assigned.
 * When both are assigned, the second one wins. Before the flower is taken, interacting plays a
 * choice dialogue, and accepting sets the flag in both savables, updates the local copy and adds a
 * notebook page. After that a different dialogue plays, the question mark is hidden and the cursor
 * becomes Check.
 */
using UnityEngine;
using DG.Tweening;

public class Scene2FlowerLogic : MonoBehaviour {
	public Interactable flower;
	public Scene2AllSavable savable;
	public Scene16_Savable savable2;
	public BubbleDialogueList before;
	public BubbleDialogueList after;
	public NotePageInterface newPage;
	public GameObject flowerLive;
	public GameObject flowerDead;
	public GameObject questionMark;

	// Use this for initialization
	void Start () {
			// Captured by both lambdas below, so the interaction handler sees both the level-start
			// read and the update made on pick-up.
			bool flowerGot=false;
		GameCore.instance.OnLevelStarted.AddListener (()=>{
			if(savable!=null)
			{
				flowerGot=savable.flowerGot.Value;
			}
			if(savable2!=null)
			{
				flowerGot=savable2.flowerGot.Value;
			}
			// Only the second savable carries a night flag. When the flower has been taken and
			// night has come, the dead flower is shown instead of the live one.
			if(savable2!=null&&flowerGot&&savable2.NightArrive.Value)
			{
				if(flowerLive!=null)
					flowerLive.SetActive(false);
				if(flowerDead!=null)
					flowerDead.SetActive(true);
			}
			if(flowerGot)
			{
				questionMark.SetActive(false);
				flower.cursorType=CursorManager.CursorType.Check;
			}
		});
		flower.interaction+=()=>{
			GameStateManager.CurrentState=GameStateManager.GameState.Dialogue;
			if(!flowerGot)
			{
					GameCore.instance.dialogueManager.StartBubbleDialogue(before,()=>{
						GameStateManager.CurrentState = GameStateManager.GameState.Playing;
					},(bool result)=>{
						if(result)
						{
							if(savable!=null)
							{
								savable.flowerGot.Value=true;
							}
							if(savable2!=null)
							{
								savable2.flowerGot.Value=true;
							}
							flowerGot=true;
							GameCore.instance.noteBookManager.AddNoteBookPage(newPage,()=>{
									GameStateManager.CurrentState = GameStateManager.GameState.Playing;
								});
						}
						else
						{
							GameStateManager.CurrentState = GameStateManager.GameState.Playing;
						}
					},true,1);
			}else{
				GameCore.instance.dialogueManager.StartBubbleDialogue(after,()=>{
					GameStateManager.CurrentState = GameStateManager.GameState.Playing;
				},null,true,1);
			}
		};
	}
	
	// Update is called once per frame
	void Update () {
		// Recomputed every frame from the savables, separately from the local in Start, so the
		// marker is hidden as soon as the saved flag reads true.
		bool flowerGot=false;
		if(savable!=null)
		{
			flowerGot=savable.flowerGot.Value;
		}
		if(savable2!=null)
		{
			flowerGot=savable2.flowerGot.Value;
		}
		if(flowerGot)
		{
			questionMark.SetActive(false);
			flower.cursorType=CursorManager.CursorType.Check;
		}
	}
}
