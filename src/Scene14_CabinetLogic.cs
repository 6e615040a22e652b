/*
 * Handles the locked cabinet, using flags on the shared Scene14_Savable. The first tap while it is
 * locked marks CabinetChecked and plays the locked clip, the CheckR animation and a dialogue;
 * later taps show the locked or the unlocked dialogue. Dropping unlockItem before BandageGot sets
 * BandageGot and CabinetUnlocked at once and hides the door on a timer. It then chains the
 * animation, a dialogue, the bandage pickup and finally CabinetOpened and Playing. Level start
 * hides the door when CabinetOpened is set.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using DG.Tweening;

public class Scene14_CabinetLogic : MonoBehaviour
{
    //component
    public Scene14_Savable savable;
    public GameObject cabinetDoor;
    public Interactable interactable;
    public ItemInterface unlockItem;
    public ItemInterface bandageItem;

    public BubbleDialogueList lockedDialogue;
    public BubbleDialogueList unlockedDialogue;
    public BubbleDialogueList beforeCheckDialogue;
    public BubbleDialogueList beforeBandageList;

    public AudioSource cabinetSound;
    public AudioClip unlockCabinet;
    public AudioClip lockedSound;

    private void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(delegate
        {
            if (savable.CabinetOpened.Value)
            {
                cabinetDoor.SetActive(false);
            }
        });

        interactable.interaction += delegate
        {
            if (!enabled)
            {
                return;
            }
            else{
                Debug.Log("CabinetUnlocked:"+savable.CabinetUnlocked.Value);
                if(!savable.CabinetUnlocked.Value){
                    Debug.Log("CabinetChecked:"+savable.CabinetChecked.Value);
                    if(savable.CabinetChecked.Value==false){
                        // Set before the animation, so every later tap while the cabinet is still
                        // locked goes to lockedDialogue instead.
                        savable.CabinetChecked.Value = true;
                        cabinetSound.clip = lockedSound;
                        cabinetSound.volume = 0.3f;
                        cabinetSound.Play();
                        GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                        GameCore.instance.playerCommander.PlayerPlayAnimation("CheckR",delegate
                        {
                            GameCore.instance.dialogueManager.StartBubbleDialogue(beforeCheckDialogue, delegate
                            {
                                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                            }, null, true, 1f);
                        },true, 0.0f, 0.0f);
                    }else{
                        // These two dialogues pass no completion callback and leave the game state
                        // untouched.
                        GameCore.instance.dialogueManager.StartBubbleDialogue(lockedDialogue, null, null, true, 1f);
                    }
                }else{
                    GameCore.instance.dialogueManager.StartBubbleDialogue(unlockedDialogue, null, null, true, 1f);
                }
            }
        };
        interactable.onItemInteraction += delegate (ItemInterface item)
        {
            if (!enabled)
            {
                return;
            }
            else {
                Debug.Log("WTFFFFFFFFFF");
                // The BandageGot guard makes this a one-time sequence; any other item, or the
                // unlock item afterwards, gets no response at all.
                if(item == unlockItem && !savable.BandageGot.Value)
                {
                    Debug.Log("WTFFFFFFFFFF2");
                    GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                    savable.BandageGot.Value = true;
                    // Invoke finds openCabinetSprite by name, so renaming that method silently
                    // stops the door hiding. The door goes at 1.3 s, while the unlock clip starts
                    // at 0.5 s.
                    Invoke("openCabinetSprite",1.3f);
                    savable.CabinetUnlocked.Value = true;
                    cabinetSound.clip = unlockCabinet;
                    cabinetSound.volume = 0.5f;
                    cabinetSound.PlayDelayed(0.5f);
                    GameCore.instance.playerCommander.PlayerPlayAnimation("CheckR",delegate
                    {
                        GameCore.instance.dialogueManager.StartBubbleDialogue(beforeBandageList, delegate
                        {
                        // Removes the unlock item only if the mystery box is already open, the
                        // mirror of the BandageGot check in the box script.
                        if(savable.MysteryBoxOpen.Value)
                        {
                            GameCore.instance.itemManager.RemoveItem(unlockItem,null);
                        }
                        GameCore.instance.itemManager.AddItem(bandageItem, delegate
                        {
                            // CabinetOpened is what level start reads, and it is set only once the
                            // bandage has been added.
                            savable.CabinetOpened.Value = true;
                            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                        }, true, -1);
                        }, null, true, 1f);
                    },true, 0.0f, 0.0f);
                }
            }

        };
    }
    public void openCabinetSprite()
    {
        cabinetDoor.SetActive(false);
    }

    private void Update()
    {

    }

}
