/*
 * The first time the player touches the trigger, switches the main character from running to
 * walking, then disables itself so later touches do nothing.
 */
using UnityEngine;

public class Scene11ChangeToWalkScript : MonoBehaviour
{
    public PlayerTouchTrigger trigger;

    // Start is called before the first frame update
    void Start()
    {
        trigger.triggerEntered += delegate ()
        {
            if (this.enabled == true)
            {
                GameCore.instance.mainCharacterController.run = false;
                this.enabled = false;
            }
        };
    }

    void Update()
    {

    }
}
