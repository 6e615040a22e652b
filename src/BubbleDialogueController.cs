/*
 * Shows this object's Dialogue text in a speech bubble while OnMission is set, and drives a
 * talking-head flag for a short time after each change of text. Update borrows an idle dialogue
 * from the dialogue manager and shows the text at bubbleTarget on the chosen side. Blank text
 * hides the bubble, and a LevelChanging state switches the mission off. Each new text restarts a
 * BubbleTalkTime countdown, and talking stays true until it runs out. Start links the talked head
 * only when this object belongs to the main character or the ray controller.
 */
using UnityEngine;

public class BubbleDialogueController : MonoBehaviour {

	public string Dialogue = string.Empty;
	public Transform bubbleTarget;
	public bool OnMission;
	public DialoguerManager.Side side;
	TextDialogueInterface dialogue;
	TalkedHead talkedHead;

	public bool ShowOption;

	public bool talking = false;
	string oldText;
	float talkCount = 0;

	public void SetDialogueText(string data)
	{
		Dialogue = data;
	}

	/// <summary>
	/// An idle dialogue is fetched when OnMission changes from false to true (or by Update, when
	/// OnMission was set true without one). Turning it off hides the bubble, and turning it on
	/// starts 1.2 seconds of talking.
	/// </summary>
	public void SetOnMission(bool enabled)
	{
		if(OnMission != enabled)
		{
			OnMission = enabled;
			if(OnMission)
				dialogue = GameCore.instance.dialogueManager.GetIdleDialogue();
		}

		if(!enabled)
		{
			if(dialogue != null)
			dialogue.Hide();

			if(talkedHead != null)
			{
				talkedHead.Talking = false;
				talking = false;
			}
		}else{
			talkCount = DialoguerManager.BubbleTalkTime;
			talking = true;
		}
	}
	public void SetSide(string theside)
	{
		// theside must match a Side member name exactly, since Enum.Parse is case-sensitive here
		// and throws on an unknown name.
		side = (DialoguerManager.Side)System.Enum.Parse(typeof(DialoguerManager.Side), theside);
	}

	void Start () {

		// Any exception while looking up the head is swallowed, leaving talkedHead null, so Update
		// then drives no head for this bubble.
		try{
		if(gameObject == GameCore.instance.mainCharacterController.gameObject)
		{
			Debug.Log("Player Head");
			talkedHead = GameCore.instance.mainCharacterController.talkedHeadController;
		}else if(GameCore.instance.rayControl != null && gameObject == GameCore.instance.rayControl.gameObject)
		{
			talkedHead = GameCore.instance.rayControl.talkedHead;
			talkedHead.isRay = true;
			Debug.Log("Ray Head");
		}
		}catch{}

		if(bubbleTarget == null)
		{
			bubbleTarget = GetComponent<Transform>();
		}
	}
	
	void Update () {

		if(OnMission){
			if(dialogue == null)
				dialogue = GameCore.instance.dialogueManager.GetIdleDialogue();
			dialogue.ShowingOption = ShowOption;
			// Whitespace-only text counts as empty and hides the bubble instead of showing it.
			if(Dialogue.Trim().Length == 0)
			{
				dialogue.Hide();
			}
			else{
				GameCore.instance.dialogueManager.ShowMissionDialogue(Dialogue,dialogue,bubbleTarget,side);
			}


			if(GameStateManager.CurrentState == GameStateManager.GameState.LevelChanging)
			{
				SetOnMission(false);
			}

			if(oldText != Dialogue)
			{
				oldText = Dialogue;
				talkCount = DialoguerManager.BubbleTalkTime;
				talking = true;
			}

			// The count is decremented while it is at or above zero, so talking only turns false
			// on the first frame after it has gone negative.
			if(talkCount >= 0)
			{
				talkCount -= Time.deltaTime;
			}else{
				talking = false;
			}
			if(talkedHead != null)
			{
				talkedHead.Talking = talking;
			}
		}
	}
}
