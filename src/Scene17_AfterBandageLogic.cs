/*
 * Sets up the classroom from the saved bandage flag. With the flag set, the scene-18 doors are
 * swapped for the scene-19 doors, the box collider is enabled and the background without the ray
 * is shown. Entering the player trigger runs a scripted walk to the window, a bubble dialogue, a
 * walk to the door and a teleport, each step started from the previous one's completion callback.
 */
using UnityEngine;

public class Scene17_AfterBandageLogic : MonoBehaviour {
	public Scene17_Savable savable;
	public GameObject frontDoorS18;
	public GameObject backDoorS18;
	public GameObject frontDoorS19;
	public GameObject backDoorS19;
	public BoxCollider2D boxCollider;
	public BubbleDialogueList whereRayDialogue;
	public Transform lookWindow;
	public Transform DoorPos;
	public TeleportScript teleportScript;
	public PlayerTouchTrigger trigger;
	public GameObject classroom_ray_background;
	public GameObject classroom_no_ray_background;
	// Use this for initialization
	void Start () {
		GameCore.instance.OnLevelStarted.AddListener (() => {
			Debug.Log("badageGot:"+savable.badageGot.Value);
			// When the flag is false, the door objects keep their scene setup, and only the
			// collider and backgrounds are set.
			if (savable.badageGot.Value) {
				frontDoorS18.SetActive(false);
				backDoorS18.SetActive(false);
				frontDoorS19.SetActive(true);
				backDoorS19.SetActive(true);
				boxCollider.enabled=true;
				classroom_ray_background.SetActive(false);
				classroom_no_ray_background.SetActive(true);
			} else {
				boxCollider.enabled = false;
				classroom_ray_background.SetActive(true);
				classroom_no_ray_background.SetActive(false);
			}
		});
		trigger.triggerEntered+= ()=>
		{
			// Checked here so that disabling this component stops the automatic walk while the
			// event subscription stays in place.
			if(this.enabled)
			{
				autoGoIn();
			}
		};
	}

	public void autoGoIn()
	{
		// The Animating state is set first so input cannot interrupt the chain. Each
		// MoveToPosition callback moves on to the next step without checking its success flag.
		GameStateManager.CurrentState = GameStateManager.GameState.Animating;
		GameCore.instance.mainCharacterController.run=false;
		GameCore.instance.playerCommander.MoveToPosition (lookWindow.position, (bool success) => {
			GameCore.instance.mainCharacterController.ForceAnimationState (MainCharacterController.MoveState.FaceIn);
			GameCore.instance.dialogueManager.StartBubbleDialogue (whereRayDialogue,()=>{
				GameCore.instance.playerCommander.MoveToPosition(DoorPos.position,(bool success2)=>{
					GameCore.instance.mainCharacterController.ForceAnimationState (MainCharacterController.MoveState.FaceIn);
					teleportScript.MenuallyTeleport();
				},true);
			},null,true,1);
		},true);
	}
	// Update is called once per frame
	void Update () {
	
	}
}
