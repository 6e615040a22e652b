/*
 * Drives one draggable inventory icon. A tap is passed on to the ItemManager. A pan drags the icon
 * around, shrinks it, and tints it red or white while checking what lies under the pointer. On
 * release the icon either places its item on the scene, asks the manager whether the item can be
 * used on the hovered object, or hands it to the current puzzle, and then returns to its starting
 * position. The node shares drag state with the manager through its Locked, Dragging and Showed
 * flags. Locked stays set from the start of a drag until the release is resolved, including across
 * check callbacks that answer later.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;
using DG.Tweening;

public class ItemUINode : MonoBehaviour
{
    public SpriteRenderer Sprite;
    public ItemInterface itemInterface;
    public BoxCollider2D collider;
    public TapGesture tap;
    public PanGesture pan;

    /// <summary>
    /// Reddish tint for a dragged icon that is not over a usable target.
    /// </summary>
    private Color disableColor = new Color(1f, 0.2f, 0.2f, 1);

    /// <summary>
    /// World position captured in Start; each resolved drop puts the icon back here.
    /// </summary>
    private Vector3 InitPos;
    public ItemManager manager;

    /// <summary>
    /// Scale captured in Start; Small tweens between this value and half of it.
    /// </summary>
    public Vector3 originScaler;
    private Vector2 originColliderSize;

    /// <summary>
    /// A tween starts only when the value actually changes, so repeated assignments do not restart
    /// the 0.2 s scale animation.
    /// </summary>
    public bool Small
    {
        get { return _small; }

        set
        {
            if (value != _small)
            {
                _small = value;
                if (_small)
                {
                    transform.DOScale(originScaler / 2, 0.2f);
                }
                else
                {
                    transform.DOScale(originScaler, 0.2f);
                }
            }
        }
    }
    /// <summary>
    /// Change-only setter, assigned on every pan move. When it turns false, the icon tints red only
    /// if the manager reports a drag, but the cursor hint is updated either way.
    /// </summary>
    public bool OnInteractable
    {
        get { return _onInteractable; }

        set
        {
            if (_onInteractable != value)
            {
                _onInteractable = value;
                Debug.Log(value);
                if (_onInteractable)
                {
                    Sprite.DOColor(new Color(1f,1f,1f,1f), 0.2f);
                    GameCore.instance.cursorManager.CurrentHintState = CursorManager.HintState.OnInteractable;
                }
                else
                {
                    if (manager.Dragging)
                    {
                        Sprite.DOColor(disableColor, 0.2f);
                    }
                    GameCore.instance.cursorManager.CurrentHintState = CursorManager.HintState.NotInteractable;
                }
            }
        }
    }

    /// <summary>
    /// Divides the size saved in Start, so repeated calls do not compound: an original 1x1 with
    /// Scale 2 gives 0.5x0.5. Start must have run first, since until then the saved size is zero.
    /// </summary>
    public void MaintainColliderSizeByScale(float Scale)
    {
        collider.size = originColliderSize / Scale;
    }

    private bool _onInteractable;
    private bool _small;

    public LayerMask MonsterMask;

    // Start is called before the first frame update
    public void Start()
    {
        // These originals are read before any drag or Small change can alter them; Small and
        // MaintainColliderSizeByScale depend on them.
        originScaler = transform.localScale;
        originColliderSize = collider.size;
        InitPos = transform.position;

        tap.Tapped += tapHandler;
        pan.PanStarted += panStartHandler;
        pan.Panned += panMoveHandler;
        pan.PanCompleted += panEndHandler;
    }

    public bool IsInteractable
    {
        get { return itemInterface != null; }
    }

    private void tapHandler(object sender, EventArgs e)
    {
        manager.Tapped(this);
    }

    private void panStartHandler(object sender, EventArgs e)
    {
        // The colour is forced to opaque white before tweening to red, so the tween starts from a
        // known colour even if the icon was hidden at alpha 0. The explicit tween is needed
        // because the OnInteractable setter only tints when manager.Dragging is already true, and
        // Dragging is set after it.
        manager.Locked = true;
        Small = true;
        Sprite.color = new Color(1,1,1,1);

        Sprite.DOColor(disableColor, 0.2f);
        OnInteractable = false;
        manager.Dragging = true;

        GameCore.instance.cursorManager.CurrentHintState = CursorManager.HintState.NotInteractable;
    }

    void panMoveHandler(object sender, EventArgs e)
    {
        transform.position = pan.WorldTransformCenter;
        // In every state, a monster collider under the pointer or a normalized screen y below 0.14
        // marks the drop as unusable before anything else is checked.
        if (GameCore.instance.touchController.MouseScreenPositionRaycast<BoxCollider2D> (MonsterMask) != null || pan.NormalizedScreenPosition.y < 0.14)
        {
            OnInteractable = false;
            return;
        }


        if (GameStateManager.CurrentState == GameStateManager.GameState.Playing)
        {
            // A scene-droppable item counts as usable only for the lily drag type; for other types
            // this branch leaves OnInteractable unchanged.
            if (itemInterface.dragToScene != null)
            {
                if (itemInterface.dragToScene.dragType == DragToSceneInterface.DragType.lily)
                {
                    OnInteractable = true;
                }
            }
            else
            {
                Interactable interactable = GameCore.instance.touchController.MouseInteractable;
                if (interactable != null)
                {
                    OnInteractable = true;
                }
                else
                {
                    OnInteractable = false;
                }
            }

            return;
        }
        else if (GameStateManager.CurrentState == GameStateManager.GameState.Puzzle)
        {
            PuzzleInteractable interactable = GameCore.instance.puzzleManager.MouseInteractable;
            if (interactable != null && interactable.OnItemInteraction != null)
            {
                OnInteractable = true;
            }
            else
            {
                OnInteractable = false;
            }

            // During a puzzle the manager gets the pointer position on every move, whatever the
            // check above found.
            manager.PuzzleItemDragging(itemInterface, Input.mousePosition);
            return;
        }
    }

    void panEndHandler(object sender, EventArgs e)
    {
        bool oldInteractable = OnInteractable;
        // The drag is over: the icon goes back to full size and the puzzle hears where it ended.
        manager.Dragging = false;
        Small = false;
        if (GameStateManager.CurrentState == GameStateManager.GameState.Puzzle)
        {
            manager.PuzzleDraggingFinished(itemInterface, Input.mousePosition);
        }
        // The value left by the final pan move decides the outcome: the release is acted on only
        // if that move found a valid target.
        if (OnInteractable)
        {
            if (GameStateManager.CurrentState == GameStateManager.GameState.Playing)
            {
                if(itemInterface.dragToScene != null)
                {
                    // The release point on the scene: where the icon is in the UI camera's view, seen
                    // through the main camera.
                    Vector3 pos = GameCore.instance.mainCameraControl.camera.ViewportToWorldPoint(manager.uicamera.WorldToViewportPoint(transform.position));
                    // The icon is reset only after pos is computed, because pos is derived from
                    // the icon's dragged position.
                    transform.position = InitPos;
                    manager.Locked = false;
                    if (!oldInteractable)
                    {
                        if (manager.Showed)
                        {
                            Sprite.DOColor(new Color(1f, 1f, 1f, 1f), 0.05f);
                        }
                    }
                    // The check result arrives through a callback; the item is shown on the scene
                    // only when it succeeds, and Showed is cleared in both cases.
                    // Open ground (no hovered object's puzzle to ask) takes the item.
                    Action<bool> placed = (bool result) => {
                        if (result)
                        {
                            itemInterface.dragToScene.ShowOnScene(pos, itemInterface);
                        }
                        manager.Showed = false;
                    };
                    // The hovered object is read at release, and its puzzle decides through
                    // PuzzleCheck whether the item may be placed at pos.
                    Interactable hovered = GameCore.instance.interactableManager.CurrentPuzzleInteract;
                    if (hovered == null || hovered.puzzle == null) placed(true);
                    else hovered.puzzle.PuzzleCheck(itemInterface, pos, placed);
                }
                else
                {
                    // The pointed-at object is captured now because the check may answer later;
                    // its facing is used in the success branch.
                    Interactable interact = GameCore.instance.touchController.MouseInteractable;
                    // manager.Locked is cleared only inside this callback, so the manager stays
                    // locked while the check is pending.
                    manager.PuzzleItemCheckAction(itemInterface, false, (bool success) =>
                    {
                        if (success)
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;

                            GameCore.instance.mainCharacterController.ForceIdle();
                            GameCore.instance.mainCharacterController.ForceAnimationState(interact.facing);
                            // On success the character stops and faces the object, and the
                            // dialogue shows manager.DefaultNotUseString; closing the dialogue
                            // moves the state from Dialogue back to Playing.
                            GameCore.instance.dialogueManager.ShowNormalDialogue(manager.DefaultNotUseString,
                           GameCore.instance.mainCharacterController.transform,
                            DialoguerManager.Side.BasedOnPlayer,
                            new Action(() =>
                            {
                                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                            }));

                            manager.Showed = false;
                            manager.Locked = false;
                            // After a successful use the icon is hidden with alpha 0 and goes
                            // back to its slot.
                            Sprite.color = new Color(1, 1, 1, 0);
                            transform.position = InitPos;

                        }
                        else
                        {
                            transform.position = InitPos;
                            manager.Locked = false;
                            if (manager.Showed)
                            {
                                Sprite.DOColor(new Color(1f, 1f, 1f, 1f), 0.1f);
                            }
                            else
                            {
                                Sprite.color = new Color(1, 1, 1, 0);
                            }
                        }
                    });
                    
                }

                return;
            }
            else if (GameStateManager.CurrentState == GameStateManager.GameState.Puzzle)
            {
                manager.PuzzleItemCheckAction(itemInterface, false, (bool success) =>
                {
                    if (success)
                    {
                        // Unlike the Playing branch, the puzzle's hovered object is read when the
                        // callback runs, not at release, and its OnItemInteraction receives the
                        // item.
                        GameCore.instance.mainCharacterController.ForceAnimationState(GameCore.instance.puzzleManager.MouseInteractable.facing);
                        GameCore.instance.puzzleManager.MouseInteractable.OnItemInteraction(itemInterface);
                        manager.Showed = false;
                        manager.Locked = false;
                        Sprite.color = new Color(1, 1, 1, 0);
                        transform.position = InitPos;
                    }
                    else
                    {
                        transform.position = InitPos;
                        manager.Locked = false;
                        if (manager.Showed)
                        {
                            Sprite.DOColor(new Color(1f, 1f, 1f, 1f), 0.1f);
                        }
                        else
                        {
                            Sprite.color = new Color(1, 1, 1, 0);
                        }
                    }
                });
            }
            else
            {
                // In any other state, a valid drop only restores the icon's position and unlocks
                // the manager.
                transform.position = InitPos;
                manager.Locked = false;
            }
        }
        else
        {
            if (GameStateManager.CurrentState == GameStateManager.GameState.Playing)
            {
                // An invalid drop turns the icon white again while the inventory is showing.
                if (manager.Showed)
                {
                    Sprite.DOColor(new Color(1f, 1f, 1f, 1f), 0.05f);
                }
                transform.position = InitPos;
                manager.Locked = false;
                return;
            }
            else if (GameStateManager.CurrentState == GameStateManager.GameState.Puzzle)
            {
                if (oldInteractable || manager.Showed)
                {
                    Sprite.DOColor(new Color(1f, 1f, 1f, 1f), 0.05f);
                }
                transform.position = InitPos;
                manager.Locked = false;
            }
            else
            {
                // Other states restore the position and unlock the manager without changing the
                // colour.
                transform.position = InitPos;
                manager.Locked = false;
            }
        }
    }
}
