using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class ItemManager : MonoBehaviour
{
    /// <summary>
    /// All the items on deck.
    /// </summary>
    public List<ItemInterface> myItems;

    /// <summary>
    /// The time of fade in animate.
    /// </summary>
    public float ShowTime;

    /// <summary>
    /// The background sprite renderer
    /// Note that the background sprite renderer
    /// </summary>
    public SpriteRenderer background;

    /// <summary>
    /// A list of all the showable UI node.
    /// This means the items on deck can be less than this nodes count,
    /// but never more than.
    /// </summary>
    public List<ItemUINode> nodes;

    /// <summary>
    /// The camera which is rendering UI 
    /// </summary>
    public Camera uicamera;

    /// <summary>
    /// The item notification animation.
    /// </summary>
    public ItemNotification itemNotification;

    /// <summary>
    /// The item notification animation.
    /// </summary>
    public ItemNotification itemNotificationForHorizontalLanguage;

    /// <summary>
    /// The item description panel.
    /// </summary>
    public ItemDescription itemDescription;

    /// <summary>
    /// The item description panel.
    /// </summary>
    public ItemDescription itemDescriptionForHorizontalLanguage;

    private bool _showed = false;
    /// <summary>
    /// Let item manager show the fade or hide.
    /// </summary>
    public bool Showed
    {
        get { return _showed; }
        set {
            // Animations run only on a real change, so setting the same value every frame does
            // nothing.
            if (_showed != value)
            {
                this._showed = value;

                if (value)
                {
                    ShowAnimate();
                }

                else
                {
                    CloseAnimate();
                }
                              
            }
        }
    }

    /// <summary>
    /// Whether the item bar should stop from 
    /// detecting input.
    /// Typicall reason is dragging from other ui.
    /// </summary>
    public bool Locked;

    public bool Dragging;

    public ItemInterface notebook = null;

    public NotebookManager notebookManager;

    public float picSize;
    private Vector2 originSize;

    #region
    public LiHeuiDialogueList NoUseLiheuiDialogueList;

    [TextArea]
    public string DefaultNotUseString;

    public string DefaultID;
    #endregion

    /// <summary>
    /// The null check covers the puzzle manager but not its current puzzle.
    /// </summary>
    public void PuzzleItemDragging(ItemInterface item, Vector2 screenPos)
    {
        if (GameCore.instance.puzzleManager != null && GameCore.instance.puzzleManager.currentPuzzle.OnItemDragging != null)
        {
            GameCore.instance.puzzleManager.currentPuzzle.OnItemDragging(item, screenPos);
        }       
    }

    public void PuzzleDraggingFinished(ItemInterface item, Vector2 screenPos)
    {
        if (GameCore.instance.puzzleManager != null && GameCore.instance.puzzleManager.currentPuzzle.OnItemDraggingFinished != null)
        {
            GameCore.instance.puzzleManager.currentPuzzle.OnItemDraggingFinished(item, screenPos, GameCore.instance.puzzleManager.MouseInteractable);
        }
    }

    /// <summary>
    /// Uses a dropped item on what is under the pointer. In a puzzle, done(true) means the element
    /// takes items and the caller hands the item over. In play, an object with an item handler runs
    /// it and done(false) sends the icon back; done(true) means the object takes no items, and the
    /// caller says the default line. Both callers pass canMove false: the player stays in place.
    /// </summary>
    public void PuzzleItemCheckAction(ItemInterface item, bool canMove, Action<bool> done)
    {
        if (GameStateManager.CurrentState == GameStateManager.GameState.Puzzle)
        {
            PuzzleInteractable target = GameCore.instance.puzzleManager.MouseInteractable;
            done(target != null && target.OnItemInteraction != null);
            return;
        }

        Interactable interact = GameCore.instance.touchController.MouseInteractable;
        if (interact != null && interact.onItemInteraction != null)
        {
            interact.onItemInteraction(item);
            done(false);
        }
        else
        {
            done(interact != null);
        }
    }

    public void ShowDefaultNoUSEDialogueBubble(Action callback = null)
    {
        var pre = GameStateManager.CurrentState;
        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
        GameCore.instance.dialogueManager.ShowNormalDialogue(DefaultNotUseString, GameCore.instance.mainCharacterController.transform, DialoguerManager.Side.BasedOnPlayer, () =>
        {
            GameStateManager.CurrentState = pre;
            if (callback != null)
                callback();
        });
    }

    public void ShowDefaultNoUSELiheuiDialogue(Action callback = null)
    {
        var pre = GameStateManager.CurrentState;
        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
        GameCore.instance.LiHueiController.PlayListForPuzzle(NoUseLiheuiDialogueList, () =>
        {
            GameStateManager.CurrentState = pre;
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// When one of the item in the nodes are tapped
    /// </summary>
    /// <param name="node"></param>
    public void Tapped(ItemUINode node)
    {
        if (node.itemInterface == null) return;
        // Tapping the notebook while the bar is shown closes the bar and opens the notebook; other
        // items open their description.
        if (Showed && node.itemInterface == notebook)
        {
            if (GameStateManager.CurrentState == GameStateManager.GameState.Playing || GameStateManager.CurrentState == GameStateManager.GameState.Puzzle)
            {
                Showed = false;
                notebookManager.ShowNotebook();
                GameCore.instance.mainCharacterController.ForceIdle();
            }
        }
        else if(GameStateManager.CurrentState == GameStateManager.GameState.Playing || GameStateManager.CurrentState == GameStateManager.GameState.Puzzle)
        {
            // Translates first in case the item's own Start has not run yet.
            node.itemInterface.CheckDic();
            itemDescription.ShowDescription(node.itemInterface);
            GameCore.instance.mainCharacterController.ForceIdle();
        }
    }

    public void Start()
    {

        // The horizontal layout swaps in its own notification and description panels before any
        // item is shown.
        if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal)
        {
            itemNotification = itemNotificationForHorizontalLanguage;
            itemDescription = itemDescriptionForHorizontalLanguage;
        }
        DefaultNotUseString = TranslationManager.Instance.Translate(DefaultID);
    }

    [EasyEditor.Inspector]
    public void UpdateTranslation()
    {
        if (DefaultID != null && DefaultID.StartsWith("#"))
        {
            TranslationManager.Instance.UpdateSentence("System", DefaultID, DefaultNotUseString);
        }
        else
        {
            DefaultID = TranslationManager.Instance.AddSentences("System", "NoUse", DefaultNotUseString);
        }
    }

    /// <summary>
    /// Put a item in to ondeck, show animation
    /// </summary>
    public void AddItem(ItemInterface item, System.Action animateDone = null, bool showPanel = true, int index = -1)
    {
        item.CheckDic();
        ParseManager.SetData("Add Item", item.name);
        if (index == -1)
        { 
            myItems.Add(item);
        }
        else
        {
            // An index of -1 appends to the end; any other value inserts there.
            myItems.Insert(index, item);
        }
        itemNotification.Show(item, () =>
        {
            if (animateDone != null)
            {
                animateDone();
            }
            
            if(showPanel)
            { 
                // Each pickup shown with the panel keeps the bar visible for two more seconds,
                // counted down in Update.
                ShowCounter += 2f;
            }
        });
    }

    /// <summary>
    /// Remove the item from ondeck, also check from the whole game.
    /// </summary>
    public void RemoveItem(ItemInterface item, System.Action animateDone = null)
    {
        myItems.Remove(item);
        ParseManager.SetData("Remove Item", item.name);
        if (animateDone != null)
        {
            animateDone();
        }
    }

    private void Awake()
    {
        foreach (var node in nodes)
        {
            // The values are clamped to 1, so this is white at zero alpha.
            node.Sprite.color = new Color(255, 255, 255, 0);
            node.manager = this;
            node.collider.enabled = false;
        }
        background.color = new Color(255, 255, 255, 0);
    }

    private void ShowAnimate()
    {
        background.DOFade(1f, ShowTime);

        foreach (var node in nodes)
        {
            node.Sprite.color = new Color(255, 255, 255, 0);
            node.Sprite.DOFade(1f, ShowTime);
            node.collider.enabled = true;
        }
    }

    private void CloseAnimate()
    {
        background.DOFade(0f, ShowTime);

        foreach (var node in nodes)
        {
            node.Sprite.DOFade(0f, ShowTime);
            node.collider.enabled = false;
        }
    }

    public float downPadding = 5f;
    public float showPaddingRatio = 0.2f;

    public UnityEngine.Collider2D hoveredUI;
    public LayerMask uiMask;

    
    void Update()
    {

        if (Showed && !Dragging)
        {
            Vector3 worldMouseV3 = uicamera.ScreenToWorldPoint(Input.mousePosition);
            // A zero-length ray tests only the point under the mouse, on the UI mask.
            var hit = Physics2D.Raycast(new Vector2(worldMouseV3.x, worldMouseV3.y), Vector2.zero, 0, uiMask);
            // Colliders whose name contains "Touch" count as nothing hovered.
            if (hit.collider == null || hit.collider.name.Contains("Touch"))
            {
                hoveredUI = null;
            }
            else
            {
                hoveredUI = hit.collider;
                GameCore.instance.cursorManager.SetCursor(CursorManager.CursorType.Normal);
            }    
        }
        else
        {
            hoveredUI = null;
        }
        
        // While locked, the bar keeps its current visibility and node contents.
        if (Locked) return;

        // The bar always stays open during puzzles, even with no items.
        if (GameStateManager.CurrentState == GameStateManager.GameState.Puzzle)
        {
            Showed = true;
        }

        else if (GameStateManager.CurrentState != GameStateManager.GameState.Playing && GameStateManager.CurrentState != GameStateManager.GameState.Puzzle)
        {
            Showed = false;
        }
        else if (myItems.Count == 0)
        {
            Showed = false;
        }
        else
        {
            var mouseViewPosY = uicamera.ScreenToViewportPoint(Input.mousePosition).y;

            // Opens when the mouse is below downPadding in viewport height or while ShowCounter
            // runs; closes above showPaddingRatio; between the two it keeps its state.
            if (mouseViewPosY < downPadding || ShowCounter > 0)
            {
                Showed = true;
                if (ShowCounter > 0)
                {
                    ShowCounter -= Time.deltaTime;
                }
            }
            else if (mouseViewPosY > showPaddingRatio)
            {
                Showed = false;
            }
        }



        //---------------------------------------------------
        //irate index 
        int firstSlot = 0;
        // Slot 0 is kept for the notebook; when the first item is something else it is hidden and
        // items start from slot 1.
        if (myItems.Count > 0 && myItems[0] != notebook)
        {
            firstSlot = 1;
            nodes[0].Sprite.enabled = false;
            nodes[0].collider.enabled = false;
        }

        for (int i = firstSlot; i < nodes.Count; ++i)
        {
            // Only as many items as there are slots are shown; extra items are not displayed.
            if ((i - firstSlot) < myItems.Count)
            {
                nodes[i].Sprite.enabled = true;
                nodes[i].Sprite.sprite = myItems[(i - firstSlot)].pic;
                nodes[i].Sprite.transform.localScale = new Vector3(myItems[(i - firstSlot)].onDeckScale, myItems[(i - firstSlot)].onDeckScale, 1f);
                nodes[i].MaintainColliderSizeByScale(myItems[(i - firstSlot)].onDeckScale);
                nodes[i].itemInterface = myItems[(i - firstSlot)];
            }
            else
            {
                nodes[i].Sprite.enabled = false;
                nodes[i].collider.enabled = false;
            }
        }
    }

    public float ShowCounter = 0f;

    /// <summary>
    /// Saves items by GameObject name in bar order, so names must be unique and match entries in
    /// allItems.
    /// </summary>
    public JSONObject ToJSON()
    {
        var json = new JSONObject();

        //Record all items.
        for (int i = 0; i < myItems.Count; i++)
        {
            json.Add(myItems[i].name);
        }

        return json;
    }

    /// <summary>
    /// All the items registered in this game will be put into allItems list.
    /// When loading the engine will look up for the right
    /// item from this list.
    /// </summary>
    public List<ItemInterface> allItems;

    [EasyEditor.Inspector]
    public void RegisterAllItems()
    {
    }

    public void LoadJSON(JSONObject json)
    {
        myItems.Clear();

        // Names not found in allItems are dropped; an item matching several entries is added once
        // per match.
        foreach (var item in json.list)
        {
            for (var i = 0; i < allItems.Count; i++)
            {
                if (item.str.Equals(allItems[i].name))
                {
                    myItems.Add(allItems[i]);
                }
            }
        }
    }
}
