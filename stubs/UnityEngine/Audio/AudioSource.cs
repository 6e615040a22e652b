// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener: playback is a position on the game clock, no sound card.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int frequency { get; set; } = 44100;
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        // The host listens here to report each sound as it starts.
        public static event Action<AudioSource, AudioClip> Started;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float panStereo;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioMixerGroup outputAudioMixerGroup;

        float _pitch = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] bool paused;
        [NonSerialized] float startTime;
        [NonSerialized] float heldPosition;
        [NonSerialized] float oneShotEnd = float.NegativeInfinity;

        static float Now { get { return Time.time; } }

        public float pitch
        {
            get { return _pitch; }
            set
            {
                float pos = RawPosition();
                _pitch = value;
                if (playing && !paused)
                {
                    Rebase(pos);
                }
            }
        }

        /// <summary>
        /// A negative pitch moves the position forward at the rate of its absolute value here;
        /// Unity plays the clip backwards.
        /// </summary>
        float Rate { get { return Math.Abs(_pitch); } }

        float RawPosition()
        {
            if (!playing || paused)
            {
                return heldPosition;
            }
            return Math.Max(0f, (Now - startTime) * Rate);
        }

        void Rebase(float position)
        {
            startTime = Rate > 0f ? Now - position / Rate : Now;
        }

        public float time
        {
            get
            {
                float pos = RawPosition();
                if (clip == null)
                {
                    return 0f;
                }
                if (loop && clip.length > 0f)
                {
                    return pos % clip.length;
                }
                return Math.Min(pos, clip.length);
            }
            set
            {
                if (playing && !paused)
                {
                    Rebase(Math.Max(0f, value));
                }
                else
                {
                    heldPosition = Math.Max(0f, value);
                }
            }
        }

        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(time * clip.frequency); }
            set { time = clip == null ? 0f : (float)value / clip.frequency; }
        }

        public bool isPlaying
        {
            get
            {
                if (Now < oneShotEnd)
                {
                    return true;
                }
                if (!playing || paused || clip == null)
                {
                    return false;
                }
                if (loop)
                {
                    return true;
                }
                return RawPosition() < clip.length && (Rate > 0f || clip.length > 0f);
            }
        }

        // The player loop calls this on activation, as it does a script's.
        void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        // The old form: the delay is given in samples at 44.1 kHz.
        public void Play(ulong delay)
        {
            PlayDelayed(delay / 44100f);
        }

        public void PlayDelayed(float delay)
        {
            if (clip == null)
            {
                return;
            }
            playing = true;
            paused = false;
            float start = heldPosition;
            heldPosition = 0f;
            Rebase(start);
            startTime += Math.Max(0f, delay);
            if (Started != null)
            {
                Started(this, clip);
            }
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            heldPosition = 0f;
            oneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (playing && !paused)
            {
                heldPosition = RawPosition();
                paused = true;
            }
        }

        public void UnPause()
        {
            if (playing && paused)
            {
                paused = false;
                Rebase(heldPosition);
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            float end = Rate > 0f ? Now + clip.length / Rate : float.PositiveInfinity;
            oneShotEnd = Math.Max(oneShotEnd, end);
            if (Started != null)
            {
                Started(this, clip);
            }
        }
    }
}
