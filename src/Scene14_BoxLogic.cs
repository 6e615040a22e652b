/*
 * Restores and drives the mystery box from flags on the shared Scene14_Savable. When
 * OnLevelStarted fires, it shows the box once KeyGot is set and swaps in the opened sprite if
 * MysteryBoxOpen is set. A plain tap plays one of two bubble dialogues, depending on whether the
 * box is open. Dropping keyItem on a closed box runs openBox, which chains the player animation,
 * the sprite swap, a dialogue and a notebook page. Every branch first moves GameStateManager to
 * Dialogue or Animating and sets it back to Playing in the last callback of its chain.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using DG.Tweening;

public class Scene14_BoxLogic : MonoBehaviour
{
    //component
    public Scene14_Savable savable;
    public GameObject mysteryBox;
    public SpriteRenderer boxRenderer;
    public Sprite boxOpenedSprite;
    public Sprite boxClosedSprite;
    public BubbleDialogueList boxDialougeList;
    public BubbleDialogueList boxOpenedList;

    public BubbleDialogueList afterOpenList;
    public Interactable boxInteractable;
    public NotePageInterface notepage;

    public AudioSource boxSound;
    public AudioClip searchBox;
    public ItemInterface keyItem;

    private void Start()
    {
        // The box object is only ever activated here, so while KeyGot is false it keeps whatever
        // active state the scene gives it.
        GameCore.instance.OnLevelStarted.AddListener(delegate
        {
            if (savable.KeyGot.Value)
            {
                mysteryBox.SetActive(true);
            }

            if (savable.MysteryBoxOpen.Value)
            {
                boxRenderer.sprite = boxOpenedSprite;
            }
        });


        boxInteractable.interaction += delegate
        {
            // Handlers stay subscribed for the component's lifetime; disabling the component is
            // what mutes them.
            if (!enabled)
            {
                return;
            }
            if(!savable.MysteryBoxOpen.Value)
            {
                boxSound.Play();
                GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                GameCore.instance.dialogueManager.StartBubbleDialogue(boxDialougeList, delegate
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                }, null, true, 1f);
            }else{
                GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                GameCore.instance.dialogueManager.StartBubbleDialogue(boxOpenedList, delegate
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                }, null, true, 1f);
            }
        };
        boxInteractable.onItemInteraction += delegate (ItemInterface item)
        {
            if (!enabled)
            {
                return;
            }
            else {
                // Compared by reference, so only that exact ItemInterface opens the box; any other
                // item falls through to the default bubble below.
                if(item == keyItem)
                {
                    if(!savable.MysteryBoxOpen.Value)
                    {
                        boxSound.Play();
                        openBox();
                    }else{
                        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                        GameCore.instance.dialogueManager.StartBubbleDialogue(boxOpenedList, delegate
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                        }, null, true, 1f);
                    }
                    
                }else{
                    GameCore.instance.itemManager.ShowDefaultNoUSEDialogueBubble(delegate
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                    });
                }
            }

        };
    }

    public void openBox()
    {
        // The flag is written before the animation starts, so a tap arriving during the sequence
        // already takes the opened-box branch.
        savable.MysteryBoxOpen.Value = true;
        GameStateManager.CurrentState = GameStateManager.GameState.Animating;
        GameCore.instance.GameAudio.playOneShot(searchBox, 0.0f, 1f, false);
        GameCore.instance.playerCommander.PlayerPlayAnimation("CheckU", delegate
        {
            // The key leaves the inventory only once BandageGot is also true; the cabinet script
            // makes the matching MysteryBoxOpen check before removing its unlock item.
            if (savable.BandageGot.Value)
            {
                GameCore.instance.itemManager.RemoveItem(keyItem,null);
            }
            boxRenderer.sprite = boxOpenedSprite;

            // Control returns to Playing only after the dialogue and then the notebook page have
            // both finished.
            GameCore.instance.dialogueManager.StartBubbleDialogue(afterOpenList, delegate
            {
                GameCore.instance.noteBookManager.AddNoteBookPage(notepage, delegate
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                }, true, NotebookManager.NotebookMode.note, null);
            }, null, true, 1f);
        }, true, 0.0f, 0.0f);
    }

    private void Update()
    {

    }

}
