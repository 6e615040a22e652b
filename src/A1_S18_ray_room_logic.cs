/*
 * Runs the rest of the S18 room. Clicking the door or garbage can only sets its saved flag on the
 * shared A1_S18_savable. Update swaps each question mark and cursor by flag and shows the
 * go-to-sleep object once all three flags, including the mirror's, are set. Answering yes to the
 * sleep question fades to black over 3 seconds, fades music and the argue sound over 4 seconds,
 * then after 1.5 seconds plays the after-sleep dialogue and teleports.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using pseudoSinCos;
using DG.Tweening;

public class A1_S18_ray_room_logic : MonoBehaviour
{
    public Interactable doorInteractable;
    public Interactable garbageCanInteractable;
    public GameObject goToSleepOb;
    public Interactable goToSleepInteractable;
    public A1_S18_savable savable;
    public BubbleDialogueList sleepDialogue;
    public LiHeuiDialogueList afterSleepDialogue;
    public LiHeuiController middleLiHeui;
    public SpriteRenderer blackScreen;
    public SpriteRenderer logoSprite;
    public BubbleDialogueList allCheckedDialogue;
    public TeleportScript teleportScript;
    public GameObject garbageQuestion;
    public GameObject doorQuestion;
    public AudioSource argueSrc;

    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            // Clicking sets the flag with no dialogue, and Update picks up the change on the next
            // frame.
            doorInteractable.interaction += delegate()
            {
                savable.doorChecked.Value = true;
            };

            garbageCanInteractable.interaction += delegate ()
            {
                savable.garbageCanChacked.Value = true;
            };

            goToSleepInteractable.interaction += delegate ()
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                // The first callback is empty, so the yes/no answer callback alone decides between
                // ending the scene and returning to Playing.
                GameCore.instance.dialogueManager.StartBubbleDialogue(sleepDialogue, delegate () { }, delegate(bool answer) {
                    if (answer)
                    {
                        blackScreen.DOFade(1f, 3f).OnComplete(() =>
                        {
                            // Called with the same 4 second length as the argue source fade below.
                            GameCore.instance.GameAudio.stopMusicAmbience(0f, true, 4f);
                            argueSrc.DOFade(0f, 4f);
                            // Invoke finds the method by its name string, so renaming
                            // delayShowLiHuei breaks this call without a compile error.
                            Invoke("delayShowLiHuei", 1.5f);
                        });
                    } else
                    {
                        // A no answer only restores Playing, and the sleep object stays active for
                        // another try.
                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                    }
                });
            };
        });
    }

    // Update is called once per frame
    void Update()
    {
        // This method only ever switches the object on, so once all three flags are true it stays
        // visible.
        if (savable.doorChecked.Value && savable.garbageCanChacked.Value && savable.mirrorChecked.Value)
        {
            goToSleepOb.SetActive(true);
        }
        if (!savable.garbageCanChacked.Value)
        {
            garbageQuestion.SetActive(true);
            garbageCanInteractable.cursorType = CursorManager.CursorType.Grab;
        }
        else
        {
            garbageQuestion.SetActive(false);
            garbageCanInteractable.cursorType = CursorManager.CursorType.Check;
        }

        if (!savable.doorChecked.Value)
        {
            doorQuestion.SetActive(true);
            doorInteractable.cursorType = CursorManager.CursorType.Grab;
        }
        else
        {
            doorQuestion.SetActive(false);
            doorInteractable.cursorType = CursorManager.CursorType.Check;
        }
    }

    /// <summary>
    /// Only when all three flags are true does this turn the character to face left, play the
    /// all-checked bubble and restore Playing afterwards. With any flag false it does nothing.
    /// </summary>
    public void showAllCheckedDialogue()
    {
        if (savable.doorChecked.Value && savable.garbageCanChacked.Value && savable.mirrorChecked.Value)
        {
            Debug.Log("WTFFFFFFFFFFFFFFFFFFF");
            GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
            GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceLeft);
            GameCore.instance.dialogueManager.StartBubbleDialogue(allCheckedDialogue, delegate ()
            {
                
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
            });
            
        }
        
    }

    public void delayShowLiHuei()
    {
        // The teleport happens only once the after-sleep dialogue list finishes.
        middleLiHeui.PlayList(afterSleepDialogue, delegate ()
        {
            teleportScript.MenuallyTeleport();
        });
    }

    /// <summary>
    /// Fades the logo out over 3 seconds and returns to the title screen only after the fade
    /// completes.
    /// </summary>
    public void hideLogo()
    {
        logoSprite.DOFade(0f, 3f).OnComplete(() =>
        {
            GameCore.instance.BackToTitle();
        });
    }
}
