using UnityEngine;
using WellFired;

public class Scene11_FongHurt : MonoBehaviour
{
    public PlayerTouchTrigger trigger;
    public USSequencer sequence;
    public RayController rayController;
    public LiHeuiDialogueList hurtDialogueList;

    // Start is called before the first frame update
    void Start()
    {
        // The sequence is stopped before Play so each trigger restarts it from the beginning.
        trigger.triggerEntered += delegate ()
        {
            if (this.enabled == true)
            {
                rayController.enabled = false;
                sequence.Stop();
                sequence.Play();
                // The handler is assigned rather than added, so repeated triggers leave one
                // callback on PlaybackFinished.
                sequence.PlaybackFinished = delegate (WellFired.USSequencer sequence2)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                    GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceLeft);
                };
            }
        };
    }

    void Update()
    {

    }
}
