/*
 * When the Interactable on this object fires while this component is enabled, walks the player
 * off-path to the start position of a sequencer timeline. It then plays that sequence with the
 * player's controller and animator disabled and the game state set to Animating. When playback
 * finishes, it restores play, puts the player on the given path, sets its animation state and
 * raises OnFinish. A failed or cancelled walk plays nothing.
 */
using UnityEngine;
using DG.Tweening;
using WellFired;
using MainCharacterData;
using SWS;
using Cinemachine;
using UnityEngine.Events;

public class PlayerLayerChange : MonoBehaviour
{
    public UnityEvent OnStart;
    public UnityEvent OnFinish;
    public USSequencer ussequence;
    public USTimelineProperty positionTimeline;
    public PathManager path;
    [Range(0, 100)]
    public float PlayerPos;

    Interactable interactable;

    public MainCharacterController.MoveState moveState;
    void Start()
    {
        interactable = GetComponent<Interactable>();
        interactable.interaction += () =>
        {
            if (!enabled)
            {               
                return;
            }
            Debug.Log(name + " interacting");
            // The target is the timeline's localPosition value at time 0 for the player's
            // transform, which is where the sequence begins.
            Vector3 targetPos = (Vector3)(positionTimeline.GetProperty("localPosition", GameCore.instance.mainCharacterController.transform).GetValueForTime(0));
            GameCore.instance.playerCommander.MoveToPosition(targetPos, (bool success) =>
            {
                if (!success)
                {
                    return;
                }
                GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                GameCore.instance.mainCharacterController.enabled = false;
                GameCore.instance.mainCharacterController.GetComponent<Animator>().enabled = false;
                if (OnStart != null)
                {
                    OnStart.Invoke();
                }
                Debug.Log("Layer Called");
                ussequence.Stop();
                ussequence.Play();

                // Assigned rather than added, so each interaction replaces the previous finish
                // handler.
                ussequence.PlaybackFinished = (USSequencer sequencer) =>
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                    GameCore.instance.mainCharacterController.enabled = true;
                    GameCore.instance.mainCharacterController.GetComponent<Animator>().enabled = true;

                    // The player continues on this path from where the sequence left it.
                    GameCore.instance.mainCharacterController.SetPath(path);
                    GameCore.instance.mainCharacterController.ForceAnimationState(moveState);
                    if (OnFinish != null)
                    {
                        OnFinish.Invoke();
                    }
                };
            }, false);
        };
    }
    void Update()
    {

    }
}
