using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;
#if NEW_PSD_EDITOR
using EasyEditor;
#endif

public class NotebookManager : MonoBehaviour {
	public enum NotebookMode {
		Default,
		setting,
		clue,
		note
	}

	[System.Serializable]
	public class LabelStruct{
		public NotebookMode mode;
		public TextMesh text;
		public SpriteRenderer background;
		public Collider2D collider;

		public NotebookManager notebookManager;
		public int lastIndex;
		public List<NotePageInterface> pages = new List<NotePageInterface>();

		public void Show(float delay = 0.2f){
			DOTween.To(()=> text.color, x=> text.color = x, new Color(0,0,0,1), 0.5f).SetDelay(delay);
			background.DOColor(notebookManager.NormalColor, 0.5f).SetDelay(delay);
		}

		public void Hide(){
			DOTween.To(()=> text.color, x=> text.color = x, new Color(0,0,0,0), 0.5f);
			background.DOFade(0, 0.5f);
		}

		public void HideImmediate(){
			text.color = new Color(0,0,0,0);
			background.color = new Color(0,0,0,0);
		}

		public void ShowAndHighLight(float delay = 0.2f){
			DOTween.To(()=> text.color, x=> text.color = x, new Color(0,0,0,1), 0.5f).SetDelay(delay);
			background.DOColor(notebookManager.HighLightColor, 0.5f).SetDelay(delay);
		}
	}

	public NotebookMode currentMode = NotebookMode.note;
	public List<LabelStruct> labels = new List<LabelStruct>();

	[Header("Pages")]
	public List<NotePageInterface> pages = new List<NotePageInterface>();

	public Color HighLightColor;
	public Color NormalColor;

	public NotePageInterface currentPagePrefab;
	public int currentPageIndex;

	private Dictionary<NotebookMode, LabelStruct> notebookDic = new Dictionary<NotebookMode, LabelStruct>();
	private SavableBoolean newNote = new SavableBoolean();
	public SavableBoolean firstTimeGetNote;

	public float FadeTime = 0.5f;

	[Header("Config")]
	public Collider2D rightPageArea;
	public Collider2D leftPageArea;
	public Collider2D exitArea1;
	public Collider2D exitArea2;

	[Header("References")]
	public CursorManager cursorManager;
	public SpriteRenderer backgroundSprite;
	public SpriteRenderer rightPagesSprite;
	public SpriteRenderer leftPagesSprite;
	public SpriteRenderer rightArrowSprite;
	public SpriteRenderer leftArrowSprite;

	private bool _show;
	private bool _rightShowed;
	private bool _leftShowed;
	private Action _callback;
	private Action _onStartClose;

	public GameStateManager.GameState previousState = GameStateManager.GameState.Playing;

	private Tween fading;

	public Camera UICamera;
	public LayerMask layerMask;

	public bool Contains(NotePageInterface page){
		return notebookDic[NotebookMode.note].pages.Contains(page) || notebookDic[NotebookMode.clue].pages.Contains(page);
	}

	public void AddNoteBookPage(NotePageInterface page, Action callback = null, bool withNotification = true, NotebookMode mode = NotebookMode.note, Action onStartClose = null){
		try {
			ParseManager.SetData("NoteBook Add "+ mode.ToString(), page.DisplayID);
			CreateDic();

			if (page.NotebookType != NotebookMode.Default)
				mode = page.NotebookType;

			currentMode = mode;
			page.CheckDic();
			_onStartClose = onStartClose;
			newNote.Value = true;

			if (notebookDic[NotebookMode.note].pages.Count == 1)
				GameCore.instance.itemManager.ShowCounter += 2f;


			notebookDic[mode].pages.Add(page);

			if (withNotification) {
				GameCore.instance.itemManager.itemNotification.Show (
					page,
					() => {
						ShowNotebook (() => {
							if (firstTimeGetNote.Value) {
								firstTimeGetNote.Value = false;
								GameCore.instance.itemManager.ShowCounter = 5f;
							}

							if (callback != null)
								callback ();
						});
					}
				);
			}
		} catch (Exception e) {
			Debug.Log (e.StackTrace);
		}
	}

	void CreateDic(){
		if (notebookDic.Count != 0) {
			return;
		}

		foreach (LabelStruct label in labels) {
			notebookDic.Add (label.mode, label);
		}

	}
		

