/*
 * Gives the player the next die on the first click of a visit. The saved count, from 0 to 3, picks
 * the matching before and after dialogues and decides which old die item is swapped for the new
 * one. The click handler is attached on level start. Update shows the hint and a grab cursor until
 * diceGot is set, and the check cursor afterwards. Each of the three count branches sets Dialogue
 * first and returns to Playing only when its after dialogue ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class A1_S13_Dice_Logic : MonoBehaviour
{
    public A1_S13_savable savable;
    public ItemInterface item_Dice1;
    public ItemInterface item_Dice2;
    public ItemInterface item_Dice3;

    public BubbleDialogueList beforeGetDice1;
    public BubbleDialogueList beforeGetDice2;
    public BubbleDialogueList beforeGetDice3;
    public BubbleDialogueList afterGotDice1;
    public BubbleDialogueList afterGotDice2;
    public BubbleDialogueList afterGotDice3;
    public BubbleDialogueList noDice;
    public Interactable interactable;

    public GameObject DiceHint;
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

                        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                        // diceGot is marked before any dialogue starts, so once it is set, every
                        // later click here takes the noDice branch.
                        savable.diceGot.Value = true;
                        // 0-1-2-3
                        if ((int)savable.A1_S13_diceCount.Value == 0) // count: 0
                        {

                            // Chain for count 0: the before dialogue, then the first die is added,
                            // then the after dialogue, whose end returns to Playing.
                            GameCore.instance.dialogueManager.StartBubbleDialogue(beforeGetDice1,
                                delegate()
                                {
                                    GameCore.instance.itemManager.AddItem(item_Dice1, delegate ()
                                    {
                                        GameCore.instance.dialogueManager.StartBubbleDialogue(
                                            afterGotDice1,
                                            delegate()
                                            {
                                                GameStateManager.CurrentState =
                                                    GameStateManager.GameState.Playing;
                                            });

                                    });
                                    // The count advances inside the before-dialogue callback,
                                    // right after AddItem is called and without waiting for
                                    // AddItem's callback. For example, 0 becomes 1 as soon as
                                    // beforeGetDice1 ends.
                                    savable.A1_S13_diceCount.Value = 1;
                                });

                        }
                        else if ((int)savable.A1_S13_diceCount.Value == 1) // count: 1
                        {
                            GameCore.instance.dialogueManager.StartBubbleDialogue(beforeGetDice2,
                                delegate()
                                {
                                    // The previous die is removed before the next is added, so the
                                    // inventory holds one die at a time: die 1 goes out and die 2
                                    // comes in.
                                    GameCore.instance.itemManager.RemoveItem(item_Dice1);
                                    GameCore.instance.itemManager.AddItem(item_Dice2, delegate ()
                                    {
                                        GameCore.instance.dialogueManager.StartBubbleDialogue(
                                            afterGotDice2,
                                            delegate()
                                            {
                                                GameStateManager.CurrentState =
                                                    GameStateManager.GameState.Playing;
                                            });


                                    });
                                    savable.A1_S13_diceCount.Value = 2;
                                });

                        }
                        else if ((int)savable.A1_S13_diceCount.Value == 2) // count: 2
                        {
                            GameCore.instance.dialogueManager.StartBubbleDialogue(beforeGetDice3,
                                delegate()
                                {
                                    // The same swap for count 2: die 2 goes out, die 3 comes in,
                                    // and the count becomes 3 when beforeGetDice3 ends.
                                    GameCore.instance.itemManager.RemoveItem(item_Dice2);
                                    GameCore.instance.itemManager.AddItem(item_Dice3, delegate ()
                                    {
                                        GameCore.instance.dialogueManager.StartBubbleDialogue(
                                            afterGotDice3,
                                            delegate()
                                            {
                                                GameStateManager.CurrentState =
                                                    GameStateManager.GameState.Playing;
                                            });


                                    });
                                    savable.A1_S13_diceCount.Value = 3;
                                });
                
                        }

                    }
                    else
                    {
                        // A die was already taken on this visit, so only noDice plays, and its end
                        // returns to Playing.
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
        // The hint is shown only while no die has been taken here; the cursor follows the same
        // flag.
        DiceHint.gameObject.SetActive(!savable.diceGot.Value);
        if (savable.diceGot.Value)
        {
            interactable.cursorType = CursorManager.CursorType.Check;
        }
        else
        {
            interactable.cursorType = CursorManager.CursorType.Grab;
        }
    }
}
