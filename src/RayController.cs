/*
 * Moves a character either along a SWS spline path (when Online) or freely along x, and keeps its
 * Animator in step. Each frame Update runs a small state machine. In AutoFollow it chases
 * followTarget with distance hysteresis. In ToTarget on a path it advances until it passes a goal
 * x. Idle and Acting leave it still. On a path, all movement is a change to CurrentProgress, which
 * SetProgress clamps and seeks the paused spline tween to; off a path it moves the transform
 * directly or through a DOTween tween started by WalkToTarget.
 */
using System.Collections.Generic;
using UnityEngine;
using SWS;
using DG.Tweening;
using UnityEngine.UI;
using EasyEditor;

public class RayController : MonoBehaviour {

	public SpriteRenderer spriteRenderer;
	/// <summary>
	/// Unsigned sprite scale captured in Start; its x multiplies speed and runSpeed for off-path
	/// movement.
	/// </summary>
	Vector3 sizeScale;

	public float walkAnimationSpeed = 1;
	public float runAnimationSpeed = 1;

	/// <summary>
	/// Update moves the character only in AutoFollow and, when on a path, in ToTarget; Acting also
	/// turns on the Animator's Animate flag.
	/// </summary>
	public enum RayState
	{
		Idle = 0,
		AutoFollow = 1,
		Acting = 2,
		ToTarget = 3
	}
	public RayState rayState = RayState.AutoFollow;

	/// <summary>
	/// Position on the spline tween in the tween's own time units; SetProgress keeps it between 0
	/// and the tween's full duration.
	/// </summary>
	public float CurrentProgress;
	/// <summary>
	/// Follow hysteresis on x distance to followTarget: chasing starts beyond OutRangeDistance,
	/// stops under InRangeDistance, and switches to running beyond RunRangeDistance.
	/// </summary>
	public float InRangeDistance;
	public float OutRangeDistance;
	public float RunRangeDistance;

	public float speed;
	public float runSpeed;

	public Interactable interactable;
	public SequenceContainer sequenceContainer;
	public bool enableAnimator;

	/// <summary>
	/// True while chasing in AutoFollow or walking a path in ToTarget; ForceIdle and StartFollow
	/// clear it.
	/// </summary>
	[HideInInspector]
	public bool OnMission;

	public Animator animator;
	public int talkSequenceIndex;

	public Transform followTarget;

	/// <summary>
	/// Set by SetPath; selects spline movement over free x movement throughout this class.
	/// </summary>
	public bool Online;
	public splineMove splinePathMove;
	public TalkedHead talkedHead;
	public MainCharacterController.FacingDirection facingDirection;

	public void SetPath(PathManager path)
	{
		// The position is read before the new path is assigned, so UpdateLinePosition can place
		// the character at the matching x on it.
		Online = true;
		Vector3 p = transform.position;
		splinePathMove.SetPath (path);
		UpdateLinePosition(p);
	}

	public void UpdateLinePosition()
	{
		UpdateLinePosition(transform.position);
	}

	/// <summary>
	/// Maps a world x onto path progress: each waypoint gets its cumulative share of path length,
	/// then x is interpolated linearly inside the segment holding it. Example: waypoints at x 0, 3,
	/// 7 on a straight line give shares 0, 0.4286, 1; pos.x 5 picks segment 1, nodePercent 2/4 =
	/// 0.5, result (0.5·1 + 0.5·0.4286)·100 ≈ 71.4. Off a path it just moves the transform to pos.
	/// </summary>
	public void UpdateLinePosition(Vector3 pos)
	{
		if (Online) {
			Transform[] points = splinePathMove.pathContainer.waypoints;
			float totalDis = 0;

			//Calculate total length of path
			for (int i = 0; i < points.Length - 1; i++) {
				totalDis += Vector3.Distance (points [i].transform.position, points [i + 1].transform.position);
			}
			//record percentile at each node
			float totalPercent = 0;
			List<float> percentPosition = new List<float> ();
			percentPosition.Add (0);
			for (int i = 0; i < points.Length - 1; i++) {
				float percent = Vector3.Distance (points [i].transform.position, points [i + 1].transform.position) / totalDis;
				totalPercent += percent;
				percentPosition.Add (totalPercent);
			}
			// Searches from the last segment for the first node left of pos.x, so waypoints are
			// expected in rising x order; a pos at or beyond either end falls on the end segment
			// and is clamped onto the path below.
			int startNodeIndex = points.Length - 2;
			for (; startNodeIndex > 0; startNodeIndex--) {
				if (pos.x > points [startNodeIndex].transform.position.x) {
					break;
				}
			}
			Vector3 startPos = points [startNodeIndex].position;
			Vector3 endPos = points [startNodeIndex + 1].position;
			float totalXDis = Mathf.Abs (endPos.x - startPos.x);
			float currentXDis = Mathf.Clamp (pos.x - startPos.x, 0, totalXDis);
			float nodePercent = currentXDis / totalXDis;
			float finalPercentPos = (nodePercent * percentPosition [startNodeIndex + 1] + (1 - nodePercent) * percentPosition [startNodeIndex]) * 100;
			SetProgress( finalPercentPos );
		} else {
			transform.position = pos;
		}
	}

