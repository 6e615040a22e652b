/*
 * Drives a desk puzzle where the player splatters blood on the desk and then uses a note on it to
 * gain a notebook page. Clicking the desk in the scene, or using an item on it, opens the puzzle.
 * Inside the puzzle, clicks play one of three dialogues by progress. Items are checked by
 * OnItemInteraction, which saves bloodSplatted and then bloodNoteGot in that order. Update keeps
 * the question hint, the cursor and two door blockers in line with the saved flags.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class A1_S15_BloodyDeskLogic : MonoBehaviour
{
    // Start is called before the first frame update
    public PuzzleInterface puzzle;
    public Interactable deskInteractable;
    public PuzzleInteractable desk;

    public ItemInterface bloodItem;
    public ItemInterface noteItem;

    public NotePageInterface notePage;

    public GameObject blood;

    public SpriteRenderer bloodSpriteRenderer;

    public LiHeuiDialogueList afterSplattedBlood;

    public LiHeuiDialogueList beforeUsingNoteBook;

    public A1_S15_savable savable;

    public LiHeuiDialogueList firstTimeCheckDesk;
    public LiHeuiDialogueList afterBloodSplattedCheckDesk;
    public LiHeuiDialogueList afterNoteGotCheckDesk;

    public GameObject bloodOnDeskOb;

    public AudioSource bloodSplatter;

    public GameObject questionHint;

    public GameObject BlockFongDoorFront;
    public GameObject BlockFongDoorBack;
    void Start()
    {
        // The puzzle-side desk handlers are attached here directly, while the scene-side desk
        // handlers wait for level start.
        GameCore.instance.OnLevelStarted.AddListener(OnLevelStarted);
        
        // 特殊行为交互
        desk.OnClickInteraction += OnInteraction;
        desk.OnItemInteraction += OnItemInteraction;
    }

    // Update is called once per frame
    void Update()
    {
        // The hint and grab cursor stay until the note is used; the check cursor shows afterwards.
        if (savable.bloodNoteGot.Value == true)
        {
            questionHint.SetActive(false);
            deskInteractable.cursorType = CursorManager.CursorType.Check;
        }
        else
        {
            questionHint.SetActive(true);
            deskInteractable.cursorType = CursorManager.CursorType.Grab;
        }

        // The blockers are up only between the splatter and the note, for example bloodSplatted
        // true with bloodNoteGot false.
        if (savable.bloodSplatted.Value == true && savable.bloodNoteGot.Value == false)
        {
            BlockFongDoorFront.SetActive(true);
            BlockFongDoorBack.SetActive(true);
        }
        else
        {
            BlockFongDoorFront.SetActive(false);
            BlockFongDoorBack.SetActive(false);
        }
    }

    void OnLevelStarted()
    {
        // Clicking the desk in the scene and using any item on it both just open the puzzle; the
        // item is ignored here.
        deskInteractable.interaction += delegate ()
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            GameCore.instance.puzzleManager.ShowPuzzle(puzzle, delegate ()
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;

            });


        };
        deskInteractable.onItemInteraction += delegate (ItemInterface item)
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            GameCore.instance.puzzleManager.ShowPuzzle(puzzle, delegate ()
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;

            });
        };
        // Blood visibility is restored from the saved flag with a quick 0.1 s fade, so a revisit
        // shows the desk as it was left.
        if (savable.bloodSplatted.Value == true)
        {
            bloodSpriteRenderer.DOFade(1, 0.1f);
            bloodOnDeskOb.SetActive(true);
        }
        else
        {
            bloodSpriteRenderer.DOFade(0, 0.1f);
            bloodOnDeskOb.SetActive(false);
        }
    }

    void OnInteraction()
    {
        // The dialogue is chosen by progress: no blood yet, blood but no note, or both. The state
        // goes to PuzzleDialogue and back to Puzzle when the list ends.
        if (savable.bloodSplatted.Value == false)
        {
            GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;

            GameCore.instance.LiHueiController.PlayListForPuzzle(firstTimeCheckDesk, delegate ()
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            });
            
        }
        else if (savable.bloodSplatted.Value == true && savable.bloodNoteGot.Value == false)
        {
            GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
            GameCore.instance.LiHueiController.PlayListForPuzzle(afterBloodSplattedCheckDesk, delegate ()
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            });
        }
        else if(savable.bloodSplatted.Value == true && savable.bloodNoteGot.Value == true)
        {
            GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
            GameCore.instance.LiHueiController.PlayListForPuzzle(afterNoteGotCheckDesk, delegate ()
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            });
        }
    }
    void OnItemInteraction(ItemInterface item)
    {
        // Items are ignored while this component is disabled.
        if (this.enabled == true)
        {
            if (item == bloodItem)
            {
                // Blood works only once; using it again after the splatter gives the default
                // no-use line.
                if (savable.bloodSplatted.Value == false)
                {
                    bloodSplatter.Play();
                    // The flag is saved and the item removed at once, before the 0.5 s fade and
                    // the dialogue run, so Update raises the door blockers from the next frame.
                    savable.bloodSplatted.Value = true;
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
                    GameCore.instance.itemManager.RemoveItem(bloodItem);
                    bloodOnDeskOb.SetActive(true);
                    bloodSpriteRenderer.DOFade(1, 0.5f).OnComplete(delegate ()
                    {
                        // An exception thrown while starting the dialogue is logged and not
                        // rethrown.
                        try
                        {
                            GameCore.instance.LiHueiController.PlayListForPuzzle(afterSplattedBlood, delegate ()
                            {
                                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                                

                            });
                        }
                        catch (Exception e)
                        {
                            Debug.Log(e);
                        }
                    });

                }
                else
                {
                    GameCore.instance.itemManager.ShowDefaultNoUSELiheuiDialogue(null);
                }

            }
            else if (item == noteItem)
            {
                // The note works only after the splatter and before it has been used. bloodNoteGot
                // is saved before the dialogue, then the page is added in note mode and the state
                // returns to Puzzle.
                if (savable.bloodSplatted.Value == true && savable.bloodNoteGot.Value == false)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
                    savable.bloodNoteGot.Value = true;
                    GameCore.instance.LiHueiController.PlayListForPuzzle(beforeUsingNoteBook, delegate ()
                    {
                        GameCore.instance.noteBookManager.AddNoteBookPage(notePage, delegate ()
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                        }, true, NotebookManager.NotebookMode.note);
                    });
                }
                else
                {
                    GameCore.instance.itemManager.ShowDefaultNoUSELiheuiDialogue(null);
                }
            }
            else
            {
                GameCore.instance.itemManager.ShowDefaultNoUSELiheuiDialogue(null);
            }
        }
    }
    
    
    /// <summary>
    /// Opens the desk puzzle in Puzzle state and returns to Playing when it closes.
    /// </summary>
    void ShowPuzzle()
    {
        GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
        GameCore.instance.puzzleManager.ShowPuzzle(puzzle, delegate ()
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Playing;

        });
    }
    
    /// <summary>
    /// This overload takes an item it does not use; otherwise it matches the one above.
    /// </summary>
    void ShowPuzzle(ItemInterface item)
    {
        GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
        GameCore.instance.puzzleManager.ShowPuzzle(puzzle, delegate ()
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Playing;

        });
    }
    
    /// <summary>
    /// Plays the post-splatter dialogue and returns to Puzzle when it ends; exceptions are logged.
    /// </summary>
    void ShowFirstDialogue()
    {
        try
        {
            GameCore.instance.LiHueiController.PlayListForPuzzle(afterSplattedBlood, delegate ()
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            });
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }


    /// <summary>
    /// Adds the note page in note mode and returns to Puzzle when done.
    /// </summary>
    void ShowSecondDialogue()
    {
        GameCore.instance.noteBookManager.AddNoteBookPage(notePage, delegate ()
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
        }, true, NotebookManager.NotebookMode.note);
    }
}
