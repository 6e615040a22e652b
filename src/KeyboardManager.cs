using UnityEngine;

/// <summary>
/// Walks the player by keys and flags the keyboard in use, so that touch moves and hover stand aside.
/// </summary>
public class KeyboardManager : MonoBehaviour {

    public TouchController touchController;


    public bool OnKeyboardUsed;

	
	// Update is called once per frame
	void Update () {
        // A/D or the arrow keys walk the player while Playing; letting go stops it, but not a scripted move begun meanwhile.
        MainCharacterController player = GameCore.instance.mainCharacterController;
        bool left = Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow);
        bool right = Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow);
        bool walking = left != right && player != null && !player.stunned && GameStateManager.CurrentState == GameStateManager.GameState.Playing;
        if (walking)
        {
            player.CurrentState = left ? MainCharacterController.MoveState.MovingLeft : MainCharacterController.MoveState.MovingRight;
        }
        else if (OnKeyboardUsed && player != null && !GameCore.instance.playerCommander.OnMission)
        {
            player.ForceIdle();
        }
        OnKeyboardUsed = walking;
	}
}
