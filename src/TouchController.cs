/*
 * Turns touch gestures and mouse state into player movement, object interaction and dialogue
 * advance. Start wires handlers to the press, release and tap gestures and to the static
 * OnInteractable/DisInteractable hooks. Each frame Update raycasts under the pointer and assigns
 * MouseInteractable, whose setter fires those hooks and changes the cursor. A tap then acts on the
 * hovered object, or walks the player to the tapped point when nothing is hovered. Press and
 * release toggle PressedMoving, which Update uses to steer the character while a finger is held,
 * and WaitForInput lets other code take over the next tap.
 */
using UnityEngine;
using TouchScript.Gestures;

public class TouchController : MonoBehaviour 
{
	
	public TapGesture ScreenTap;
	public LongPressGesture ScreenLongPressed;
	public PressGesture Pressed;
	public ReleaseGesture Released;
	public KeyboardManager keyboardManager;
	/// <summary>
	/// Horizontal world distance that a tap on empty ground must exceed before the player is sent
	/// there; nearer taps do nothing.
	/// </summary>
	public float DistanceThreshold;
	[HideInInspector]public bool MissionRightOrMissionLeft;

	[HideInInspector]public Vector3 TargetPosision;

	public InteractionUIHint OnInteractionUIHint;

	public static System.Action<Interactable> OnInteractable;
	public static System.Action<Interactable> DisInteractable;

	public LayerMask InteractableLayer;
	/// <summary>
	/// World point of the latest tap, stored before any early return so Update can replay it as a
	/// move once a stun ends.
	/// </summary>
	public Vector3 clickedWolrdPos = Vector3.zero;
	/// <summary>
	/// One-shot callback armed by ClickDelay; the tap handler clears it before invoking it, so the
	/// callback may call WaitForInput again.
	/// </summary>
	private System.Action OnClickedInputWaiting;
	private System.Action delayedInput;

	/// <summary>
	/// The callback waits in delayedInput for 0.3 seconds before it becomes the pending tap handler, so the
	/// tap that led to this call is not taken as the awaited input. While either field is set,
	/// presses do not start hold-moving and taps skip normal handling.
	/// </summary>
	public void WaitForInput(System.Action Clicked)
	{
		this.delayedInput = Clicked;
		this.Invoke("ClickDelay",0.3f);
	}

	/// <summary>
	/// Called by name through Invoke from WaitForInput, so its name must stay in step with that
	/// string.
	/// </summary>
	private void ClickDelay(){
		this.OnClickedInputWaiting = this.delayedInput;
		this.delayedInput = null;
	}

	/// <summary>
	/// True from a press while playing until a release or a tap; while it is set, Update steers the
	/// character toward the finger.
	/// </summary>
	bool PressedMoving = false;
	/// <summary>
	/// Set by a tap that arrives while the character is stunned; Update then walks to
	/// clickedWolrdPos once the stun ends.
	/// </summary>
	public bool stunCliked = false;

	public Vector3 ScreenToWorld(Vector3 screen)
    {
		// will use the main character's Z position as they should have the same Z value.
        if(GameCore.instance.mainCharacterController == null)
            return Vector3.zero;
        Camera camera = GameCore.instance.mainCameraControl.camera;
		// The z of ScreenToWorldPoint is depth from the camera, so the difference places the point
		// on the character's plane, e.g. camera z -10 and character z 0 give depth 10.
		return camera.ScreenToWorldPoint(
			new Vector3(screen.x,
				screen.y,
				GameCore.instance.mainCharacterController.transform.position.z - camera.transform.position.z ));
    }

