/*
 * Lets a puzzle sprite be clicked once to give the player an item. Start resolves missing
 * references, hides the object if the taken flag is set and hooks a click handler. A click plays
 * an optional dialogue, then getItem fades the sprite, adds the item, plays an optional follow-up
 * dialogue, sets the flag and hides the object.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.Events;
using TouchScript.Gestures;

public class PuzzleItemGrabberScript : MonoBehaviour {

    public PuzzleInteractable puzzleInteractable;
    public LiHeuiDialogueList beforeGrabDialogue;
    public LiHeuiDialogueList afterGrabDialogue;
    public ItemInterface item;
    public SavableBoolean TakenBoolean;
    public UnityEvent afterDoneEvent;
    public SpriteRenderer spriteRenderer;
    public GameObject NoteOb;

    void Start()
    {
        // An unset id is derived from the object name, so an object named Drawer gets Drawer_Taken
        // and each grabber needs no manual id.
        if (TakenBoolean.id == string.Empty)
        {
            TakenBoolean.id = name + "_Taken";
            TakenBoolean.defaultValue = false;
        }

        if (TakenBoolean.Value)
        {
            gameObject.SetActive(false);
        }

        if (puzzleInteractable == null)
        {
            puzzleInteractable = GetComponent<PuzzleInteractable>();
        }

        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        if (NoteOb == null)
        {
            NoteOb = this.gameObject;
        }

        if (TakenBoolean.Value)
        {
            NoteOb.SetActive(false);
        }else{
            NoteOb.SetActive(true);
        }

        // The handler ignores clicks while this component is disabled or once the flag is set, so
        // the item cannot be granted twice.
        puzzleInteractable.OnClickInteraction += () =>
        {
            if (enabled)
            {
                if (!TakenBoolean.Value)
                {
                    if (beforeGrabDialogue != null)
                    {
                        // PuzzleDialogue makes PuzzleManager.Update skip input until the
                        // dialogue's callback moves on to getItem.
                        GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
                        GameCore.instance.LiHueiController.PlayListForPuzzle(beforeGrabDialogue, () =>
                        {
                            getItem();
                        });
                    }
                    else
                    {
                        getItem();
                    }
                }
            }
        };
    }

    public void getItem()
    {
        // PuzzleAnimating keeps blocking puzzle input through the one-second fade and the item
        // hand-off; the state only returns to Puzzle at the end of the chain.
        GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
        spriteRenderer.DOFade(0, 1).OnComplete(()=>
        {
            GameCore.instance.itemManager.AddItem(item, ()=>
                {
                    if (afterGrabDialogue != null)
                    {
                        GameCore.instance.LiHueiController.PlayListForPuzzle(afterGrabDialogue, () =>
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                        });
                    }
                    else
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                    }

                    // The flag is set inside the AddItem callback, so the item is marked taken
                    // only after the item manager calls back.
                    TakenBoolean.Value = true;
                    NoteOb.SetActive(false);
                });
        });
    }

    // Update is called once per frame
    void Update () {
		
	}
}
