/*
 * Makes an interactable door that walks the player to a trigger point, then either shows a locked
 * message or changes scene. Awake names the saved unlocked flag, then Start subscribes to the
 * Interactable's interaction event. Every step after that runs inside the MoveToPosition callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoorLogic : MonoBehaviour {
    public Transform triggerPosition;

    public SavableBoolean isUnlocked;

    private Interactable interactable;

    public MainCharacterController.FacingDirection faceDirection;

    [Header("NextScenePara")]
    public string levelName;

    [Range(0, 100)]
    public float playerPos;

    public MainCharacterController.MoveState faceDirectionAfter;

    public BigHallAudioLogic audioLogic;
    [TextArea]
    public List<string> LockedMessage;

    // Use this for initialization

    void Awake()
    {
        // The id is built from the GameObject name and the default is unlocked; both are set in
        // Awake, before Start subscribes to the interaction.
        isUnlocked.id = this.name + "_IsUnlocked";
        isUnlocked.defaultValue = true;
    }

	void Start () {
        interactable = GetComponent<Interactable>();

        // With no assigned point, the player walks to the door's own position.
        if (triggerPosition == null)
        {
            triggerPosition = this.transform;
        }

        interactable.interaction += delegate() {

            // enabled is checked each time the interaction fires, so disabling this component
            // stops the door without unsubscribing.
            if (this.enabled)
            {
                GameCore.instance.playerCommander.MoveToPosition(triggerPosition.position, delegate(bool success) {

                    if (success)
                    {

                        if (isUnlocked.Value == false)
                        {
                            // A locked door reacts only in Playing state; in any other state the
                            // walk finishes and nothing else happens.
                            if (GameStateManager.CurrentState == GameStateManager.GameState.Playing)
                            {
                                GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                                switch (faceDirection)
                                {
                                    case MainCharacterController.FacingDirection.Left:
                                        GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceLeft);
                                        break;
                                    case MainCharacterController.FacingDirection.Right:
                                        GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceRight);
                                        break;
                                    case MainCharacterController.FacingDirection.Up:
                                        GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceIn);
                                        break;
                                    case MainCharacterController.FacingDirection.Down:
                                        GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceOut);
                                        break;
                                }

                                // faceDirection turns the player before the message, and the done
                                // action returns the game to Playing once the dialogue closes.
                                GameCore.instance.dialogueManager.ShowNormalDialogue(LockedMessage, GameCore.instance.mainCharacterController.transform, DialoguerManager.Side.BasedOnPlayer, delegate() {
                                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                                });
                            }
                        } else
                        {
                            var data = new GameCore.ChangeSceneDataStruct();
                            data.levelName = levelName;
                            // playerPos goes into x with the Percentage position type; the
                            // inspector limits it to the range 0 to 100.
                            data.playerPos = new Vector3(playerPos, 0, 0);
                            data.positionType = TeleportScript.PositionType.Percentage;
                            data.characterDirection = faceDirectionAfter;

                            GameCore.instance.ChangeToScene(data);
                        }
                    }
                });
            }


        };
	}

	// Update is called once per frame
	void Update () {
	
	}
}
