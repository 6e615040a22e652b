/*
 * After the level starts, waits seven seconds in the Animating state, replays the logo sequence
 * from its start, and returns to the title once playback finishes.
 */
using UnityEngine;

public class Scene15_LogoLogic : MonoBehaviour {
	public WellFired.USSequencer sequence;
	// Use this for initialization
	void Start () {
		GameCore.instance.OnLevelStarted.AddListener (()=>{
			GameStateManager.CurrentState=GameStateManager.GameState.Animating;
			Invoke("startShowLogo",7);
		});
	}

	public void startShowLogo()
	{
		sequence.Stop ();
		sequence.Play ();
		sequence.PlaybackFinished += (WellFired.USSequencer u) => {
			GameCore.instance.BackToTitle();
		};
	}
	// Update is called once per frame
	void Update () {
	
	}
}
