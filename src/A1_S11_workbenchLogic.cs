/*
 * Lets the player take one item from a workbench, and only once, tracked by savable.pineGot. When
 * the level starts it hooks the interactable: while the flag is false, a dialogue plays, then the
 * item is added, and the flag is set once adding completes; after that, interaction only plays
 * noItemDialogue. Update copies the flag onto the hint object and the cursor type every frame.
 */
using UnityEngine;

public class a1_s11_workbenchLogic : MonoBehaviour
{
    public ItemInterface item;
    public BubbleDialogueList beforeGetItem;
    public BubbleDialogueList noItemDialogue;
    public A1_S11_savable savable;

    public Interactable interactable;

    public GameObject questionHint;
    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            interactable.interaction += () =>
            {
                // Disabling the component mutes this handler without unsubscribing it.
                if (this.enabled)
                {
                    if (!savable.pineGot.Value)
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                        GameCore.instance.dialogueManager.StartBubbleDialogue(beforeGetItem, () =>
                        {
                            // The flag and the return to Playing both wait for the item manager's
                            // completion callback, so the pickup counts only after the add
                            // finishes.
                            GameCore.instance.itemManager.AddItem(item, () =>
                            {
                                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                                savable.pineGot.Value = true;

                            }, true);

                        }, null);
                    }
                    else
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                        GameCore.instance.dialogueManager.StartBubbleDialogue(noItemDialogue, () =>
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
        // A false flag shows the hint and the grab cursor; once the item is taken it switches to
        // the check cursor.
        if (!savable.pineGot.Value)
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
