/*
 * Swaps a SpriteRenderer between a normal and a hover sprite, choosing the vertical or horizontal
 * pair from the current translation layout.
 */
using UnityEngine;

public class OptionHoverEffect : MonoBehaviour {
	public Sprite initSprite;
	public Sprite hoverSprite;
	public Sprite initSpriteForHor;
	public Sprite hoverSpriteForHor;

	public bool optionValue;
	
	private SpriteRenderer sr;
	
	void Start () {
		sr = this.GetComponent<SpriteRenderer> ();
		// Only the horizontal layout replaces the sprite at start, so the vertical layout keeps
		// the sprite set on the renderer.
		if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal) {
			sr.sprite = initSpriteForHor;
		}
	}

	private bool _hover;
	public bool Hover{
		set{
			if (_hover != value) {
				_hover = value;

				// Before Start runs, the flag still changes but the sprite does not.
				if (sr == null)
					return;
				
				if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.vertical) {
					if (_hover) {
						sr.sprite = hoverSprite;
					} else {
						sr.sprite = initSprite;
					}
				}else{
					if(_hover){
						sr.sprite = hoverSpriteForHor;
					}else{
						sr.sprite = initSpriteForHor;
					}
				}
			}
		}get{
			return _hover;
		}
	}

	public void OnDisable(){
		// Resetting on disable makes the option show unhovered when it is enabled again.
		Hover = false;
	}
}
