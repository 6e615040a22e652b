using UnityEngine;

/// <summary>
/// Plays the wake-up cutscene until isIntroEnded is saved; later the real player is shown directly.
/// </summary>
public class Scene1_IntroLogic : MonoBehaviour {
	public Scene1_WeiClassroomSavables savables;
	public GameObject player;
	public GameObject fakeWei;
	public WellFired.USSequencer wakeUpSequence;
	public Com.LuisPedroFonseca.ProCamera2D.ProCamera2D proCamera2d;
	public GameObject mainCamera;
	// Use this for initialization
	void Start () {
		if (!savables.isIntroEnded.Value) {
			GameCore.instance.OnLevelFadeOutDone.AddListener(()=>{
				GameStateManager.CurrentState = GameStateManager.GameState.Animating;
			});
			Animator animator = fakeWei.GetComponent<Animator> ();
			animator.enabled = true;
			animator.Play ("Sleeping");
			proCamera2d.enabled = false;
			// Fixed camera position for the cutscene, since ProCamera2D is disabled while it runs.
			mainCamera.transform.position = new Vector3 (4.44f, 0.02f, -2.5f);
			player.SetActive (false);
			fakeWei.SetActive (true);
			StartWakeUpSequence ();
		} else {
			player.SetActive (true);
			fakeWei.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void StartWakeUpSequence()
	{
		wakeUpSequence.Stop ();
		// Subscribed before Play so the finish event cannot be missed.
		wakeUpSequence.PlaybackFinished += (WellFired.USSequencer sequence) => {
			GameCore.instance.blackCoverManager.FadeInBlackCover(0.5f,()=>{
				proCamera2d.enabled = true;
				player.SetActive (true);
				fakeWei.SetActive (false);
				GameCore.instance.blackCoverManager.FadeOutBlackCover(0.5f,()=>{
					// The flag is set and saved only after both fades, so quitting earlier replays
					// the intro.
					savables.isIntroEnded.Value = true;
					GameStateManager.CurrentState = GameStateManager.GameState.Playing;
					GameCore.instance.SaveGame();
				});
			});
		};
		wakeUpSequence.Play ();
	}
}
