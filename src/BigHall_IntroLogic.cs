/*
 * Plays an intro on the first visit when the level starts: the player is hidden and placed, the
 * camera dollies forward, camera follow eases in, a gate sound plays, and the player walks in and
 * gets control back. The choice comes from a saved flag read in Start, and the level-start
 * listener schedules the timed steps with Invoke. The flag is cleared only after the walk-in
 * finishes, so leaving before then plays the intro again.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;

public class BigHall_IntroLogic : MonoBehaviour {
	public ProCamera2DCinematics cameraCinematic;
	public Transform cameraPosition; 
	public Transform playerTarget;

	public GameObject playerObject;
	public MainCharacterController playerController;
	public BigHallAudioLogic audio;
	public AudioSource audioSrc;
    public SavableBoolean FirstTimeCome;

    [HideInInspector]
    public bool PlayFirstAnimation = true;

	// Use this for initialization
	void Start () {
        PlayFirstAnimation = FirstTimeCome.Value;

        // The decision uses the flag value read just above, but the steps run only when GameCore
        // raises OnLevelStarted.
        GameCore.instance.OnLevelStarted.AddListener(delegate
        {
            if (PlayFirstAnimation)
            {
                playerObject.SetActive(false);
                GameCore.instance.mainCharacterController = playerObject.GetComponent<MainCharacterController>();
                GameCore.instance.mainCharacterController.transform.position = new Vector3(8.88f, -1.79f, 0);
                GameCore.instance.mainCharacterController.UpdateLinePosition();
                playerController.run = false;

                cameraPosition.transform.position = new Vector3(-0.31f, 3.24f, -8.52f);
                // A near-zero horizontal influence stops the camera from following the player
                // while the cinematic runs; from the 16-second mark, startToTweenInfluence raises
                // it to 0.8 over 20 seconds.
                ProCamera2D.Instance.GetCameraTarget(playerTarget).TargetInfluenceH = 0.01f;
                ProCamera2D.Instance.Reset();

                Invoke("startCameraCinematic", 0.0f);
                Invoke("startToTweenInfluence", 16.0f);
                Invoke("startDoorSound", 16.0f);
                Invoke("activatePlayer", 20.0f);

                // The state becomes Animating once the fade-out finishes, and activatePlayer later
                // sets it to Playing.
                GameCore.instance.OnLevelFadeOutDone.AddListener(delegate
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                });
            }
            else
            {
                Invoke("ResetCamera", 0.0f);
            }
        });
	}

    public void ResetCamera()
    {
        GameCore.instance.mainCameraControl.GetComponent<ProCamera2D>().Reset();
        
    }

	void startCameraCinematic() {

		cameraPosition.DOLocalMoveZ (-2.84f, 45.0f).SetEase(Ease.Linear);

	}

	void startToTweenInfluence() {

		CameraTarget target = ProCamera2D.Instance.GetCameraTarget (playerTarget);
		// With InCubic the follow stays weak for most of the 20 seconds, so the camera catches up
		// mostly near the end.
		DOTween.To (() => target.TargetInfluenceH,
	               x => target.TargetInfluenceH = x,
	               0.8f, 20.0f)
			 .SetEase(Ease.InCubic);
	}

	void startDoorSound() {
		audioSrc.PlayOneShot (audio.FrontGate);
	}

	void activatePlayer() {
		playerObject.SetActive (true);
        // Control is restored and the saved flag is cleared whatever success value the move
        // reports.
        GameCore.instance.playerCommander.MoveToPosition(new Vector3(5.3f, -1.79f, 0), delegate(bool success)
        {
            playerController.run = true;
            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
            FirstTimeCome.Value = false;
        });
	}
}
