/*
 * Unlocks a door when the matching item is used on it. The unlock sound plays, then a message,
 * after which the item is removed and savable.rightDoorUnlocked is set. Update swaps the locked
 * and unlocked door objects from that flag every frame, so the flag alone decides which one is
 * shown.
 */
using UnityEngine;

public class A1_S9_RightDoorLogic : MonoBehaviour
{
    public GameObject lockedDoorOb;
    public GameObject unlockedDoorOb;
    public Interactable rightLockedDoorInteractable;
    public ItemInterface unlockItem;
    public BubbleDialogueList unlockDoorMessage;
    public A1_S9_savable savable;

    public AudioClip unlockSound;
    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            rightLockedDoorInteractable.onItemInteraction += (ItemInterface item) =>
            {
                if (this.enabled)
                {
                    // Items are compared by reference; any other item gets the default can't-use
                    // bubble.
                    if (unlockItem == item)
                    {
                        GameCore.instance.GameAudio.playSFX(unlockSound, 0, GameCore.instance.GameAudio.OneShotsGroup, null, 0f, 0.5f);
                        GameStateManager.CurrentState = GameStateManager.GameState.Animating;

                        GameCore.instance.dialogueManager.StartBubbleDialogue(unlockDoorMessage, () =>
                        {
                            // Item removal, the flag and the return to Playing all wait for the
                            // message to finish.
                            GameCore.instance.itemManager.RemoveItem(unlockItem, null);
                            savable.rightDoorUnlocked.Value = true;
                            GameStateManager.CurrentState = GameStateManager.GameState.Playing;

                        }, null);
                    }
                    else
                    {
                        GameCore.instance.itemManager.ShowDefaultNoUSEDialogueBubble(null);
                    }
                }

            };
        });
    }

    // Update is called once per frame
    void Update()
    {

        if (savable.rightDoorUnlocked.Value)
        {
            lockedDoorOb.SetActive(false);
            unlockedDoorOb.SetActive(true);
        }
        else
        {
            lockedDoorOb.SetActive(true);
            unlockedDoorOb.SetActive(false);
        }



    }
}