	// Use this for initialization
	public void Start () {
		

		newNote.defaultValue = false;
		newNote.IsGlobal = true;
		newNote.id = "_system_new_note";

		firstTimeGetNote = new SavableBoolean ();
		firstTimeGetNote.defaultValue = true;
		firstTimeGetNote.IsGlobal = true;
		firstTimeGetNote.id = "_system_first_note";

		backgroundSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		leftPagesSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		rightPagesSprite.color = new Color(1.0f,1.0f, 1.0f, 0.0f);
		rightArrowSprite.color = Transparent;
		leftArrowSprite.color = Transparent;

		foreach (LabelStruct label in labels) {
			label.HideImmediate ();
		}

		CreateDic ();

		pages = notebookDic [currentMode].pages;
		currentPageIndex = notebookDic [currentMode].lastIndex;

		if (pages.Count > 0) {

			if (currentPagePrefab != null)
				Destroy (currentPagePrefab.gameObject);

			currentPagePrefab = Instantiate (pages [currentPageIndex].gameObject).GetComponent<NotePageInterface> ();
			currentPagePrefab.transform.parent = backgroundSprite.gameObject.transform;
			currentPagePrefab.transform.localPosition = Vector3.zero;
			currentPagePrefab.transform.localScale = Vector3.one;
			backgroundSprite.enabled = pages [currentPageIndex].userDefaultBackground;


			currentPagePrefab.SetAlpha (0);
		}
	}

	public void NextPage(){
		if (currentPageIndex < pages.Count - 1) {
			GameCore.instance.GameAudio.playFlipPage (0);

			Destroy (currentPagePrefab.gameObject);

			currentPageIndex++;
			currentPagePrefab = Instantiate (pages [currentPageIndex].gameObject).GetComponent<NotePageInterface> ();

			currentPagePrefab.transform.parent = backgroundSprite.gameObject.transform;
			currentPagePrefab.transform.localPosition = Vector3.zero;
			currentPagePrefab.transform.localScale = Vector3.one;
			backgroundSprite.enabled = pages [currentPageIndex].userDefaultBackground;

			currentPagePrefab.SetAlpha (1);
		}
	}

	public void PreviousPage(){
		if (currentPageIndex > 0) {
			GameCore.instance.GameAudio.playFlipPage (0);

			Destroy (currentPagePrefab.gameObject);

			currentPageIndex--;
			currentPagePrefab = Instantiate (pages [currentPageIndex].gameObject).GetComponent<NotePageInterface> ();

			currentPagePrefab.transform.parent = backgroundSprite.gameObject.transform;
			currentPagePrefab.transform.localPosition = Vector3.zero;
			currentPagePrefab.transform.localScale = Vector3.one;
			backgroundSprite.enabled = pages [currentPageIndex].userDefaultBackground;

			currentPagePrefab.SetAlpha (1);
		}
	}

	public bool RightShowed{
		set{
			if (_rightShowed != value) {
				_rightShowed = value;
				if (_rightShowed) {
					rightPagesSprite.DOFade (1, FadeTime);
				} else {
					rightPagesSprite.DOFade (0, FadeTime);
				}
			}
		}get{
			return _rightShowed;
		}
	}

	public bool LeftShowed{
		set{
			if (_leftShowed != value) {
				_leftShowed = value;
				if (_leftShowed) {
					leftPagesSprite.DOFade (1, FadeTime);
				} else {
					leftPagesSprite.DOFade (0, FadeTime);
				}
			}
		}get{
			return _leftShowed;
		}
	}

	void JumpToLastNotePage(){
		if (currentPagePrefab != null)
			Destroy (currentPagePrefab.gameObject);

		pages = notebookDic[currentMode].pages;
		currentPageIndex = notebookDic [currentMode].pages.Count - 1;
		notebookDic [currentMode].lastIndex = currentPageIndex;

		currentPagePrefab = Instantiate (pages [currentPageIndex].gameObject).GetComponent<NotePageInterface> ();
		currentPagePrefab.transform.parent = backgroundSprite.gameObject.transform;
		currentPagePrefab.transform.localPosition = Vector3.zero;
		currentPagePrefab.transform.localScale = Vector3.one;
		backgroundSprite.enabled = pages [currentPageIndex].userDefaultBackground;


		currentPagePrefab.SetAlpha (0);
	}



