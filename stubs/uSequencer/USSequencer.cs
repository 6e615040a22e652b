// Stand-in for uSequencer's runtime (namespace WellFired): a sequencer plays a timeline in the player loop, firing its child events when the running time reaches them and driving timeline properties.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WellFired
{
    [AttributeUsage(AttributeTargets.Class)]
    public class USequencerEventAttribute : Attribute
    {
        public readonly string EventPath;

        public USequencerEventAttribute(string eventPath)
        {
            EventPath = eventPath;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class USequencerFriendlyNameAttribute : Attribute
    {
        public readonly string FriendlyName;

        public USequencerFriendlyNameAttribute(string friendlyName)
        {
            FriendlyName = friendlyName;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class USequencerEventHideDurationAttribute : Attribute
    {
    }

    public class USSequencer : MonoBehaviour
    {
        public delegate void PlaybackDelegate(USSequencer sequencer);

        public PlaybackDelegate PlaybackFinished;

        [SerializeField]
        private float duration = 10.0f;
        [SerializeField]
        private bool isLoopingSequence;
        [SerializeField]
        private float playbackRate = 1.0f;

        private float runningTime;
        private bool playing;
        private int version;

        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public float RunningTime
        {
            get { return runningTime; }
        }

        public bool IsPlaying
        {
            get { return playing; }
        }

        public bool IsLopping
        {
            get { return isLoopingSequence; }
            set { isLoopingSequence = value; }
        }

        public float PlaybackRate
        {
            get { return playbackRate; }
            set { playbackRate = value; }
        }

        private USEventBase[] Events
        {
            get
            {
                USEventBase[] events = GetComponentsInChildren<USEventBase>();
                foreach (USEventBase evt in events)
                {
                    evt.sequence = this;
                }
                return events.OrderBy(e => e.FireTime).ToArray();
            }
        }

        public void Play()
        {
            if (playing)
            {
                return;
            }
            if (runningTime >= duration)
            {
                ResetEvents();
                runningTime = 0.0f;
            }
            playing = true;
            foreach (USEventBase evt in Events)
            {
                if (evt.fired && !evt.ended)
                {
                    evt.ResumeEvent();
                }
            }
        }

        public void Pause()
        {
            if (!playing)
            {
                return;
            }
            playing = false;
            foreach (USEventBase evt in Events)
            {
                if (evt.fired && !evt.ended)
                {
                    evt.PauseEvent();
                }
            }
        }

        public void Stop()
        {
            version++;
            ResetEvents();
            playing = false;
            runningTime = 0.0f;
        }

        public void SkipTimelineTo(float time)
        {
            version++;
            // A stopped sequence (at time 0) plays on from the skip time.
            if (!playing && runningTime <= 0.0f)
            {
                playing = true;
            }
            runningTime = Mathf.Clamp(time, 0.0f, duration);
            foreach (USEventBase evt in Events)
            {
                if (evt.FireTime < runningTime)
                {
                    evt.fired = true;
                    evt.ended = true;
                }
                else if (evt.fired)
                {
                    if (!evt.ended)
                    {
                        evt.StopEvent();
                    }
                    evt.fired = false;
                    evt.ended = false;
                }
            }
        }

        public void UpdateSequencer(float deltaTime)
        {
            int current = version;
            runningTime = Mathf.Clamp(runningTime + deltaTime * playbackRate, 0.0f, duration);
            foreach (USEventBase evt in Events)
            {
                if (!evt.fired && runningTime >= evt.FireTime)
                {
                    evt.fired = true;
                    evt.FireEvent();
                    if (current != version)
                    {
                        return;
                    }
                }
                if (evt.fired && !evt.ended)
                {
                    if (evt.Duration > 0.0f && runningTime < evt.FireTime + evt.Duration)
                    {
                        evt.ProcessEvent(runningTime - evt.FireTime);
                    }
                    else
                    {
                        evt.ended = true;
                        evt.EndEvent();
                    }
                    if (current != version)
                    {
                        return;
                    }
                }
            }
            foreach (USTimelineProperty timeline in GetComponentsInChildren<USTimelineProperty>())
            {
                timeline.Process(runningTime);
            }
            bool atEnd = playbackRate >= 0.0f ? runningTime >= duration : runningTime <= 0.0f;
            if (!playing || !atEnd)
            {
                return;
            }
            if (isLoopingSequence)
            {
                ResetEvents();
                runningTime = playbackRate >= 0.0f ? 0.0f : duration;
                return;
            }
            playing = false;
            if (PlaybackFinished != null)
            {
                PlaybackFinished(this);
            }
        }

        private void ResetEvents()
        {
            foreach (USEventBase evt in Events)
            {
                if (evt.fired && !evt.ended)
                {
                    evt.StopEvent();
                }
                evt.fired = false;
                evt.ended = false;
            }
        }

        private void Update()
        {
            if (playing)
            {
                UpdateSequencer(Time.deltaTime);
            }
        }
    }

    public abstract class USEventBase : MonoBehaviour
    {
        [SerializeField]
        private float firingTime;
        [SerializeField]
        private float duration = -1.0f;

        internal USSequencer sequence;
        internal bool fired;
        internal bool ended;

        public float FireTime
        {
            get { return firingTime; }
            set { firingTime = value; }
        }

        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public USSequencer Sequence
        {
            get
            {
                if (sequence == null)
                {
                    sequence = GetComponentInParent<USSequencer>();
                }
                return sequence;
            }
        }

        public abstract void FireEvent();

        public abstract void ProcessEvent(float runningTime);

        public virtual void EndEvent()
        {
        }

        public virtual void StopEvent()
        {
        }

        public virtual void PauseEvent()
        {
        }

        public virtual void ResumeEvent()
        {
        }
    }
}