	public void StartFollow()
	{
		rayState = RayState.AutoFollow;
		OnMission = false;
	}

	public void FaceBack()
	{
		animator.SetInteger ("FacingDirection", 3);
		talkedHead.direction = MainCharacterController.MoveState.FaceIn;
	}

	/// <summary>
	/// Any MoveState other than the four facings is ignored.
	/// </summary>
	public void SetFace(MainCharacterController.MoveState face)
	{
		if (face == MainCharacterController.MoveState.FaceIn) {
			FaceUp ();
		} else if (face == MainCharacterController.MoveState.FaceOut) {
			FaceDown ();
		} else if (face == MainCharacterController.MoveState.FaceRight) {
			FaceRight ();
		} else if (face == MainCharacterController.MoveState.FaceLeft) {
			FaceLeft ();
		}
	}

	/// <summary>
	/// Switching to Acting stops Update from moving the character; it then turns toward the main
	/// character and plays the matching idle clip directly.
	/// </summary>
	public void FacePlayerToTalk()
	{
		rayState = RayState.Acting;
		animator.SetBool ("Animate", rayState == RayState.Acting);
		// Set moving to false and play the idle animation.
		if (GameCore.instance.mainCharacterController.transform.position.x < transform.position.x) {
			animator.SetInteger("FacingDirection", 2);
			animator.SetBool("Moving", false);
            animator.Play("rayIdleL");
			Debug.Log ("FaceLeft");
		} else {
			animator.SetInteger("FacingDirection", 0);
			animator.SetBool("Moving", false);
            animator.Play("rayIdleR");
			Debug.Log ("FaceRight");
		}
	}

	public void FaceRight()
	{
		animator.SetInteger ("FacingDirection", 0);
		talkedHead.direction = MainCharacterController.MoveState.FaceRight;
	}

	public void FaceUp()
	{
		animator.SetInteger ("FacingDirection", 3);
		talkedHead.direction = MainCharacterController.MoveState.FaceIn;
	}

	public void FaceDown()
	{
		animator.SetInteger ("FacingDirection", 1);
		talkedHead.direction = MainCharacterController.MoveState.FaceOut;
	}

	public void FaceLeft()
	{
		animator.SetInteger ("FacingDirection", 2);
		talkedHead.direction = MainCharacterController.MoveState.FaceLeft;
	}

	/// <summary>
	/// Carry an on-path WalkToTarget request into Update, which finishes it.
	/// </summary>
	float _targetX;
	System.Action _callback;
	bool directionRight = true;


