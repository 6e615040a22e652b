/*
 * Hands out one die per visit to this spot, moving a saved float count from 0 to 3 and swapping
 * the previous die item for the next one. The click handler is attached when the level starts and
 * sets diceGot at once, so later clicks here only play the noDice dialogue. Update shows the
 * question hint and a grab cursor until diceGot is set, then hides the hint and switches to the
 * check cursor.
 */
using UnityEngine;
using UnityEngine.UI;

public class A1_S11_dice_logic : MonoBehaviour
{
    public A1_S11_savable savable;
    public ItemInterface item_Dice1;
    public ItemInterface item_Dice2;
    public ItemInterface item_Dice3;

    public BubbleDialogueList beforeGetDice1;
    public BubbleDialogueList beforeGetDice2;
    public BubbleDialogueList afterGotDice;
    public BubbleDialogueList noDice;
    public Interactable interactable;
    public GameObject questionHint;
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(delegate
        {

            interactable.interaction += delegate
            {
                if (this.enabled == true)
                {
                    if (savable.diceGot.Value == false)
                    {
                        // diceGot is set before any dialogue starts, so every later click on this
                        // spot takes the noDice branch.
                        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                        savable.diceGot.Value = true;
                        // The count is a float cast to int. At 0 the first die is added after the
                        // dialogue, and the count only becomes 1 inside the dialogue's end
                        // callback.
                        if ((int)savable.A1_S13_diceCount.Value == 0)
                        {
                            GameCore.instance.dialogueManager.StartBubbleDialogue(beforeGetDice1, delegate
                            {
                                GameCore.instance.itemManager.AddItem(item_Dice1, delegate
                                {
                                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                                });
                                savable.A1_S13_diceCount.Value = 1;
                            });
                        }
                        else if ((int)savable.A1_S13_diceCount.Value == 1)
                        {
                            GameCore.instance.dialogueManager.StartBubbleDialogue(beforeGetDice2, delegate
                            {
                                // The first die is removed before the second is added, so only one
                                // die item is held at a time.
                                GameCore.instance.itemManager.RemoveItem(item_Dice1);
                                GameCore.instance.itemManager.AddItem(item_Dice2, delegate
                                {
                                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                                });
                                savable.A1_S13_diceCount.Value = 2;
                            });

                        }
                        else if ((int)savable.A1_S13_diceCount.Value == 2)
                        {
                            // At count 2 the swap happens with no dialogue first; afterGotDice
                            // plays once the third die has been added, and its end returns to
                            // Playing.
                            GameCore.instance.itemManager.RemoveItem(item_Dice2);
                            GameCore.instance.itemManager.AddItem(item_Dice3, delegate
                            {
                                GameCore.instance.dialogueManager.StartBubbleDialogue(afterGotDice, delegate
                                {
                                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                                });

                            });
                            // Unlike the other two branches, the count is set to 3 at once rather
                            // than in a callback.
                            savable.A1_S13_diceCount.Value = 3;
                        }

                    }
                    else
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                        GameCore.instance.dialogueManager.StartBubbleDialogue(noDice, delegate
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                        });

                    }
                }



            };

            return;
        });


    }

    // Update is called once per frame
    void Update()
    {
        if (savable.diceGot.Value == false)
        {
            questionHint.SetActive(true);
            interactable.cursorType = CursorManager.CursorType.Grab;
        }
        else
        {
            questionHint.SetActive(false);
            interactable.cursorType = CursorManager.CursorType.Check;
        }
    }
}
