/*
 * Plays the scene's opening cutscene when the level starts, then a character dialogue, an end
 * cutscene and a fade into nextScene. Control passes through callbacks: level start disables both
 * controllers and starts the sequence. The sequence's PlaybackFinished handler lowers the ambience
 * and plays the dialogue list. The list's callback plays endSequence and schedules BlackScreen 1.5
 * seconds later, and BlackScreen fades the audio and the screen before changing scene.
 */
using UnityEngine;
using WellFired;
using DG.Tweening;

public class Scene11_StartLogic : MonoBehaviour
{
	public RayController rayController;
	public MainCharacterController weiController;
	public USSequencer sequence;
	public LiHeuiDialogueList afterSequenceLiHeui;
	public USSequencer endSequence;

	public string nextScene;

	public AudioLogic_S11 audioLogic;

	// Start is called before the first frame update
	void Start()
	{
		GameCore.instance.OnLevelStarted.AddListener(delegate ()
		{
			GameStateManager.CurrentState = GameStateManager.GameState.Animating;
			disableControllers();
			// A zero-delay Invoke runs StartSequence on a later update instead of inside the
			// level-start listener.
			Invoke("StartSequence", 0);
		});
	}

	public void disableControllers()
	{
		rayController.enabled = false;
		weiController.enabled = false;
	}

	public void StartSequence()
	{
		sequence.Stop();
		// Playback starts 2 seconds into the timeline, skipping its opening part.
		sequence.SkipTimelineTo(2f);
		sequence.Play();

		sequence.PlaybackFinished += delegate (USSequencer s)
		{
			GameCore.instance.GameAudio.mixAmbVolDown(-10, 2);
			GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
			GameCore.instance.LiHueiController.PlayList(afterSequenceLiHeui, delegate ()
			{
				GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceRight);
				endSequence.Stop();
				endSequence.Play();
				Invoke("BlackScreen", 1.5f);
			});
		};
	}

	public void BlackScreen()
	{
		// The river sound and the ambience both fade over the black cover's FadeInTime, so the
		// audio goes quiet in step with the screen.
		audioLogic.riverFlow.DOFade(0, GameCore.instance.blackCoverManager.FadeInTime);
		GameCore.instance.GameAudio.stopEnvirAmbience(0, true, GameCore.instance.blackCoverManager.FadeInTime);
		GameCore.instance.GameAudio.sceneChangeQueue(Application.loadedLevelName);
        GameCore.instance.blackCoverManager.FadeInBlackCover(() =>
        {
			GameCore.ChangeSceneDataStruct s = new GameCore.ChangeSceneDataStruct();
			// The player is placed at x = 3.76 in the next scene, with positionType set to
			// PositionX.
			s.playerPos = new Vector2(3.76f, 0);
			s.positionType = TeleportScript.PositionType.PositionX;
			s.levelName = nextScene;
			GameCore.instance.ChangeToScene(s, null, 0.5f, 4, 0, true);
		});
	}

	
	void Update()
	{

	}

}
