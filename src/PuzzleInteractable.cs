using System;
using UnityEngine;

/// <summary>
/// A clickable element inside a puzzle close-up, the puzzle counterpart of Interactable.
/// PuzzleManager picks it under the cursor and raises the click, release and drag callbacks;
/// ItemUINode raises OnItemInteraction when an item is dropped on it.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class PuzzleInteractable : MonoBehaviour
{
    public MainCharacterController.MoveState facing = MainCharacterController.MoveState.NoControl;
    public CursorManager.CursorType cursorType = CursorManager.CursorType.Check;

    public Action OnClickInteraction;
    public Action OnReleasedInteraction;

    /// <summary>
    /// Called every frame while the element stays pressed, with the mouse position in screen
    /// pixels.
    /// </summary>
    public Action<Vector3> OnDragInteraction;

    /// <summary>
    /// An item can be dropped here only while this is set.
    /// </summary>
    public Action<ItemInterface> OnItemInteraction;
}