	void Start () {
		// Text-label hints go through the shared UI hint object, while outline hints are switched
		// on the object itself.
		OnInteractable += (Interactable interact) => 
		{
			if(interact.hintType == Interactable.HintType.TextLabel)
				OnInteractionUIHint.ShowHintAtWorldPosition(interact);
			else if(interact.hintType == Interactable.HintType.Outline)
				interact.Hinted();
		};
		DisInteractable += (Interactable interact) => 
		{
			if(interact.hintType == Interactable.HintType.TextLabel)
				OnInteractionUIHint.HideHint();
			else if(interact.hintType == Interactable.HintType.Outline)
			{
				interact.UnHinted();

				if(OnInteractionUIHint != null)
				{
					OnInteractionUIHint.HideHint();
				}
			}
		};

		this.ScreenLongPressed.LongPressed += (object sender, System.EventArgs e) =>
		{
		};

		// Hold-moving starts only while playing and only when no WaitForInput callback is armed or
		// still in its delay.
		this.Pressed.Pressed += (sender, e) => 
		{
			if(GameStateManager.CurrentState != GameStateManager.GameState.Playing)
				return;

			if(OnClickedInputWaiting != null || delayedInput != null)
				return;

			PressedMoving = true;
		};


		// Outside Playing the flag is just cleared; in Playing the character is stopped only if
		// this press had started hold-moving, so a tap that already cleared the flag keeps its
		// move.
		this.Released.Released += (sender, e) => 
		{
			if(GameStateManager.CurrentState != GameStateManager.GameState.Playing)
			{
				PressedMoving = false;
				return;
			}

			if(PressedMoving)
			{
				GameCore.instance.mainCharacterController.ForceIdle();
			}

			PressedMoving = false;
		};

		this.ScreenTap.Tapped += (object sender, System.EventArgs e) =>
		{
			PressedMoving = false;
			Vector3 point = ScreenToWorld(ScreenTap.ScreenPosition);
			clickedWolrdPos = point;

			// During the 0.3 second delay taps are swallowed, though their position is still
			// recorded.
			if(this.delayedInput != null)
				return;
			
			// An armed callback consumes this tap whatever the game state, and nothing else runs
			// for it.
			if(OnClickedInputWaiting != null)
			{
				System.Action waiting = OnClickedInputWaiting;
				OnClickedInputWaiting = null;
				waiting();
				return;
			}

			if(GameCore.instance.mainCharacterController == null)
				return;
			if(GameCore.instance.mainCharacterController.stunned)
			{
				stunCliked = true;
				return;
			}
			
            if(GameStateManager.CurrentState == GameStateManager.GameState.Playing)
            {
                //Turn off the Show Label if the timer is finished
                if(GameCore.instance.itemManager.ShowCounter <= 0)
                    GameCore.instance.itemManager.Showed = false;	
				
				// check x distance to see if it's even worth it...

                Vector3 playerPos = GameCore.instance.mainCharacterController.transform.position;

                // Only used when nothing is hovered, to decide whether a plain walk is worth
                // starting.
                float distance = Mathf.Abs(point.x - playerPos.x );

                if(MouseInteractable != null)
                {
                    Interactable target = MouseInteractable;
				    Debug.Log(target.interactType);

                    // ClickAndInteract acts at once; ToPosition walks to the tapped point,
                    // ToObjectPosition to the object, and ChaseObjectRange follows it until within
                    // DistanceRange, each interacting on arrival.
                    if(target.interactType == Interactable.InteractType.ClickAndInteract)
                    {
                        target.Interact();
                    }
                    else if(target.interactType == Interactable.InteractType.ToPosition)
                    {
                        GameCore.instance.playerCommander.MoveToPosition(point, delegate(bool success) 
                        {
                            if(success)
                            {
                                GameCore.instance.mainCharacterController.ForceIdle();
                                target.Interact();
                            }
                            else if(GameCore.instance.mainCharacterController.Interactable == target && GameCore.instance.mainCharacterController.CurrentState == MainCharacterController.MoveState.Blocked)
                            {
                                GameCore.instance.mainCharacterController.ForceIdle();
                                target.Interact();
                            }
                        });
                    }
                    else if(target.interactType == Interactable.InteractType.ToObjectPosition)
                    {
                        GameCore.instance.playerCommander.MoveToPosition(target.transform.position, delegate(bool success) 
                        {
                            if(success)
                            {
                                GameCore.instance.mainCharacterController.ForceIdle();
                                target.Interact();
                            }
                            else if(GameCore.instance.mainCharacterController.Interactable == target && GameCore.instance.mainCharacterController.CurrentState == MainCharacterController.MoveState.Blocked)
                            {
                                GameCore.instance.mainCharacterController.ForceIdle();
                                target.Interact();
                            }
                        });
                    }
                    else if(target.interactType == Interactable.InteractType.ChaseObjectRange)
                    {
                        Debug.Log(target.name + ":" + target.DistanceRange);
                        GameCore.instance.playerCommander.MoveToObject(target.transform, target.DistanceRange, delegate(bool success) 
                        {
                            if(success)
                            {
                                GameCore.instance.mainCharacterController.ForceIdle();
                                target.Interact();
                            }
					        else
					        {
    					        // Here failure also accepts being near enough: with DistanceRange
    					        // 2, target x 5 and player x 3.5 the gap 1.5 passes, but the
    					        // Blocked state is still required.
    					        float _distance = Mathf.Abs(target.transform.position.x - GameCore.instance.mainCharacterController.transform.position.x );

                                if(GameCore.instance.mainCharacterController.Interactable == target || _distance < target.DistanceRange)
                                {
                                    if(GameCore.instance.mainCharacterController.CurrentState == MainCharacterController.MoveState.Blocked)
                                    {
                                        GameCore.instance.mainCharacterController.ForceIdle();
                                        target.Interact();
                                    }
                                }
					        }
                        });
                    }
                }
                else if(distance > DistanceThreshold)
                {
                    GameCore.instance.playerCommander.MoveToPosition(point, null);
                }
			}
			else if(GameStateManager.CurrentState == GameStateManager.GameState.Dialogue || GameStateManager.CurrentState == GameStateManager.GameState.Prelude)
			{
				GameCore.instance.dialogueManager.Prompt();
			}
			// A separate if, so a Dialogue tap both prompts and speeds the tween, which then runs
			// at three times its normal speed.
			if(GameStateManager.CurrentState == GameStateManager.GameState.Dialogue || GameStateManager.CurrentState == GameStateManager.GameState.PuzzleDialogue)
			{
				if(GameCore.instance.LiHueiController!=null && GameCore.instance.LiHueiController.LiheuiTween!=null)
					GameCore.instance.LiHueiController.LiheuiTween.timeScale=3;
			}
			
		};
	}

