/*
 * Shows dialogue text on a TextMesh in one of two layouts selected by TranslationManager. Setting
 * Text reports through IsTalkCallback whether the line still counts as talk (false when empty or
 * ending in '.', '．' or '^') and strips '^' before display. The horizontal layout writes the
 * string straight to the mesh; the vertical layout optionally wraps lines, fills a RowLength by
 * LineLength char grid and rebuilds the mesh text column by column. Alpha, QuickShow and QuickHide
 * change only the alpha of the mesh colour.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using EasyEditor;

public class LiHeuiTextController : MonoBehaviour {
	
	//text columns
	public TextMesh textMesh;
	public int LineLength = 20;
	public int RowLength = 3;
	public bool AutoLine = true;

	//helper
	public char[,] textTransform = null;
	public System.Action<bool> IsTalkCallback = null;
	public bool AutoBreak = false;
	float FadeTime;

	[TextArea]
	public string inputString;

	private string _text;
	[EasyEditor.Inspector]
	public void KeyIn(){
		Text = inputString;
	}
	public string Text{
		get{
			return _text;
		}
		set{
			// Assigning an equal string does nothing, so the callback is not fired again for the
			// same line.
			if (_text == null || !_text.Equals (value)) {
				_text = value;
				// The horizontal path runs only in play mode; in edit mode with a horizontal
				// layout the mesh text is left unchanged.
				if(TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal && Application.isPlaying){
					if(_text.Length>0){
						char lastChar = _text[_text.Length-1];
						if(lastChar == '.' || lastChar =='．' || lastChar == '^'){
							if(IsTalkCallback != null){
								IsTalkCallback(false);
							}
						}else{
							if(IsTalkCallback != null){
								IsTalkCallback(true);
							}
						}
					}else{
						if(IsTalkCallback != null){
							IsTalkCallback(false);
						}
					}
					textMesh.text = _text.Replace("^",string.Empty);
				}else if(TranslationManager.Instance.Layout == TranslationManager.LayoutType.vertical){
					char[] chars = _text.ToCharArray();
					string replace = value;
					if(AutoBreak){
						List<char> result = new List<char>();
						result.AddRange(value.ToCharArray());
						int pitch = 0;
						// Counts characters since the last newline and inserts a newline before
						// the character that would be number LineLength+1. With LineLength 3,
						// "abcdef" becomes "abc\ndef": at 'd' the count hits 4, the newline goes
						// in at that index, and the loop resumes on 'd' with the count restarting
						// at 1.
						for(int i = 0 ; i < result.Count ; i++){
							if(result[i] == '\n'){
								pitch = 0;
							}else{
								pitch++;
							}
							if(pitch == LineLength+1){
								result.Insert(i,'\n');
								pitch = 0;
							}
						}
						replace = new string(result.ToArray());
					}
					if(chars.Length>0){
						char lastChar = chars[chars.Length-1];
						if(lastChar == '.' || lastChar =='．' || lastChar == '^'){
							if(IsTalkCallback != null){
								IsTalkCallback(false);
							}
						}else{
							if(IsTalkCallback != null){
								IsTalkCallback(true);
							}
						}
					}else{
						if(IsTalkCallback != null){
							IsTalkCallback(false);
						}
					}
					SetText(replace.Replace("^",string.Empty));
				}
			}
		}
	}

	// Use this for initialization
	void Start () {
		// SetText also creates the grid, since Text may be assigned before Start runs.
		if(textTransform == null){
			textTransform = new char[RowLength, LineLength];
		}
	}

	/// <summary>
	/// Set by QuickShow and cleared by QuickHide.
	/// </summary>
	public bool OnMission = false;
	public void QuickShow(){
		OnMission = true;
		textMesh.color = new Color(textMesh.color.r,textMesh.color.g,textMesh.color.b,1);
	}
	
	public void QuickHide(){
		OnMission = false;
		textMesh.color = new Color(textMesh.color.r,textMesh.color.g,textMesh.color.b,0);
	}

	#region Clear
	//private method

	private void SetText(string text){
		if(textTransform == null){
			textTransform = new char[RowLength, LineLength];
		}
		Clear ();
		// Rows beyond RowLength and characters beyond LineLength are dropped; cells not reached
		// keep the filler written by Clear.
		string[] lines = text.Split ("\n".ToCharArray ());
		for (int row = 0; row < RowLength && row < lines.Length; row++) {
			char[] word = lines[row].ToCharArray();
			for(int col = 0 ; col < LineLength && col < word.Length ; col++){
				textTransform[row,col] = word[col];
			}
		}
		ApplyToMesh ();
	}

	private void Clear(){
		if(textTransform == null){
			return;
		}
		for(int row = 0; row < RowLength ; row++){
			for(int col = 0 ; col < LineLength ; col++){
				// Every cell is reset to an ideographic space, so unused cells are padded rather
				// than left as '\0'.
				textTransform[row,col] = '　';
			}
		}
	}

	private void ApplyToMesh(){
		if(textTransform == null){
			return;
		}
		string result = string.Empty;
		// Transposes the grid: each output line is one column read from the last row back to row
		// 0, so row 0 ends up rightmost. With RowLength 2, AutoLine off and cells [0,0]='A',
		// [1,0]='B', the first line is "B A ".
		for(int col = 0 ; col < LineLength ; col++){
			for(int row = RowLength - 1 ; row >= 0 ; row--){
				if(AutoLine){
					result += textTransform[row,col] + " 　";
				}else{
					result += textTransform[row,col] + " ";
				}
			}
			result += "\n";
		}
		textMesh.text = result;
	}
	#endregion

	#region Helper Method

	public float Alpha{
		get{
			return textMesh.color.a;
		}
		set{
			Color c = textMesh.color;
			c.a = value;
			textMesh.color = c;
		}
	}

	#endregion
}
