/*
 * A sequencer event that tells GameCore's LiHueiController to clear the Ray when it fires. It has
 * no fields and no per-frame work, and EndEvent only defers to the base class.
 */
using UnityEngine;

namespace WellFired
{
    [USequencerFriendlyName("LiHueiRayClear")]
    [USequencerEvent("CalviRexAPI/LiHuei/LiHueiRayClear")]
    [USequencerEventHideDuration]
    public class USSendMessageLiHueiRayClearEvent : USEventBase
    {
        public USSendMessageLiHueiRayClearEvent()
        {
        }

        public override void FireEvent()
        {
            GameCore.instance.LiHueiController.RayClear();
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
