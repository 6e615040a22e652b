/*
 * Tweens an optional hint sprite between the normal and hint colours over hintTime; without a
 * sprite, Hint and Unhint do nothing.
 */
using UnityEngine;
using DG.Tweening;
using System;
public class NoteBookInteractable : MonoBehaviour {
	public CursorManager.CursorType cursorType;
	public Action interaction;
	public SpriteRenderer hintsr;
	public Color hintColor;
	public Color normalColor;
	public float hintTime = 0;
	
	
	public void Start(){
		if(hintsr != null){
			hintsr.color = normalColor;
		}
	}
	
	public void Hint(){
		if(hintsr != null)
			hintsr.DOColor(hintColor, hintTime);
	}
	
	public void Unhint(){
		if(hintsr != null)
			hintsr.DOColor(normalColor, hintTime);
	}
}
