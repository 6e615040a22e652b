/*
 * Moves the player along a splineMove path by setting the paused tween's position
 * (CurrentProgress) directly, rather than letting the tween play. Each frame, Update drains or
 * restores breath, heals, raises health-state events, advances progress while a moving state is
 * set, pushes the progress into the tween through SetProgress and refreshes the nearby
 * interactable. Hit, the put and interact helpers, and ForceAnimationState change the movement
 * state and animator parameters that Update then reads. Start must run first, because it registers
 * the controller with GameCore and creates and pauses the tween that SetProgress and Update use.
 */
using DG.Tweening;
using SWS;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MainCharacterController : MonoBehaviour
{
    [HeaderAttribute("HP")]
    public float HP = 100;
    /// <summary>
    /// Update clamps HP to this value after healing.
    /// </summary>
    public float MaxHP = 100;
    /// <summary>
    /// HP regained per second while alive. At 5, going from 40 to 60 HP takes 4 s, which crosses
    /// the Danger/Normal threshold.
    /// </summary>
    private float HealSpeed = 5;
    [HeaderAttribute("BreathState")]
    public float BreathValue = 100;
    /// <summary>
    /// Breath drains at 7 per second while held and refills at 100 per second otherwise. A full 100
    /// lasts about 14.3 s, and an empty meter refills in 1 s.
    /// </summary>
    public const float MaxBreathValue = 100;
    private const float BreathRecover = 100;
    private const float BreathDecay = 7;

    public bool IsAlive { get => HP > 0; }

    /// <summary>
    /// Called from Update every frame. Both branches report the current BreathValue to the footstep
    /// audio component, if there is one.
    /// </summary>
    public void CheckBreath()
    {
        if (holdBreath)
        {
            BreathValue -= Time.deltaTime * BreathDecay;
            // Breath running out ends the hold through the holdBreath setter, which switches the
            // player to running and restores the normal tint.
            if (BreathValue < 0)
            {
                //停止憋氣
                holdBreath = false;
                BreathValue = 0;
            }

            if (fongAudio != null)
            {
                fongAudio.holdBreatheAudio(BreathValue);
            }

        }
        else
        {
            BreathValue += Time.deltaTime * BreathRecover;
            if (BreathValue > MaxBreathValue)
            {
                BreathValue = MaxBreathValue;
            }

            if (fongAudio != null)
            {
                fongAudio.holdBreatheAudio(BreathValue);
            }
        }
    }

    public System.Action<HealthState> healthStateChange;
    /// <summary>
    /// Starts as None, so the first Update with a subscriber always raises one event, Normal or
    /// Danger.
    /// </summary>
    HealthState currentHealth;

    public enum HealthState
    {
        None = 0,
        Normal = 1,
        Danger = 2
    }

    /// <summary>
    /// These int values are what the animator's "FacingDirection" parameter holds.
    /// </summary>
    public enum FacingDirection
    {
        Right = 0,
        Down = 1,
        Left = 2,
        Up = 3
    }

    /// <summary>
    /// hitFrom must be non-null, since its position is read. Once dead, further hits are ignored. A
    /// hit ends breath holding, closes any open dialogue, item description or notebook, and plays
    /// the hit animation. It then subtracts HP, and the player is left Blocked and stunned until
    /// HitAnimationDone.
    /// </summary>
    public void Hit(Transform hitFrom, float value = 50)
    {
        if (!IsAlive)
        {
            return;
        }

        GameCore.instance.playerCommander.IsHoldingBreath = false;

        Debug.Log("Hit");
        // Each UI state the hit interrupts is closed here. Only the Dialogue branch sets the game
        // state back to Playing and the facing to right.
        if (GameStateManager.CurrentState == GameStateManager.GameState.Dialogue)
        {
            animator.SetInteger("FacingDirection", (int)MainCharacterController.FacingDirection.Right);
            GameCore.instance.dialogueManager.CloseObserve();
            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
        }
        else if (GameStateManager.CurrentState == GameStateManager.GameState.ItemDescription)
        {
            if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.vertical)
            {
                GameCore.instance.itemManager.itemDescription.CloseDescription();
            }
            else
            {
                GameCore.instance.itemManager.itemDescriptionForHorizontalLanguage.CloseDescription();
            }
        }
        else if (GameStateManager.CurrentState == GameStateManager.GameState.Notebook)
        {
            GameCore.instance.noteBookManager.Show = false;
        }


        animator.SetTrigger("Hit");
        GameCore.instance.hitNotificationManager.Hit();
        // hitFrontOrBack is true when the attacker is on the side the player faces. For example,
        // an attacker at x=5 and a player at x=3 facing right gives true.
        if (hitFrom.position.x > this.transform.position.x)
        {
            if (isFaceRight())
            {
                animator.SetBool("hitFrontOrBack", true);
            }
            else
            {
                animator.SetBool("hitFrontOrBack", false);
            }
        }
        else
        {
            if (isFaceRight())
            {
                animator.SetBool("hitFrontOrBack", false);
            }
            else
            {
                animator.SetBool("hitFrontOrBack", true);
            }
        }

        // With the default value of 50, two hits in the same frame take 100 HP to 0. If they land
        // 1 s apart, healing gives 50+5=55 HP before the second hit, which leaves 5.
        HP -= value;
        if (HP <= 0)
        {
            Debug.Log("Kill Player");
            Debug.Log("Change To:" + GameCore.instance.lastSavePoint.levelName);
            if (isFaceRight())
            {
                // The EnterDeathWorld flag is used up by one death: that death goes to deathScene,
                // and later ones go to the last save point. The death animation matches the
                // current facing.
                if (GameCore.instance.EnterDeathWorld.Value)
                {
                    GameCore.instance.EnterDeathWorld.Value = false;
                    GameCore.instance.playerCommander.KillPlayer(GameCore.instance.deathScene, true, "newFang_die_right");
                }
                else
                {
                    GameCore.instance.playerCommander.KillPlayer(GameCore.instance.lastSavePoint, true, "newFang_die_right");
                }
            }
            else
            {
                if (GameCore.instance.EnterDeathWorld.Value)
                {
                    GameCore.instance.EnterDeathWorld.Value = false;
                    GameCore.instance.playerCommander.KillPlayer(GameCore.instance.deathScene, true, "newFang_die_left");
                }
                else
                {
                    GameCore.instance.playerCommander.KillPlayer(GameCore.instance.lastSavePoint, true, "newFang_die_left");

                }
            }
        }
        else
        {

        }


        // stunCliked on the touch controller is set only when the hit interrupts a move in
        // progress.
        if (this.CurrentState == MoveState.MovingRight || this.CurrentState == MoveState.MovingLeft)
        {
            GameCore.instance.touchController.stunCliked = true;
        }
        this.CurrentState = MoveState.Blocked;
        stunned = true;
    }

    public TalkedHead talkedHeadController;
    public ColliderList BlockcolliderList;
    public bool stunned;

    /// <summary>
    /// The only place in this file that clears stunned.
    /// </summary>
    public void HitAnimationDone()
    {
        stunned = false;
    }

    //Adjust Path
    public splineMove splinePathMove;
    /// <summary>
    /// Units per second along the path. Update divides them by the tween path length to get a
    /// change in tween position.
    /// </summary>
    public float RunSpeed;
    public float WalkSpeed;
    /// <summary>
    /// Tween position, kept between 0 and FullDuration by SetProgress.
    /// </summary>
    public float CurrentProgress;

    /// <summary>
    /// Writing this field directly, as ForceIdle and ForcePlayAnimate do, skips the animator facing
    /// updates in the CurrentState setter.
    /// </summary>
    public MoveState _currentState;

    public SpriteRenderer UserSprite;
    public Animator animator;

    /// <summary>
    /// true means running. When BreathEnabled is set, false also means the player is holding
    /// breath.
    /// </summary>
    public bool run;

    /// <summary>
    /// Only checked for null here: when it has a subscriber, the holdBreath setter calls
    /// GameAudio.holdingBreathe. It is never invoked in this file.
    /// </summary>
    public System.Action<bool> BreathStateChange;
    public bool BreathEnabled;
    /// <summary>
    /// Derived from run: holding breath is the same as not running. The setter does nothing when
    /// breathing is disabled or the value is unchanged; otherwise it closes the tutorial, flips run
    /// and switches the tint to dark while holding.
    /// </summary>
    public bool holdBreath {
        get
        {
            if (!BreathEnabled)
            {
                return false;
            }
            return !run;
        }
        set
        {
            if (!BreathEnabled)
            {
                return;
            }
            if (value == !run)
            {
                return;
            }
            if (BreathStateChange != null)
            {
                GameCore.instance.GameAudio.holdingBreathe(!value);
            }
            GameCore.instance.tutorialManager.CloseTutorial();
            run = !value;
            Debug.Log(colorApply);
            if (colorApply != null)
            {
                if (run)
                {
                    colorApply.CurrentTint = PlayerColorApply.TintState.normal;
                }
                else
                {
                    colorApply.CurrentTint = PlayerColorApply.TintState.dark;
                }
            }
        }
    }

    public float AnimationSpeedForWalk;
    public float AnimationSpeedForRun;

    /// <summary>
    /// Set in Start; Interact and CheckInteractable ask it for the touched Interactable.
    /// </summary>
    private ColliderList colliderList;
    /// <summary>
    /// The put protocol: TryToPut sets this flag and the callback. PutDone reports true and
    /// Interrupt reports false, and both clear the callback so it fires at most once.
    /// </summary>
    public bool TryToPutStuff;
    public Action<bool> PutActionDone;


    /// <summary>
    /// The position is read before the path is swapped, then mapped onto the new path, so the
    /// character keeps its place.
    /// </summary>
    public void SetPath(PathManager path)
    {
        var originPos = GameCore.instance.mainCharacterController.transform.position;
        splinePathMove.SetPath(path);
        UpdateLinePosition(originPos);
    }

    public void UpdateLinePosition()
    {
        UpdateLinePosition(this.transform.position);
    }

    /// <summary>
    /// Converts a world x into a path progress. Cumulative length fractions locate each waypoint
    /// along the path, and x is interpolated linearly inside the segment that contains it. Example:
    /// with waypoints at x=0, 10 and 30 on a straight line, the fractions are 0, 1/3 and 1;
    /// pos.x=20 lands halfway through segment 1, giving (0.5·1 + 0.5·1/3)·100 ≈ 66.7.
    /// </summary>
    public void UpdateLinePosition(Vector3 pos)
    {
        try
        {
            Transform[] waypoints = splinePathMove.pathContainer.waypoints;
            //计算路径总长度
            float totalLength = 0f;
            for (int i = 0; i < waypoints.Length - 1; i++)
            {
                totalLength += Vector3.Distance(waypoints[i].transform.position, waypoints[i + 1].transform.position);
            }

            // 计算得分数累加和
            float sum = 0f;
            // fractions[k] is the share of the total length up to waypoint k, so fractions[0] is 0
            // and the last entry is 1.
            List<float> fractions = new List<float>();
            fractions.Add(0f);
            for (int i = 0; i < waypoints.Length - 1; i++)
            {
                float fraction = Vector3.Distance(waypoints[i].transform.position, waypoints[i + 1].transform.position) / totalLength;
                sum += fraction;
                fractions.Add(sum);
            }


            // Stays 0 when pos is left of every waypoint; the clamp below then pins the position
            // to the path start.
            int lastWayPointIndex = 0;
            // Finds the segment whose start is the last waypoint left of pos; a pos at or beyond
            // either end falls on the first or last segment and is clamped onto the path below.
            for (int i = waypoints.Length - 2; i >= 0; i--)
            {
                if (pos.x > waypoints[i].transform.position.x)
                {
                    lastWayPointIndex = i;
                    break;
                }
            }


            //计算两个waypoint中间的距离比
            Vector3 wayPoint1 = waypoints[lastWayPointIndex].position;
            Vector3 wayPoint2 = waypoints[lastWayPointIndex + 1].position;
            float pathLength = Mathf.Abs(wayPoint2.x - wayPoint1.x);
            // Only the x offset is used, clamped to the segment, so a point beyond the last
            // waypoint maps to the path end.
            float posDistance = Mathf.Clamp(pos.x - wayPoint1.x, 0, pathLength);

            float wayPointProcess = posDistance / pathLength;


            // The interpolated fraction is scaled by 100; SetProgress then clamps the result to
            // the tween duration.
            float progress = ((wayPointProcess * fractions[lastWayPointIndex + 1]) + (1 - wayPointProcess) * fractions[lastWayPointIndex]) * 100;
            SetProgress(progress);
        }
        catch (Exception)
        {
            Debug.LogError("Can Not Update Position");
        }

    }

    /// <summary>
    /// The setter acts only on a real change and updates the animator only for FaceLeft and
    /// FaceRight. The other states are drawn by Update or ForceAnimationState.
    /// </summary>
    public MoveState CurrentState
    {
        get
        {
            return _currentState;
        }
        set
        {
            if (_currentState != value)
            {
                _currentState = value;
                if (_currentState == MoveState.FaceLeft)
                {
                    animator.SetInteger("FacingDirection", (int)FacingDirection.Left);
                }
                else if (_currentState == MoveState.FaceRight)
                {
                    animator.SetInteger("FacingDirection", (int)FacingDirection.Right);
                }
            }
        }
    }

    /// <summary>
    /// The player returns to Idle even when nothing was found to interact with.
    /// </summary>
    public void Interact()
    {
        Interactable interactable = colliderList.GetCollideType<Interactable>();
        if (interactable != null)
            interactable.Interact();

        CurrentState = MoveState.Idle;
    }

    /// <summary>
    /// Facing comes from the sign of the scale. Update sets x to 1 or -1 while moving, and a
    /// negative x or z counts as facing left.
    /// </summary>
    public bool isFaceRight()
    {
        if (this.transform.localScale.x < 0 || this.transform.localScale.z < 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void PutDone()
    {
        TryToPutStuff = false;
        if (PutActionDone != null)
        {
            PutActionDone(true);
        }
        PutActionDone = null;
    }

    public void Interrupt()
    {
        if (TryToPutStuff)
        {
            animator.SetTrigger("Interrupt");
        }
        TryToPutStuff = false;
        if (PutActionDone != null)
        {
            PutActionDone(false);
        }
        PutActionDone = null;
    }

    /// <summary>
    /// A second call before PutDone or Interrupt replaces the callback, so the earlier one is never
    /// called.
    /// </summary>
    public void TryToPut(Action<bool> callback)
    {
        TryToPutStuff = true;
        PutActionDone = callback;
        animator.SetTrigger("Put");
    }

    [EasyEditor.InspectorAttribute]
    public void Test()
    {
        ForceAnimationState(MoveState.FaceOut);
    }

    public void SetToWalk()
    {
        run = false;
    }

    public void SetToRun()
    {
        run = true;
    }

    /// <summary>
    /// Still shares Idle's value 0, so the two compare equal.
    /// </summary>
    public enum MoveState
    {
        Idle = 0, //静止
        MovingRight, //走动
        MovingLeft, //走动
        FaceRight,
        FaceLeft,
        Blocked, //无法前进
        FaceOut,
        FaceIn,
        FaceRay,
        NotFaceRay,
        NoControl,
        Still = Idle
    }

    /// <summary>
    /// The unresolved state is passed to talkedHeadController first. NoControl stops right after
    /// that and leaves the animator alone. FaceRay and NotFaceRay become left or right depending on
    /// where rayControl is on x; when the x values are equal, both resolve to FaceLeft.
    /// </summary>
    public void ForceAnimationState(MoveState state)
    {
        if (this.talkedHeadController != null)
        {
            talkedHeadController.direction = state;
        }
        if (state == MoveState.NoControl)
        {
            return;
        }
        if (state == MoveState.FaceRay)
        {
            if (GameCore.instance.rayControl.transform.position.x > GameCore.instance.mainCharacterController.transform.position.x)
            {
                state = MoveState.FaceRight;
            }
            else
            {
                state = MoveState.FaceLeft;
            }
        }
        else if (state == MoveState.NotFaceRay)
        {
            if (GameCore.instance.rayControl.transform.position.x < GameCore.instance.mainCharacterController.transform.position.x)
            {
                state = MoveState.FaceRight;
            }
            else
            {
                state = MoveState.FaceLeft;
            }
        }

        // ForceIdle resets the state to Idle first, so setting CurrentState next always counts as
        // a change and updates the facing for FaceLeft and FaceRight.
        ForceIdle();
        CurrentState = state;
        Debug.Log(state);


        if (state == MoveState.FaceIn)
        {
            animator.SetBool("Moving", false);
            animator.SetInteger("FacingDirection", (int)(FacingDirection.Up));
            animator.Play("FaceIn");
        }

        if (state == MoveState.FaceOut)
        {
            animator.SetBool("Moving", false);
            animator.SetInteger("FacingDirection", (int)(FacingDirection.Down));
            animator.Play("FaceOut");
        }

        if (state == MoveState.FaceRight)
        {
            animator.SetBool("Moving", false);
            animator.SetInteger("FacingDirection", (int)(FacingDirection.Right));
            animator.Play("IdleR");
        }

        if (state == MoveState.FaceLeft)
        {
            animator.SetBool("Moving", false);
            animator.SetInteger("FacingDirection", (int)(FacingDirection.Left));
            animator.Play("IdleL");
        }

    }

    /// <summary>
    /// Puts the game into Animating, plays the check clip for the direction, and calls
    /// DoInteractCallback after 1 s. Down has no clip. A second call within that second overwrites
    /// the callback and direction, and schedules a second invoke that then finds no callback.
    /// </summary>
    public void FacingAndInteract(FacingDirection direction, System.Action callback = null)
    {
        pendingInteractCallback = callback;
        GameStateManager.CurrentState = GameStateManager.GameState.Animating;
        this.animator.SetBool("Animate", true);
        interactDirection = direction;

        switch (direction)
        {
            case FacingDirection.Left:
                animator.Play("CheckL");
                break;
            case FacingDirection.Right:
                animator.Play("CheckR");
                break;
            case FacingDirection.Up:
                animator.Play("CheckU");
                break;
        }
        // The target is named by string, so renaming DoInteractCallback breaks this call silently.
        Invoke("DoInteractCallback", 1f);
    }

    System.Action pendingInteractCallback;
    FacingDirection interactDirection;

    /// <summary>
    /// Returns the game to Playing and leaves the player facing the checked direction; Down leaves
    /// the facing unchanged. The callback is cleared after it runs.
    /// </summary>
    void DoInteractCallback()
    {
        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
        this.animator.SetBool("Animate", false);
        switch (interactDirection)
        {
            case FacingDirection.Left:
                ForceAnimationState(MoveState.FaceLeft);
                break;
            case FacingDirection.Right:
                ForceAnimationState(MoveState.FaceRight);
                break;
            case FacingDirection.Up:
                ForceAnimationState(MoveState.FaceIn);
                break;
        }

        if (pendingInteractCallback != null)
        {
            pendingInteractCallback();
            pendingInteractCallback = null;
        }
    }

    /// <summary>
    /// Snaps progress to the current world position before facing, so a player moved by other code
    /// stays on the path where they stand.
    /// </summary>
    public void updatePlayerPosFaceLeft()
    {
        GameCore.instance.mainCharacterController.UpdateLinePosition();
        GameCore.instance.mainCharacterController.ForceIdle();
        this.ForceAnimationState(MainCharacterController.MoveState.FaceLeft);
    }

    public void updatePlayerPosFaceRight()
    {
        GameCore.instance.mainCharacterController.UpdateLinePosition();
        GameCore.instance.mainCharacterController.ForceIdle();
        this.ForceAnimationState(MainCharacterController.MoveState.FaceRight);
    }


    /// <summary>
    /// Order matters: breath and health come first, then movement changes CurrentProgress, then
    /// SetProgress writes it into the tween. A blocked move returns early and skips the steps after
    /// it for that frame.
    /// </summary>
    private void Update()
    {
        CheckBreath();
        if (IsAlive)
        {
            // Dead players do not heal, so HP can stay at or below 0.
            HP += Time.deltaTime * HealSpeed;
        }

        if (HP > MaxHP)
        {
            HP = MaxHP;
        }

        if (healthStateChange != null)
        {
            // The threshold is 60: 59.9 HP is Danger and 60 is Normal. The two conditions cannot
            // both hold, so at most one event fires per frame.
            if (currentHealth != HealthState.Normal && HP >= 60f)
            {
                currentHealth = HealthState.Normal;
                Debug.Log("State Changed:" + currentHealth.ToString());
                healthStateChange(currentHealth);
            }
            if (currentHealth != HealthState.Danger && HP < 60f)
            {
                currentHealth = HealthState.Danger;
                Debug.Log("State Changed:" + currentHealth.ToString());
                healthStateChange(currentHealth);
            }
        }

        // The Idle, Blocked, NoControl and LevelChanging branches below can override this speed
        // with 1 in the same frame.
        if (run)
        {
            animator.SetFloat("AnimationSpeed", AnimationSpeedForRun);
        }
        else
        {
            animator.SetFloat("AnimationSpeed", AnimationSpeedForWalk);
        }

        // Movement advances during Playing, Dialogue and Animating, the state scripted moves walk
        // the player in.
        if (GameStateManager.CurrentState == GameStateManager.GameState.Playing || GameStateManager.CurrentState == GameStateManager.GameState.Dialogue || GameStateManager.CurrentState == GameStateManager.GameState.Animating)
        {
            // The change in progress is speed·dt/pathLength·SpeedFix/0.35. Example: WalkSpeed 2,
            // dt 0.02, path length 10 and a sprite scale of 0.35 give 0.004 per frame.
            float SpeedFix = Mathf.Abs(this.UserSprite.transform.localScale.x);
            if (CurrentState == MoveState.MovingRight)
            {
                // A collider blocks only in the direction the player faces. Running is stopped by
                // any collider, walking only when the first collider's name contains "Wall".
                if (BlockcolliderList != null && BlockcolliderList.colliders.Count > 0 && isFaceRight())
                {
                    if (run || BlockcolliderList.colliders[0].name.Contains("Wall"))
                    {
                        CurrentState = MoveState.Blocked;
                        return;
                    }

                }

                if (run)
                {
                    CurrentProgress += (this.RunSpeed * Time.deltaTime / (splinePathMove.tween).PathLength()) * SpeedFix / 0.35f;
                }
                else
                {
                    CurrentProgress += (this.WalkSpeed * Time.deltaTime / (splinePathMove.tween).PathLength()) * SpeedFix / 0.35f;
                }

                // This scale is what isFaceRight reads afterwards.
                this.transform.localScale = new Vector3(1f, 1f, 1f);

                // Reaching either end of the path stops the move. SetProgress clamps any
                // overshoot.
                if (CurrentProgress >= FullDuration)
                {
                    CurrentState = MoveState.Blocked;
                }
                animator.SetBool("Moving", true);
                animator.SetInteger("FacingDirection", (int)(FacingDirection.Right));
            }
            else if (CurrentState == MoveState.MovingLeft)
            {
                if (BlockcolliderList != null && BlockcolliderList.colliders.Count > 0 && !isFaceRight())
                {
                    if (run || BlockcolliderList.colliders[0].name.Contains("Wall"))
                    {
                        CurrentState = MoveState.Blocked;
                        return;
                    }
                }

                if (run)
                {
                    CurrentProgress -= (this.RunSpeed * Time.deltaTime / (splinePathMove.tween).PathLength()) * SpeedFix / 0.35f;
                }
                else
                {
                    CurrentProgress -= (this.WalkSpeed * Time.deltaTime / (splinePathMove.tween).PathLength()) * SpeedFix / 0.35f;
                }
                if (CurrentProgress <= 0)
                {
                    CurrentState = MoveState.Blocked;
                }
                this.transform.localScale = new Vector3(-1, 1, 1);
                animator.SetBool("Moving", true);
                animator.SetInteger("FacingDirection", (int)(FacingDirection.Left));
            }
            else if (CurrentState == MoveState.Idle)
            {
                animator.SetBool("Moving", false);
                animator.SetFloat("AnimationSpeed", 1);
            }
            else if (CurrentState == MoveState.Blocked)
            {
                animator.SetBool("Moving", false);
                animator.SetFloat("AnimationSpeed", 1);
            }
            else if (CurrentState == MoveState.NoControl)
            {
                animator.SetFloat("AnimationSpeed", 1);

            }
        }
        else if (GameStateManager.CurrentState == GameStateManager.GameState.LevelChanging)
        {
            animator.SetBool("Moving", false);
            animator.SetFloat("AnimationSpeed", 1);
        }
        animator.SetBool("RunOrWalk", run);
        SetProgress(CurrentProgress);
        // Turns the animator back on if anything disabled it.
        if (!animator.enabled)
        {
            animator.enabled = true;
            animator.speed = 1f;
        }

        // Assigning through the property fires the touch hints only when the interactable changes.
        Interactable = CheckInteractable();

    }

    /// <summary>
    /// Writes the field directly, so no facing parameter changes. "Animate" stays true until
    /// EndAnimate.
    /// </summary>
    public void ForcePlayAnimate(string clipName)
    {
        _currentState = MoveState.Idle;
        animator.SetBool("Animate", true);
        animator.Play(clipName);
    }

    public void EndAnimate()
    {
        animator.SetBool("Animate", false);
    }

    /// <summary>
    /// Up and Down become Right, so an Up (3) value becomes 0. Left and Right are kept.
    /// </summary>
    public void ForceFacingLeftOrRight()
    {
        int facingDirection = animator.GetInteger("FacingDirection");
        if (facingDirection != (int)FacingDirection.Left && facingDirection != (int)FacingDirection.Right)
        {
            facingDirection = (int)FacingDirection.Right;
        }
        animator.SetInteger("FacingDirection", facingDirection);
    }

    /// <summary>
    /// Cancels the commander's current mission and writes the field directly, so the CurrentState
    /// setter's facing update does not run.
    /// </summary>
    public void ForceIdle()
    {
        GameCore.instance.playerCommander.CancelMission();
        _currentState = MoveState.Idle;
        animator.SetBool("Moving", false);
        animator.SetFloat("AnimationSpeed", 1);
    }

    [HideInInspector]
    public float FullDuration;
    /// <summary>
    /// Creates the tween if there is none and pauses it on every call, so only fullPosition moves
    /// it. Example: with a duration of 100, 120 becomes 100 and -5 becomes 0.
    /// </summary>
    public void SetProgress(float progress)
    {
        if (splinePathMove.tween == null)
        {
            splinePathMove.StartMove();
        }

        splinePathMove.Pause();
        FullDuration = splinePathMove.tween.Duration();

        CurrentProgress = Mathf.Clamp(progress, 0, FullDuration);
        splinePathMove.tween.fullPosition = CurrentProgress;

    }

    /// <summary>
    /// May be null; CheckBreath checks for it before use.
    /// </summary>
    FongFootStepSound fongAudio;

    void Start()
    {
        fongAudio = GetComponent<FongFootStepSound>();

        if (BlockcolliderList != null)
        {
            // Reshapes the block collider into a 0.1×1 box at the collider object's origin,
            // shifted 0.1 along its local x.
            BoxCollider2D boxCollider = BlockcolliderList.GetComponent<BoxCollider2D>();
            boxCollider.transform.localPosition = Vector3.zero;
            boxCollider.size = new Vector2(0.1f, 1f);
            boxCollider.offset = new Vector2(0.1f, 0f);
        }

        // colorApply is looked up among the children at each level start if it was not assigned.
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            if (colorApply == null)
            {
                colorApply = GetComponentInChildren<PlayerColorApply>();
            }
        });

        this.gameObject.layer = LayerMask.NameToLayer("Player");
        GameCore.instance.mainCharacterController = this;
        colliderList = GetComponent<ColliderList>();
        collider2d = GetComponent<Collider2D>();
        if (splinePathMove == null)
        {
            splinePathMove = GetComponent<splineMove>();
        }
        // The tween is started and paused at once, so FullDuration is valid before the first
        // Update, and the serialized CurrentProgress is applied.
        splinePathMove.pathMode = DG.Tweening.PathMode.Ignore;
        splinePathMove.StartMove();
        splinePathMove.Pause();
        FullDuration = splinePathMove.tween.Duration();
        splinePathMove.tween.fullPosition = CurrentProgress;
    }


    public Collider2D collider2d;
    public PlayerColorApply colorApply;

    Interactable _interactable;
    /// <summary>
    /// The setter acts only on a change. It sends TouchController's DisInteractable for the old
    /// object before OnInteractable for the new one.
    /// </summary>
    public Interactable Interactable
    {
        get
        {
            return _interactable;
        }
        set
        {
            if (_interactable != value)
            {
                Interactable old = _interactable;
                _interactable = value;
                if (value != null)
                {
                    Debug.Log("Player Enter:" + _interactable);
                }
                else
                {
                    Debug.Log("No Interactable State");
                }


                // The hint is TouchController's, as for the hovered object: the old one is released
                // before the new one is shown.
                if (old != null && TouchController.DisInteractable != null)
                {
                    TouchController.DisInteractable(old);
                }
                if (value != null && TouchController.OnInteractable != null)
                {
                    TouchController.OnInteractable(value);
                }
            }
        }
    }

    /// <summary>
    /// Returns null outside Playing, or when the found object has its interactable flag turned off.
    /// </summary>
    public Interactable CheckInteractable()
    {
        if (GameStateManager.CurrentState != GameStateManager.GameState.Playing)
        {
            return null;
        }

        Interactable findedInteractable = colliderList.GetCollideType<Interactable>();
        if (findedInteractable != null && findedInteractable.interactable == false)
        {
            return null;
        }
        return findedInteractable;
    }

    /// <summary>
    /// Clearing Interactable sends the hint release for the current object. The scale reset makes
    /// isFaceRight report right.
    /// </summary>
    public void OnDisable()
    {
        this.Interactable = null;

        this.transform.localScale = Vector3.one;
        this.transform.localEulerAngles = Vector3.zero;
    }


}
