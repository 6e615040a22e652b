/*
 * Fades a full-screen sprite cover in and out with DOTween, firing inspector events at the start
 * and end of each fade and then an optional callback. Black fades start from the cover's current
 * alpha, which Start sets to opaque black, so a scene opens covered until something fades it out.
 * The saving pair works differently: it tints the cover white with a soft-light blend up to a
 * partial alpha, and on the way out it restores black and the normal blend.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class BlackCoverManager : MonoBehaviour {
	public SpriteRenderer BlackCover;
	public float FadeOutTime = 1.0f;
	public float FadeInTime = 1.0f;

    public UnityEvent OnBlackFadeInStart;
    public UnityEvent OnBlackFadeInEnd;
    public UnityEvent OnBlackFadeOutStart;
    public UnityEvent OnBlackFadeOutEnd;

    public BlendModes.BlendModeEffect blendModeEffect;

    /// <summary>
    /// OnBlackFadeInEnd fires before done, so listeners on the event see the screen covered first.
    /// </summary>
    public void FadeInBlackCover(float fadeTime, System.Action done = null, Ease ease = Ease.Linear)
    {
        if (OnBlackFadeInStart != null)
            OnBlackFadeInStart.Invoke();
        BlackCover.DOFade(1, fadeTime).OnComplete(delegate
        {
            if (OnBlackFadeInEnd != null)
                OnBlackFadeInEnd.Invoke();
            if (done != null)
                done();
        }).SetEase(ease);
    }
        

    /// <summary>
    /// The delay only postpones the tween; OnBlackFadeOutStart fires at once, before the delay
    /// runs.
    /// </summary>
    public void FadeOutBlackCover(float fadeTime, System.Action done = null, Ease ease = Ease.Linear, float delay = 0)
    {
        if (OnBlackFadeOutStart != null)
            OnBlackFadeOutStart.Invoke();
        BlackCover.DOFade(0, fadeTime).OnComplete(delegate
        {
            if (OnBlackFadeOutEnd != null)
                OnBlackFadeOutEnd.Invoke();
            if (done != null)
                done();
        }).SetDelay(delay).SetEase(ease);
    }

    public void FadeInForSaving(float fadeTime, System.Action done = null, Ease ease = Ease.Linear, float alpha = 0.6f)
    {
        blendModeEffect.BlendMode = BlendModes.BlendMode.SoftLight;
        BlackCover.color = new Color(1, 1, 1, 0);
        BlackCover.DOFade(alpha, fadeTime).OnComplete(delegate
        {
            if (done != null)
                done();
        }).SetEase(ease);
    }

    public void FadeOutForSaving(float fadeTime, System.Action done = null, Ease ease = Ease.Linear)
    {
        BlackCover.DOFade(0, fadeTime).OnComplete(delegate
        {
            // Resetting to black with zero alpha makes the next FadeInBlackCover start from black
            // instead of the white used for saving.
            BlackCover.color = new Color(0, 0, 0, 0);
            blendModeEffect.BlendMode = BlendModes.BlendMode.Normal;
            if (done != null)
                done();
        }).SetEase(ease);
    }

    public void FadeInBlackCover(System.Action done = null, Ease ease = Ease.Linear)
    {
        FadeInBlackCover(FadeInTime, done, ease);
    }

    public void FadeOutBlackCover(System.Action done = null, Ease ease = Ease.Linear)
    {
        FadeOutBlackCover(FadeOutTime, done, ease);
    }

	// Use this for initialization
	void Start () {
		if (BlackCover == null)
			BlackCover = GetComponent<SpriteRenderer> ();

        if (blendModeEffect == null)
            blendModeEffect = GetComponent<BlendModes.BlendModeEffect>();
        BlackCover.color = new Color(0, 0, 0, 1);
	}
}
