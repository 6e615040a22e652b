/*
 * Runs the ray character's speech bubbles outside the big hall. Start schedules timed ambient
 * lines by method name with Invoke, choosing how many from a saved count, and hooks the
 * character's Interactable for talking and item use. Each bubble goes through the shared
 * BubbleDialogueController and is closed by a later closeDialogue call, and two saved counters in
 * BigHallOutDoorSavable pick which talkDialogue node is shown.
 */
using DialogueTree;
using UnityEngine;

public class BigHallOutDoorRayLogic : MonoBehaviour {
    public BubbleDialogueList talkDialogue;
    public BubbleDialogueController dialogueController;
    public Interactable rayInteraction;
    public BigHallOutDoorSavable allSavable;

    private void Start() {
        // A count of 0 schedules nodes 0 and 1, and each shown line adds 1. A load with the count
        // at 1 then replays only node 1, and a count of 2 or more schedules nothing.
        if (this.allSavable.fongRandomDialogueCount.Value < 1f) {
            base.Invoke("playFirstDialogue", 4f);
            base.Invoke("closeDialogue", 7f);
            base.Invoke("playSecondDialogue", 9f);
            base.Invoke("closeDialogue", 12f);
        } else if (this.allSavable.fongRandomDialogueCount.Value < 2f) {
            base.Invoke("playSecondDialogue", 4f);
            base.Invoke("closeDialogue", 7f);
        }
        // Talking does nothing while this component is disabled. The first talk shows node 2 and
        // raises the counter, and later talks show node 3.
        this.rayInteraction.interaction += delegate () {
            if (base.enabled) {
                Debug.Log("allSavable.fongTalkedDialogueCount.Value:" + this.allSavable.fongTalkedDialogueCount.Value);
                GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceRay);
                if (this.allSavable.fongTalkedDialogueCount.Value < 1f) {
                    this.playInteractDialogue1();
                } else {
                    this.playInteractDialogue2();
                }
            }
        };
        this.rayInteraction.onItemInteraction += delegate (ItemInterface item) {
            GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
            // Item use cancels every pending timed line and closes any open bubble before the item
            // interaction runs. Its callback sets the state back to Playing and has the ray follow
            // again.
            base.CancelInvoke();
            this.closeDialogue();
            GameCore.instance.rayItemInteractionManager.StartRayInteraction(item, delegate () {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                GameCore.instance.rayControl.StartFollow();
            }, true);
        };
    }

    public void playInteractDialogue1() {
        // CancelInvoke also drops the pending ambient lines, so none of them replaces this reply.
        base.CancelInvoke();
        this.dialogueController.SetOnMission(true);
        this.dialogueController.SetSide("BasedOnPlayerBack");
        this.dialogueController.SetDialogueText(this.talkDialogue.nodes[2].content);
        this.allSavable.fongTalkedDialogueCount.Value++;
        base.Invoke("closeDialogue", 3f);
    }

    public void playInteractDialogue2() {
        base.CancelInvoke();
        this.dialogueController.SetOnMission(true);
        this.dialogueController.SetSide("BasedOnPlayerBack");
        this.dialogueController.SetDialogueText(this.talkDialogue.nodes[3].content);
        base.Invoke("closeDialogue", 3f);
    }

    public void playFirstDialogue() {
        this.dialogueController.SetOnMission(true);
        this.dialogueController.SetSide("BasedOnPlayerBack");
        this.dialogueController.SetDialogueText(this.talkDialogue.nodes[0].content);
        this.allSavable.fongRandomDialogueCount.Value++;
    }

    public void closeDialogue() {
        this.dialogueController.SetOnMission(false);
    }

    public void playSecondDialogue() {
        this.dialogueController.SetOnMission(true);
        this.dialogueController.SetSide("BasedOnPlayerBack");
        this.dialogueController.SetDialogueText(this.talkDialogue.nodes[1].content);
        this.allSavable.fongRandomDialogueCount.Value++;
    }

    private void Update() {
    }
}
