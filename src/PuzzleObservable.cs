/*
 * Plays one dialogue list the first time a puzzle object is examined and another on later clicks,
 * then fires the matching UnityEvent. A FirstTime flag keyed by the object name picks the list and
 * is cleared once the first dialogue finishes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using DG.Tweening;
using UnityEngine.Events;

public class PuzzleObservable : MonoBehaviour {

    public PuzzleInteractable interactable;
    public UnityEvent firstTimeObservableEvent;
    public UnityEvent secondTimeObservableEvent;
    public LiHeuiDialogueList firstTimeCheckDatas;
    public LiHeuiDialogueList secondTimeCheckDatas;

    public SavableBoolean FirstTime;

    // Use this for initialization
    void Start () {
        // The id is always rebuilt from the object name, so an object named Vase uses
        // Vase_FirstTime, and any id set in the inspector is overwritten.
        FirstTime.id = name + "_FirstTime";
        FirstTime.defaultValue = true;

        if (interactable == null)
        {
            interactable = GetComponent<PuzzleInteractable>();
        }

        interactable.OnClickInteraction += () =>
        {
            if (enabled)
            {
                // Only clicks in the plain Puzzle state count, so clicks during a dialogue or an
                // animation do nothing.
                if (GameStateManager.CurrentState == GameStateManager.GameState.Puzzle)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
                    GameCore.instance.mainCharacterController.ForceIdle();

                    if (FirstTime.Value)
                    {
                        GameCore.instance.LiHueiController.PlayListForPuzzle(firstTimeCheckDatas, () =>
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                            // The flag is cleared only when the first dialogue completes, so until
                            // then every click still gets the first-time list.
                            FirstTime.Value = false;

                            if (firstTimeObservableEvent != null)
                            {
                                firstTimeObservableEvent.Invoke();
                            }
                        });
                    }
                    else
                    {
                        GameCore.instance.LiHueiController.PlayListForPuzzle(secondTimeCheckDatas, () =>
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;

                            if (secondTimeObservableEvent != null)
                            {
                                secondTimeObservableEvent.Invoke();
                            }
                        });
                    }
                }
            }
        };
    }
}
