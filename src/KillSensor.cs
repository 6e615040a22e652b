/*
 * Kills the main character when it enters this trigger, but only while the game state is Playing
 * or Dialogue. Before handing the death to the player commander, it ends the character's bubble
 * mission and any observable dialogue, then fires the configured event.
 */
using UnityEngine;
using UnityEngine.Events;

public class KillSensor : MonoBehaviour
{
    public GameCore.ChangeSceneDataStruct changeSceneData;
    public UnityEvent killEvent;
    public bool playAnimation = true;
    public string animationNameRight = "wei_die_right";
    public string animationNameLeft = "wei_die_left";

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject == GameCore.instance.mainCharacterController.gameObject)
        {
            // Entries by the main character in any other state are ignored, so no kill, event or
            // dialogue cleanup happens then.
            if (GameStateManager.CurrentState == GameStateManager.GameState.Playing ||
                GameStateManager.CurrentState == GameStateManager.GameState.Dialogue)
            {
                GameCore.instance.mainCharacterController.GetComponent<BubbleDialogueController>().SetOnMission(false);
                GameCore.instance.dialogueManager.KillObservableDialogue();

                if (killEvent != null)
                {
                    killEvent.Invoke();
                }

                // The death animation follows facing: facing right passes animationNameRight,
                // otherwise animationNameLeft; changeSceneData and playAnimation are passed
                // unchanged either way.
                if (GameCore.instance.mainCharacterController.isFaceRight())
                {
                    GameCore.instance.playerCommander.KillPlayer(
                        changeSceneData,
                        playAnimation,
                        animationNameRight);
                }
                else
                {
                    GameCore.instance.playerCommander.KillPlayer(
                        changeSceneData,
                        playAnimation,
                        animationNameLeft);
                }
                
            }
        }
    }
}
