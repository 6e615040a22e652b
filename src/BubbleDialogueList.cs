/*
 * Holds an ordered list of speech-bubble nodes, each with a speaker, text, side and optional end
 * event, yes/no option and timing, and links them to the translation table through BubbleID. An ID
 * starting with "@" marks the list as translated. Start then overwrites the node texts with the
 * translated sentences by index. UpdateTranslation, an inspector button, writes the node texts
 * back under that ID, or registers them as a new sequence and stores the returned ID.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using EasyEditor;

public class BubbleDialogueList : MonoBehaviour {

  
    public enum Speaker
    {
        Player, Ray
    }

	[Header("Translation")]
	public string BubbleID = string.Empty;

	[System.Serializable]
	public class YesNoEvent : UnityEvent
	{
	}

	[System.Serializable]
	public class Advanced
	{
		public EndEvent endEvent;

		public bool ShowYesNoOption;
		public YesNoEvent result;
		public float gapTime;
		public float showTime;
	}

	[System.Serializable]
	public class EndEvent : UnityEvent
	{
	}

	[System.Serializable]
	public class Node
	{
		public Speaker speaker;
		[TextArea]
		public string content;
		public DialoguerManager.Side side;
		public Advanced advance;
	}

	public bool optionResult = false;

	public List<Node> nodes;

    public void Start()
    {
       CheckDic();
    }

    public void CheckDic()
	{
		if(BubbleID != null && BubbleID.StartsWith("@"))
		{
			var sentences = TranslationManager.Instance.TranslateSequence(BubbleID);

			// Sentences are matched to nodes by position, so nodes needs at least as many entries
			// as there are sentences, and any extra nodes keep their own text.
			for(int x = 0; x < sentences.Count; x++)
			{
				nodes[x].content = sentences[x];
			}
		}
	}

	[Inspector]
	public void UpdateTranslation()
	{
		var sentences = new List<string>();
		foreach(var node in nodes)
		{
			sentences.Add(node.content);
		}

		if(BubbleID != null && BubbleID.StartsWith("@"))
		{
			TranslationManager.Instance.UpdateSequenceSentence(TranslationManager.Instance.SceneName,BubbleID,sentences);
		}else{
			BubbleID = TranslationManager.Instance.AddSequenceSentence(TranslationManager.Instance.SceneName,"bubble" + name,sentences);
		}
	}
}
