/*
 * Runs a dice-throwing puzzle around a bowl. Until the player holds teeth3, the far bowl only
 * opens the gamble puzzle. With teeth3 held or used on it, throwInDice asks a yes/no question; on
 * yes it plays a roll sound, waits 1.8 seconds, removes teeth3, shows the three thrown pieces and
 * reopens the puzzle. Clicking the bowl inside the puzzle after the roll plays two dialogues
 * around a note page. It then saves bowlGot, sets showGetBowl and closes the puzzle, whose close
 * callback grants the empty bowl.
 */
using UnityEngine;

public class A1_S13_GambleLogic : MonoBehaviour
{
    public PuzzleInterface gamblePuzzle;

    public ItemInterface teeth1;
    public ItemInterface teeth2;
    public ItemInterface teeth3;
    public ItemInterface emptyBowl;

    public Interactable farBowlInteractable;
    public PuzzleInteractable bowlInteractable;

    public LiHeuiDialogueList notEnoughDiceDialogue;
    public LiHeuiDialogueList afterThrowDiceDialogue;
    public LiHeuiDialogueList afterThrowDiceDialogue2;

    public AudioSource diceRollSound;
    public GameObject teethNear1;
    public GameObject teethNear2;
    public GameObject teethNear3;
    public GameObject farBowlOb;

    public BubbleDialogueList throwDiceDialogue;

    public NotePageInterface diceRecord;

    public GameObject GambleHint;

    public A1_S13_savable savable;

    /// <summary>
    /// This is reset to false in Start and is not saved. It is set just before ClosePuzzle in the
    /// bowl click chain, so the open puzzle's close callback then grants the empty bowl.
    /// </summary>
    private bool showGetBowl;
    // Start is called before the first frame update
    void Start()
    {
        showGetBowl = false;
        GameCore.instance.OnLevelStarted.AddListener(delegate
        {
            farBowlInteractable.interaction += delegate
            {
                // Before the third die is held, a click only opens the puzzle; holding teeth3
                // turns a click into the throw prompt instead.
                if (!GameCore.instance.itemManager.myItems.Contains(teeth3))
                {
                    GameCore.instance.puzzleManager.ShowPuzzle(gamblePuzzle, delegate ()
                    {
                        if (showGetBowl)
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                            GameCore.instance.itemManager.AddItem(emptyBowl, delegate ()
                            {
                                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                            });
                        }
                        else
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                        }
                    });
                }
                else
                {
                    throwInDice();
                }
            };

            farBowlInteractable.onItemInteraction += delegate (ItemInterface item)
            {
                // The first two dice are too few; the player is told so and plays on.
                if (item == teeth1 || item == teeth2)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
                    GameCore.instance.LiHueiController.PlayListForPuzzle(notEnoughDiceDialogue, delegate ()
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                    });
                }
                else if (item == teeth3)
                {
                    throwInDice();
                }
                else
                {
                    GameCore.instance.itemManager.ShowDefaultNoUSEDialogueBubble(null);
                }
            };

            bowlInteractable.OnItemInteraction += delegate (ItemInterface item)
            {
                // The same too-few-dice check inside the puzzle returns to Puzzle rather than
                // Playing, since the puzzle stays open.
                if (item == teeth1 || item == teeth2)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
                    GameCore.instance.LiHueiController.PlayListForPuzzle(notEnoughDiceDialogue, delegate ()
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                    });
                }
                else
                {
                    GameCore.instance.itemManager.ShowDefaultNoUSELiheuiDialogue(null);
                }
            };

            // Restores the thrown pieces from the saved flag at level start, so a later visit
            // after the roll shows them again.
            if (savable.diceRolled.Value == true)
            {
                teethNear1.SetActive(true);
                teethNear2.SetActive(true);
                teethNear3.SetActive(true);
            }
            else
            {
                teethNear1.SetActive(false);
                teethNear2.SetActive(false);
                teethNear3.SetActive(false);
            }
            bowlInteractable.OnClickInteraction += delegate ()
            {
                // Clicks on the bowl before the roll do nothing.
                if (savable.diceRolled.Value == true)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
                    GameCore.instance.LiHueiController.PlayListForPuzzle(afterThrowDiceDialogue, delegate ()
                    {
                        GameCore.instance.noteBookManager.AddNoteBookPage(diceRecord, delegate ()
                        {
                            GameCore.instance.LiHueiController.PlayListForPuzzle(afterThrowDiceDialogue2, delegate ()
                            {
                                showGetBowl = true;
                                // Saving bowlGot here makes Update hide the far bowl and its hint
                                // from the next frame on.
                                savable.bowlGot.Value = true;
                                GameCore.instance.puzzleManager.ClosePuzzle();
                            });
                        }, true, NotebookManager.NotebookMode.note);
                    });

                }
            };
        });
    }

    /// <summary>
    /// Prompts with throwDiceDialogue. Its end callback is empty, and the answer callback does all
    /// the work: yes plays the roll sound, sets Animating and schedules delayShowPuzzle after 1.8
    /// s, while no returns to Playing.
    /// </summary>
    public void throwInDice()
    {
        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
        GameCore.instance.dialogueManager.StartBubbleDialogue(throwDiceDialogue, delegate ()
        {

        }, delegate (bool yesOrNo)
        {
            if (yesOrNo)
            {
                diceRollSound.Play();
                GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                // Invoke calls the method by its name, so renaming delayShowPuzzle also means
                // updating this string.
                Invoke("delayShowPuzzle", 1.8f);
            }
            else
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
            }
        });
    }

    public void delayShowPuzzle()
    {

        // This is saved before the pieces are shown, so the level-start check restores them on a
        // later visit.
        savable.diceRolled.Value = true;

        teethNear1.SetActive(true);
        teethNear2.SetActive(true);
        teethNear3.SetActive(true);

        // teeth3 is used up here, so after the throw a click on the far bowl falls back to opening
        // the puzzle.
        GameCore.instance.itemManager.RemoveItem(teeth3);
        GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
        GameCore.instance.puzzleManager.ShowPuzzle(gamblePuzzle, delegate ()
        {
            if (showGetBowl)
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                GameCore.instance.itemManager.AddItem(emptyBowl, delegate ()
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                });
            }
            else
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
        // This only hides the objects; nothing here shows them again while bowlGot is false.
        if (savable.bowlGot.Value == true)
        {
            GambleHint.gameObject.SetActive(false);
            farBowlOb.SetActive(false);
        }
    }
}
