/*
 * Colours the listed meshes and sprites with the colour of the OriginColor sprite at start, and
 * CurrentTint switches them between that colour and a darker shade.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PlayerColorApply : MonoBehaviour
{		
	private const float colorDif = 0.2f;
	public SpriteRenderer OriginColor;
	public List<Renderer> Meshes;
	public List<SpriteRenderer> sprites;
	public Renderer myRenderer;

	public enum TintState { normal, dark };

	private TintState _currentTint;

	public TintState CurrentTint
	{
		get { return _currentTint; }
		set
		{
			// Dark takes colorDif off each colour channel of OriginColor; normal restores it.
			_currentTint = value;
			// For example, an origin colour of (0.5, 0.5, 0.5) becomes (0.3, 0.3, 0.3) when dark,
			// while alpha is left unchanged.
			float dif = _currentTint == TintState.dark ? colorDif : 0f;
			Color color = new Color(OriginColor.color.r - dif, OriginColor.color.g - dif, OriginColor.color.b - dif, OriginColor.color.a);
			foreach (var mesh in Meshes)
			{
				mesh.material.color = color;
			}

			foreach (var sprite in sprites)
			{
				sprite.color = color;
			}
		}
	}


	// Use this for initialization
	void Start ()
	{
		SetColor();
	}

	void SetColor()
	{
		foreach (var mesh in Meshes)
		{
			mesh.material.color = OriginColor.color;
		}

		// With more than four sprites, this object's own renderer is moved to sorting order 6.
		if (sprites.Count > 4)
		{
			myRenderer = GetComponent<Renderer>();
			myRenderer.sortingOrder = 6;
		}

		foreach (var sprite in sprites)
		{
			sprite.color = OriginColor.color;
		}
	}
		
	// Update is called once per frame
	void Update () {
		
	}

}
