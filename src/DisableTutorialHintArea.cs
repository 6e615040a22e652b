/*
 * Leaving this 2D trigger closes the tutorial and zeroes the item manager's ShowCounter.
 */
using UnityEngine;

public class DisableTutorialHintArea : MonoBehaviour {

    private void OnTriggerExit2D(Collider2D other)
    {
        GameCore.instance.tutorialManager.CloseTutorial();
        GameCore.instance.itemManager.ShowCounter = 0;
    }
}
