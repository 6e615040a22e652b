/*
 * Swaps a locked door for an unlocked one once the right inventory item is used on it. Using that
 * item on the locked door plays a dialogue, a sound and a fade to black. While the screen is
 * black, the item is consumed and the saved unlock flag is set. Update reads that flag every frame
 * to choose which door and drawing objects are active, so the swap happens out of sight.
 * resumeBlackCover then fades back in and returns control to the player.
 */
using DG.Tweening;
using UnityEngine;

public class A1_S3_JanitorDoor : MonoBehaviour
{
    public A1_S3_savable savable;
    public GameObject lockedJanitorDoor;
    public GameObject unlockedJanitorDoor;
    public Interactable lockedJanitorDoorInteract;
    public ItemInterface unlockJanitorDoorItem;

    public BubbleDialogueList unlockDoorDialogue;

    public GameObject drawingOb;
    public GameObject cancelDrawingOb;

    public AudioClip paintThinnerSFX;

    public void CheckShowHint()
    {

        // The counter is set only when the unlock item is in the inventory; otherwise it is left
        // as it is.
        if (GameCore.instance.itemManager.myItems.Contains(unlockJanitorDoorItem))
        {
            GameCore.instance.itemManager.ShowCounter = 5;
        }
    }

    // Use this for initialization
    void Start()
    {

        lockedJanitorDoorInteract.onItemInteraction += (item) =>
        {
            // The handler stays registered on the door even while this component is disabled, so
            // this check is what switches it off.
            if (enabled)
            {
                if (item == unlockJanitorDoorItem)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                    GameCore.instance.dialogueManager.StartBubbleDialogue(unlockDoorDialogue, () =>
                    {

                        GameCore.instance.GameAudio.playOneShot(paintThinnerSFX, 0, 0.3f);
                        GameCore.instance.blackCoverManager.FadeInBlackCover(() =>
                        {
                            GameCore.instance.itemManager.RemoveItem(unlockJanitorDoorItem);
                            savable.janitorDoorUnlocked.Value = true;
                            // Invoke calls the method by name after one second, so renaming
                            // resumeBlackCover would leave the screen black and the state in
                            // Dialogue.
                            Invoke("resumeBlackCover", 1);
                        });
                    });
                }
                else
                {
                    GameCore.instance.itemManager.ShowDefaultNoUSEDialogueBubble();
                }
            }
        };
    }

    public void resumeBlackCover()
    {
        GameCore.instance.blackCoverManager.FadeOutBlackCover(() =>
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (savable.janitorDoorUnlocked.Value)
        {
            lockedJanitorDoor.SetActive(false);
            unlockedJanitorDoor.SetActive(true);

            drawingOb.SetActive(false);
            cancelDrawingOb.SetActive(true);


        }
        else
        {
            lockedJanitorDoor.SetActive(true);
            unlockedJanitorDoor.SetActive(false);

            drawingOb.SetActive(true);
            cancelDrawingOb.SetActive(false);
        }

    }
}
