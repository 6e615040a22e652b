/*
 * Drives the mirror in the S18 room once the level has started. Clicking it plays a longer
 * dialogue the first time and a short bubble dialogue on later clicks. Update keeps the question
 * mark and cursor in step with the saved mirror flag every frame. The flags live on the
 * A1_S18_savable shared with the ray room script, so the mirror dialogue can read whether the door
 * and garbage can were already checked there.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using pseudoSinCos;
using DG.Tweening;

public class A1_S18_mirror_logic : MonoBehaviour
{
    public A1_S18_savable savable;
    public Interactable mirrorInteractable;
    public LiHeuiDialogueList dialogueList;
    public BubbleDialogueList afterCheckDialogue;
    public BubbleDialogueList allCheckedDialogue;
    public GameObject questionHint;
    // Start is called before the first frame update
    void Start()
    {
        // The handler is attached only after GameCore raises OnLevelStarted, so the mirror does
        // nothing before the level starts.
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            mirrorInteractable.interaction += delegate ()
            {
                if (savable.mirrorChecked.Value == false)
                {
                    // State goes to Dialogue before any dialogue starts, and each branch restores
                    // Playing only in a completion callback.
                    GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                    GameCore.instance.LiHueiController.PlayList(dialogueList, delegate ()
                    {
                        // The flag is set only after the dialogue list finishes, so the hint and
                        // cursor in Update change only then.
                        savable.mirrorChecked.Value = true;
                        // If the mirror is the last of the three checks, the all-checked bubble
                        // plays at once and Playing returns after it; otherwise Playing returns
                        // immediately.
                        if (savable.doorChecked.Value && savable.garbageCanChacked.Value)
                        {
                            GameCore.instance.dialogueManager.StartBubbleDialogue(allCheckedDialogue, delegate ()
                            {
                                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                            });
                            
                        } else
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                        }
                    });
                    
                }
                else
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                    GameCore.instance.dialogueManager.StartBubbleDialogue(afterCheckDialogue, delegate ()
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                    });
                }

            };
        });
    }

    // Update is called once per frame
    void Update()
    {
        // Recomputed every frame from the saved flag, so a loaded save with mirrorChecked true
        // shows no hint and the Check cursor from the first frame.
        if (!savable.mirrorChecked.Value)
        {
            questionHint.SetActive(true);
            mirrorInteractable.cursorType = CursorManager.CursorType.Grab;
        } else
        {
            questionHint.SetActive(false);
            mirrorInteractable.cursorType = CursorManager.CursorType.Check;
        }
    }
}
