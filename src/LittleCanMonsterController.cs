/*
 * A monster moving along x, driven by currentState: Haunt walks between hauntedPositions and idles
 * at each, Chase runs at the main character while it is alive, GetMoney walks to a foot-tail item
 * and eats it, Stun holds still. Update pushes flags to the animator, runs the current state's
 * movement, then CheckAwareness uses the collider lists to start a chase, unless the player holds
 * breath, or to cancel one. Chasing engages the camera and scene audio, and CancelChase releases
 * them before resuming the foot tail or haunting. A pending _moveDone callback receives true when
 * its haunt target is reached and false when the move is superseded. A static flag halts every
 * instance's movement at once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LittleCanMonsterController : MonsterInterface
{
	public const int randomCount = 3;
	private static bool forcedIdle;

	[Header("References")]
	public Animator animator;
	public ColliderList AwarenessArea;
	public ColliderList AwarenessAreaForEat;
	public ColliderList AttackArea;
	public ColliderList EscapeRange;
	
	[Header("Animator Property")]
	public bool FaceRight = true;

	[Header("General Property")]
	public MonsterState currentState = MonsterState.Haunt;
	public float MoveSpeed;
	public float ChasingSpeed;
	public Transform MovingTarget;
	public bool MovingRight = false;
	public bool Moving = false;
	public bool Run = false;

	[Header("Haunted Property")]
	public int HauntedIndex = 0;
	public float HauntedCounter = 0f;
	public bool HauntedIdle = false;
	public List<HauntNode> hauntedPositions;

	public float tailDif = 0.6f;
	public float sudddenMovePercentage = 20;
	public FootTailRiceOnScene footTail = null;

	public float random;
	public float walkRandom;
	private float suddenMovePercentagePesudo = 0;
	private Action<bool> _moveDone;

	public void RandomChase(){
		// Range(int,int) excludes the maximum, so the pick is 0–2, or 0–1 while a foot tail is
		// set; dividing by 2 maps it to 0, 0.5 or 1, so 1 is never chosen while a foot tail
		// exists.
		random = UnityEngine.Random.Range(0,footTail == null ? randomCount : randomCount-1);
		random = random/(randomCount-1);
		animator.SetFloat ("Random", random);
	}

	public void RandomWalk(){
		// A sudden move fires when a 0–99 roll falls below the running chance; each miss raises
		// the chance by 10, capped at sudddenMovePercentage, and a hit resets it to 0. With a cap
		// of 20, after a hit the chance runs 0, 10, 20 on successive misses.
		walkRandom = UnityEngine.Random.Range (0, 100);
		if (walkRandom < suddenMovePercentagePesudo) {
			suddenMovePercentagePesudo = 0;
			animator.SetFloat ("WalkRandom", 1);
			walkRandom = 1;
		} else {
			if (suddenMovePercentagePesudo < sudddenMovePercentage) {
				suddenMovePercentagePesudo += 10;
				if (suddenMovePercentagePesudo > sudddenMovePercentage) {
					suddenMovePercentagePesudo = sudddenMovePercentage;
				}
			}
			animator.SetFloat ("WalkRandom", 0);
			walkRandom = 0;
		}
	}

	/// <summary>
	/// Static, so it affects every instance in the scene.
	/// </summary>
	public static void forceIdle(){
		forcedIdle = true;
	}
	
	public static void cancelForceIdle(){
		forcedIdle = false;
	}

	#region IStunable implementation
	
	public override void Stun ()
	{
		base.Stun ();
		// A chase is called off first, so the camera and the tension music it engaged are released.
		if (currentState == MonsterState.Chase) {
			CancelChase ();
		}
		Run = false;
		Moving = false;
		currentState = MonsterState.Stun;
	}
	
	public override void CancelStun ()
	{
		base.CancelStun ();
		// Leaving stun resumes eating when an item is remembered, otherwise haunting from the next
		// position.
		if (footTail != null) {
			SetFootTail(footTail);
		} else {
			Run = false;
			currentState = MonsterState.Haunt;
			HauntNextPosition ();
		}
	}

	#endregion

	public void OnEnable(){
		// Needs child "MonsterSensors/PlayerBlock" with a BoxCollider2D and resets that block to a
		// thin box on each enable.
		Transform MonsterSensors = transform.FindChild ("MonsterSensors");
		Transform PlayerBlock = MonsterSensors.FindChild ("PlayerBlock");
		BoxCollider2D PlayerBlockBox = PlayerBlock.GetComponent<BoxCollider2D> (); 
		PlayerBlock.localPosition = Vector3.zero; 
		PlayerBlockBox.size = new Vector2 (0.1f, 1f);
		PlayerBlockBox.offset = new Vector2 (0.05f, 0f);
	}

	// Use this for initialization
	public override void Start ()
	{   
		base.Start ();
		// The first roll starts at the full sudden-move chance.
		suddenMovePercentagePesudo = sudddenMovePercentage;
		RandomChase ();
		RandomWalk ();
		// Needs at least one haunted position; the walk begins toward the first.
		StartHauntedTo (hauntedPositions [0].targetPosition, hauntedPositions [0].idleTime);

		Puppet2D_SortingLayer[] allChildren = GetComponentsInChildren<Puppet2D_SortingLayer>();
		
		// Renderers are raised 100 in sorting order so the monster draws above lower-ordered
		// sprites on its layer.
		foreach (Puppet2D_SortingLayer child in allChildren)
		{
			child.GetComponent<Renderer>().sortingOrder += 100;
		}
		
		SpriteRenderer[] spriteChildren = GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer child in spriteChildren)
		{
			child.sortingOrder += 100;
		}
	}

	public override void SetFootTail(FootTailRiceOnScene footTailRice){
		// During a chase the item is only remembered; CancelChase picks it up once the chase ends.
		if (currentState == MonsterState.Chase) {
			footTail = footTailRice;
			return;
		}
		base.SetFootTail (footTailRice);
		footTail = footTailRice;
		MovingTarget = footTailRice.transform;
		currentState = MonsterState.GetMoney;
	}
	
	void StartHauntedTo(Transform targetTransform, float idleTime, Action<bool> moveDone = null)
	{
		currentState = MonsterState.Haunt;
		// A pending callback is resolved with false before being replaced, so it fires at most
		// once.
		if(_moveDone != null){
			Action<bool> callback = _moveDone;
			_moveDone = null;
			callback(false);
		}

		HauntedIdle = false;
		HauntedCounter = idleTime;
		_moveDone = moveDone;
		MovingTarget = targetTransform;
		// Direction is fixed here; with equal x it goes left, and Update's <= check then counts it
		// as arrived at once.
		if (MovingTarget.transform.position.x > transform.position.x) {
			MovingRight = true;
		} else {
			MovingRight = false;
		}
	}
	
	public void HauntNextPosition()
	{
		HauntedIndex++;
		// Wraps to 0 after the last node; with one node the index stays at 0.
		HauntedIndex = HauntedIndex % hauntedPositions.Count;
		StartHauntedTo (hauntedPositions [HauntedIndex].targetPosition, hauntedPositions [HauntedIndex].idleTime);
	}

	void MoveABit(bool right){
		FaceRight = right;
		Moving = true;
		float targetSpeed = Run ? ChasingSpeed : MoveSpeed;
		if (right) {
			transform.position += new Vector3 (1, 0, 0) * targetSpeed * Time.deltaTime;
			animator.SetBool("FaceRight",true);
		} else {
			transform.position -= new Vector3 (1, 0, 0) * targetSpeed * Time.deltaTime;
			animator.SetBool("FaceRight",false);
		}
	}

	void LateUpdate(){
		// Yaw is 180 whenever localScale.z is not exactly 1.
		transform.localEulerAngles =new Vector3(0,transform.localScale.z == 1 ? 0 : 180,0);
	}

	void StartChase(){
		// A stunned monster starts no chase.
		if (currentState != MonsterState.Chase && currentState != MonsterState.Stun) {
			if(!GameCore.instance.mainCharacterController.IsAlive){
				return;
			}
			//audios
			GameCore.instance.GameAudio.SceneLogic.monsterEngage (this);

			//camera
			GameCore.instance.mainCameraControl.Engage (transform);

			Run = true;
			Moving = true;

			// Any haunt or feeding move still pending is abandoned, so its callback gets false.
			if (currentState == MonsterState.Haunt || currentState == MonsterState.GetMoney) {
				if(_moveDone != null){
					Action<bool> callback = _moveDone;
					_moveDone = null;
					callback(false);
				}
			} 
			currentState = MonsterState.Chase;
		}
	}

	public void CancelChase(){
		//audios
		GameCore.instance.GameAudio.SceneLogic.monsterDisengage (this);
		
		//camera
		GameCore.instance.mainCameraControl.DisEngage (transform);

		animator.SetBool ("Attack", false);

		if(_moveDone != null){
			Action<bool> callback = _moveDone;
			_moveDone = null;
			callback(false);
		}
		// State is moved off Chase first because SetFootTail only stores the item while the state
		// is still Chase.
		if (footTail != null) {
			currentState = MonsterState.GetMoney;
			SetFootTail (footTail);
		} else {
			Run = false;
			HauntNextPosition ();
		}
	}

	public AudioLogic_Ghost audioGhost;
	private string _animationState;

	void CheckAwareness(){
		// Holding breath stops a chase from starting, but the escape check below still runs.
		if (!GameCore.instance.playerCommander.IsHoldingBreath) {
			if (currentState == MonsterState.GetMoney) {
				if (AwarenessAreaForEat.colliders.Count > 0) {
					StartChase ();
				}
			} else {
				if (AwarenessArea.colliders.Count > 0&&GameCore.instance.mainCharacterController.IsAlive) {
					StartChase ();
				}
			}
		}
		// A chase ends as soon as no collider remains in EscapeRange.
		if (currentState == MonsterState.Chase && EscapeRange.colliders.Count == 0) {
			CancelChase ();
		}
	}

	public string MyAnimationState {
		get {
			return _animationState;
		}
		set {
			if(_animationState != value){
				_animationState = value;
				//update audio
				audioGhost.changeGhostState(_animationState);
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{  
		// Reads the first clip on layer 0, so a clip must be playing; the setter notifies audio
		// only when the name changes.
		MyAnimationState = animator.GetCurrentAnimatorClipInfo (0) [0].clip.name;
		
		// Forced idle clears motion flags and skips state logic and awareness checks entirely.
		if (forcedIdle) {
			animator.SetBool ("FaceRight", FaceRight);
			animator.SetBool ("Run", false);
			animator.SetBool ("Moving", false);
			animator.SetBool ("Attack", false);
			return;
		} else {
			animator.SetBool ("FaceRight", FaceRight);
			animator.SetBool ("Run", Run);
			animator.SetBool ("Moving", Moving);

			if (currentState == MonsterState.Haunt) {
				Run = false;
				if (HauntedIdle) {
					if (HauntedCounter > 0) {
						HauntedCounter -= Time.deltaTime;
						Moving = false;
					} else if (hauntedPositions.Count > 1) {
						HauntedCounter = 0;
						HauntNextPosition ();
						Moving = true;
					}
				} else {
					if (MovingRight) {
						// Arrival compares x only against the direction chosen at start, so
						// overshooting counts as arriving.
						if (transform.position.x >= MovingTarget.transform.position.x) {
							if (_moveDone != null) {
								Action<bool> callback = _moveDone;
								_moveDone = null;
								callback (true);
							}
							HauntedIdle = true;
						} else {
							MoveABit (true);
						}
					} else {
						if (transform.position.x <= MovingTarget.transform.position.x) {
							if (_moveDone != null) {
								Action<bool> callback = _moveDone;
								_moveDone = null;
								callback (true);
							}
							HauntedIdle = true;
						} else {
							MoveABit (false);
						}
					}
				}

			} else if (currentState == MonsterState.Chase) {
				// CancelChase routes to the next haunt node, then these overrides make it wait
				// there 200 s before walking on; with a foot tail the state is GetMoney and these
				// values go unused.
				if(!GameCore.instance.mainCharacterController.IsAlive){
					CancelChase();
					HauntedIdle = true;
					HauntedCounter = 200f;
					Run = false;
					return;
				}
				Run = true;
				if (transform.position.x >= GameCore.instance.mainCharacterController.transform.position.x) {
					MoveABit (false);
				} else {
					MoveABit (true);
				}
				animator.SetBool ("Attack", AttackArea.colliders.Count > 0);
			} else if (currentState == MonsterState.GetMoney) {
				// Beyond tailDif it runs to the item; within it, eating time accrues on the item
				// until tailTime, then the item is destroyed and haunting resumes.
				if (Math.Abs (transform.position.x - MovingTarget.transform.position.x) > tailDif) {
					Run = true;
					if (transform.position.x >= MovingTarget.transform.position.x) {
						MoveABit (false);
					} else {
						MoveABit (true);
					}
				} else {
					Run = false;
					Moving = false;
					animator.SetBool ("Eat", true);
					footTail.tailCounter += Time.deltaTime;
					if (footTail.tailCounter > FootTailRiceOnScene.tailTime) {
						//destroy foot tail
						Destroy (footTail.gameObject);
						//Back to Haunting
						currentState = MonsterState.Haunt;
						footTail = null;
						animator.SetBool ("Eat", false);
						HauntNextPosition ();
					}
				}
			}
		}
		CheckAwareness ();
	}

	public void CheckHitBox(){
		// Any collider in AttackArea makes the main character take a hit of 35 from this
		// transform.
		if (AttackArea.colliders.Count > 0) {
			GameCore.instance.mainCharacterController.Hit(transform,35);
		}
	}

	// Serializable class
	[System.Serializable]
	public class HauntNode {
		/// <summary>
		/// One haunt stop: where to walk and how long to idle on arrival.
		/// </summary>
		public Transform targetPosition;
		public float idleTime;
	}

	public enum MonsterState{
		Haunt,
		Chase,
		GetMoney,
		Stun,
		Sealed,
	}
}
