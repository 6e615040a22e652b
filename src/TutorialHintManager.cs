/*
 * Shows one tutorial sprite at a time with half-second fades, looking it up by TutorialType in a
 * table that Start builds from the list for the current language. ShowTutorial does nothing while
 * a hint is already showing, and leaving Playing closes it.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class TutorialHintManager : MonoBehaviour {

	public SpriteRenderer sr;
	bool showed;

	[System.Serializable]
	public class HintPair
	{
		public TutorialType type;
		public Sprite renderer;
	}

	public List<HintPair> HintPairs;
	public List<HintPair> HintPairsForEn;

	/// <summary>
	/// Built in Start from HintPairs, or HintPairsForEn for "en"; a duplicate type makes Add throw,
	/// and a type with no entry makes ShowTutorial throw.
	/// </summary>
	public Dictionary<TutorialType, Sprite> dic;

	public enum TutorialType
	{
		Drag,
		Breath

	}

    public void ShowTutorial(TutorialType hintType)
    {
		if(!showed)
        {
			if(TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal)
        		sr.transform.localPosition = new Vector3(0,2.0f,0);
			sr.enabled = true;
            
			showed = true;
			// A closing fade still under way would hide the sprite when it ends.
			sr.DOKill();
			sr.DOFade(1, 0.5f);
			sr.sprite = dic[hintType];
        }
    }

    public void CloseTutorial()
    {
        if(showed)
        {
            showed = false;
            // The sprite is disabled only when the fade-out ends; the showed guard makes Update's
            // per-frame call close it just once.
            sr.DOFade(0, 0.5f).OnComplete( () =>
            {
                sr.enabled = false;
            });
        }
    }

	public void Update()
    {
		if(GameStateManager.CurrentState != GameStateManager.GameState.Playing)
		{
			CloseTutorial();
		}
    }

	// Use this for initialization
	void Start () {
		sr.enabled = false;

		dic = new Dictionary<TutorialType, Sprite>();
		var pairs = HintPairs; 
		if(TranslationManager.Instance.GetLanguage() == "en")
		{
			pairs = HintPairsForEn;
		}
		
		foreach(var pair in pairs)
		{
			dic.Add(pair.type,pair.renderer);
		}

	}

	void HideSprite()
	{
		this.sr.enabled = false;
	}
}
