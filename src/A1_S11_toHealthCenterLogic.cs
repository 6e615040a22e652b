/*
 * Controls a back door that leads on by teleport. At level start, an unlocked door gets its
 * teleport and audio enabled and this script disabled; a locked door gets the reverse. Clicking
 * the locked door plays a dialogue. When it ends, the door is saved as unlocked, and the teleport
 * and its audio are triggered by hand.
 */
using UnityEngine;
using UnityEngine.UI;

public class A1_S11_toHealthCenterLogic : MonoBehaviour
{
    public A1_S11_savable savable;
    public Interactable interactable;
    public BubbleDialogueList openDoorDialogue;
    public TeleportScript teleportScript;
    public InteractAudio audioScript;
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(delegate
        {
            if (savable.A1_S10_backDoorUnlocked.Value == true)
            {
                teleportScript.enabled = true;
                audioScript.enabled = true;
                this.enabled = false;
            }
            else
            {
                audioScript.enabled = false;
                teleportScript.enabled = false;
                this.enabled = true;
            }
            
            interactable.interaction += delegate
            {
                // The enabled check keeps this handler silent when the door was already unlocked
                // at level start, since this script is then disabled.
                if (this.enabled == true && savable.A1_S10_backDoorUnlocked.Value == false)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                    GameCore.instance.dialogueManager.StartBubbleDialogue(openDoorDialogue, delegate
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                        savable.A1_S10_backDoorUnlocked.Value = true;
                        teleportScript.enabled = true;
                        teleportScript.MenuallyTeleport();
                        audioScript.enabled = true;
                        audioScript.triggerInteractAudio();
                    });
                }
                
            };
            return;
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
