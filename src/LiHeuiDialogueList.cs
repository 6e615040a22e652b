/*
 * Holds an ordered list of dialogue nodes plus a start emotion, and ties their text to
 * TranslationManager through LiheuiID. On Start, an ID beginning with "@" pulls a translated
 * sequence into the nodes' content by index; the editor action UpdateTranslation pushes current
 * content back, registering a new sequence when no such ID exists yet.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyEditor;

public class LiHeuiDialogueList : MonoBehaviour {
	public LiHeuiController.RayEmotionEnum StartEmotion;
	public List<LiHeuiController.LiHeuiDialogueNode> Dialogues;

	[Header("Translation")]
	public string LiheuiID = string.Empty;

	public void Pause(){
		GameCore.instance.LiHueiController.Pause ();
	}

	public void Resume(){
		GameCore.instance.LiHueiController.Resume ();
	}

	[EasyEditor.Inspector]
	public void AddDefault(){
		if (Dialogues == null) {
			Dialogues = new List<LiHeuiController.LiHeuiDialogueNode> ();
		}
		LiHeuiController.LiHeuiDialogueNode node = new LiHeuiController.LiHeuiDialogueNode ();
		Dialogues.Add (node);
	}

	public void Start(){
		CheckDic ();
	}

	public void CheckDic(){
		if (LiheuiID != null && LiheuiID.StartsWith ("@")) {
			
			List<string> list = TranslationManager.Instance.TranslateSequence (LiheuiID);
			// The loop is bounded by the translated list, not by Dialogues, so nodes past its end
			// keep their text and a longer list would index past Dialogues.
			for (int i = 0; i < list.Count; i++) {
				Dialogues [i].content = list [i];
			}
		}
	}

	[EasyEditor.Inspector]
	public void UpdateTranslation(){
		List<string> list = new List<string> ();
		foreach (LiHeuiController.LiHeuiDialogueNode node in Dialogues) {
			list.Add (node.content);
		}
		if (LiheuiID != null && LiheuiID.StartsWith ("@")) {
			TranslationManager.Instance.UpdateSequenceSentence (TranslationManager.Instance.SceneName,LiheuiID,list);
		} else {
			// Without an "@" ID a new sequence is registered under "lihuei" plus the object name,
			// and the returned ID is stored so later calls take the update branch.
			LiheuiID = TranslationManager.Instance.AddSequenceSentence(TranslationManager.Instance.SceneName, "lihuei" + name,list);
		}
	}
}
