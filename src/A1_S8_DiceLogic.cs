/*
 * Hands out dice items in stages from one pickup spot. savable.diceGot marks this spot as used,
 * and savable.A1_S13_diceCount picks the stage: 0 gives dice 1, 1 swaps dice 1 for dice 2, and 2
 * swaps dice 2 for dice 3. The count is stored as a float and read as an int. Once diceGot is set,
 * interaction only plays the noDice dialogue, and Update shows the hint and grab cursor only until
 * then.
 */
using UnityEngine;

public class A1_S8_DiceLogic : MonoBehaviour
{
    public A1_S8_Savable savable;
    public ItemInterface item_Dice1;
    public ItemInterface item_Dice2;
    public ItemInterface item_Dice3;

    public BubbleDialogueList beforeGetDice1;
    public BubbleDialogueList beforeGetDice2;
    public BubbleDialogueList afterGotDice;
    public BubbleDialogueList noDice;
    public Interactable interactable;

    public GameObject questionHint;

    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            interactable.interaction += () =>
            {
                if (this.enabled)
                {
                    if (!savable.diceGot.Value)
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                        // diceGot is set at once, before any dialogue. A count outside 0 to 2
                        // matches no branch below, so no dice is handed out.
                        savable.diceGot.Value = true;

                        // The int cast truncates, so a stored 1.0 reads as 1. Each stage writes
                        // the next count, in stages 1 and 2 right after AddItem is called rather
                        // than in its callback.
                        if ((int)savable.A1_S13_diceCount.Value == 0)
                        {
                            //生成第一顆骰子

                            GameCore.instance.dialogueManager.StartBubbleDialogue(beforeGetDice1, () =>
                            {
                                GameCore.instance.itemManager.AddItem(item_Dice1, () =>
                                {
                                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;


                                }, true);
                                savable.A1_S13_diceCount.Value = 1;

                            }, null);

                        }
                        else if ((int)savable.A1_S13_diceCount.Value == 1)
                        {
                            //生成第2顆骰子

                            GameCore.instance.dialogueManager.StartBubbleDialogue(beforeGetDice2, () =>
                            {
                                // The earlier dice is removed before the next is added, so this
                                // step swaps dice 1 for dice 2 instead of holding both.
                                GameCore.instance.itemManager.RemoveItem(item_Dice1, null);

                                GameCore.instance.itemManager.AddItem(item_Dice2, () =>
                                {
                                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;


                                }, true);

                                savable.A1_S13_diceCount.Value = 2;

                            }, null);

                        }
                        else if ((int)savable.A1_S13_diceCount.Value == 2)
                        {
                            //生成第3顆骰子

                            GameCore.instance.itemManager.RemoveItem(item_Dice2, null);

                            // In the last stage the order is reversed: there is no lead-in
                            // dialogue, the item is added first, and afterGotDice plays once
                            // adding completes.
                            GameCore.instance.itemManager.AddItem(item_Dice3, () =>
                            {
                                GameCore.instance.dialogueManager.StartBubbleDialogue(afterGotDice, () =>
                                {
                                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                                }, null);

                            }, true);

                            savable.A1_S13_diceCount.Value = 3;

                        }

                    }
                    else
                    {
                        // Repeat visits only play noDice and return to Playing.
                        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                        GameCore.instance.dialogueManager.StartBubbleDialogue(noDice, () =>
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Playing;

                        }, null);
                    }
                }
            };

        });
    }

    // Update is called once per frame
    void Update()
    {
        if (!savable.diceGot.Value)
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
