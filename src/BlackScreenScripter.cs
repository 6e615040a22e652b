/*
 * Runs a short blackout when its Interactable is used. The player walks to a trigger point and may
 * be frozen, then the screen fades to black, stays black for pureBlackTime seconds and fades back,
 * with inspector events between the stages. No fading happens if the walk reports failure, though
 * the state may already be Animating.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class BlackScreenScripter : MonoBehaviour {
    public float fadeInTime;
    public float fadeOutTime;
    public float pureBlackTime;

    public UnityEvent beforeFadingEvent;
    public UnityEvent afterFadingEvent;
    public UnityEvent finishedEvent;
    public Transform triggerPosition;
    public bool disableMainCharacter = true;
    public bool enableMainCharacter = true;
	// Use this for initialization
	void Start () {
        Interactable inter = GetComponent<Interactable>();
        // The enabled check lets a disabled component ignore interactions while its handler stays
        // attached.
        inter.interaction += delegate()
        {
            if (enabled)
                RunManually();
        };
	}

    void startFadeOut()
    {
        GameCore.instance.blackCoverManager.FadeOutBlackCover(fadeOutTime, delegate
        {
            if (finishedEvent != null)
                finishedEvent.Invoke();
            // When enableMainCharacter is false, the state and controller stay as RunManually left
            // them, so other code must restore control.
            if (enableMainCharacter)
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                GameCore.instance.mainCharacterController.enabled = true;
            }
        }, Ease.Linear, 0);
    }

    public void RunManually()
    {
        if (disableMainCharacter)
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Animating;
        }
        GameCore.instance.playerCommander.MoveToPosition(triggerPosition.position, delegate(bool success)
        {
            if (success)
            {
                if (disableMainCharacter)
                {
                    GameCore.instance.mainCharacterController.ForceIdle();
                    GameCore.instance.mainCharacterController.enabled = false;
                }
                if (beforeFadingEvent != null)
                    beforeFadingEvent.Invoke();
                GameCore.instance.blackCoverManager.FadeInBlackCover(fadeInTime, delegate
                {
                    if (afterFadingEvent != null)
                        afterFadingEvent.Invoke();
                    // The method is invoked by name, so renaming startFadeOut silently stops the
                    // fade back.
                    Invoke("startFadeOut", pureBlackTime);
                });
            }
        });
    }

	// Update is called once per frame
	void Update () {
	
	}
}
