/*
 * Runs the scene's lamp-and-ghost sequence from the flags in Scene13_Savable. After the bandage is
 * taken, touching the ghost trigger turns the switch off and shuts the lamps one by one over four
 * seconds. Using the switch while the lamps are off reopens them a second later and arms the
 * grandmother trigger. Touching that trigger plays a scare, knocks the player down and marks the
 * ghost as shown. Level start rebuilds the visible state from the same flags, and Update keeps the
 * switch cursor and the health-centre door in step with S13_LampClosed every frame.
 */
using System.Collections.Generic;
using DG.Tweening;
using Parse;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class Scene13_GhostLogoic : MonoBehaviour
{
    public GameObject ghostTriggerOB;
    public PlayerTouchTrigger ghostTrigger;

    public GameObject grandMomTriggerOB;
    public PlayerTouchTrigger grandmMomTrigger;

    /// <summary>
    /// Indexes 0 to 14 are used, so fifteen animators are needed. Index 1 is the lamp that blinks
    /// during the scare.
    /// </summary>
    public List<Animator> LampAnimatorList = new List<Animator>();
    /// <summary>
    /// Indexes 0 to 8 are used: 0 to 7 for single lamps, and 8 for the group that shuts at once.
    /// </summary>
    public List<AudioSource> LampSoundList = new List<AudioSource>();

    public Scene13_Savable savable;

    public Sprite switchOffSprite;
    public Sprite switchOnSprite;
    public SpriteRenderer swtichRenderer;
    public Interactable switchInteractable;
    public Observable switchObservableBefore;
    public Observable switchObservableAfter;

    public GameObject grandMomOb;
    public Animator grandMomAnimator;
    public TeleportScript HealthCenterTeleport;
    public AudioClip grandMaAppearSound;
    public Animator fxAnimator;
    public ProCamera2D proCamera2D;
    public BoxCollider2D healthCenterCollider;
    public AudioLogic_S13 audioLogic;

    public BubbleDialogueList grandMomShockDialogue;

    public GameObject spyNote;

    public SimpleNoteGrabber_Floor noteScript;

    public Scene13_GhostHandLogic ghostHandLogic;

    public GameObject healthDoorOb;
    public GameObject healthDoorLockedOb;

    public BubbleDialogueController playerBubble;
    [TextArea]
    public string PlayerWhatHappennedText;

    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(delegate ()
        {
            //show trigger
            if (savable.BandageGot.Value == true && savable.GhostShown.Value == false)
            {
                ghostTriggerOB.SetActive(true);
                if (savable.S13_LampClosed.Value == true)
                {
                    GameCore.instance.mainCharacterController.run = false;
                    CloseSwitch();
                    CloseAllLamp();
                }
            }

            if (savable.PrepareToShowGhost.Value == true)
            {
                grandMomTriggerOB.SetActive(true);
            }

            //spyNote
            if (savable.GhostShown.Value == true && noteScript.IsTaken() == false)
            {
                spyNote.SetActive(true);
            }
            else
            {
                spyNote.SetActive(false);
            }
        });

        ghostTrigger.triggerEntered += delegate ()
        {
            if (this.enabled == true)
            {
                // Lamps 14 to 8 go out together at 0 s, then lamps 7 down to 0 one every half
                // second until 4 s. LampShut3, at 2.5 s, also starts the hand's chase.
                CloseSwitch();
                Invoke("LampShutMultiple", 0);
                Invoke("LampShut7", 0.5f);
                Invoke("LampShut6", 1);
                Invoke("LampShut5", 1.5f);
                Invoke("LampShut4", 2);
                Invoke("LampShut3", 2.5f);
                Invoke("LampShut2", 3);
                Invoke("LampShut1", 3.5f);
                Invoke("LampShut0", 4f);

                audioLogic.startGhostReachAmb(6);

                ghostTriggerOB.SetActive(false);
            }
        };

        switchInteractable.interaction += delegate ()
        {
            Debug.Log("BandageGot:" + savable.BandageGot.Value + "          LampClosed:" + savable.S13_LampClosed.Value);
            // Acts only after the bandage is taken and while the lamps are off. The health-centre
            // collider is disabled at once, and the lamps reopen one second later.
            if (savable.BandageGot.Value == true && savable.S13_LampClosed.Value == true)
            {
                GameCore.instance.playerCommander.PlayerPlayAnimation("wei_touchSwitch_left", () =>
                {
                });

                healthCenterCollider.enabled = false;

                Invoke("OpenAllLamp", 1);
            }

        };

        grandmMomTrigger.triggerEntered += delegate ()
        {
            Debug.Log("GrandMomTriggered");
            // Fires once per arming: the flag is cleared below, and only OpenAllLamp sets it
            // again. Timeline from the touch: scare at 0.2 s, grandmother hidden at 0.7 s, fall at
            // 0.8 s, dangling lamp at 4.2 s, stand-up at 6.2 s.
            if (savable.PrepareToShowGhost.Value == true)
            {
                fxAnimator.SetTrigger("scare");
                GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                GameCore.instance.mainCharacterController.ForceIdle();
                LampAnimatorList[1].Play("lamp_blink_2");

                Invoke("grandMomShock", 0.2f);
                Invoke("PlayerFall", 0.8f);
                Invoke("HideGrandMom", 0.7f);
                Invoke("PlayerStandUp", 6.2f);
                Invoke("danglingLamp", 4.2f);

                savable.PrepareToShowGhost.Value = false;
                savable.GhostShown.Value = true;

                // Turned back on after OpenAllLamp disabled it, so the teleport is off only while
                // the scare is pending.
                HealthCenterTeleport.enabled = true;
            }

        };
    }


    public void grandMomShock()
    {
        GameCore.instance.GameAudio.playOneShot(grandMaAppearSound, 0);
        grandMomOb.SetActive(true);
        grandMomAnimator.Play("ghostSprint");
        healthCenterCollider.enabled = true;
        // Counted from the trigger touch, the camera pushes to x = -0.7 over 0.1 s at 0.5 s, then
        // eases back to zero over 2 s starting at 1.2 s.
        Invoke("ShakeCamera", 0.3f);
        Invoke("ResetCamera", 1f);
    }

    public void ShakeCamera()
    {
        DOTween.To(() => proCamera2D.OverallOffset, x => proCamera2D.OverallOffset = x, new Vector2(-0.7f, 0), 0.1f).SetEase(Ease.OutQuint);
    }

    public void ResetCamera()
    {
        DOTween.To(() => proCamera2D.OverallOffset, x => proCamera2D.OverallOffset = x, new Vector2(0, 0), 2f).SetEase(Ease.InOutSine);
    }

    public void danglingLamp()
    {
        LampAnimatorList[1].Play("lamp_blink_3");
    }

    public void HideGrandMom()
    {
        grandMomOb.SetActive(false);
    }

    public void PlayerStandUp()
    {
        // Play state and running come back only after both the get-up animation and the dialogue
        // finish.
        GameCore.instance.playerCommander.PlayerPlayAnimation("WayGetUpR", () =>
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
            GameCore.instance.dialogueManager.StartBubbleDialogue(grandMomShockDialogue, () =>
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                GameCore.instance.mainCharacterController.run = true;
            });
        });
    }

    public void PlayerFall()
    {
        GameCore.instance.playerCommander.PlayerPlayAnimation("wayfallR", () =>
        {
        });
    }

    public void CloseSwitch()
    {
        swtichRenderer.sprite = switchOffSprite;
        savable.S13_LampClosed.Value = true;
        // Both observables are off while the lamps are off; OpenAllLamp turns only the "after" one
        // back on.
        switchObservableBefore.enabled = false;
        switchObservableAfter.enabled = false;
    }

    public void OpenAllLamp()
    {
        //stopAllLamp
        LampAnimatorList[0].Play("lamp_blink_stopped_3");
        // Lamp 1 gets a blink animation, while the other fourteen (0 and 2 to 14) get the stopped
        // state.
        LampAnimatorList[1].Play("lamp_blink_1");
        for (int i = 2; i < 15; i++)
        {
            LampAnimatorList[i].Play("lamp_blink_stopped_3");
        }
        switchObservableBefore.enabled = false;
        savable.S13_LampClosed.Value = false;
        swtichRenderer.sprite = switchOnSprite;
        switchObservableAfter.enabled = true;

        // Arms the grandmother trigger, shows it, and turns the health-centre teleport off until
        // the scare happens.
        savable.PrepareToShowGhost.Value = true;
        grandMomTriggerOB.SetActive(true);
        HealthCenterTeleport.enabled = false;

        spyNote.SetActive(true);
    }

    public void CloseAllLamp()
    {
        for (int i = 14; i >= 0; i--)
        {
            LampAnimatorList[i].Play("lamp_closed");
        }
    }

    public void LampShutMultiple()
    {
        LampSoundList[8].Play();
        // Covers lamps 14 down to 8, seven lamps in all, with the one shared sound at index 8.
        for (int i = 14; i > 7; i--)
        {
            LampAnimatorList[i].Play("lamp_closed");
        }
    }

    public void LampShut7()
    {
        LampSoundList[7].Play();
        LampAnimatorList[7].Play("lamp_closed");
    }

    public void LampShut6()
    {
        LampSoundList[6].Play();
        LampAnimatorList[6].Play("lamp_closed");
    }

    public void LampShut5()
    {
        LampSoundList[5].Play();
        LampAnimatorList[5].Play("lamp_closed");
    }

    public void LampShut4()
    {
        LampSoundList[4].Play();
        LampAnimatorList[4].Play("lamp_closed");
    }

    public void LampShut3()
    {
        LampSoundList[3].Play();
        LampAnimatorList[3].Play("lamp_closed");
        ghostHandLogic.startToChase();
        // The player's bubble shows the text for 3 seconds, until DisableText turns it off.
        playerBubble.SetOnMission(true);
        playerBubble.SetDialogueText(PlayerWhatHappennedText);
        playerBubble.side = DialoguerManager.Side.BasedOnPlayerBack;
        Invoke("DisableText", 3);
    }

    public void DisableText()
    {
        playerBubble.SetOnMission(false);
    }

    public void LampShut2()
    {
        LampSoundList[2].Play();
        LampAnimatorList[2].Play("lamp_closed");
    }

    public void LampShut1()
    {
        LampSoundList[1].Play();
        LampAnimatorList[1].Play("lamp_closed");
    }

    public void LampShut0()
    {
        LampSoundList[0].Play();
        LampAnimatorList[0].Play("lamp_closed");
    }

    // Update is called once per frame
    public void Update()
    {
        switchInteractable.cursorType = CursorManager.CursorType.Default;
        // The switch shows the lamp cursor exactly when its handler would act: the bandage is
        // taken and the lamps are off.
        if (savable.BandageGot.Value == true && savable.S13_LampClosed.Value == true)
        {
            switchInteractable.cursorType = CursorManager.CursorType.Lamp;
        }
        else
        {
            switchInteractable.cursorType = CursorManager.CursorType.Default;
        }

        //adjust healthDoorLocked
        if (savable.S13_LampClosed.Value == true)
        {
            healthDoorLockedOb.SetActive(true);
            healthDoorOb.SetActive(false);
        }
        else
        {
            healthDoorLockedOb.SetActive(false);
            healthDoorOb.SetActive(true);
        }
    }


}
