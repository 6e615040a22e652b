/*
 * Lets a puzzle sprite be clicked once to add a page to the notebook, in the same flow as
 * PuzzleItemGrabberScript. Start resolves references and hides the object if it is already taken.
 * The click handler plays an optional dialogue, then getNote fades the sprite, adds the page,
 * plays an optional follow-up dialogue and only then marks the page taken and hides the object.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.Events;
using TouchScript.Gestures;
using BigIndentity_InventorySystem;

public class PuzzleNoteGrabberScript : MonoBehaviour {

    public PuzzleInteractable puzzleInteractable;
    public LiHeuiDialogueList beforeGrabDialogue;
    public LiHeuiDialogueList afterGrabDialogue;
    public NotePageInterface note;
    public SavableBoolean TakenBoolean;
    public UnityEvent afterDoneEvent;
    public SpriteRenderer spriteRenderer;
    public GameObject NoteOb;

    void Start()
    {
        if (TakenBoolean.id == string.Empty)
        {
            TakenBoolean.id = name + "_Taken";
            TakenBoolean.defaultValue = false;
        }

        // When already taken, the whole object is deactivated here; a NoteOb pointing at another
        // object is hidden separately below.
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

        // With no NoteOb assigned, this object is the one hidden after the page is taken.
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

        // Clicks are ignored while the component is disabled or after the page is taken; a set
        // beforeGrabDialogue delays the grab until its playback callback runs.
        puzzleInteractable.OnClickInteraction += () =>
        {
            if (enabled)
            {
                if (!TakenBoolean.Value)
                {
                    if (beforeGrabDialogue != null)
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
                        GameCore.instance.LiHueiController.PlayListForPuzzle(beforeGrabDialogue, () =>
                        {
                            getNote();
                        });
                    }
                    else
                    {
                        getNote();
                    }
                }
            }
        };
    }

    public void getNote()
    {
        GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
        spriteRenderer.DOFade(0, 1).OnComplete(()=>
        {
            // The page is added in NotebookMode.note; the state goes back to Puzzle from this
            // callback, or from the follow-up dialogue's callback when there is one.
            GameCore.instance.noteBookManager.AddNoteBookPage(note, ()=>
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

                    TakenBoolean.Value = true;
                    NoteOb.SetActive(false);
                },true,NotebookManager.NotebookMode.note);
        });
    }

    // Update is called once per frame
    void Update () {
		
	}
}
