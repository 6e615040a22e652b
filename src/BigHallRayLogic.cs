/*
 * Runs the big-hall companion character through its story states, which are stored in FongWaked,
 * NecklaceGot and TalkedCount. A level-start listener places the character from those saved
 * values. Click and item handlers then move the story on: waking it, talking to it, or handing
 * over the necklace. While it is awake and has no necklace, RandomAnAction keeps an idle loop
 * going. Each routine walks to a waypoint, crossing the stairs by chained DOTween moves when
 * needed, then shows murmur bubbles and schedules the next step with Invoke. StopAllAction cancels
 * every pending Invoke, so any interaction breaks the loop until something restarts it.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Yarn.Unity;
using WellFired;
using DarkTonic.MasterAudio;

public class BigHallRayLogic : MonoBehaviour {

    /// <summary>
    /// Saved flag for the necklace handover. Once it is true, level start puts the character at
    /// fongGetKeyPos and clicks run TalkAfterGetNecklace only.
    /// </summary>
    public SavableBoolean NecklaceGot;
    /// <summary>
    /// Saved flag set in FongStandUp. While it is false, level start sets up the sleeping-on-chair
    /// state and clicks follow the wake-up path.
    /// </summary>
    public SavableBoolean FongWaked;
    /// <summary>
    /// Talk counter stored as a float. While awake without the necklace, 0 runs OfferHelpProtrait,
    /// 1 plays PreNecklaceSequences[0], and 2 or more runs LastDialogue. It never goes above 2.
    /// </summary>
    public SavableFloat TalkedCount;

    public RayController rayController;
    public BubbleDialogueController dialogueController;
    public BubbleDialogueController playerDialogueController;

    /// <summary>
    /// Spots used by the story: the chair while asleep, the start point after waking, where the
    /// player stands to wake the character, and the resting point after the necklace.
    /// </summary>
    public Transform fongSleepingPos;
    public Transform fongInitPos;
    public Transform wakeFongPos;
    public Transform playerTransform;
    public Transform fongGetKeyPos;

    public ItemInterface necklaceItem;

    public GameObject fongGameObject;
    public SpriteRenderer fongHead;

    public USSequencer afterGetNecklaceSequence;

    /// <summary>
    /// Indexed by TalkedCount minus one. The only branch that reaches it has a count of 1, so index
    /// 0 is the one played.
    /// </summary>
    public List<USSequencer> PreNecklaceSequences;

    /// <summary>
    /// Only the x of each point is used. Index 0 is for SeeOutSide, 1 for DoWhin and 2 for
    /// QuestionStage.
    /// </summary>
    public List<Transform> PreNecklaceWayPoints;
    /// <summary>
    /// Stair paths. Index 0 is the foot on the floor, 1 and 2 are the legs in between, and 3 is the
    /// top on the stage. Climbing visits 1, 2, 3 and descending visits 2, 1, 0.
    /// </summary>
    public List<Transform> UpStairLeftWayPoints;
    public List<Transform> UpStairRightWayPoints;

    /// <summary>
    /// Bubble texts by index: 0 and 1 for bad weather, 2 for whining and LastDialogue, 3 for
    /// questioning, 4 after waking. At least five nodes are needed.
    /// </summary>
    public BubbleDialogueList rayMurmur;
    public BubbleDialogueList wakeRayUp;

    [Header("Reference")]
    public Interactable interactable;
    public Animator animator;
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Its IsOnStage is compared with this class's own IsOnStage to gate interactions and the ray
    /// collider.
    /// </summary>
    public BigHallWayLogic wayLogic;
    public MainCharacterController wayController;

    public LiHeuiController liHeuiController;
    public LiHeuiDialogueList wakeUpFongDialogue;
    public LiHeuiDialogueList helpFongDialogue;
    public LiHeuiDialogueList giveFongNecklaceDialogue;

    public BigHallLeftDoorLogic LeftDoorLogic;

    public BoxCollider2D chairCollider;

    public BigHallAudioLogic audioLogic;

    public BoxCollider2D rayCollider;

    public Observable rayObservable;

    public FongFootStepSound fongAudio;

    /// <summary>
    /// True while the character is on the stage level. The sleeping setup and the end of each stair
    /// tween set it.
    /// </summary>
    private bool IsOnStage;
    /// <summary>
    /// True while a murmur routine has its bubble up. CloseDialogue clears it, and LastDialogue
    /// checks it to decide whether to restart the loop.
    /// </summary>
    private bool IsRandomActing;
    /// <summary>
    /// True during a stair tween chain. It blocks both handlers and disables the collider in Update
    /// while the character is between levels.
    /// </summary>
    private bool IsWalkingOnStair;
    /// <summary>
    /// Starts at 0, so the first random pick can never be the DoWhin routine.
    /// </summary>
    private int lastTimeRandomAction;
    private bool IsReadyUnlockDoor;

    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(delegate {
            // Asleep: the character sits on the chair in the background layer and counts as on
            // stage. Disabling this component makes both handlers return early and stops Update
            // until BeforeWakeGoUpStair enables it again.
            if (!FongWaked.Value)
            {
                fongGameObject.transform.position = fongSleepingPos.position;
                chairCollider.enabled = false;
                rayController.rayState = RayController.RayState.Acting;
                animator.enabled = true;
                animator.Play("raySleepOnChair");
                spriteRenderer.sortingLayerName = "Background1";
                fongHead.sortingLayerName = "Background1";
                IsOnStage = true;
                rayObservable.enabled = true;
                // While disabled, Update does not run, so rayCollider keeps whatever state it had.
                enabled = false;
                interactable.cursorType = CursorManager.CursorType.Check;
                interactable.interactType = Interactable.InteractType.ToMousePosition;
                interactable.facing = MainCharacterController.MoveState.FaceIn;
            }
            else
            {
                fongGameObject.transform.position = fongInitPos.position;
                if (!NecklaceGot.Value)
                {
                    // Awake without the necklace: the idle loop begins after 4 seconds.
                    Invoke("RandomAnAction", 4f);
                    GameCore.instance.LiHueiController.DoesFongHaveNecklace = false;
                }
                else
                {
                    // Replaces the position set just above, so after the necklace the character
                    // rests at fongGetKeyPos and stays idle facing left.
                    fongGameObject.transform.position = fongGetKeyPos.position;
                    GameCore.instance.LiHueiController.DoesFongHaveNecklace = true;
                    rayController.ForceIdle();
                    rayController.FaceLeft();
                }
            }
        });

        // Item handler. The necklace, once the character is awake, starts the handover. Any other
        // item goes to the shared ray item manager, which restores Playing and restarts the loop
        // when it is done. Items are ignored while the character sleeps.
        interactable.onItemInteraction += delegate (ItemInterface item)
        {
            if (!enabled)
            {
                return;
            }
            // Nothing happens while the character is mid-stair or while player and character are
            // on different levels.
            if(IsWalkingOnStair || wayLogic.IsOnStage != IsOnStage)
            {
                return;
            }
            if (item == necklaceItem && FongWaked.Value)
            {
                StopAllAction();
                rayController.FacePlayerToTalk();
                GiveFongNecklaceProtrait();
            }
            else if(FongWaked.Value)
            {
                StopAllAction();
                GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                GameCore.instance.rayItemInteractionManager.StartRayInteraction(item, delegate {
                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                    RandomAnAction();
                }, true);
            }
        };

        // Click handler. It runs the after-necklace talk, the counted talks, or the wake-up,
        // depending on the saved flags.
        interactable.interaction += delegate ()
        {
            if (!this.enabled)
            {
                return;
            }
            if (this.IsWalkingOnStair || this.wayLogic.IsOnStage != this.IsOnStage)
            {
                return;
            }
            // With the necklace given, the next condition is false, so only this talk runs.
            if (this.NecklaceGot.Value)
            {
                this.TalkAfterGetNecklace();
            }
            if (this.FongWaked.Value && !this.NecklaceGot.Value)
            {
                if (!this.NecklaceGot.Value)
                {
                    if (this.TalkedCount.Value == 0f)
                    {
                        this.StopAllAction();
                        this.OfferHelpProtrait();
                    }
                    else if (this.TalkedCount.Value == 1f)
                    {
                        this.StopAllAction();
                        GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                        // TalkedCount is 1 in this branch, so index is 0.
                        int index = (int)this.TalkedCount.Value - 1;
                        // The player is first made to keep at least 1 unit from the character, and
                        // the sequence plays in the callback.
                        GameCore.instance.playerCommander.ForcePlayerAndRayMinDistance(1f, delegate
                        {
                            this.PreNecklaceSequences[index].Stop();
                            this.PreNecklaceSequences[index].Play();
                            this.PreNecklaceSequences[index].PlaybackFinished += delegate (USSequencer sequencer)
                            {
                                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                                this.Invoke("RandomAnAction", 3f);
                            };
                        });
                    }
                    else
                    {
                        this.LastDialogue();
                    }
                }
                // The count goes up after its branch. The first click runs the help dialogue at 0
                // and moves to 1, the second plays the sequence and moves to 2, and later clicks
                // repeat LastDialogue.
                if (this.TalkedCount.Value < 2f)
                {
                    this.TalkedCount.Value += 1f;
                }
            }
            else if (!this.FongWaked.Value)
            {
                // Asleep: a player on the stage walks to wakeFongPos, and nothing happens if that
                // walk fails. A player on the floor gets the murmur bubble instead.
                if (this.wayLogic.IsOnStage)
                {
                    GameCore.instance.playerCommander.MoveToPosition(this.wakeFongPos.position, delegate (bool success)
                    {
                        if (success)
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                            this.animator.Play("rayWake");
                            this.wayController.ForcePlayAnimate("WayWake");
                            // When the wake bubble ends, the BGM starts, the camera tween begins
                            // at 1 second and the portrait dialogue at 4 seconds.
                            GameCore.instance.dialogueManager.StartBubbleDialogue(this.wakeRayUp, delegate
                            {
                                this.audioLogic.playFongBGM();
                                this.Invoke("WakeUpFongCamera", 1f);
                                this.Invoke("WakeUpFongProtrait", 4f);
                            }, null, true, 1f);
                        }
                    }, true, null);
                }
                else
                {
                    this.LastDialogue();
                }
            }
        };
        // Seeds Unity's random generator from a fresh GUID hash, so the order of idle actions
        // differs between runs.
        UnityEngine.Random.seed = System.Guid.NewGuid().GetHashCode();
    }

    /// <summary>
    /// Walks only along x to the given waypoint, with an empty completion callback.
    /// </summary>
    private void GoToWayPoint(int wayPointIndex)
    {
        Vector3 position = PreNecklaceWayPoints[wayPointIndex].position;
        rayController.WalkToTarget(position.x, delegate {

        }, false);
    }

    /// <summary>
    /// Hides any bubble and idles the controller. CancelInvoke then drops every pending Invoke on
    /// this component, including scheduled CloseDialogue and RandomAnAction calls. IsRandomActing
    /// is left unchanged.
    /// </summary>
    public void StopAllAction()
    {
        if (dialogueController.OnMission)
        {
            dialogueController.SetOnMission(false);
        }
        rayController.ForceIdle();
        CancelInvoke();
    }

    /// <summary>
    /// Range with int bounds excludes 3, so it picks 0 to 2 and rerolls until the pick differs from
    /// the last. For example, after 1 only 0 or 2 can follow.
    /// </summary>
    public void RandomAnAction()
    {
        int index = lastTimeRandomAction;
        while (index == lastTimeRandomAction)
        {
            index = UnityEngine.Random.Range(0, 3);
        }

        lastTimeRandomAction = index;

        switch (index)
        {
            case 0:
                PrepareDoWhin();
                break;
            case 1:
                PrepareQuestionOnStage();
                break;
            case 2:
                PrepareSeeOutSide();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stops the loop, faces the player and replays the sequence from the start. When it finishes,
    /// AfterGettingNecklace walks the character back to its resting spot.
    /// </summary>
    public void TalkAfterGetNecklace()
    {
        StopAllAction();
        rayController.FacePlayerToTalk();
        GameStateManager.CurrentState = GameStateManager.GameState.Animating;
        this.afterGetNecklaceSequence.Stop();
        this.afterGetNecklaceSequence.Play();
        // The finish handler is assigned rather than added, so after several talks one playback
        // still schedules AfterGettingNecklace once.
        afterGetNecklaceSequence.PlaybackFinished = delegate (USSequencer sequencer)
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
            Invoke("AfterGettingNecklace", 0.5f);
        };
    }

    /// <summary>
    /// After the handover dialogue, the left door is switched and the necklace leaves the
    /// inventory. The walk back is delayed 1 second, and NecklaceGot is saved before it runs.
    /// </summary>
    public void GiveFongNecklaceProtrait()
    {
        GameStateManager.CurrentState = GameStateManager.GameState.Animating;
        GameCore.instance.playerCommander.ForcePlayerAndRayMinDistance(1f, delegate
        {
            GameCore.instance.LiHueiController.PlayList(giveFongNecklaceDialogue, delegate
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                if (LeftDoorLogic != null)
                {
                    LeftDoorLogic.ChangeToBlackScreenInteractable();
                }

                GameCore.instance.itemManager.RemoveItem(necklaceItem, null);

                Invoke("AfterGettingNecklace", 1f);

                NecklaceGot.Value = true;
            });
        });
    }

    /// <summary>
    /// Sets only the controller's flag and leaves the saved NecklaceGot untouched.
    /// </summary>
    public void LihueiNecklaceGot()
    {
        GameCore.instance.LiHueiController.DoesFongHaveNecklace = true;
    }

    /// <summary>
    /// From the stage, the character walks to the top of the left stairs, goes down, then walks to
    /// fongGetKeyPos. From the floor it walks straight there. Both paths end by switching the left
    /// door to its sequencer interaction.
    /// </summary>
    public void AfterGettingNecklace()
    {
        if (IsOnStage)
        {
            rayController.WalkToTarget(UpStairLeftWayPoints[3].position.x, delegate {
                GoDownStairLeftStart(delegate
                {
                    rayController.WalkToTarget(fongGetKeyPos.position.x, delegate
                    {
                        if (LeftDoorLogic != null)
                        {
                            LeftDoorLogic.ChangeToSequencerInteractable();
                        }
                    }, false);
                });
            }, false);
        }
        else
        {
            rayController.WalkToTarget(fongGetKeyPos.position.x, delegate
            {
                if (LeftDoorLogic != null)
                {
                    LeftDoorLogic.ChangeToSequencerInteractable();
                }
            }, false);
        }
    }

    /// <summary>
    /// Keeps the minimum distance, runs the help dialogue with the no-necklace flag set, and
    /// restarts the loop 3 seconds after it ends.
    /// </summary>
    public void OfferHelpProtrait()
    {
        GameStateManager.CurrentState = GameStateManager.GameState.Animating;
        GameCore.instance.playerCommander.ForcePlayerAndRayMinDistance(1f, delegate
        {
            GameCore.instance.LiHueiController.DoesFongHaveNecklace = false;
            GameCore.instance.LiHueiController.PlayList(helpFongDialogue, delegate
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                Invoke("RandomAnAction", 3f);
            });
        });
    }

    /// <summary>
    /// If a murmur routine is running, it is stopped, with a close at 3 seconds and a restart at 5
    /// seconds. Otherwise pending Invokes are kept. The whine text is shown in both cases.
    /// </summary>
    public void LastDialogue()
    {
        if (IsRandomActing)
        {
            StopAllAction();
            Invoke("CloseDialogue", 3f);
            Invoke("RandomAnAction", 5f);
        }
        dialogueController.SetOnMission(true);
        dialogueController.SetDialogueText(rayMurmur.nodes[2].content);
    }

    /// <summary>
    /// After the wake portrait dialogue, the character stands up at 0.2 seconds, the camera regains
    /// horizontal follow of the player, the interaction switches to chasing range, and the player
    /// switches to running.
    /// </summary>
    public void WakeUpFongProtrait()
    {
        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
        GameCore.instance.LiHueiController.DoesFongHaveNecklace = false;
        GameCore.instance.LiHueiController.PlayList(wakeUpFongDialogue, delegate
        {
            animator.Play("rayIdleL");
            Invoke("FongStandUp", 0.2f);
            fongGameObject.transform.localPosition = new Vector3(fongGameObject.transform.localPosition.x, -0.84f, fongGameObject.transform.localPosition.z);
            CameraTarget target = ProCamera2D.Instance.GetCameraTarget(playerTransform);
            interactable.interactType = Interactable.InteractType.ChaseObjectRange;
            // Restores the horizontal influence that WakeUpFongCamera lowered to 0.01, over 2
            // seconds.
            DOTween.To(() => target.TargetInfluenceH, x => target.TargetInfluenceH = x, 0.8f, 2)
                .SetEase(Ease.OutSine);
            GameCore.instance.mainCharacterController.SetToRun();
        });
    }

    /// <summary>
    /// The player runs on stage once the character is awake and walks before that.
    /// </summary>
    public void SetPlayerRunOrWalkOnStage()
    {
        if (FongWaked.Value)
        {
            GameCore.instance.mainCharacterController.SetToRun();
        }
        else
        {
            GameCore.instance.mainCharacterController.SetToWalk();
        }
    }

    /// <summary>
    /// Lowers the player's horizontal camera influence to 0.01 over 2 seconds, so the camera mostly
    /// stops following the player sideways during the wake-up.
    /// </summary>
    public void WakeUpFongCamera()
    {
        CameraTarget target = ProCamera2D.Instance.GetCameraTarget(playerTransform);
        DOTween.To(() => target.TargetInfluenceH, x => target.TargetInfluenceH = x, 0.01f, 2)
            .SetEase(Ease.OutSine);
    }

    /// <summary>
    /// After a 0.3 second fade, play resumes and FongWaked is saved. The chair collider turns on
    /// and three steps are timed: the bubble at 1 second, the walk to whine at 2 seconds, and a
    /// close at 5 seconds.
    /// </summary>
    public void FongStandUp()
    {
        GameCore.instance.blackCoverManager.FadeOutBlackCover(0.3f, delegate
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
            wayController.EndAnimate();
            wayController.ForceAnimationState(MainCharacterController.MoveState.FaceRight);
            FongWaked.Value = true;
            if (LeftDoorLogic != null)
            {
                LeftDoorLogic.SwitchLockedMessageDialogue();
            }
            chairCollider.enabled = true;
            Invoke("ShowAfterWakeUpBubble", 1f);
            // The NoStopAction variant does not hide the bubble shown at 1 second when the walk
            // begins. DoWhin itself still calls StopAllAction when it starts.
            Invoke("PrepareDoWhinNoStopAction", 2f);
            Invoke("CloseDialogue", 5f);
        }, Ease.Linear, 0f);
    }

    /// <summary>
    /// Forces the bubble to the right side. CloseDialogue later sets it back to BasedOnPlayer.
    /// </summary>
    public void ShowAfterWakeUpBubble()
    {
        dialogueController.SetSide("Right");
        dialogueController.SetOnMission(true);
        dialogueController.SetDialogueText(rayMurmur.nodes[4].content);
    }

    /// <summary>
    /// Climbs in three chained local moves of 0.4, 0.4 and 1.8 seconds. The sprites move to
    /// Background1 after the first leg, and IsOnStage and the callback come only when the last leg
    /// ends. Footsteps switch to wood first.
    /// </summary>
    public void GoUpStairLeftStart(Action callback = null)
    {
        fongAudio.curStepOnMat = GameAudio.StepOnMaterial.Wood;
        rayController.rayState = RayController.RayState.Acting;
        animator.Play("rayWalkIn");
        IsWalkingOnStair = true;
        fongGameObject.transform.DOLocalMove(UpStairLeftWayPoints[1].position, 0.4f).SetEase(Ease.Linear)
            .OnComplete(delegate {
                spriteRenderer.sortingLayerName = "Background1";
                fongHead.sortingLayerName = "Background1";
                animator.Play("rayWalkUR");
                fongGameObject.transform.DOLocalMove(UpStairLeftWayPoints[2].position, 0.4f).SetEase(Ease.Linear)
                    .OnComplete(delegate {
                        fongGameObject.transform.DOLocalMove(UpStairLeftWayPoints[3].position, 1.8f).SetEase(Ease.Linear)
                            .OnComplete(delegate {
                                IsOnStage = true;
                                IsWalkingOnStair = false;
                                if (callback != null)
                                {
                                    callback();
                                }
                            }); ;
                    });
            });
    }

    /// <summary>
    /// Mirror of the left climb, with a 0.6 second first leg and the up-left walk animation.
    /// </summary>
    public void GoUpStairRightStart(Action callback = null)
    {
        fongAudio.curStepOnMat = GameAudio.StepOnMaterial.Wood;
        rayController.rayState = RayController.RayState.Acting;
        animator.Play("rayWalkIn");
        IsWalkingOnStair = true;
        fongGameObject.transform.DOLocalMove(UpStairRightWayPoints[1].position, 0.6f).SetEase(Ease.Linear)
            .OnComplete(delegate {
                spriteRenderer.sortingLayerName = "Background1";
                fongHead.sortingLayerName = "Background1";
                animator.Play("rayWalkUL");
                fongGameObject.transform.DOLocalMove(UpStairRightWayPoints[2].position, 0.4f).SetEase(Ease.Linear)
                    .OnComplete(delegate {
                        fongGameObject.transform.DOLocalMove(UpStairRightWayPoints[3].position, 1.8f).SetEase(Ease.Linear)
                            .OnComplete(delegate {
                                IsOnStage = true;
                                IsWalkingOnStair = false;
                                if (callback != null)
                                {
                                    callback();
                                }
                            }); ;
                    });
            });
    }

    /// <summary>
    /// Descends through waypoints 2, 1 and 0 in 1.8, 0.4 and 0.4 seconds. Sorting goes back to
    /// Character before the last leg, and IsOnStage, stone footsteps and the callback follow at the
    /// end.
    /// </summary>
    public void GoDownStairLeftStart(Action callback = null)
    {
        rayController.rayState = RayController.RayState.Acting;
        IsWalkingOnStair = true;
        animator.Play("rayWalkDL");
        fongGameObject.transform.DOLocalMove(UpStairLeftWayPoints[2].position, 1.8f).SetEase(Ease.Linear)
            .OnComplete(delegate {
                animator.Play("rayWalkL");
                fongGameObject.transform.DOLocalMove(UpStairLeftWayPoints[1].position, 0.4f).SetEase(Ease.Linear)
                .OnComplete(delegate {
                    spriteRenderer.sortingLayerName = "Character";
                    fongHead.sortingLayerName = "Character";
                    animator.Play("rayWalkOut");
                        fongGameObject.transform.DOLocalMove(UpStairLeftWayPoints[0].position, 0.4f).SetEase(Ease.Linear)
                            .OnComplete(delegate {
                                IsOnStage = false;
                                IsWalkingOnStair = false;
                                fongAudio.curStepOnMat = GameAudio.StepOnMaterial.Stone;
                                if (callback != null)
                                {
                                    callback();
                                }
                            }); ;
                    });
            });
    }

    /// <summary>
    /// Mirror of the left descent, using the right stair points and the down-right and right
    /// animations.
    /// </summary>
    public void GoDownStairRightStart(Action callback = null)
    {
        rayController.rayState = RayController.RayState.Acting;
        animator.Play("rayWalkDR");
        IsWalkingOnStair = true;
        fongGameObject.transform.DOLocalMove(UpStairRightWayPoints[2].position, 1.8f).SetEase(Ease.Linear)
            .OnComplete(delegate {
                animator.Play("rayWalkR");
                fongGameObject.transform.DOLocalMove(UpStairRightWayPoints[1].position, 0.4f).SetEase(Ease.Linear)
                    .OnComplete(delegate {
                spriteRenderer.sortingLayerName = "Character";
                fongHead.sortingLayerName = "Character";
                        animator.Play("rayWalkOut");
                        fongGameObject.transform.DOLocalMove(UpStairRightWayPoints[0].position, 0.4f).SetEase(Ease.Linear)
                            .OnComplete(delegate {
                                IsOnStage = false;
                                IsWalkingOnStair = false;
                                fongAudio.curStepOnMat = GameAudio.StepOnMaterial.Stone;
                                if (callback != null)
                                {
                                    callback();
                                }
                            }); ;
                    });
            });
    }

    /// <summary>
    /// From the floor, the character climbs by the stairs whose foot is nearer in x, and ties go
    /// right. For example, with the right foot 2 units away and the left 5, it goes right.
    /// </summary>
    public void PrepareQuestionOnStage()
    {
        StopAllAction();
        if (!IsOnStage)
        {
            float diffRight = UpStairRightWayPoints[0].position.x - fongGameObject.transform.position.x;
            float diffLeft = UpStairLeftWayPoints[0].position.x - fongGameObject.transform.position.x;
            if (Mathf.Abs(diffRight) <= Mathf.Abs(diffLeft))
            {
                rayController.WalkToTarget(UpStairRightWayPoints[0].position.x, delegate {
                    GoUpStairRightStart(delegate { QuestionStage(); });
                }, false);
            }
            else
            {
                rayController.WalkToTarget(UpStairLeftWayPoints[0].position.x, delegate {
                    GoUpStairLeftStart(delegate { QuestionStage(); });
                }, false);
            }
        }
        else
        {
            QuestionStage();
        }
    }

    /// <summary>
    /// Walks to waypoint 2 and faces up. The bubble opens at 0.5 seconds, closes at 3.5, and the
    /// next action follows at 7.5.
    /// </summary>
    public void QuestionStage()
    {
        StopAllAction();
        rayController.WalkToTarget(PreNecklaceWayPoints[2].position.x, delegate {
            rayController.FaceUp();
            Invoke("ShowQuestioning", 0.5f);
            Invoke("CloseDialogue", 3.5f);
            Invoke("RandomAnAction", 7.5f);
            IsRandomActing = true;
        }, false);
    }

    private void ShowQuestioning()
    {
        dialogueController.SetOnMission(true);
        dialogueController.SetDialogueText(rayMurmur.nodes[3].content);
    }

    /// <summary>
    /// From the stage, the character descends by whichever stair top is nearer in x, with ties
    /// going right, then whines on the floor.
    /// </summary>
    public void PrepareDoWhinNoStopAction()
    {
        if (!IsOnStage)
        {
            DoWhin();
        }
        else
        {
            float diffRight = UpStairRightWayPoints[3].position.x - fongGameObject.transform.position.x;
            float diffLeft = UpStairLeftWayPoints[3].position.x - fongGameObject.transform.position.x;
            if (Mathf.Abs(diffRight) <= Mathf.Abs(diffLeft))
            {
                rayController.WalkToTarget(UpStairRightWayPoints[3].position.x, delegate {
                    GoDownStairRightStart(delegate { DoWhin(); });
                }, false);
            }
            else
            {
                rayController.WalkToTarget(UpStairLeftWayPoints[3].position.x, delegate {
                    GoDownStairLeftStart(delegate { DoWhin(); });
                }, false);
            }
        }
    }

    public void PrepareDoWhin()
    {
        StopAllAction();
        PrepareDoWhinNoStopAction();
    }

    /// <summary>
    /// Same timing as QuestionStage, but at waypoint 1 with the whine text.
    /// </summary>
    public void DoWhin()
    {
        StopAllAction();
        rayController.WalkToTarget(PreNecklaceWayPoints[1].position.x, delegate {
            rayController.FaceUp();
            Invoke("ShowWhining", 0.5f);
            Invoke("CloseDialogue", 3.5f);
            Invoke("RandomAnAction", 7.5f);
            IsRandomActing = true;
        }, false);
    }

    private void ShowWhining()
    {
        dialogueController.SetOnMission(true);
        dialogueController.SetDialogueText(rayMurmur.nodes[2].content);
    }

    /// <summary>
    /// From the stage it always descends by the left stairs, unlike the other routines, which
    /// choose the nearer side.
    /// </summary>
    public void PrepareSeeOutSide()
    {
        StopAllAction();
        if (!IsOnStage)
        {
            SeeOutSide();
        }
        else
        {
            rayController.WalkToTarget(UpStairLeftWayPoints[3].position.x, delegate {
                GoDownStairLeftStart(delegate { SeeOutSide(); });
            }, false);
        }
    }

    /// <summary>
    /// Timeline after arriving: first line at 0.5 seconds, second at 3.5, close at 6.5, next action
    /// at 10.5. The walk and schedule run only on the floor.
    /// </summary>
    public void SeeOutSide()
    {
        StopAllAction();
        if (!IsOnStage)
        {
            rayController.WalkToTarget(PreNecklaceWayPoints[0].position.x, delegate {
                Invoke("DelayShowDialogueBadWeather1", 0.5f);
                Invoke("DelayShowDialogueBadWeather2", 3.5f);
                Invoke("CloseDialogue", 6.5f);
                Invoke("RandomAnAction", 10.5f);
            }, false);
        }
    }
    
    /// <summary>
    /// While the character sleeps and the player climbs, it becomes a click-to-talk target.
    /// Enabling this component turns on its handlers and Update. It does nothing once FongWaked is
    /// true.
    /// </summary>
    public void BeforeWakeGoUpStair()
    {
        if (FongWaked.Value)
        {
            return;
        }
        rayObservable.enabled = false;
        enabled = true;
        interactable.cursorType = CursorManager.CursorType.Talk;
        interactable.interactType = Interactable.InteractType.ClickAndInteract;
        interactable.facing = MainCharacterController.MoveState.NoControl;
    }

    /// <summary>
    /// Reverses BeforeWakeGoUpStair, so only the observable inspect cursor is left while the
    /// character sleeps.
    /// </summary>
    public void BeforeWakeGoDownStair()
    {
        if (FongWaked.Value)
        {
            return;
        }
        rayObservable.enabled = true;
        enabled = false;
        interactable.cursorType = CursorManager.CursorType.Check;
        interactable.interactType = Interactable.InteractType.ToMousePosition;
        interactable.facing = MainCharacterController.MoveState.FaceIn;
    }

    /// <summary>
    /// Hides the bubble, resets its side and ends the murmur state.
    /// </summary>
    void CloseDialogue()
    {
        dialogueController.SetSide("BasedOnPlayer");
        dialogueController.SetOnMission(false);
        IsRandomActing = false;
    }

    /// <summary>
    /// Unlike the whine and question routines, which set IsRandomActing on arrival, this one sets
    /// it when its first bubble opens.
    /// </summary>
    void DelayShowDialogueBadWeather1()
    {
        dialogueController.SetOnMission(true);
        dialogueController.SetDialogueText(rayMurmur.nodes[0].content);
        IsRandomActing = true;
    }
    void DelayShowDialogueBadWeather2()
    {
        dialogueController.SetOnMission(true);
        dialogueController.SetDialogueText(rayMurmur.nodes[1].content);
    }

    /// <summary>
    /// The collider is on only when the character is not mid-stair and both it and the player are
    /// on the same level, either both on stage or both on the floor.
    /// </summary>
    private void Update()
    {
        if (IsOnStage && !IsWalkingOnStair && wayLogic.IsOnStage)
        {
            rayCollider.enabled = true;
        }
        else if (!IsOnStage && !IsWalkingOnStair && !wayLogic.IsOnStage)
        {
            rayCollider.enabled = true;
        }
        else
        {
            rayCollider.enabled = false;
        }
    }
}
