/*
 * Fades a notebook page's sprites, text meshes and renderers together and fills its texts from the
 * translation table. Start picks the vertical or horizontal layout, then calls CheckDic, so the
 * translations land in the meshes of that layout. Showed drives fades through SetAlpha, which
 * keeps the shown flag. UpdateTranslation works the other way, writing the page's current name,
 * title and texts into the Notebook table.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;
public class NotePageInterface : MonoBehaviour {
	public List<SpriteRenderer> allRenderers = new List<SpriteRenderer>();
	public List<SpriteRenderer> allRenderersWithoutShow = new List<SpriteRenderer>();
	public List<Renderer> renderer = new List<Renderer>();
	public List<TextMesh> allTextMeshes = new List<TextMesh>();
	
	public NotebookManager.NotebookMode NotebookType;
	
	[Header("General Property")]
	public string DisplayName;
	public Sprite BigPic;
	public float PicScaler = 1;
	public float rotation = 0;
	public float NotificationScaler = 1;
	private bool _showed;
	public bool userDefaultBackground = true;
	public bool disableBackground = true;
	
	[Header("Translation")]
	public string DisplayID;
	public string TextsID;
	public string TitleID;
	
	
	public GameObject ContentContainer;
	/// <summary>
	/// Keeps each colour's RGB and sets only the alpha; any alpha other than exactly 0 counts as
	/// shown.
	/// </summary>
	public void SetAlpha(float a){
		foreach(SpriteRenderer r in allRenderers){
			r.color = new Color(r.color.r, r.color.g, r.color.b, a);
		}
		foreach(TextMesh r in allTextMeshes){
			r.color = new Color(r.color.r, r.color.g, r.color.b, a);
		}
		foreach(Renderer r in renderer){
			r.material.color = new Color(r.material.color.r, r.material.color.g, r.material.color.b, a);
		}
		if(HorizontalLayout != null && HorizontalLayout.TitleMesh != null){
			var title = HorizontalLayout.TitleMesh;
			title.color = new Color(title.color.r, title.color.g, title.color.b, a);
		}
		if(a == 0){
			_showed = false;
		}else{
			_showed = true;
		}
		// When disableBackground is set, the page's own SpriteRenderer is turned off on every
		// call, whatever the alpha.
		if(disableBackground){
			GetComponent<SpriteRenderer>().enabled = false;
		}
	}
	
	
	public bool Showed{get{
		return _showed;
	}set{
		// Only a real change fades; the tween runs SetAlpha, which keeps _showed in step.
		if(_showed != value){
			// The start value is fixed rather than read, so a fade always runs the full range:
			// Showed = true tweens alpha from 0 to 1 over 0.5 seconds. _showed turns true on the
			// first non-zero step of a fade-in, but turns false only when a fade-out reaches 0.
			DOTween.To(()=> value ? 0f : 1f, SetAlpha, value ? 1f : 0f, 0.5f);
		}
	}}
	
	
	public GameObject VerticalLayout;
	public TextMeshList HorizontalLayout;
	
	
	// Use this for initialization
	public void Start () {
		if(HorizontalLayout != null){
			if(TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal){
				VerticalLayout.SetActive(false);
				HorizontalLayout.gameObject.SetActive(true);
				// The horizontal meshes replace the vertical ones, so SetAlpha and CheckDic work
				// on the visible layout.
				allTextMeshes.Clear();
				allTextMeshes.AddRange(HorizontalLayout.allMeshes);
				if(GameStateManager.CurrentState == GameStateManager.GameState.LevelChanging){
					SetAlpha(0);
				}
			}else{
				VerticalLayout.SetActive(true);
				HorizontalLayout.gameObject.SetActive(false);
			}
		}else{
			if(VerticalLayout != null)
				VerticalLayout.SetActive(true);
			if(HorizontalLayout != null)
				HorizontalLayout.gameObject.SetActive(false);
		}
		CheckDic();
	}
	
	bool init = false;
	public void CheckDic(){
		try{
			// init is set only at the end of the try block, so a call that throws is retried next
			// time.
			if(init)return;
			
			if(DisplayID != null && DisplayID.StartsWith("#")){
				DisplayName = TranslationManager.Instance.Translate(DisplayID);
			}
			
			// Pages without a horizontal layout have no title mesh to translate.
			if(TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal && HorizontalLayout != null && HorizontalLayout.TitleMesh != null){
				if(TitleID != null && TitleID.StartsWith("#")){
					HorizontalLayout.TitleMesh.text = TranslationManager.Instance.Translate(TitleID);
				}
			}
			// An '@' prefix marks a sequence, and entry i goes to mesh i. The sequence needs at
			// least as many entries as there are meshes, or the index error is caught and logged.
			if(TextsID.StartsWith("@")){
				var list = TranslationManager.Instance.TranslateSequence(TextsID);
				for(int i=0;i<allTextMeshes.Count;i++){
					if(TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal){
						// Horizontal text goes through AutoFormat. Vertical text goes to a
						// LiHeuiTextController through inputString and KeyIn when the mesh has
						// one, and is set directly otherwise.
						allTextMeshes[i].text = TranslationManager.AutoFormat(list[i],50);
					}else{
						LiHeuiTextController controller = allTextMeshes[i].GetComponent<LiHeuiTextController>();
						if(controller == null){
							allTextMeshes[i].text = list[i];
						}else{
							controller.inputString = list[i];
							controller.KeyIn();
						}
					}
				}
			}
			init = true;
		}catch(System.Exception e){
			Debug.LogError(e.StackTrace);
		}
	}
	
	
	[EasyEditor.Inspector]
	public void UpdateTranslation(){
		// The display name is written back only in the vertical layout; '#' IDs are updated, and
		// others are added under the object's name with the returned ID stored.
		if(TranslationManager.Instance.Layout == TranslationManager.LayoutType.vertical){
			if(DisplayID != null && DisplayID.StartsWith("#")){
				TranslationManager.Instance.UpdateSentence("Notebook",DisplayID, DisplayName);
			}else{
				DisplayID = TranslationManager.Instance.AddSentences("Notebook",name, DisplayName);
			}
		}
		if(TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal && HorizontalLayout != null && HorizontalLayout.TitleMesh != null){
			if(TitleID != null && TitleID.StartsWith("#")){
				TranslationManager.Instance.UpdateSentence("Notebook",TitleID, HorizontalLayout.TitleMesh.text);
			}else{
				TitleID = TranslationManager.Instance.AddSentences("Notebook",name, HorizontalLayout.TitleMesh.text);
			}
		}
		
		// Texts are collected in mesh order, taking a controller's inputString before the mesh
		// text, so the sequence lines up with the indices CheckDic reads.
		var list = new List<string>();
		if(TranslationManager.Instance.Layout == TranslationManager.LayoutType.vertical){
			foreach(TextMesh mesh in allTextMeshes){
				var controller = mesh.GetComponent<LiHeuiTextController>();
				if(controller != null){
					list.Add(controller.inputString);
				}else{
					list.Add(mesh.text);
				}
			}
		}else{
			if(HorizontalLayout != null){
				foreach(TextMesh mesh in HorizontalLayout.allMeshes){
					list.Add(mesh.text);
				}
			}else{
				foreach(TextMesh mesh in allTextMeshes){
					var controller = mesh.GetComponent<LiHeuiTextController>();
					if(controller != null){
						list.Add(controller.inputString);
					}else{
						list.Add(mesh.text);
					}
				}
			}
		}
		// An '@' ID is updated in place; any other value adds a new sequence and stores its ID.
		if(TextsID != null && TextsID.StartsWith("@")){
			TranslationManager.Instance.UpdateSequenceSentence("Notebook", TextsID, list);
		}else{
			TextsID = TranslationManager.Instance.AddSequenceSentence("Notebook",name,list);
		}
	}
}
