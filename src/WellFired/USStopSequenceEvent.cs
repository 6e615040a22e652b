/*
 * A sequencer event that stops another USSequencer when it fires. A missing sequence logs a
 * warning and nothing else happens, and the event does no per-frame work.
 */
using UnityEngine;

namespace WellFired
{
    [USequencerEvent("Sequence/Stop uSequence")]
    [USequencerEventHideDuration]
    [USequencerFriendlyName("stop uSequence")]
    public class USStopSequenceEvent : USEventBase
    {
        public USSequencer sequence;

        public USStopSequenceEvent()
        {
        }

        public override void FireEvent()
        {
            // The warning names this event and uses it as the log context, so the faulty event can
            // be found from the console.
            if(!sequence)
            {
                Debug.LogWarning("No sequence for USstopSequenceEvent : " + name, this);
            }

            if(sequence)
            {
                sequence.Stop();
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }
}
