/*
 * Supplies camera, maximum font size and child TextMeshes to SOPixelPerfectBase, and chooses when
 * DoWork runs: on Awake, on Start, every Update, or only the first Update, which is the default.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

[RequireComponent(typeof(SOPixelPerfectEditor))]
public class SOPixelPerfectTextMesh : SOPixelPerfectBase
{
	public bool workOnAwake;
	public bool workOnStart;
	public bool workOnUpdate;
	public bool workOnFirstUpdate = true;
	public Camera textCamera;
	public int maxFontSizeInPixels = SOPixelPerfectTextSettings.MAX_FONT_SIZE;

	bool firstUpdate = true;

	TextMesh[] _textMeshes;

	SOPixelPerfectTargetFontHeight _sOPixelPerfectTargetFontHeight;
	public SOPixelPerfectTargetFontHeight sOPixelPerfectTargetFontHeight{
		get{
			if (_sOPixelPerfectTargetFontHeight == null) {
				_sOPixelPerfectTargetFontHeight = GetComponent<SOPixelPerfectTargetFontHeight>();
			}
			return _sOPixelPerfectTargetFontHeight;
		}
	}
	void Awake()
	{
		if(workOnAwake){
			DoWork();
		}
	}

	void Start()
	{
		if(workOnStart){
			DoWork();
		}
	}

	void Update()
	{
		if(workOnUpdate || (workOnFirstUpdate && firstUpdate)){
			// Cleared on the first frame, so workOnFirstUpdate runs DoWork just once.
			firstUpdate = false;
			DoWork();
		}
	}

	/// <summary>
	/// Lookup order: explicit textCamera, a Camera on this object, then Camera.main.
	/// </summary>
	public override Camera GetCamera()
	{
		if(this.textCamera != null)
		{
			return textCamera;
		}

		Camera cameraComponent = GetComponent<Camera>();
		
		if(cameraComponent == null)
		{
			cameraComponent = Camera.main;
		}
		
		return cameraComponent;
	}

	public override int GetMaxFontSize()
	{
		return this.maxFontSizeInPixels;
	}

	public override TextMesh[] GetTextMeshes()
	{
		// Cached on first call; TextMesh children added later are not included.
		if(_textMeshes == null)
		{
			_textMeshes = GetComponentsInChildren<TextMesh>();
		}

		return _textMeshes;
	}
}
