/*
 * A sequencer timeline event that pauses another USSequencer when it fires. Firing does nothing
 * over time, and a missing sequence only logs a warning.
 */
using UnityEngine;

namespace WellFired
{
    [USequencerFriendlyName("Pause uSequence")]
    [USequencerEvent("Sequence/Pause uSequence")]
    [USequencerEventHideDuration]
    public class USPauseSequenceEvent : USEventBase
    {
        public USSequencer sequence;

        public USPauseSequenceEvent()
        {
        }

        public override void FireEvent()
        {
            // An unassigned sequence is reported with this event as the log context, and then the
            // pause is skipped.
            if(!sequence)
            {
                Debug.LogWarning("No sequence for USPauseSequenceEvent : " + name, this);
            }

            if(sequence)
            {
                sequence.Pause();
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }
}
