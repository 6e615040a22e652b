/*
 * Plays a list of bubble lines in turn through Invoke. showSingleString shows a line and schedules
 * closeString after its showTime. closeString hides it and schedules CheckNextNode after gapTime,
 * which shows the next line or runs the done callback once.
 */
using UnityEngine;
public class MurmurController : MonoBehaviour {
	public BubbleDialogueList listForPlay;
	public BubbleDialogueController dialogueController;
	private int nowIndex = 0;
	private int maxNodeCount;
	private BubbleDialogueList.Node nowNode;
	
	private System.Action finishEvent;
	// Use this for initialization
	void Start () {
		GameCore.instance.OnLevelStarted.AddListener(()=>{
			dialogueController = gameObject.GetComponent<BubbleDialogueController>();
		});
	}
	
	public void StartMurmurDialogue(BubbleDialogueList list, System.Action done = null){
		nowIndex = 0;
		maxNodeCount = list.nodes.Count;
		finishEvent = done;
		listForPlay = list;
		// An empty list shows nothing and never calls done, because no timer starts.
		if(nowIndex < maxNodeCount){
			nowNode = list.nodes[nowIndex];
			showSingleString(nowNode.content, nowNode.side);
		}
	}
	
	public void Cancel(){
		// Stops the chain without calling done.
		dialogueController.SetOnMission(false);
		CancelInvoke();
	}
	
	public void CheckNextNode(){
		nowIndex++;
		if(nowIndex < maxNodeCount){
			nowNode = listForPlay.nodes[nowIndex];
			showSingleString(nowNode.content, nowNode.side);
		}else if(finishEvent != null){
			Debug.Log("FinishedEvent");
			finishEvent();
			finishEvent = null;
		}
	}
	
	public void showSingleString(string text, DialoguerManager.Side side){
		dialogueController.SetOnMission(true);
		dialogueController.side = side;
		dialogueController.SetDialogueText(text);
		// Each step cancels pending invokes first, so only one timer of the chain waits at a time.
		CancelInvoke();
		Invoke("closeString", nowNode.advance.showTime);
	}
	
	public void closeString(){
		dialogueController.SetOnMission(false);
		dialogueController.SetSide("BasedOnPlayer");
		CancelInvoke();
		Invoke("CheckNextNode", nowNode.advance.gapTime);
	}
	// Update is called once per frame
	void Update () {
	
	}
}
