/*
 * A sequencer event that stops a target USSequencer, moves its timeline to a fixed time and
 * updates it once. The result is that the target rests at that time in a consistent state. The
 * target and time are private serialized fields, set only in the inspector.
 */
using UnityEngine;

namespace WellFired
{
    [USequencerEventHideDuration]
    [USequencerEvent("Sequence/Stop And Skip")]
    [USequencerFriendlyName("Stop and Skip sequencer")]
    public class USStopAndSkipToTimeSequenceEvent : USEventBase
    {
        [SerializeField]
        private USSequencer sequence;
        [SerializeField]
        private float timeToSkipTo;

        public USStopAndSkipToTimeSequenceEvent ()
		{
		}

        public override void FireEvent()
        {
			// A missing sequence is only logged, and the block below then does nothing.
			if(!sequence)
			{
				Debug.LogWarning("No sequence for USstopSequenceEvent : " + name, this);
			}
			
			if(sequence)
			{
                // Stop runs before the skip, so the target stays stopped at the new time and does
                // not play on from it.
                sequence.Stop();
                sequence.SkipTimelineTo(timeToSkipTo);

                //We have to update the sequencer on this frame to make sure everything is properly in order.
                sequence.UpdateSequencer(0.0f);
			}
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }
}
