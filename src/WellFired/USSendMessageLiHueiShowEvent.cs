/*
 * A sequencer event that starts the LiHuei display through GameCore's LiHueiController with a
 * chosen starting Ray emotion. The first argument is passed as null, and the event does no
 * per-frame work.
 */
using UnityEngine;

namespace WellFired
{
    [USequencerEventHideDuration]
    [USequencerFriendlyName("LiHueiShow")]
    [USequencerEvent("CalviRexAPI/LiHuei/LiHueiShow")]
    public class USSendMessageLiHueiShowEvent : USEventBase
    {
        /// <summary>
        /// This is the emotion the display opens with, passed as the second argument to
        /// StartLiHeui.
        /// </summary>
        public LiHeuiController.RayEmotionEnum startEmo;
        public USSendMessageLiHueiShowEvent()
        {
        }

        public override void FireEvent()
        {
            GameCore.instance.LiHueiController.StartLiHeui(null, startEmo);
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
