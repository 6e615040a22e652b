/*
 * Drives the main character for scripted actions: walking to a world position or to within range
 * of a transform, playing one-off animator states, placing the player and the ray a set distance
 * apart, and killing the player with a scene change. A move sets a mission that Update advances
 * each frame by setting the controller's move state. Each move's Action<bool> callback is held in
 * _moveToAction and fires once: true on arrival, and false when cancelled, replaced or blocked on
 * path. Animations switch the game state to Animating and restore the earlier state in
 * AnimateDone.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using EasyEditor;

public class PlayerCommander : MonoBehaviour
{
    public enum MissionType{ ChaseWorldPos, ChaseTransform}

    /// <summary>
    /// Game state from before the first of a run of overlapping animations; AnimateDone restores
    /// it.
    /// </summary>
    GameStateManager.GameState previousState;
    /// <summary>
    /// Callback and restore flag of the latest animation only; a newer PlayerPlayAnimation
    /// overwrites both.
    /// </summary>
    Action _animateDoneCallback = null;
    bool _needToReturnState;
    // True from an animation's start until its AnimateDone.
    bool _animating;
    /// <summary>
    /// Extra seconds added to the clip length before AnimateDone runs.
    /// </summary>
    public float _offset;

    /// <summary>
    /// Whether the current world-position move stays on the path. When it is false, reaching
    /// Blocked finishes the move with a tween straight to the target.
    /// </summary>
    bool _Online = true;

    public bool OnMission;
    /// <summary>
    /// True when the world-position target lay to the right of the character when the move began.
    /// </summary>
    public bool MissionRightOrMissionLeft;
    public Vector3 TargetPosision;
    /// <summary>
    /// Pending move callback. Every path that ends a move clears this field before invoking it, so
    /// a callback that starts a new move keeps its own new callback.
    /// </summary>
    Action<bool> _moveToAction = null;
    /// <summary>
    /// Run once when an off-path move reaches Blocked, just before the tween starts.
    /// </summary>
    Action _leaveLineAction = null;

    public MissionType missionType;
    public Transform TargetTransform;
    /// <summary>
    /// Horizontal distance at which a ChaseTransform move counts as arrived.
    /// </summary>
    public float AllowedRange; 

    /// <summary>
    /// Ends any current move first, so its callback gets false, and then passes putAction to the
    /// controller.
    /// </summary>
    public void TryToPutStuff(Action<bool> putAction)
    {
        CancelMission();
        GameCore.instance.mainCharacterController.TryToPut(putAction);
    }

    public bool IsHoldingBreath
    {
        set { GameCore.instance.mainCharacterController.holdBreath = value; }
        get { return GameCore.instance.mainCharacterController.holdBreath; }
    }

    /// <summary>
    /// Logs the death with the current level name, stops music, ambience and persistent effects,
    /// and sets the grandma dialogue index. It then changes scene, after the death animation when
    /// withAnimation is set. needToReturnState is false, so the controller stays disabled and the
    /// state stays Animating until the scene change.
    /// </summary>
    public void KillPlayer(GameCore.ChangeSceneDataStruct changeData, bool withAnimation = true, string animationName = "wei_die_right", Action playerRevived = null, int grandmaTalkIndex = 0)
    {
        ParseManager.SetData("Player Dead", GameCore.instance._changeSceneData.levelName);
        GameCore.instance.GameAudio.terminateCoroutine();
        GameCore.instance.GameAudio.stopBGM(0, true, 3f);
        GameCore.instance.GameAudio.stopEnvirAmbience(0, true, 3f);
        GameCore.instance.GameAudio.stopMusicAmbience(0, true, 3f);
        GameCore.instance.GameAudio.StopPresistSFX();
        GG_01_grandmaLogic.dialogueIndex = grandmaTalkIndex;
        if (withAnimation)
        {
            PlayerPlayAnimation(animationName, () =>
            {
                GameCore.instance.ChangeToScene(changeData, playerRevived);
            }, false);
        }
        else
        {
            GameCore.instance.ChangeToScene(changeData, playerRevived);
        }
    }    

	/// <summary>
	/// Plays stateName on the controller's animator with the controller disabled and the game state
	/// set to Animating; AnimateDone fires after the clip length plus offset. A crossFade of 0
	/// jumps straight to the state; otherwise the animator cross-fades with that transition
	/// duration.
	/// </summary>
	public void PlayerPlayAnimation(string stateName, Action animateDone = null, bool needToReturnState = true, float crossFade = 0, float offset = 0)
    {
        CancelMission();

        // An earlier animation's completion still pending is dropped, and the state from before
        // that animation is kept.
        StopCoroutine("PlayDelayAnimation");
        CancelInvoke("AnimateDone");
		if (!_animating)
			previousState = GameStateManager.CurrentState;
        _animating = true;

		GameStateManager.CurrentState = GameStateManager.GameState.Animating;
        _animateDoneCallback = animateDone;
        _needToReturnState = needToReturnState;
        GameCore.instance.mainCharacterController.enabled = false;
        GameCore.instance.mainCharacterController.animator.SetBool("Animate", true);
        _offset = offset;

        if (crossFade == 0)
        {
            GameCore.instance.mainCharacterController.animator.Play(stateName);
        }
        else
        {            
            GameCore.instance.mainCharacterController.animator.CrossFade(stateName, crossFade);
        }

        // Started by name so that StopCoroutine with the same string can stop it.
        StartCoroutine("PlayDelayAnimation");
    }

    public IEnumerator PlayDelayAnimation()
    {
        // Waits two frames so that GetCurrentAnimatorStateInfo reports the newly played state and
        // not the one before it.
        yield return null;
        yield return null;
        // For example, a 1.5 s clip with an offset of 0.2 calls AnimateDone after 1.7 s. It is
        // invoked by name so that CancelInvoke can drop it.
        Invoke("AnimateDone", GameCore.instance.mainCharacterController.animator.GetCurrentAnimatorStateInfo(0).length + _offset);
    }

    /// <summary>
    /// With needToReturnState set, it restores the saved game state, re-enables the controller and
    /// idles it; without it, the character stays locked and the callback has to release it. The
    /// callback is cleared before it runs, so it may start another animation.
    /// </summary>
    public void AnimateDone()
    {
        _animating = false;
        if (_needToReturnState)
        {
            GameStateManager.CurrentState = previousState;
            GameCore.instance.mainCharacterController.animator.SetBool("Animate", false);
            GameCore.instance.mainCharacterController.enabled = true;
            GameCore.instance.mainCharacterController.ForceIdle();
        }
        Action done = _animateDoneCallback;
        _animateDoneCallback = null;
        if(done != null)
        {
            done();
        }
    }

    /// <summary>
    /// Makes sure the player and the ray are at least MinDistance apart along x, then turns them to
    /// face each other and calls done. When they are already far enough apart, neither moves.
    /// Otherwise each walks to one of two points MinDistance apart, centred on their midpoint and
    /// shifted inward to stay within the first and last waypoints of the player's path.
    /// </summary>
    public void ForcePlayerAndRayMinDistance(float MinDistance, Action done = null)
    {
        GameCore.instance.mainCharacterController.Interrupt();
        Vector3 playerPos = GameCore.instance.mainCharacterController.transform.position;
        Vector3 rayPos = GameCore.instance.rayControl.transform.position;
        float distance = Mathf.Abs(playerPos.x - rayPos.x);
        // For example, with the player at x=4, the ray at x=2 and a MinDistance of 6, the midpoint
        // is 3, so the player goes to 6 and the ray to 0. With a right bound of 5, the centre
        // shifts to 2, giving 5 and -1.
        float targetPos = (playerPos.x + rayPos.x) / 2;

        var splineMove = GameCore.instance.mainCharacterController.splinePathMove;
        float leftBound = splineMove.pathContainer.waypoints[0].position.x;
        float rightBound = splineMove.pathContainer.waypoints[splineMove.pathContainer.waypoints.Length - 1].position.x;

        if (targetPos + MinDistance / 2 >= rightBound)
        {
            targetPos = rightBound - MinDistance / 2;
        }
        else if (targetPos - MinDistance / 2 <= leftBound)
        {
            targetPos = leftBound + MinDistance / 2;
        }

        float toPlayerPos = targetPos + MinDistance / 2;
        float toRayPos = targetPos - MinDistance / 2;


        if (distance >= MinDistance)
        {
            GameCore.instance.rayControl.FacePlayerToTalk();
            GameCore.instance.playerCommander.ForceFaceToRay();
            if (done != null)
            {
                done();
            }
            return;
        }

        // Each walk sets its own flag, and whichever finishes second sees both flags set and runs
        // the face-and-done step, so it runs once. The player's callback ignores success, so a
        // cancelled move also counts as finished.
        bool PlayerDone = false;
        bool RayDone = false;
        // Player Move to Right.
        if(playerPos.x > rayPos.x)
        {            
            // Whoever is already on the right takes the right-hand point, so neither has to pass
            // the other.
            MoveToPosition(new Vector3(toPlayerPos, 0), (bool success) =>
            {
                PlayerDone = true;
                Debug.Log("PlayerDone:" + PlayerDone + " RayDone:"+RayDone);
                if (RayDone && PlayerDone)
                {
                    GameCore.instance.rayControl.FacePlayerToTalk();
                    GameCore.instance.playerCommander.ForceFaceToRay();
                    if (done != null)
                    {
                        done();
                    }
                }
            });

            GameCore.instance.rayControl.WalkToTarget(toRayPos, () =>
            {
                RayDone = true;
                Debug.Log("PlayerDone:" + PlayerDone + " RayDone:" + RayDone);
                if (RayDone && PlayerDone)
                {
                    GameCore.instance.rayControl.FacePlayerToTalk();
                    GameCore.instance.playerCommander.ForceFaceToRay();
                    if (done != null)
                    {
                        done();
                    }
                }
            },false);            
        }
        else
        {            
            MoveToPosition(new Vector3(toRayPos, 0), (bool success) =>
            {
                PlayerDone = true;
                Debug.Log("PlayerDone:" + PlayerDone + " RayDone:" + RayDone);
                if (RayDone && PlayerDone)
                {
                    GameCore.instance.rayControl.FacePlayerToTalk();
                    GameCore.instance.playerCommander.ForceFaceToRay();
                    if (done != null)
                    {
                        done();
                    }
                }
            });

            GameCore.instance.rayControl.WalkToTarget(toPlayerPos, () =>
            {
                RayDone = true;
                Debug.Log("PlayerDone:" + PlayerDone + " RayDone:" + RayDone);
                if (RayDone && PlayerDone)
                {
                    GameCore.instance.rayControl.FacePlayerToTalk();
                    GameCore.instance.playerCommander.ForceFaceToRay();
                    if (done != null)
                    {
                        done();
                    }                    
                }
            },false);
        }

    }

	/// <summary>
	/// Stops controller movement, idles the character and then faces it toward the ray; when both
	/// share the same x, it faces right.
	/// </summary>
	public void ForceFaceToRay()
    {
        GameCore.instance.mainCharacterController.Interrupt();
        Vector3 playerPos = GameCore.instance.mainCharacterController.transform.position;
        Vector3 rayPos = GameCore.instance.rayControl.transform.position;        
        GameCore.instance.mainCharacterController.ForceIdle();
        if (    playerPos.x > rayPos.x)
        {
            // Player faces left.
            GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.FaceLeft;
        }
        else
        {
            // Player faces right.
            GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.FaceRight;

        }
        
    }

    /// <summary>
    /// Handles Blocked first, then runs one step of the active mission.
    /// </summary>
    void Update()
    {
        if (GameCore.instance.mainCharacterController == null)
        {
            return;
        }

        // Blocked ends the current move. On path, the callback gets false and the state becomes
        // Idle unless the callback changed it. Off path, the character is tweened straight to
        // TargetPosision at its walk or run speed, and the callback gets true on arrival.
        if (GameCore.instance.mainCharacterController.CurrentState == MainCharacterController.MoveState.Blocked)
        {
            if (_Online)
            {
                OnMission = false;                
                Debug.Log("Blocked");
                GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.Blocked;

                if (_moveToAction != null)
                {
                    Action<bool> action = _moveToAction;
                    _moveToAction = null;
                    action(false);
                }
                // Checked again because the callback may have set a new state, for example by
                // starting another move.
                if (GameCore.instance.mainCharacterController.CurrentState == MainCharacterController.MoveState.Blocked)
                {
                    GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.Idle;
                }
            }
            else
            {
                
                OnMission = false;
                _Online = true;
                GameCore.instance.mainCharacterController.enabled = false;
                GameStateManager.CurrentState = GameStateManager.GameState.Animating;

                if (_leaveLineAction != null)
                {
                    _leaveLineAction();
                }
                // Speed is the run or walk speed, scaled by the sprite's x scale and divided by
                // MAGIC_NUMBER. The tween lasts distance over speed, so a distance of 4 at a speed
                // of 2 gives a 2-second tween.
                float Speed = GameCore.instance.mainCharacterController.RunSpeed;
                if (GameCore.instance.mainCharacterController.run == false)
                {
                    Speed = GameCore.instance.mainCharacterController.WalkSpeed;
                }
                Speed *= GameCore.instance.mainCharacterController.UserSprite.transform.localScale.x;
                Speed /= GameCore.instance.MAGIC_NUMBER;
                float distance = Mathf.Abs(TargetPosision.x - GameCore.instance.mainCharacterController.transform.position.x);

                Debug.Log("distance:" + distance);
                Debug.Log("speed:" + Speed);
                
                // Disabling this component stops Update, so no Blocked check or mission step runs
                // during the tween; the tween's completion enables it again.
                enabled = false;
                GameCore.instance.mainCharacterController.transform.DOMove(TargetPosision, distance / Speed).OnComplete(delegate ()
                {
                    enabled = true;
                    OnMission = false;
                    GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.Idle;
                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                    GameCore.instance.mainCharacterController.enabled = true;
                    if (_moveToAction != null)
                    {
                        Action<bool> action = _moveToAction;
                        _moveToAction = null;
                        action(true);
                    }
                });
            }
        }
        if (OnMission == true)
        {
            if (missionType == MissionType.ChaseWorldPos)
            {
                DoYourWorldPosMission();
            }
            else if (missionType == MissionType.ChaseTransform)
            {
                DoYourTransformMission();
            }
        }
    }

    /// <summary>
    /// Stops the move and gives its callback false; when no move is pending, only the interrupt
    /// happens.
    /// </summary>
    public void CancelMission()
    {
        OnMission = false;
        if (GameCore.instance.mainCharacterController != null)
        {
            GameCore.instance.mainCharacterController.Interrupt();
        }

        if (_moveToAction != null)
        {
            Action<bool> action = _moveToAction;
            _moveToAction = null;
            action(false);
        }
    }

    /// <summary>
    /// Stops range short of worldPos, on the side the character comes from. For example, from x=0
    /// to a target at 10 with a range of 3, it stops at 7. For a target at 2, the range reaches
    /// past the character, so it aims 0.01 to the right and the move ends almost at once.
    /// </summary>
    public void MoveToPositionWithRange(Vector3 worldPos, Action<bool> moveDone = null, float range = 0)
    {
        GameCore.instance.mainCharacterController.Interrupt();
        
        Vector3 myPos = GameCore.instance.mainCharacterController.transform.position;
        
        // First Right
        if (worldPos.x > myPos.x)
        {            
            if(worldPos.x - range < myPos.x)
            {
                worldPos.x = myPos.x + 0.01f;

            }
            else
            {
                worldPos.x = worldPos.x - range;

            }
        }
        else
        {
            if (worldPos.x + range > myPos.x)
            {
                worldPos.x = myPos.x - 0.01f;

            }
            else
            {
                worldPos.x = worldPos.x + range;

            }
        }

        MoveToPosition(worldPos, moveDone);
    }

    /// <summary>
    /// Starts a world-position move that Update advances, after giving any earlier callback false.
    /// On path, a move toward an end the character already stands at (progress 100 going right, 0
    /// going left) is cancelled at once, so the new callback gets false.
    /// </summary>
    public void MoveToPosition(Vector3 worldPos, Action<bool> moveDone = null, bool Online = true,Action leaveLineAction = null)
    {
        GameCore.instance.mainCharacterController.Interrupt();

        _Online = Online;
        _leaveLineAction = leaveLineAction;
        if (_moveToAction != null)
        {
            Action<bool> action = _moveToAction;
            _moveToAction = null;
            action(false);
        }

        OnMission = true;
        missionType = MissionType.ChaseWorldPos;
        TargetPosision = worldPos;
        _moveToAction = moveDone;

        Vector3 myPos = GameCore.instance.mainCharacterController.transform.position;

        // First Right
        if (worldPos.x > myPos.x)
        {
            MissionRightOrMissionLeft = true;
            if (Online)
            {
                if (GameCore.instance.mainCharacterController.CurrentProgress == 100)
                {
                    CancelMission();
                    return;
                }
            }
        }
        else
        {
            MissionRightOrMissionLeft = false;
            if (Online)
            {
                if (GameCore.instance.mainCharacterController.CurrentProgress == 0)
                {
                    CancelMission();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Starts a move that ends once the character is within range of obTransform along x. Unlike
    /// MoveToPosition, it has no path-end check and leaves _Online as it was, so the earlier value
    /// decides how Blocked is handled.
    /// </summary>
    public void MoveToObject(Transform obTransform, float range, Action<bool> moveDone = null)
    {
        GameCore.instance.mainCharacterController.Interrupt();

        if (_moveToAction != null)
        {
            Action<bool> action = _moveToAction;
            _moveToAction = null;
            action(false);
        }

        OnMission = true;
        missionType = MissionType.ChaseTransform;
        TargetTransform = obTransform;
        _moveToAction = moveDone;
        AllowedRange = range;
        Vector3 myPos = GameCore.instance.mainCharacterController.transform.position;
    }

    /// <summary>
    /// Reads the transform's x every frame, so a moving target is followed; the move finishes with
    /// true once the gap is within AllowedRange. For example, with a range of 1 and a target 3.5
    /// units to the left, it stays MovingLeft until the gap is 1 or less.
    /// </summary>
    public void DoYourTransformMission()
    {
        Vector3 currentPos = GameCore.instance.mainCharacterController.transform.position;
        float toward = TargetTransform.position.x - currentPos.x;

        if (TargetTransform.position.x >= currentPos.x)
        {

            if (Mathf.Abs(toward) > AllowedRange)
            {
                GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.MovingRight;
            }
            else
            {

                OnMission = false;
                GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.Idle;
                if (_moveToAction != null)
                {
                    Action<bool> action = _moveToAction;
                    _moveToAction = null;
                    action(true);
                }
            }
        }

        else
        {
            if (Mathf.Abs(toward) > AllowedRange)
            {
                GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.MovingLeft;
            }
            else
            {
                OnMission = false;
                GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.Idle;
                if (_moveToAction != null)
                {
                    Action<bool> action = _moveToAction;
                    _moveToAction = null;
                    action(true);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the direction fixed when the move started and finishes with true once the character
    /// reaches or passes the target x. Overshooting ends the move instead of turning back.
    /// </summary>
    public void DoYourWorldPosMission()
    {
        Vector3 currentPos = GameCore.instance.mainCharacterController.transform.position;
        float toward = TargetPosision.x - currentPos.x;

        if (MissionRightOrMissionLeft == true)
        {
            if (toward > 0)
            {

                GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.MovingRight;

            }
            else
            {
                OnMission = false;
                GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.Idle;
                if (_moveToAction != null)
                {
                    Action<bool> action = _moveToAction;
                    _moveToAction = null;
                    action(true);
                }
            }
        }
        else
        {
            if (toward < 0)
            {
                GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.MovingLeft;
            }
            else
            {
                OnMission = false;
                GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.Idle;
                if (_moveToAction != null)
                {
                    Action<bool> action = _moveToAction;
                    _moveToAction = null;
                    action(true);
                }
            }
        }

    }

    /// <summary>
    /// Test entry that plays TurnOnLight with the default return-to-state behaviour and logs when
    /// it is done.
    /// </summary>
    [Inspector]
    public void PlayerAnimateTest()
    {
        PlayerPlayAnimation("TurnOnLight", () => {
            Debug.Log("animate done");
        });
    }
}
