/*
 * Shows a speech bubble whose text, sprite and placement depend on the translation layout. In
 * vertical layout, lines are written into a RowLength×LineLength character grid, which ApplyToMesh
 * turns into columns. Horizontal layout reflows the text to 32 and sets it directly. The bubble
 * sprite is picked by line count. While OnMission is true and a follow target is set, Update keeps
 * the bubble over that target by mapping its world position through the main camera's viewport
 * into uiCamera space. Show and Hide fade the text and sprite together, and the yes/no option
 * renderers are toggled from ShowingOption.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class TextDialogueInterface : MonoBehaviour {

	public int LineLength = 9;
	public int RowLength = 3;

	public TextMesh textMesh;

	public SpriteRenderer sprite;
	/// <summary>
	/// Indexed as [row, column], where each row holds one input line. It is allocated in Start, so
	/// the vertical SetText path needs Start to have run first.
	/// </summary>
	public char[,] textTransform;
	public List<Sprite> spriteType;
	float FadeTime;

	public bool ShowingOption;

	public DialoguerManager.Side _side;
	public Font HorizontalFont;

	private Transform _followTarget;
	private Vector3 _offset;

	/// <summary>
	/// Stores the target and side, then positions the bubble immediately when there is a target.
	/// Update repositions it only while OnMission is true.
	/// </summary>
	public void AutoFollow(Transform FollowTarget=null, DialoguerManager.Side side=DialoguerManager.Side.BasedOnPlayer)
	{
		this._followTarget = FollowTarget;
		this._side = side;
		if (_followTarget != null)
			UpdateUIPos ();
	}

	private string _text;
	public string Text
	{
		get { return _text; }
		set
		{
			// Skipping an unchanged value keeps the layout and sprite from being rebuilt when
			// callers assign the same text again.
			if (_text == value)
				return;

			_text = value;
			this.SetText(value);
		}
	}

	bool init=false;
	/// <summary>
	/// The init flag makes the horizontal 1.5 scale apply only once.
	/// </summary>
	void InitScale()
	{
		if (!init)
		{
			init=true;
			if (TranslationManager.Instance.Layout==TranslationManager.LayoutType.horizontal)
			{
				transform.localScale=new Vector3(1.5f,1.5f,1.5f);
			}
		}
	}

	// Use this for initialization
	void Start () {

		if (TranslationManager.Instance.Layout==TranslationManager.LayoutType.horizontal)
		{
			textMesh.font=HorizontalFont;
			textMesh.GetComponent<Renderer>().material=HorizontalFont.material;
		}
		textTransform = new char[RowLength, LineLength];
		Clear ();
		ApplyToMesh ();
		InitScale ();
	}

	public void QuickShow()
	{
		OnMission=true;
		textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, 1f);
		sprite.color=new Color(1, 1, 1, 1);
	}

	public void QuickHide()
	{
		OnMission=false;
		textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, 0f);
		sprite.color=new Color(1, 1, 1, 0);
	}

	/// <summary>
	/// ShowMissionDialogue calls this every frame, so only a bubble not yet on its mission fades
	/// in. Hide frees the bubble for GetIdleDialogue.
	/// </summary>
	public void Show()
	{
		if (OnMission)
			return;
		OnMission=true;
		FadeTo(1f);
	}

	public void Hide()
	{
		OnMission=false;
		FadeTo(0f);
	}

	void FadeTo(float alpha)
	{
		// The text color is tweened with its RGB kept and only alpha changed. The sprite fades to
		// the same alpha over the same FadeTime.
		DOTween.To(()=> textMesh.color, x=> textMesh.color = x, new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, alpha), FadeTime);
		sprite.DOFade(alpha, FadeTime);
	}


	void SetText(string text)
	{
		if (TranslationManager.Instance.Layout==TranslationManager.LayoutType.horizontal)
		{
			text=TranslationManager.AutoFormat(text,32);

			// The number of lines after formatting picks the bubble sprite, clamped to the last
			// one. For example, 2 lines select spriteType[1], and 5 lines with 3 sprites select
			// spriteType[2].
			string[] sText = text.Split("\n"[0]);
			int index=sText.Length-1;
			if (index>=spriteType.Count)
			{
				index=spriteType.Count-1;
			}
			sprite.sprite=spriteType[index];


			Clear ();
			textMesh.text = text;
		}
		else if (TranslationManager.Instance.Layout==TranslationManager.LayoutType.vertical)
		{
			string[] sText = text.Split("\n"[0]);
			// Same choice as the horizontal path, done with Mathf.Min. Characters beyond RowLength
			// lines or LineLength per line are dropped.
			sprite.sprite=spriteType[Mathf.Min(sText.Length, spriteType.Count) - 1];
			Clear ();
			for (int i = 0; i < RowLength&&i<sText.Length; i++) {
				char[] cText = sText [i].ToCharArray ();
				for (int j = 0; j < LineLength &&j<cText.Length; j++) {
					textTransform [i, j] = cText [j];
				}
			}
			ApplyToMesh ();
		}

	}

	void Clear()
	{
		for (int i = 0; i < RowLength; i++) {
			for (int j = 0; j < LineLength; j++) {
				// Each empty cell is filled with a full-width space, so the empty cells keep the
				// same width as written characters.
				textTransform [i, j] = '　';
			}
		}
	}
	/// <summary>
	/// Transposes the grid so that each output line is one column, read from the last row to the
	/// first. With RowLength 3 and text "ab\ncd", the first output line is the full-width space,
	/// then 'c', then 'a', so the first input line ends up as the rightmost column.
	/// </summary>
	void ApplyToMesh()
	{
		string meshString = string.Empty;
		for (int i = 0; i < LineLength; i++) {
			for (int j = RowLength-1; j>=0; j--) {
				meshString += textTransform [j,i]+" ";
			}
			meshString += "\n";
		}
		textMesh.text = meshString;
	}

	void UpdateUIPos()
	{
		if (TranslationManager.Instance.Layout==TranslationManager.LayoutType.vertical)
		{
			Vector3 UIoffset;
			if (_side == DialoguerManager.Side.Right)
				UIoffset = new Vector3(0.15f, 0.6f, 0) * this.transform.localScale.x;
			else
				UIoffset = new Vector3(-0.15f, 0.6f, 0) * this.transform.localScale.x;



			// The target is mapped to the main camera's viewport, and the point is placed at the
			// same viewport spot in uiCamera's world. The bubble keeps its own z.
			Vector3 pos = GameCore.instance.mainCameraControl.camera.WorldToViewportPoint(_followTarget.transform.position + UIoffset);
			Vector3 result = uiCamera.ViewportToWorldPoint(pos);
			result.z = transform.position.z;



			// The bubble moves half its sprite size up, and right or left by side, so its corner
			// sits at the anchor point.
			if (_side == DialoguerManager.Side.Right)
				result += new Vector3(sprite.sprite.bounds.size.x / 2, + (sprite.sprite.bounds.size.y / 2), 0);
			else
				result += new Vector3(-(sprite.sprite.bounds.size.x / 2), + (sprite.sprite.bounds.size.y / 2), 0);


			textMesh.transform.localPosition =
				new Vector3(sprite.sprite.bounds.size.x / 2, +(sprite.sprite.bounds.size.y / 2), 0)+
					new Vector3(-0.12f,-0.2f,0);
			transform.position = result;

		}
		else if (TranslationManager.Instance.Layout==TranslationManager.LayoutType.horizontal)
		{
			sprite.transform.localEulerAngles=new Vector3(0,0,90f);
			textMesh.transform.eulerAngles=new Vector3(0,0,0);
			textMesh.anchor = TextAnchor.UpperLeft;
			Vector3 UIoffset;
			if (_side == DialoguerManager.Side.Right)
			{
				UIoffset = new Vector3(0, 1, 0);
			}
			else
			{
				UIoffset = new Vector3(0, 1, 0);
			}
			// The third sprite, used for three or more lines, gets a narrower x scale.
			if (sprite.sprite==spriteType[2])
			{
				if (transform.localScale!=	new Vector3(1,1.5f,1.5f))
				{
					// The text is detached while the parent is rescaled, so its world scale is not
					// changed along with the parent.
					textMesh.transform.parent=null;
					transform.localScale=new Vector3(1,1.5f,1.5f);
					textMesh.transform.parent=this.transform;
				}
			}
			else
			{
				if (transform.localScale!=	new Vector3(1.5f,1.5f,1.5f))
				{
					textMesh.transform.parent=null;
					transform.localScale=new Vector3(1.5f,1.5f,1.5f);
					textMesh.transform.parent=this.transform;
				}
			}

			Vector3 pos = GameCore.instance.mainCameraControl.camera.WorldToViewportPoint(_followTarget.transform.position + UIoffset);
			// Horizontal x is clamped to the 0.12–0.88 viewport range, so a target at 0.95 puts
			// the bubble at 0.88 and keeps it on screen.
			if (pos.x<0.12f)
			{
				pos.x=0.12f;
			}
			if (pos.x>0.88f)
			{
				pos.x=0.88f;
			}
			Vector3 result = uiCamera.ViewportToWorldPoint(pos);
			result.z = transform.position.z;
			if (sprite.sprite==spriteType[2])
			{
				textMesh.transform.localPosition =
					new Vector3(sprite.sprite.bounds.size.x / 2, +(sprite.sprite.bounds.size.y / 2), 0)+
						new Vector3(-0.18f,-0.18f,0);
			}
			else
			{
				textMesh.transform.localPosition =
					new Vector3(sprite.sprite.bounds.size.x / 2, +(sprite.sprite.bounds.size.y / 2), 0)+
						new Vector3(-0.2f,-0.12f,0);
			}
			transform.position = result;
		}





		// The options are made opaque and active only while ShowingOption is true. Horizontal
		// layout also places them and rotates them 270 degrees.
		if (this.ShowingOption)
		{
			YesOption.color=new Color(1,1,1,1);
			NoOption.color=new Color(1,1,1,1);
			if (TranslationManager.Instance.Layout==TranslationManager.LayoutType.horizontal)
			{
				YesOption.transform.localPosition=new Vector3(-0.018f,-0.864f,0);
				YesOption.transform.localEulerAngles=new Vector3(0,0,270);
				NoOption.transform.localPosition=new Vector3(-0.015f,-1.125f,0);
				NoOption.transform.localEulerAngles=new Vector3(0,0,270);
			}
		}
		else
		{
			NoOption.color=new Color(1,1,1,0);
			YesOption.color=new Color(1,1,1,0);
		}
		NoOption.gameObject.SetActive(this.ShowingOption);
		YesOption.gameObject.SetActive(this.ShowingOption);

	}
	public SpriteRenderer YesOption;
	public SpriteRenderer NoOption;


	// Update is called once per frame
	void Update ()
	{
		// Following needs both a target and OnMission, so a hidden bubble stops tracking.
		if (_followTarget != null&&OnMission) {
			UpdateUIPos ();
		}

	}



	public bool OnMission;
	/// <summary>
	/// Both this property and TextColor read and write the same textMesh color.
	/// </summary>
	Color color
	{
		get
		{
			return textMesh.color;
		}
		set
		{
			textMesh.color=value;
		}
	}

	Color TextColor
	{
		get
		{
			return textMesh.color;
		}
		set
		{
			textMesh.color=value;
		}
	}

	public Camera uiCamera;
}
