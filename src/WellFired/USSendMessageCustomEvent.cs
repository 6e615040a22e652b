using UnityEngine;
using UnityEngine.SceneManagement;

namespace WellFired
{
    /// <summary>
    /// Invokes whatever listeners are wired to triggerEvent in the inspector. An unassigned event
    /// is skipped by the null check.
    /// </summary>
    [USequencerEvent("CalviRexAPI/CustomEvent")]
    [USequencerEventHideDuration]
    [USequencerFriendlyName("CustomEvent")]
    public class USSendMessageCustomEvent : USEventBase
    {

        public UnityEngine.Events.UnityEvent triggerEvent;

        public USSendMessageCustomEvent()
        {
        }

        public override void FireEvent()
        {
			if(triggerEvent != null)
			{
				triggerEvent.Invoke();
			}

		}

        public override void EndEvent()
        {
            base.EndEvent();
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }
}
