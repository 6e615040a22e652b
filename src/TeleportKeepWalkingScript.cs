/*
 * When the player interacts with this object and the component is enabled, the player is first
 * walked to triggerPosition. On arrival, a scene change is built from the inspector target: a
 * 0–100 percentage or an x coordinate stored in the x component, or a full x/y position, plus a
 * facing direction. Unlike TeleportScript, it sets no Ray position and no custom camera position.
 * It always uses fixed fades of 0.5 s with no delay.
 */
using UnityEngine;
using EasyEditor;

public class TeleportKeepWalkingScript : MonoBehaviour {

    private Interactable interactable;

    public enum PositionType { Percentage, PositionX, PositionXY }

    public Transform triggerPosition;
    public TeleportScript.PositionType type;

    public string levelName;

    [Range(0, 100)]
    [Visibility("type", TeleportScript.PositionType.Percentage)]
    public float playerPos = 0;

    [Visibility("type", TeleportScript.PositionType.PositionX)]
    public float positionX;

    [Visibility("type", TeleportScript.PositionType.PositionXY)]
    public Vector2 positionXY = new Vector2();

    public MainCharacterController.MoveState faceState;


    void Start()
    {
        interactable = GetComponent<Interactable>();

        // The enabled check runs at interaction time, so disabling the component blocks the
        // teleport without unsubscribing the handler.
        interactable.interaction += () =>
        {
			if(this.enabled)
			{
	            // The scene change is built inside the arrival callback, so the level loads only
	            // after the walk ends.
	            GameCore.instance.playerCommander.MoveToPosition(triggerPosition.position, null, false, () =>
				{
	                Vector2 playerTarget = Vector2.zero;
	                if (type == TeleportScript.PositionType.Percentage)
	                    playerTarget.x = playerPos;
	                else if (type == TeleportScript.PositionType.PositionX)
	                    playerTarget.x = positionX;
	                else if (type == TeleportScript.PositionType.PositionXY)
	                {
	                    playerTarget.x = positionXY.x;
	                    playerTarget.y = positionXY.y;
	                }

	                GameCore.ChangeSceneDataStruct cData = new GameCore.ChangeSceneDataStruct();

	                cData.levelName = levelName;
	                cData.playerPos = playerTarget;
	                cData.positionType = type;
	                cData.characterDirection = faceState;
	                cData.CustomizeCameraPos = false;

	                Debug.Log("Try to change:" + cData.playerPos);

	                // The final argument is false here, while TeleportScript passes true.
	                GameCore.instance.ChangeToScene(cData, null, 0.5f, 0.5f, 0f, false);
	            });
			}
        };
    }


    void Update()
    {

    }
}
