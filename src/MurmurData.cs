/*
 * Holds one murmur line whose text is replaced once by the translation of MurmurID, and can write
 * its text back into the table.
 */
using UnityEngine;

public class MurmurData : MonoBehaviour {
	[Multiline]
	public string data;
	public float murmurTime = 3;
	public DialoguerManager.Side side;
	
	[Header("Translation")]
	public string MurmurID;
	
	bool inited = false;
	
	public void Start(){
		CheckDic();
	}
	
	public void CheckDic(){
		if(inited)return;
		
		data = TranslationManager.Instance.Translate(MurmurID);
		inited = true;
	}
	
	[EasyEditor.Inspector]
	public void UpdateTranslation(){
		// A '#' prefix marks an existing entry to update; any other ID adds a new sentence and is
		// replaced by the returned ID.
		if(MurmurID != null && MurmurID.StartsWith("#")){
			TranslationManager.Instance.UpdateSentence(TranslationManager.Instance.SceneName,MurmurID, data);
		}else{
			MurmurID = TranslationManager.Instance.AddSentences(TranslationManager.Instance.SceneName, "murmur", data);
		}
	}
}
