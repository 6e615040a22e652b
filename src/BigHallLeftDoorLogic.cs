/*
 * Keeps the big hall's left door in step with saved progress. Start reads flags on the linked
 * BigHallRayLogic and the saved unlock flag to choose which of the door, the sequencer trigger and
 * the black-screen interactable are enabled. The public methods switch among these three and move
 * the ray character, and AfterDoorUnlocked records the unlock and leaves the door as the enabled
 * interactable.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BigHallLeftDoorLogic : MonoBehaviour {
    [TextArea]
    public List<string> dialogueText;
    public DoorLogic door;
    public BigHallRayLogic fongLogic;
    public Transform fongStartKeyPos;
    public BigHallRayLogic rayLogic;
    public RayController rayController;
    public GameObject rayGameObject;
    public SpriteRenderer rayRenderer;
    public SequencerInteractable sequencerTrigger;
    public SavableBoolean IsLeftDoorUnlocked;
    public BlackScreenScripter blackScreenScritp;

    private void Start() {
        if (this.fongLogic.FongWaked.Value) {
            this.SwitchLockedMessageDialogue();
        }
        // Once the necklace is got but the door is still locked, the sequencer trigger takes over
        // from both the door and the black-screen interactable.
        if (this.fongLogic.NecklaceGot.Value && !this.IsLeftDoorUnlocked.Value) {
            this.sequencerTrigger.enabled = true;
            this.blackScreenScritp.enabled = false;
            this.door.enabled = false;
        }
        // The door's own saved unlock flag is written here on every load, so it always follows
        // IsLeftDoorUnlocked.
        if (this.IsLeftDoorUnlocked.Value) {
            this.AfterDoorUnlocked();
        } else {
            this.door.isUnlocked.Value = false;
        }
    }

    public void SwitchLockedMessageDialogue() {
        this.door.LockedMessage = this.dialogueText;
    }

    private void Update() {
    }

    public void UpdatePlayerPos() {
        GameCore.instance.mainCharacterController.UpdateLinePosition();
        GameCore.instance.mainCharacterController.ForceIdle();
    }

    public void SetFongToTargetPosition() {
        this.rayLogic.StopAllAction();
        // Tweens on the ray transform are killed before the move, so a running tween cannot pull
        // it away from fongStartKeyPos.
        this.rayController.transform.DOKill(false);
        this.rayController.FaceLeft();
        this.rayController.ForceIdle();
        this.rayRenderer.sortingLayerName = "Character";
        this.rayGameObject.transform.position = this.fongStartKeyPos.position;
    }

    public void StartSequencer() {
        this.sequencerTrigger.enabled = true;
        this.sequencerTrigger.RunManuallyWithoutMove();
    }

    public void ChangeToBlackScreenInteractable() {
        this.blackScreenScritp.enabled = true;
        this.door.enabled = false;
    }

    public void AfterDoorUnlocked() {
        this.IsLeftDoorUnlocked.Value = true;
        this.sequencerTrigger.enabled = false;
        this.door.isUnlocked.Value = true;
        this.door.enabled = true;
        this.blackScreenScritp.enabled = false;
        // The ray character's object is hidden once the door is open.
        this.rayController.gameObject.SetActive(false);
    }

    public void ChangeToSequencerInteractable() {
        this.sequencerTrigger.enabled = true;
        this.blackScreenScritp.enabled = false;
    }
}
