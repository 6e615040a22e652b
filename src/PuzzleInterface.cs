using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A puzzle close-up shown by PuzzleManager.ShowPuzzle: its own camera, whether it can be left,
/// the event run once it has faded in, and the hooks for items dragged over it.
/// </summary>
public class PuzzleInterface : MonoBehaviour
{
    public Camera puzzleCamera;

    /// <summary>
    /// Escape and the screen-edge leave zones close the puzzle only while this is true.
    /// </summary>
    public bool Exitable = true;

    public UnityEvent puzzleStart;

    /// <summary>
    /// Passed on by ItemManager.PuzzleItemDragging and PuzzleDraggingFinished with the screen
    /// position and, at the end, the puzzle element under the pointer.
    /// </summary>
    public Action<ItemInterface, Vector2> OnItemDragging;
    public Action<ItemInterface, Vector2, PuzzleInteractable> OnItemDraggingFinished;

    /// <summary>
    /// Decides whether an item dropped on the scene at pos may be placed there; without a hook
    /// nothing is placed.
    /// </summary>
    public Action<ItemInterface, Vector3, Action<bool>> OnPuzzleCheck;

    public void PuzzleCheck(ItemInterface item, Vector3 pos, Action<bool> result)
    {
        if (OnPuzzleCheck != null)
        {
            OnPuzzleCheck(item, pos, result);
        }
        else
        {
            result(false);
        }
    }
}
