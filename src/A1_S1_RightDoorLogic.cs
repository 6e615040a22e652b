/*
 * Drives the room's right door. Using it while locked plays a bubble dialogue. Using the unlock
 * item on it plays a sound and a dialogue, then marks the door unlocked, removes the item and
 * teleports the player. Every frame, two saved flags, rightDoorUnlocked and candleGot, decide
 * which one of three door objects is shown.
 */
using UnityEngine;

public class A1_S1_RightDoorLogic : MonoBehaviour
{
    public A1_S1_AllSavable savable;

    public GameObject rightDoorLocked;
    public GameObject rightDoorUnlocked;
    public GameObject rightDoorDark;

    public Interactable lockedDoorInteractable;
    public BubbleDialogueList lockedDialogue;
    public BubbleDialogueList unlockedDialogue;

    public TeleportScript teleportScript;

    public InteractAudio audioScript;
    public ItemInterface unlockItem;
    public AudioClip unlockSound;
    // Start is called before the first frame update
    void Start()
    {
        // The play state is switched to Dialogue for the bubble and set back to Playing in its
        // callback.
        lockedDoorInteractable.interaction+=delegate {
            GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
            GameCore.instance.dialogueManager.StartBubbleDialogue(lockedDialogue,delegate {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
            });
        };
        lockedDoorInteractable.onItemInteraction+=delegate(ItemInterface item){
            // Only the matching unlock item works; any other item gets the item manager's default
            // no-use bubble.
            if(item == unlockItem)
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                GameCore.instance.GameAudio.playSFX(unlockSound,0,GameCore.instance.GameAudio.OneShotsGroup,null,0,0.5f);
                GameCore.instance.dialogueManager.StartBubbleDialogue(unlockedDialogue,delegate {
                    // The flag, the item removal, the teleport and the interact audio all wait
                    // until the unlocked dialogue has ended.
                    savable.rightDoorUnlocked.Value = true;
                    GameCore.instance.itemManager.RemoveItem(unlockItem);
                    teleportScript.MenuallyTeleport();
                    audioScript.triggerInteractAudio();
                });
            }
            else
            {
                GameCore.instance.itemManager.ShowDefaultNoUSEDialogueBubble();
            }
        };
    }

    // Update is called once per frame
    void Update()
    {
        // Without candleGot the dark door shows whatever the lock state is; with candleGot the
        // unlocked door shows if rightDoorUnlocked is true, and the locked door shows otherwise.
        if(savable.rightDoorUnlocked.Value)
        {
            if(savable.candleGot.Value)
            {
                rightDoorLocked.SetActive(false);
                rightDoorUnlocked.SetActive(true);
                rightDoorDark.SetActive(false);
            }
            else
            {
                rightDoorLocked.SetActive(false);
                rightDoorUnlocked.SetActive(false);
                rightDoorDark.SetActive(true);
            }
        }
        else
        {
            if(savable.candleGot.Value)
            {
                rightDoorLocked.SetActive(true);
                rightDoorUnlocked.SetActive(false);
                rightDoorDark.SetActive(false);
            }
            else
            {
                rightDoorLocked.SetActive(false);
                rightDoorUnlocked.SetActive(false);
                rightDoorDark.SetActive(true);
            }
        }
    }
}
