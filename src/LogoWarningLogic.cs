/*
 * Plays the startup sequence: after StartIdle the logo movie and audio start, then a warning image
 * fades in, fades out, returns with a second sprite and raised bloom, and finally fades out before
 * NextScene loads. Timed steps chain through Invoke and DOTween completion callbacks. logoState
 * gates mouse clicks, so a click skips ahead only in the logo, warning or warning2 stage, and the
 * switching state ignores clicks while a fade runs.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using FxProNS;

public class LogoWarningLogic : MonoBehaviour {
	public enum LogoState
	{
		start,
		logo,
		switching,
		warning,
		warning2,
		loading
	}

	public float StartIdle = 0.5f;
	public float MiddleIdle = 0f;
	public float WarningFadingTime1 = 1f;
	public float WarningIdleTime = 3f;
	public float WarningFadingTime2 = 1f;
	public string NextScene;
	public CameraFilterPack_Colors_Brightness brightness;
	public AudioSource audio;
	public FxPro fxPro;
	public Image warning;
	public GameObject Logo;
	public MovieTexture LogoMovie;
	public LogoState logoState;

	public Sprite warning2;


	// Use this for initialization
	void Start () {
		fxPro.enabled = false;
		warning.color = new Color (1, 1, 1, 0f);
		Logo.SetActive (true);
		Invoke ("PlayMovie", StartIdle);
	}
	
	public void PlayMovie()
	{
		logoState = LogoState.logo;
		LogoMovie.Play ();
		audio.Play ();
		// The warning follows the movie's duration plus MiddleIdle unless a click cancels this
		// Invoke first.
		Invoke ("ShowWarning", LogoMovie.duration + MiddleIdle);
	}

	public void SwitchToWarning()
	{
		CancelInvoke ();
		logoState = LogoState.switching;

		// The skip path darkens over 0.5 s; ShowWarning then restores brightness to 1.
		DOTween.To (()=> brightness._Brightness, x=> brightness._Brightness = x, 0f, 0.5f).OnComplete (()=>{
			ShowWarning();
		});
	}

	public void SwitchToWarning2()
	{
		CancelInvoke ();
		logoState = LogoState.switching;

		ShowWarning2();
	}
	
	public void ShowWarning()
	{
		// Clicks wait while the warning fades in, so the skip path does not show it a second time.
		logoState = LogoState.switching;
		fxPro.enabled = true;
		Logo.SetActive (false);
		brightness._Brightness = 1f;
		warning.DOColor (new Color (1, 1, 1, 1), WarningFadingTime1).OnComplete (()=>{
			logoState = LogoState.warning;
			Invoke ("ShowWarning2",WarningIdleTime);
		});
	}
	
	public void ShowWarning2()
	{
		logoState = LogoState.switching;

		brightness._Brightness = 1f;
		warning.DOColor (new Color (1, 1, 1, 0), WarningFadingTime1).OnComplete (()=>{
			fxPro.enabled = false;
			// The bloom settings are read, changed and assigned back while FxPro is disabled, then
			// it is re-enabled.
			BloomHelperParams bloomParams = fxPro.BloomParams;
			bloomParams.BloomIntensity = 0.77f;
			fxPro.BloomParams = bloomParams;
			fxPro.enabled = true;
			warning.sprite = warning2;
			warning.DOColor (new Color (1, 1, 1, 1), WarningFadingTime1).OnComplete (()=>{
				logoState = LogoState.warning2;
				Invoke ("ChangeLevel",WarningIdleTime);
				});
		});
	}

	public void ChangeLevel()
	{
		// Cancels a ChangeLevel still scheduled by ShowWarning2, so a click does not start a
		// second fade and load.
		CancelInvoke ();
		logoState = LogoState.loading;

		warning.DOColor (new Color (1, 1, 1, 0), WarningFadingTime2).OnComplete (()=>{
			Application.LoadLevel (NextScene);
		});
	}

	// Update is called once per frame
	void Update () {
		if (logoState == LogoState.logo && Input.GetMouseButtonDown (0)) {
			SwitchToWarning();
		} else if (logoState == LogoState.warning && Input.GetMouseButtonDown (0)) {
			SwitchToWarning2();
		} else if (logoState == LogoState.warning2 && Input.GetMouseButtonDown (0)) {
			ChangeLevel();
		}
	}
}
