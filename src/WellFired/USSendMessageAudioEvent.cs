/*
 * A sequencer event that, when it fires, plays an assigned clip and then invokes an
 * inspector-wired UnityEvent. BGM clips go through the game's central audio, and other clips go to
 * a chosen AudioSource.
 */
using UnityEngine;

namespace WellFired
{
    [USequencerEvent("CalviRexAPI/AudioControl")]
    [USequencerFriendlyName("AudioControl")]
    [USequencerEventHideDuration]
    public class USSendMessageAudioEvent : USEventBase
    {
        public bool isBGM;
        public AudioClip clip;
        public AudioSource audioSrc;
        public UnityEngine.Events.UnityEvent triggerEvent;

        public USSendMessageAudioEvent()
        {
        }

        public override void FireEvent()
        {
            // With no clip, playback is skipped but triggerEvent still runs.
            if(clip != null)
			{
                // BGM is handed to GameCore's shared audio object. Otherwise the clip replaces
                // whatever clip audioSrc held before Play restarts it.
                if (isBGM)
                {
                    GameCore.instance.GameAudio.playBGM(clip);

                }
                else
                {
                    audioSrc.clip = clip;
                    audioSrc.Play();
                }
            }
          
            
			// This runs after any playback starts, whether or not a clip was set.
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
