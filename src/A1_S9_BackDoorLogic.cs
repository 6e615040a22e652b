using UnityEngine;

/// <summary>
/// Reading the locked-door dialogue sets the back door as unlocked and then teleports the player
/// through it.
/// </summary>
public class A1_S9_BackDoorLogic : MonoBehaviour
{
    public BubbleDialogueList dialogue;
    public A1_S9_savable savable;
    public Interactable lockedInteractable;
    public TeleportScript teleport;
    // Start is called before the first frame update
    void Start()
    {

        lockedInteractable.interaction += () =>
        {
            if (this.enabled)
            {
                GameCore.instance.dialogueManager.StartBubbleDialogue(dialogue, () =>
                {
                    // The flag is saved before the teleport, so the door counts as unlocked even
                    // if the teleport leaves the scene.
                    savable.backDoorUnlocked.Value = true;
                    teleport.MenuallyTeleport();
                }, null);
            }
        };

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
