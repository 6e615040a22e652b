/*
 * A stroller event is driven by saved flags, a touch trigger and an interactable. Each level start
 * picks the stroller's animation state from the flags. Touching the trigger after activation plays
 * the fast move. Interacting runs a bubble dialogue, with a check animation first until
 * StrollerChecked is saved.
 */
using UnityEngine;
using System.Timers;
using EasyEditor;

public class scene14_strollerLogic : MonoBehaviour {

    public Animator strollerAnimator;
    public Scene14_Savable savable;
    public Interactable strollerInteractable;
    public BubbleDialogueList  strollBubbleDialogue;
    public PlayerTouchTrigger trigger;
    public BoxCollider2D creepCollider;
    public AudioSource strollerSound;
    public AudioClip searchStrollerSound;
    public AudioClip strollerMoveSlowSound;
    public AudioClip strollerMoveFastSound;

    // Use this for initialization
    void Start () {

        GameCore.instance.OnLevelStarted.AddListener(() => {
           // A first entry only sets SecondTimeIn, so the stroller stays idle until a later entry
           // not caused by a ghost death. The ghost flag is cleared afterwards in every case.
           if(savable.SecondTimeIn.Value && !savable.S13_KilledByGhost.Value)
            {

                if (!savable.StrollerActivated.Value)
                {  
                    strollerAnimator.Play("strollerInit");
                    // strollerCreep is invoked by its name string, so renaming that method
                    // silently breaks this call.
                    Invoke("strollerCreep", 0.3f);
                    savable.StrollerActivated.Value = true;
                    trigger.enabled = true;
                    creepCollider.enabled = true;
                }
                else if (trigger.IsTriggeredBefore())
                {
                    // Once the trigger has fired before, the second stop pose is shown without
                    // re-enabling the trigger or the creep collider.
                    strollerAnimator.Play("stroller_stopSecond");
                }
                else if (savable.StrollerActivated.Value)
                {
                    strollerAnimator.Play("strollerStop_firstTime");
                    trigger.enabled = true;
                    creepCollider.enabled = true;
                }
            }
            else {
                savable.SecondTimeIn.Value = true;
            }

            savable.S13_KilledByGhost.Value = false;
        });

        trigger.triggerEntered += () => {
            if (this.enabled)
            {
                // The fast move plays only after activation and while IsTriggeredBefore is false.
                if (savable.StrollerActivated.Value && !trigger.IsTriggeredBefore())
                {
                    strollerSound.clip  = strollerMoveFastSound;
                    strollerSound.volume = 1;
                    strollerSound.Play();
                    strollerAnimator.Play("stroller_secondTime");
                }
            }
        };
        strollerInteractable.interaction += () => {

            if (this.enabled)
            {
                if (!savable.StrollerChecked.Value)
                {
                    strollerSound.clip = searchStrollerSound;
                    strollerSound.volume = 0.15f;
                    strollerSound.Play();
                    // The Dialogue state holds through the animation and the dialogue, and it
                    // returns to Playing only in the dialogue's completion callback.
                    GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                    GameCore.instance.playerCommander.PlayerPlayAnimation("CheckU", () => {
                        GameCore.instance.dialogueManager.StartBubbleDialogue(strollBubbleDialogue, () => {
                            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                            savable.StrollerChecked.Value = true;
                        }, null, true, 1f);
                    }, true, 0f, 0f);
                }
                else
                {
                    // After the first check, the animation is skipped and only the dialogue runs
                    // again.
                    GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                    GameCore.instance.dialogueManager.StartBubbleDialogue(strollBubbleDialogue, () => {
                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                        savable.StrollerChecked.Value = true;
                    }, null, true, 1f);
                }
            }
        };
    }

    [Inspector]
    public void strollerCreep()
    {
        strollerSound.clip = strollerMoveSlowSound;
        strollerSound.volume = 1;
        // The argument to Play is a start delay counted in samples.
        strollerSound.Play(300);
        strollerAnimator.SetBool("ShowCreep", true);
        trigger.enabled = true;
    }


    // Update is called once per frame
    void Update () {




	}
}
