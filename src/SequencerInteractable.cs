/*
 * Plays a USSequencer cutscene when the attached Interactable fires or when one of the public Run
 * methods is called, and can walk the hero to a trigger point first. RunManually walks the hero
 * only when its horizontal distance to triggerPosition is over 0.02; otherwise it goes straight to
 * RunManuallyLaunch. RunManuallyWithoutMove skips both the walk and the Animating state. Each path
 * that plays the sequence may disable the hero's controller first. It then sets the sequence's
 * PlaybackFinished handler, which raises finishedEvent and, if enableMainCharacter is set, returns
 * the state to Playing and re-enables the controller.
 */
using UnityEngine;


using UnityEngine.Events;



using WellFired;




public class SequencerInteractable : MonoBehaviour

{

	public USSequencer sequence;

	public UnityEvent finishedEvent;

	/// <summary>
	/// Point the hero walks to in RunManually; only its x coordinate is compared, and it is read
	/// only when toTargetPos is true.
	/// </summary>
	public Transform triggerPosition;

	public bool disableMainCharacter = true;

	public bool enableMainCharacter = true;

	/// <summary>
	/// Applies only on the walking path of RunManually; RunManuallyLaunch always updates the line
	/// position when it disables the hero.
	/// </summary>
	public bool needToUpdateLinePos = true;

	public bool toTargetPos = true;

    void Start()

	{

		Interactable interactable = GetComponent<Interactable> ();

		// The handler checks enabled on every call, so disabling this component turns the
		// interaction off without unsubscribing.
		interactable.interaction += () => {

			if(enabled) RunManually ();

		};

	}



	public void RunManually()
    {
        if(disableMainCharacter)
		{
            GameStateManager.CurrentState = GameStateManager.GameState.Animating;
		}


       if (toTargetPos)
        {

            // Only x is compared: with the hero at x 3.00 and the trigger at 3.01, the difference
            // is 0.01, so there is no walk and the sequence starts where the hero stands.
            if (Mathf.Abs(GameCore.instance.mainCharacterController.transform.position.x - triggerPosition.transform.position.x) > 0.02f)
            {

                GameCore.instance.playerCommander.MoveToPosition(triggerPosition.position, (success) =>
                {

                    // On a failed walk the cutscene does not play, and the state set to Animating
                    // above goes back to Playing unless something else has changed it since.
                    if (success)
                    {

                        if (disableMainCharacter)
                        {
                            GameCore.instance.mainCharacterController.ForceIdle();
                            GameCore.instance.mainCharacterController.enabled = false;
                            if (needToUpdateLinePos)
                            {
                                GameCore.instance.mainCharacterController.UpdateLinePosition();
                            }

                        }
                        // Stop comes before Play so a sequence that is already running is halted
                        // before playback begins again.
                        sequence.Stop();
                        sequence.Play();

                        // Plain assignment replaces any earlier PlaybackFinished handler, so only
                        // the handler from the latest run fires.
                        sequence.PlaybackFinished = (USSequencer sequencer) =>
                        {
                            if (finishedEvent != null)
                            {
                                finishedEvent.Invoke();
                            }
                            // With enableMainCharacter false, the state and controller are left as
                            // they are after playback; unlike RunManuallyLaunch, this path does
                            // not call ForceIdle on finish.
                            if (enableMainCharacter)
                            {
                                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                                GameCore.instance.mainCharacterController.enabled = true;
                            }
                        };
                     }
                    else if (disableMainCharacter && GameStateManager.CurrentState == GameStateManager.GameState.Animating)
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                    }

	            }, false);
            
            }
	       else
           {
                RunManuallyLaunch();
           }
        }
        else
        {
            RunManuallyLaunch();
		}
	}

   public void RunManuallyLaunch()
   {

        if (disableMainCharacter)
        {

            GameCore.instance.mainCharacterController.ForceIdle();
            GameCore.instance.mainCharacterController.enabled = false;
            GameCore.instance.mainCharacterController.UpdateLinePosition();

        }
        sequence.Stop();
        sequence.Play();

        sequence.PlaybackFinished = (USSequencer sequencer) =>
        {
            if (finishedEvent != null)
            {
                finishedEvent.Invoke();
            }
            if (enableMainCharacter)
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                GameCore.instance.mainCharacterController.enabled = true;
                GameCore.instance.mainCharacterController.ForceIdle();
            }
        };
    }


    public void RunManuallyWithoutMove()
    {

        // Unlike the other two paths, this one leaves the game state unchanged and does not force
        // the hero idle before disabling the controller.
        if (disableMainCharacter)
        {

            GameCore.instance.mainCharacterController.enabled = false;

        }
        sequence.Stop();
        sequence.Play();

        sequence.PlaybackFinished = (USSequencer sequencer) =>
        {
            if (finishedEvent != null)
            {
                finishedEvent.Invoke();
            }
            if (enableMainCharacter)
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                GameCore.instance.mainCharacterController.enabled = true;
            }
        };
    }

	// Update is called once per frame
	void Update () {
		
	}

}