	/// <summary>
	/// Off a path, a linear DOTween on x does the walk, and its OnComplete sets Idle and calls
	/// callback; e.g. 4 units at speed 2 with sprite x scale 0.5 take 4 / (2 × 0.5) = 4 s. On a
	/// path it only records goal and direction. A zero distance idles and calls callback at once in
	/// both modes.
	/// </summary>
	public void WalkToTarget(float targetX, System.Action callback = null, bool run = false)
	{
		rayState = RayState.ToTarget;
		float dis = targetX - transform.position.x;
		FollowRun = run;
		if (!Online) {
			// A walk still on its way is dropped with its callback, as ForceIdle does.
			if (tween != null)
				tween.Kill ();
			float distance = Mathf.Abs (dis);
			float s = run ? ScaledSizedRunSpeed : ScaledSizedSpeed;

			animator.SetBool("RunOrWalk", FollowRun);
			if (dis > 0) {
				FaceRight ();
				animator.SetBool ("Moving", true);
				animator.SetFloat("AnimationSpeed", run ? runAnimationSpeed : walkAnimationSpeed);
				tween = transform.DOMoveX (targetX, distance / s).SetEase (Ease.Linear).OnComplete (() => {
					animator.SetBool ("Moving", false);
					rayState = RayState.Idle;
					FollowRun = false;
					if (callback != null) callback ();
				});
			} else if (dis < 0) {
				FaceLeft ();
				animator.SetBool ("Moving", true);
				animator.SetFloat("AnimationSpeed", run ? runAnimationSpeed : walkAnimationSpeed);
				tween = transform.DOMoveX (targetX, distance / s).SetEase (Ease.Linear).OnComplete (() => {
					animator.SetBool ("Moving", false);
					rayState = RayState.Idle;
					FollowRun = false;
					if (callback != null) callback ();
				});
			} else {
				ForceIdle ();
				if (callback != null)
					callback ();
			}
		} else {
			_targetX = targetX;
			_callback = callback;
			OnMission = true;
			animator.SetBool("RunOrWalk", FollowRun);
			float s = run ? runAnimationSpeed : walkAnimationSpeed;
			if (dis > 0) {
				FaceRight ();
				animator.SetBool ("Moving", true);
				animator.SetFloat("AnimationSpeed", s);
				directionRight = true;
			} else if (dis < 0) {
				FaceLeft ();
				animator.SetBool ("Moving", true);
				animator.SetFloat("AnimationSpeed", s);
				directionRight = false;
			} else {
				ForceIdle();
				if (_callback != null) {
					// The callback is cleared before it runs, so a callback that starts a new walk
					// keeps its own callback, and this one cannot run twice.
					System.Action e = _callback;
					_callback = null;
					e ();
				}
			}
		}
	}

	/// <summary>
	/// Registers with GameCore, then starts and immediately pauses the spline tween so that only
	/// CurrentProgress positions it; the x scale is stored unsigned so a mirrored sprite does not
	/// reverse speed.
	/// </summary>
	void Start () {
		sizeScale = spriteRenderer.transform.localScale;
		sizeScale.x = Mathf.Abs (sizeScale.x);
		GameCore.instance.rayControl = this;
		if (enableAnimator)
			GetComponent<Animator> ().enabled = true;
		if (splinePathMove == null) {
			splinePathMove = this.GetComponent<splineMove>();
		}
		if (splinePathMove != null) {
			splinePathMove.StartMove ();
			splinePathMove.Pause (0f);
			FullDuration = splinePathMove.tween.Duration (true);
			splinePathMove.tween.fullPosition = CurrentProgress;
		}
	}

	/// <summary>
	/// Kills an off-path tween without running its OnComplete, and leaves Idle, so Update won't
	/// move the character until StartFollow or WalkToTarget.
	/// </summary>
	public void ForceIdle()
	{
		if (tween != null) {
			tween.Kill ();
			tween = null;
		}
		rayState = RayState.Idle;
		animator.SetBool ("Moving", false);
		OnMission = false;
	}

	float FullDuration;
	public bool FollowRun;
	Tweener tween;

