/*
 * Controls a locked metal gate. Plain interaction plays a check dialogue. Using the matching item
 * plays a message, consumes the item, plays a cut sound and opens the door under a black cover.
 * The unlocked state lives in savable.MainGateUnlocked, which is written in delayFadeOutCover,
 * invoked one second after the open animation starts. Level start restores the door animation from
 * that flag, and Update keeps the collider and question mark in step with it every frame.
 */
using UnityEngine;

public class A1_S5_Main_Gate_Logic : MonoBehaviour
{
    public Interactable MainGateInteractable;
    public Animator metalDoorAnimator;
    public ItemInterface unlockItem;
    public BubbleDialogueList unlockDoorMessage;
    public A1_S5_Savable savable;
    public BoxCollider2D metalDoorCollider;
    public BubbleDialogueList checkDialogue;
    public Animator characterAnimator;
    public AudioSource cutWireSound;
    public GameObject questionMark;

    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            MainGateInteractable.interaction += () =>
            {
                if (this.enabled)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;

                    GameCore.instance.dialogueManager.StartBubbleDialogue(checkDialogue, () =>
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;

                    }, null);
                }
            };
            MainGateInteractable.onItemInteraction += (ItemInterface item) =>
            {
                if (this.enabled)
                {
                    // Items are compared by reference; any other item gets the item manager's
                    // default can't-use bubble.
                    if (unlockItem == item)
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                        // LittleCanMonsterController stays forced idle until the cover fades out
                        // in delayFadeOutCover.
                        LittleCanMonsterController.forceIdle();
                        GameCore.instance.dialogueManager.StartBubbleDialogue(unlockDoorMessage, () =>
                                {
                                    GameCore.instance.itemManager.RemoveItem(unlockItem, null);
                                    cutWireSound.Play();
                                    GameCore.instance.blackCoverManager.FadeInBlackCover(0.5f, () =>
                                    {
                                        metalDoorAnimator.Play("metal_doorC_open");
                                        // Invoked by name. The flag is written there, so the gate
                                        // counts as unlocked only once the cover starts to lift.
                                        Invoke("delayFadeOutCover", 1f);

                                    }, DG.Tweening.Ease.Linear);
                                }, null);
                    }
                    else
                    {
                        GameCore.instance.itemManager.ShowDefaultNoUSEDialogueBubble(null);
                    }
                }
            };


            // Plays the open-stay or closed clip on load, so a saved unlock shows without
            // replaying the opening.
            if (savable.MainGateUnlocked.Value)
            {
                metalDoorAnimator.Play("metal_doorC_open_stay");
                metalDoorCollider.enabled = false;
            }
            else
            {
                metalDoorAnimator.Play("metal_doorC_close");
                metalDoorCollider.enabled = true;
            }



        });
    }
    public void delayFadeOutCover()
    {
        savable.MainGateUnlocked.Value = true;
        GameCore.instance.blackCoverManager.FadeOutBlackCover(0.5f, () =>
        {
            LittleCanMonsterController.cancelForceIdle();
            GameStateManager.CurrentState = GameStateManager.GameState.Playing;

        }, DG.Tweening.Ease.Linear,0f);

    }

    // Update is called once per frame
    void Update()
    {
        // Each frame the collider and the question mark follow the flag, overriding any collider
        // setting made elsewhere.
        if (savable.MainGateUnlocked.Value)
        {
            metalDoorCollider.enabled = false;
            questionMark.SetActive(false);
        }
        else
        {
            metalDoorCollider.enabled = true;
            questionMark.SetActive(true);
        }
    }
}
