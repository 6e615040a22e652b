// Stand-in for UnityEngine.Audio (AudioMixer, AudioMixerGroup, AudioMixerSnapshot): exposed parameters and the current snapshot held as values.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();

        // Every mixer asset, so that each run of the engine starts them from their defaults.
        static readonly List<AudioMixer> all = new List<AudioMixer>();
        public AudioMixer() { all.Add(this); }

        internal static void ResetAll()
        {
            foreach (AudioMixer m in all)
            {
                m.values.Clear();
                m.currentSnapshot = null;
            }
        }

        public AudioMixerSnapshot currentSnapshot { get; internal set; }
        public float snapshotTransitionTime { get; internal set; }

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        // An exposed parameter not yet written reads as its default of 0 (0 dB for a volume).
        public bool GetFloat(string name, out float value)
        {
            if (!values.TryGetValue(name, out value))
            {
                value = 0f;
            }
            return true;
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            foreach (AudioMixerSnapshot s in snapshots)
            {
                if (s.name == name)
                {
                    return s;
                }
            }
            return null;
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            int best = -1;
            for (int i = 0; i < snapshots.Length; i++)
            {
                if (best < 0 || (weights != null && i < weights.Length && weights[i] > weights[best]))
                {
                    best = i;
                }
            }
            if (best >= 0)
            {
                currentSnapshot = snapshots[best];
                snapshotTransitionTime = timeToReach;
            }
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }

    public class AudioMixerSnapshot : Object
    {
        // The last snapshot any mixer was moved to, for snapshots whose mixer the scene left unset.
        public static AudioMixerSnapshot lastTransitioned { get; private set; }

        // The host listens here to report each move of a mixer.
        public static event Action<AudioMixerSnapshot> Transitioned;

        public AudioMixer audioMixer;

        public void TransitionTo(float timeToReach)
        {
            lastTransitioned = this;
            if (audioMixer != null)
            {
                audioMixer.currentSnapshot = this;
                audioMixer.snapshotTransitionTime = timeToReach;
            }
            if (Transitioned != null)
            {
                Transitioned(this);
            }
        }
    }
}