	void Update () {
		// Refreshed every frame so Animate is true exactly while in Acting.
		animator.SetBool ("Animate", rayState == RayState.Acting);
		if (rayState == RayState.AutoFollow) {
			// Once chasing, the character keeps going until it is inside InRangeDistance, not
			// merely back inside OutRangeDistance; FollowRun, once set, stays on until the chase
			// ends.
			if (!OnMission) {
				if (Mathf.Abs (transform.position.x - followTarget.transform.position.x) > OutRangeDistance) {
					OnMission = true;
				}
			} 

			if (OnMission) {
				if (Mathf.Abs (transform.position.x - followTarget.transform.position.x) < InRangeDistance) {
					OnMission = false;
					FollowRun = false;
					animator.SetFloat ("AnimationSpeed", 1f);
				} else if (Mathf.Abs (transform.position.x - followTarget.transform.position.x) > RunRangeDistance) {
					FollowRun = true;
				}
			} 

			if (OnMission) {
				animator.SetBool ("Moving", true);
				animator.SetBool ("RunOrWalk", FollowRun);

				if (FollowRun) {
					animator.SetFloat ("AnimationSpeed", runAnimationSpeed);
				} else {
					animator.SetFloat ("AnimationSpeed", walkAnimationSpeed);
				}

				// On a path, the step is speed times fixed factors times deltaTime, divided by
				// path length and scaled by the sprite's current x scale over 0.35; off a path the
				// transform moves by the size-scaled speed.
				if (FollowRun) {
					//Ray in mission running - update running
					if (followTarget.transform.position.x > transform.position.x) {
						FaceRight ();
						if (Online)
							CurrentProgress += (runSpeed / 3.6f * 150f * Time.deltaTime / splinePathMove.tween.PathLength ()) * spriteRenderer.transform.localScale.x / 0.35f;
						else
							transform.position += new Vector3 (Time.deltaTime * ScaledSizedRunSpeed, 0, 0); // Move Character in Space
					} else {
						FaceLeft ();
						if (Online)
							CurrentProgress -= (runSpeed / 3.6f * 150f * Time.deltaTime / splinePathMove.tween.PathLength ()) * spriteRenderer.transform.localScale.x / 0.35f;
						else
							transform.position -= new Vector3 (Time.deltaTime * ScaledSizedRunSpeed, 0, 0); // Move Character in Space
					}
				} else {
					//Ray in mission walking - update walking
					if (followTarget.transform.position.x > transform.position.x) {
						FaceRight ();
						if (Online) {
							CurrentProgress += (speed / 1.3f * 70f * Time.deltaTime / splinePathMove.tween.PathLength ()) * spriteRenderer.transform.localScale.x / 0.35f;
						}
						else
							transform.position += new Vector3 (Time.deltaTime * ScaledSizedSpeed, 0, 0); // Move Character in Space
					} else {
						FaceLeft ();
						if (Online) {
							CurrentProgress -= (speed / 1.3f * 70f * Time.deltaTime / splinePathMove.tween.PathLength ()) * spriteRenderer.transform.localScale.x / 0.35f;
						}
						else
							transform.position -= new Vector3 (Time.deltaTime * ScaledSizedSpeed, 0, 0); // Move Character in Space
					}
				}
			} else {
				animator.SetBool ("Moving", false);
			}
		} else if (rayState == RayState.ToTarget) {
			// Same per-frame rate as the follow code, chosen by the FollowRun set in WalkToTarget.
			float s = FollowRun ? (runSpeed / 3.6f * 150f) : (speed / 1.3f * 70f);
			if (OnMission) {
				if (Online) {
					if (directionRight) {
						// Arrival is found by overshoot: the walk stops on the first frame x
						// reaches or passes _targetX in the walking direction.
						if (_targetX > transform.position.x) {
							CurrentProgress += (s * Time.deltaTime / splinePathMove.tween.PathLength ()) * spriteRenderer.transform.localScale.x / 0.35f;
						} else {
							OnMission = false;
							ForceIdle ();
							FollowRun = false;
							if (_callback != null) {
								System.Action e = _callback;
								_callback = null;
								e ();
							}
						}
					} else {
						if (_targetX < transform.position.x) {
							CurrentProgress -= (s * Time.deltaTime / splinePathMove.tween.PathLength ()) * spriteRenderer.transform.localScale.x / 0.35f;
						} else {
							OnMission = false;
							ForceIdle ();
							FollowRun = false;
							if (_callback != null) {
								System.Action e = _callback;
								_callback = null;
								e ();
							}
						}
					}
				}
			}
		}
		// Writes this frame's progress back into the tween, which is what actually moves the
		// transform on a path.
		if (Online)
			SetProgress (CurrentProgress);
	}

	/// <summary>
	/// Restarts the spline tween if it has none, pauses it and clamps before seeking; e.g. progress
	/// 120 on a tween of duration 100 becomes 100. Rotation is zeroed after the seek.
	/// </summary>
	public void SetProgress(float progress)
	{
		if (splinePathMove.tween == null)
			splinePathMove.StartMove ();
		splinePathMove.Pause (0f);
		FullDuration = splinePathMove.tween.Duration (true);
		CurrentProgress = Mathf.Clamp (progress, 0f, FullDuration);
		splinePathMove.tween.fullPosition = CurrentProgress;
		transform.localEulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Off-path speeds, scaled by the unsigned sprite scale stored in Start.
	/// </summary>
	public float ScaledSizedRunSpeed{
		get{ return runSpeed * sizeScale.x; }
	}

	public float ScaledSizedSpeed{
		get{ return speed * sizeScale.x; }
	}

	/// <summary>
	/// Runs to x 0, then the callback switches back to AutoFollow.
	/// </summary>
	[Inspector]
	public void TestMovement()
	{
		WalkToTarget (0, () => {
			StartFollow ();
		}, true);
	}

}