	public void CheckingValidateCharacterPos()
	{
		// Only logs; ScreenToWorld and the raycast take their depth from this z.
		if(GameCore.instance.mainCharacterController.transform.position.z != 0)
			Debug.LogError("Bad Player Position (z should be 0):" + GameCore.instance.mainCharacterController.transform.position);
	}

	Interactable _mouseInteractable;

	/// <summary>
	/// The hovered object, whose puzzle checks items dropped on the scene.
	/// </summary>
	public Interactable CurrentPuzzleInteract { get { return MouseInteractable; } }

	public Interactable MouseInteractable
	{
		get
		{
			return _mouseInteractable;
		}
		set
		{
			// Acts only on a change: DisInteractable runs for the old object before OnInteractable
			// for the new one, then the cursor follows.
			if(_mouseInteractable != value)
			{
				var previous = _mouseInteractable;

				_mouseInteractable = value;

				if(previous != null && DisInteractable != null)
					DisInteractable.Invoke(previous);

				if(value != null)
				{
					if(OnInteractable != null)
						OnInteractable.Invoke(value);

					// While an item is being dragged the cursor is left alone.
					if(!GameCore.instance.itemManager.Dragging)
						GameCore.instance.cursorManager.SetCursor(_mouseInteractable.cursorType);
				}
				else if(value == null && !GameCore.instance.itemManager.Dragging)
				{
					GameCore.instance.cursorManager.SetCursor(CursorManager.CursorType.Normal);
				}
			}
		}
	}

	/// <summary>
	/// Projects the mouse onto the character's plane and runs a zero-length 2D raycast there, which
	/// tests only the colliders at that point in mask; returns T from the hit collider, or default
	/// when nothing is hit or an exception is logged.
	/// </summary>
	public T MouseScreenPositionRaycast<T>(LayerMask mask)
	{
		try
		{
			var cam = GameCore.instance.mainCameraControl.camera;
			float distance = GameCore.instance.mainCharacterController.transform.position.z - cam.transform.position.z;
			var worldPoint = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance ) );
			
