using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class PlayerTouchTrigger : MonoBehaviour
{
    public System.Action triggerEntered;
    public bool oneTimeTrigger = true;
    public SavableBoolean oneTimeTriggered;
    /// <summary>
    /// Does this trigger object have been triggered by player?
    /// </summary>
    /// <returns></returns>
    public bool IsTriggeredBefore()
    {
        // The value is stored under the ID set in Start, so renaming the object loses its saved
        // state.
        return oneTimeTriggered.Value;
    }

    public void OnTriggerEnter2D(Collider2D other)
    { 
        if (other == GameCore.instance.mainCharacterController.collider2d)
        {
            // The trigger is consumed only when a handler is attached; touches without a listener
            // leave it unspent.
            if (triggerEntered != null)
            {
                triggerEntered();
                if (oneTimeTrigger)
                {
                    oneTimeTriggered.Value = true;
                    // The saved flag is written before deactivating, so it stays off after
                    // reloads.
                    gameObject.SetActive(false);
                }
            }
        }
    }
    // Use this for initialization
    void Start()
    {
        // Trigger IDs come from object names, so duplicate names share one saved flag.
        oneTimeTriggered.id = name + "_Triggered";
        oneTimeTriggered.defaultValue = false;
        if (oneTimeTriggered.Value)
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
