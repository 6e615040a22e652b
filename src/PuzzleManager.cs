/*
 * Switches the game between the main view and a puzzle view, and routes mouse input inside the
 * puzzle. ShowPuzzle and ClosePuzzle swap the main camera and its children for the puzzle object
 * behind a black-cover fade, keeping the completion callbacks in fields between the two calls.
 * While the state is Puzzle, Update hit-tests the mouse against the puzzle's colliders and
 * forwards click, release and drag to PuzzleInteractable handlers. It also sets the cursor, and
 * closes the puzzle on Escape or on a click near a screen edge when the puzzle is exitable.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class PuzzleManager : MonoBehaviour
{
    PuzzleInteractable _mouseInteractable;
    public PuzzleInteractable MouseInteractable
    {
        get
        {
            return _mouseInteractable;
        }

        set
        {
            if (_mouseInteractable != value)
            {
                _mouseInteractable = value;
            }
        }
    }

    public LayerMask mask;
    /// <summary>
    /// Width of the leave zone as a fraction of the screen, checked against the left, right and top
    /// edges but not the bottom.
    /// </summary>
    public float LeavePadding;

    /// <summary>
    /// Interactable that got the last mouse-down; it keeps getting drag and release calls even
    /// after the mouse moves off it.
    /// </summary>
    private PuzzleInteractable pressedInteractable;

    public PuzzleInterface currentPuzzle;
    private System.Action _puzzleDone;
    private System.Action _puzzleDoneStartBlack;
    public void ShowPuzzle(PuzzleInterface thePuzzle, System.Action puzzleDone = null, System.Action puzzleDoneStartBlack = null)
    {
        GameCore.instance.playerCommander.IsHoldingBreath = false;
        ParseManager.SetData("show puzzle", thePuzzle.gameObject.name);

        currentPuzzle = thePuzzle;
        _puzzleDone = puzzleDone;
        _puzzleDoneStartBlack = puzzleDoneStartBlack;

        // Animating makes Update skip input during the transition; Puzzle is set only once the
        // fade-out completes.
        GameStateManager.CurrentState = GameStateManager.GameState.Animating;
        GameCore.instance.blackCoverManager.FadeInBlackCover(0.5f,()=>{
            GameCore.instance.mainCameraControl.camera.enabled = false;
            // Every child of the main camera is hidden, not just the camera, so nothing attached
            // to it shows over the puzzle; ClosePuzzle turns all of them back on.
            for (int n = GameCore.instance.mainCameraControl.transform.childCount,i=0; i < n; i++)
            {
                GameCore.instance.mainCameraControl.transform.GetChild(i).gameObject.SetActive(false);
            }

			currentPuzzle.gameObject.SetActive(true);
            GameCore.instance.blackCoverManager.FadeOutBlackCover(0.5f,()=>{
                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                if (thePuzzle.puzzleStart != null)
                {
                    thePuzzle.puzzleStart.Invoke();
                }
            });
        });
    }

    public void ClosePuzzle()
    {
        GameStateManager.CurrentState = GameStateManager.GameState.Animating;
        GameCore.instance.cursorManager.SetCursor(CursorManager.CursorType.Normal);
        GameCore.instance.blackCoverManager.FadeInBlackCover(0.5f,()=>{
			currentPuzzle.gameObject.SetActive(false);
            GameCore.instance.mainCameraControl.camera.enabled = true;

            for (int n = GameCore.instance.mainCameraControl.transform.childCount,i=0; i < n; i++)
            {
                GameCore.instance.mainCameraControl.transform.GetChild(i).gameObject.SetActive(true);
            }

            if (_puzzleDoneStartBlack != null)
            {
                // Each callback is cleared before it is called, so it runs at most once per
                // ShowPuzzle, and a callback that opens another puzzle keeps the new callbacks it
                // stores.
                var func = _puzzleDoneStartBlack;
                _puzzleDoneStartBlack = null;
                func();
            }

            GameCore.instance.blackCoverManager.FadeOutBlackCover(0.5f,()=>{
                if (_puzzleDone != null)
                {
                    var func = _puzzleDone;
                    _puzzleDone = null;
                    func();
                }
            });
        });
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    void Update()
    {
        if (GameStateManager.CurrentState != GameStateManager.GameState.Puzzle)
        {
            return;
        }

        if (currentPuzzle.Exitable)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ClosePuzzle();
            }
        }

        var worldPos = currentPuzzle.puzzleCamera.ScreenToWorldPoint(Input.mousePosition);
        // A zero-length raycast with a zero direction acts as a point test at the mouse's world
        // position, limited to the layers in mask.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(worldPos.x, worldPos.y), Vector2.zero, 0f, mask);
        var collider2D = hit.collider;

        // Hovering an inventory UI element blocks any puzzle object under it (a dragged item is not a hover).
        if (collider2D != null && (GameCore.instance.itemManager.hoveredUI == null || GameCore.instance.itemManager.Dragging))
        {
            MouseInteractable = collider2D.GetComponent<PuzzleInteractable>();
        }
        else
        {
            MouseInteractable = null;
        }

        // While an inventory item is being dragged, clicks, releases, drags and cursor updates are
        // skipped here, though MouseInteractable is still updated from the hover.
        if (GameCore.instance.itemManager.Dragging)
        {
            return;
        }

        // A press on an interactable fires its click handler and returns at once. Release, drag,
        // cursor and leave-zone checks wait until the next frame, so a press on an object never
        // counts as a leave-zone click.
        if (MouseInteractable != null && Input.GetMouseButtonDown(0))
        {
            if (MouseInteractable.OnClickInteraction != null)
            {
                MouseInteractable.OnClickInteraction();
            }

            GameCore.instance.cursorManager.SetCursor(CursorManager.CursorType.Normal);

            pressedInteractable = MouseInteractable;
            return;
        }

        // The release goes to the object that was pressed, not to the one under the mouse now.
        if (Input.GetMouseButtonUp(0) && pressedInteractable != null)
        {
            if (pressedInteractable.OnReleasedInteraction != null)
            {
                pressedInteractable.OnReleasedInteraction();
            }

            pressedInteractable = null;
        }

        if (pressedInteractable != null && pressedInteractable.OnDragInteraction != null)
        {
            pressedInteractable.OnDragInteraction(Input.mousePosition);
        }

        // The mouse position is normalised to 0..1. With LeavePadding 0.05 on a 1920-pixel-wide
        // screen, x = 60 gives 0.03125, which is below 0.05, so the Leave cursor shows.
        float mousePositionInScreenSpaceX = Input.mousePosition.x / Screen.width;
        float mousePositionInScreenSpaceY = Input.mousePosition.y / Screen.height;

        bool overLeaveZone = false;

        // An interactable under the mouse takes priority over the edge zones, so objects near the
        // border stay clickable.
        if (MouseInteractable != null)
        {
            GameCore.instance.cursorManager.SetCursor(MouseInteractable.cursorType);
        }
        else if (mousePositionInScreenSpaceX < LeavePadding)
        {
            GameCore.instance.cursorManager.SetCursor(CursorManager.CursorType.Leave);
            overLeaveZone = true;
        }
        else if (mousePositionInScreenSpaceX > 1 - LeavePadding)
        {
            GameCore.instance.cursorManager.SetCursor(CursorManager.CursorType.Leave);
            overLeaveZone = true;
        }
        else if (mousePositionInScreenSpaceY > 1 - LeavePadding)
        {
            GameCore.instance.cursorManager.SetCursor(CursorManager.CursorType.Leave);
            overLeaveZone = true;
        }
        else
        {
            GameCore.instance.cursorManager.SetCursor(CursorManager.CursorType.Normal);
            overLeaveZone = false;
        }

        if (currentPuzzle.Exitable)
        {
            if (Input.GetMouseButtonDown(0) && overLeaveZone)
            {
                ClosePuzzle();
            }
        }
    }
}