	public void ShowNotebook(Action callback = null){
		_callback = callback;
		previousState = GameStateManager.CurrentState;
		GameStateManager.CurrentState = GameStateManager.GameState.Notebook;
		Show = true;
	}

	public bool Show{
		get{
			return _show;
		}set{
			if (_show != value) {
				_show = value;

				if (_show) {
					notebookDic[NotebookMode.clue].background.gameObject.SetActive ( notebookDic [NotebookMode.clue].pages.Count > 0);

					if (newNote.Value) {
						JumpToLastNotePage ();
						newNote.Value = false;
					}

					if (currentPagePrefab != null) {
						currentPagePrefab.Showed = value;
					}

					fading = backgroundSprite.DOFade (1.0f, FadeTime);

					GameCore.instance.GameAudio.playFlipPage(0);

					foreach (LabelStruct label in labels) {
						if (label.mode == currentMode) {
							label.ShowAndHighLight (0.2f);
						} else {
							label.Show (0.2f);
						}
					}
				} else {
					


					// The close callback belongs to the page just added: it is cleared as it runs, so a later close replays nothing.
					if (_onStartClose != null) {
						System.Action close = _onStartClose;
						_onStartClose = null;
						close ();
					}
					
					GameStateManager.CurrentState = GameStateManager.GameState.Animating;

					if (currentPagePrefab != null) {
						currentPagePrefab.Showed = value;
					}

					backgroundSprite.DOFade (0.0f, FadeTime).SetDelay (0.3f).OnComplete (
						() => {
							GameStateManager.CurrentState = previousState;
							cursorManager.SetCursor(CursorManager.CursorType.Normal);

							if (_callback != null) {
								Action callback = _callback;
								_callback = null;
								callback ();
							}
						}
					);

					foreach (LabelStruct label in labels) {
						label.Hide ();
					}
				}
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (GameStateManager.CurrentState != GameStateManager.GameState.Notebook) {
			Show = false;
			RightShowed = false;
			LeftShowed = false;

			leftArrowSprite.color = Transparent;
			rightArrowSprite.color = Transparent;
			return;
		}

		if (fading != null && fading.IsPlaying ())
			return;

		Vector3 mousePos = Input.mousePosition;
		Vector3 worldPosition = UICamera.ScreenToWorldPoint (mousePos);
		RaycastHit2D hit = Physics2D.Raycast (worldPosition, Vector2.zero, 10, layerMask);

		if (hit.collider == null)
			HoverInteractable = null;
		else 
			HoverInteractable = hit.collider.GetComponent<NoteBookInteractable> ();

		if (currentPageIndex < pages.Count - 1)
			leftArrowSprite.color = Color.white;
		else
			leftArrowSprite.color = Transparent;
		
		if (currentPageIndex > 0)
			rightArrowSprite.color = Color.white;
		else
			rightArrowSprite.color = Transparent;

		if (hit.collider == exitArea1 || hit.collider == exitArea2) {

			cursorManager.SetCursor (CursorManager.CursorType.Leave);

			if (Input.GetMouseButtonUp (0)) {

				if (backgroundSprite.color.a > 0.9f) {
					Show = false;
					RightShowed = false;
					LeftShowed = false;
				}
			}


			RightShowed = false;
			LeftShowed = false;

		} else if (hit.collider ==  leftPageArea ){
			if (currentPageIndex < pages.Count-1) {
				LeftShowed = true;

				cursorManager.SetCursor (CursorManager.CursorType.Interact);

				if (Input.GetMouseButtonUp (0)) {
					NextPage ();
				}
			} else {
				cursorManager.SetCursor (CursorManager.CursorType.Normal);
				LeftShowed = false;
			}

			RightShowed = false;

		}else if(hit.collider == rightPageArea ){
			if (currentPageIndex > 0) {
				RightShowed = true;

				cursorManager.SetCursor (CursorManager.CursorType.Interact);

				if (Input.GetMouseButtonUp (0)) {
					PreviousPage ();
				}
			} else {
				cursorManager.SetCursor (CursorManager.CursorType.Normal);
				RightShowed = false;
			}

			LeftShowed = false;
		} else if (hit.collider == notebookDic[NotebookMode.clue].collider && currentMode != NotebookMode.clue) {
			cursorManager.SetCursor(CursorManager.CursorType.Interact);
			if (Input.GetMouseButtonUp(0)) {
				cursorManager.SetCursor(CursorManager.CursorType.Normal);
				ChangeMode(NotebookMode.clue);
			}
		} else if (hit.collider == notebookDic[NotebookMode.note].collider && currentMode != NotebookMode.note) {
			cursorManager.SetCursor(CursorManager.CursorType.Interact);
			if (Input.GetMouseButtonUp(0)) {
				cursorManager.SetCursor(CursorManager.CursorType.Normal);
				ChangeMode(NotebookMode.note);
			}
		} else if (hit.collider == notebookDic[NotebookMode.setting].collider && currentMode != NotebookMode.setting) {
			cursorManager.SetCursor(CursorManager.CursorType.Interact);
			if (Input.GetMouseButtonUp(0)) {
				cursorManager.SetCursor(CursorManager.CursorType.Normal);
				ChangeMode(NotebookMode.setting);
			}
		}else if (hit.collider != null) {

			NoteBookInteractable interactable = hit.collider.GetComponent<NoteBookInteractable> ();

			if (interactable != null) {
				cursorManager.SetCursor (interactable.cursorType);

				if (Input.GetMouseButtonUp (0)) {
					if (interactable.interaction != null){
						interactable.interaction ();
					}

					cursorManager.SetCursor (CursorManager.CursorType.Normal);
				}
			} else {
				cursorManager.SetCursor (CursorManager.CursorType.Normal);
				RightShowed = false;
				LeftShowed = false;
			}

		} else {
			cursorManager.SetCursor(CursorManager.CursorType.Normal);
			RightShowed = false;
			LeftShowed = false;
		}
	}

	NoteBookInteractable _interactable;
	NoteBookInteractable HoverInteractable{
		set{
			if (value != _interactable) {
				if (_interactable != null) {
					_interactable.Unhint ();
				}
				if (value != null) {
					value.Hint ();
				}
				_interactable = value;
			}
		}get{
			return _interactable;
		}
	}

	public void ChangeMode(NotebookMode newMode){
		
		GameCore.instance.GameAudio.playFlipPage(0);

		Destroy (currentPagePrefab.gameObject);

		notebookDic [currentMode].lastIndex = currentPageIndex;
		notebookDic [currentMode].Show (0f);

		pages = notebookDic [newMode].pages;
		currentPageIndex = notebookDic [newMode].lastIndex;
		notebookDic [newMode].ShowAndHighLight (0f);

		currentMode = newMode;

		currentPagePrefab = Instantiate(pages [currentPageIndex].gameObject ).GetComponent<NotePageInterface>();
		currentPagePrefab.transform.parent = backgroundSprite.gameObject.transform;
		currentPagePrefab.transform.localPosition = Vector3.zero;
		currentPagePrefab.transform.localScale = Vector3.one;
		backgroundSprite.enabled = pages [currentPageIndex].userDefaultBackground;


		currentPagePrefab.SetAlpha (1);
	}

	public JSONObject ToJSON(){
		JSONObject json = new JSONObject ();

		for (int i = 0; i < labels.Count; i++) {
			JSONObject labelPages = new JSONObject ();
			json.Add (labelPages);

			for (int j = 0; j < labels [i].pages.Count; j++) {
				labelPages.Add (labels [i].pages [j].name);
			}
		}

		return json;
	}

	public List<NotePageInterface> allPages;
	public void LoadJSON(JSONObject json){
		for (int i = 0; i < json.list.Count; i++) {
			List<JSONObject> pagesList = json [i].list;
			labels [i].pages.Clear ();

			if (pagesList == null || pagesList.Count == 0)
				continue;

			for (int j = 0; j < pagesList.Count; j++) {
				foreach (NotePageInterface page in allPages) {
					if (pagesList [j].str.Equals (page.name)) {
						labels [i].pages.Add (page);
					}
				}
			}
		}

		CreateDic ();

		if (notebookDic [NotebookMode.clue].pages.Count > 0)
			currentMode = NotebookMode.clue;

		newNote.IsGlobal = true;
		newNote.id = "_system_new_note";
		newNote.Value = true;
	}

	private Color Transparent = new Color(1,1,1,0);

#if NEW_PSD_EDITOR
	[Inspector]
#endif
	public void RegisterAllNotes(){
	}
}