			var hit2D = Physics2D.Raycast(new Vector2(worldPoint.x, worldPoint.y), Vector2.zero, 0, mask);
			var col = hit2D.collider;
			if(col == null)
				return default(T);

			return (T)(object)col.GetComponent<T>();
		}
		catch(System.Exception e)
		{
			Debug.LogError(e.StackTrace);
		}
		return default(T);
	}

	// Update is called once per frame
	void Update () {
	
		if(GameCore.instance.mainCharacterController == null)
			return;

		if(GameStateManager.CurrentState == GameStateManager.GameState.Playing)
		{
			// The right button toggles breath-holding; it cannot start while a monster is engaged,
			// but it can always be ended.
			if(Input.GetMouseButtonDown(1))
			{
				if(!GameCore.instance.playerCommander.IsHoldingBreath && GameCore.instance.MonsterEngaged)
					return;
				GameCore.instance.playerCommander.IsHoldingBreath = !GameCore.instance.playerCommander.IsHoldingBreath;

                if(GameCore.instance.playerCommander.IsHoldingBreath)
                {
                    GameCore.instance.mainCharacterController.ForceIdle();
                    GameCore.instance.mainCharacterController.ForceFacingLeftOrRight();
                }
			}

			if(stunCliked && !GameCore.instance.mainCharacterController.stunned)
			{
				this.stunCliked = false;
				GameCore.instance.playerCommander.MoveToPosition(this.clickedWolrdPos, null);
			}

			if(PressedMoving && !GameCore.instance.mainCharacterController.stunned)
			{
				// Compares the finger's viewport x (0 to 1) with the character's; a standstill
				// needs an offset over 0.05 to start, a move keeps going above 0.01, and anything
				// smaller stops it. At width 1000, finger 560 and character 0.5, the offset of
				// 0.06 starts moving right.
				var characterViewportPos = GameCore.instance.mainCameraControl.camera.WorldToViewportPoint(GameCore.instance.mainCharacterController.transform.position);
				
				float fingerViewportX = Input.mousePosition.x / Screen.width;
				float fingerOffset = fingerViewportX - characterViewportPos.x;

				if(GameCore.instance.mainCharacterController.CurrentState != MainCharacterController.MoveState.MovingRight && GameCore.instance.mainCharacterController.CurrentState != MainCharacterController.MoveState.MovingLeft)
				{
					if(fingerOffset > 0.05f)
					{
						GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.MovingRight;
					}
					else if(fingerOffset < -0.05f)
					{
						GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.MovingLeft;
					}
				}
				else if(fingerOffset > 0.01f)
				{
					GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.MovingRight;
				}
				else if(fingerOffset < -0.01f)
				{
					GameCore.instance.mainCharacterController.CurrentState = MainCharacterController.MoveState.MovingLeft;
				}
				else
				{
					GameCore.instance.mainCharacterController.ForceIdle();
				}
			}
		}

		// While stunned, the hovered object stays as it was.
		if(GameCore.instance.mainCharacterController.stunned)
			return;

		// Any keyboard use cancels the walk or mission started by clicks.
		if(keyboardManager.OnKeyboardUsed && GameStateManager.CurrentState == GameStateManager.GameState.Playing)
			GameCore.instance.playerCommander.CancelMission();

		// Hover is cleared while the keyboard is used, outside Playing or over UI; a disabled
		// Interactable counts as none.
		if(keyboardManager.OnKeyboardUsed || GameStateManager.CurrentState != GameStateManager.GameState.Playing || GameCore.instance.itemManager.hoveredUI != null)
		{
			MouseInteractable = null;
		}
		else
		{
			Interactable hovered = MouseScreenPositionRaycast<Interactable>(InteractableLayer);
			if(hovered != null && !hovered.enabled)
				hovered = null;
			MouseInteractable = hovered;
		}
	}
}
