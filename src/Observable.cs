/*
 * Shows a dialogue from the main character when the linked Interactable is used. The first use
 * shows the first-time lines, and later uses show the second-time lines. An ID starting with "@"
 * makes the lines come from TranslationManager instead of the serialized lists. It runs only while
 * the game state is Playing, switches to Dialogue meanwhile, then restores Playing and fires the
 * matching UnityEvent when the dialogue finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System;

public class Observable : MonoBehaviour {

	public Interactable interactable;
	public UnityEvent firstTimeObservableEvent;
	public UnityEvent secondTimeObservableEvent;
	public string viewText;
	public DialoguerManager.Side side;

	[TextArea]
	public List<string> firstTimeCheckDatas;
	[TextArea]
	public List<string> secondTimeCheckDatas;

	public SavableBoolean FirstTime;

	[Header("Translation")]
	public string FirstID = string.Empty;
	public string SecondID = string.Empty;

	void Start(){
		// The saved flag's id is built from the GameObject's name, so renaming the object changes
		// which id it uses.
		FirstTime.id = base.name + "_FirstTime";
		FirstTime.defaultValue = true;

		if (interactable == null)
			interactable = GetComponent<Interactable> ();
		
		interactable.interaction += new Action (() => {
			// A disabled component stays subscribed but ignores the interaction.
			if (!enabled)
				return;
			if(GameStateManager.CurrentState == GameStateManager.GameState.Playing){
				// Leaving Playing right away makes further interactions fall through the state
				// check until the dialogue ends.
				GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
				GameCore.instance.mainCharacterController.ForceIdle();

				if(FirstTime.Value){
					List<string> datas = null;

					if (FirstID.StartsWith("@")) {
						datas = TranslationManager.Instance.TranslateSequence(FirstID);
					}else{
						datas = firstTimeCheckDatas;
					}

					GameCore.instance.dialogueManager.ShowNormalDialogue(datas, GameCore.instance.mainCharacterController.transform, side, ()=>{
						GameStateManager.CurrentState = GameStateManager.GameState.Playing;
						// The flag is cleared only in the completion callback, so a dialogue that
						// never finishes leaves the first-time lines to show again.
						FirstTime.Value = false;
						if(firstTimeObservableEvent != null)
							firstTimeObservableEvent.Invoke();
					});

				}else{
					List<string> datas = null;

					if (SecondID.StartsWith("@")) {
						datas = TranslationManager.Instance.TranslateSequence(SecondID);
					}else{
						datas = secondTimeCheckDatas;
					}

					GameCore.instance.dialogueManager.ShowNormalDialogue(datas, GameCore.instance.mainCharacterController.transform, side, ()=>{
						GameStateManager.CurrentState = GameStateManager.GameState.Playing;
						if(secondTimeObservableEvent != null)
							secondTimeObservableEvent.Invoke();
					});
				}
			}
		});
	}

	[EasyEditor.Inspector]
	public void UpdateTranslation(){
		if (FirstID.StartsWith("@")) {
			TranslationManager.Instance.UpdateSequenceSentence (TranslationManager.Instance.SceneName, FirstID, firstTimeCheckDatas);
		} else {
			// Without an "@" ID, a new sequence is added under a fixed key and the returned ID
			// replaces FirstID, so later calls take the update branch if it starts with "@".
			FirstID = TranslationManager.Instance.AddSequenceSentence (TranslationManager.Instance.SceneName, "Observation_0", firstTimeCheckDatas);
		}

		if (SecondID.StartsWith("@")) {
			TranslationManager.Instance.UpdateSequenceSentence (TranslationManager.Instance.SceneName, SecondID, secondTimeCheckDatas);
		} else {
			SecondID = TranslationManager.Instance.AddSequenceSentence (TranslationManager.Instance.SceneName, "Observation_1", secondTimeCheckDatas);
		}
	}
}
