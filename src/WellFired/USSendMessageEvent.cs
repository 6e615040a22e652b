/*
 * A sequencer event that, in play mode, calls a named method on a receiver GameObject through
 * Unity's SendMessage. A missing receiver logs a warning with the action and event names. Nothing
 * happens over time.
 */
using UnityEngine;

namespace WellFired
{
    [USequencerEventHideDuration]
    [USequencerEvent("Signal/Send Message")]
    [USequencerFriendlyName("Send Message")]
    public class USSendMessageEvent : USEventBase
    {
        public GameObject receiver;
        public string action = "OnSignal";

        public USSendMessageEvent()
        {
        }

        public override void FireEvent()
        {
            // SendMessage is skipped while not playing.
            if (!Application.isPlaying)
                return;

            if (receiver)
            {
                // No argument is sent, so the action method on the receiver must take no
                // parameters.
                receiver.SendMessage(action);
            }
            else
            {
                Debug.LogWarning(string.Format("No receiver of signal \"{0}\" on object {1} ({2})", action, name, GetType().Name), this);
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }
}
