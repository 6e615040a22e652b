// Stand-in for UnityEngine's Animator, AnimatorStateInfo, AnimationClip and RuntimeAnimatorController: states, triggers and parameters are kept as values; the current state's clock runs on game time, and its clip's position curves move what they animate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;

        // The properties the clip animates: of those, the stand-in moves a Transform's local position
        // ("localPosition.x", "m_LocalPosition.y", ...) of the animated object or the child at relativePath.
        internal class PositionCurve
        {
            public string path;
            public int axis;
            public AnimationCurve curve;
        }

        internal readonly List<PositionCurve> curves = new List<PositionCurve>();

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (type == typeof(Transform) && propertyName.ToLowerInvariant().Contains("localposition."))
            {
                curves.Add(new PositionCurve { path = relativePath ?? "", axis = "xyz".IndexOf(propertyName[propertyName.Length - 1]), curve = curve });
            }
        }
    }

    // The controller asset: its states' clips, the animation events that end them, and its
    // transitions. Animators that share a controller (as instantiated copies do) share these.
    public class RuntimeAnimatorController : Object
    {
        internal class StateData
        {
            public AnimationClip clip;
            public bool loop;
            public List<string> endMessages = new List<string>();
        }

        internal readonly Dictionary<int, StateData> states = new Dictionary<int, StateData>();
        internal readonly Dictionary<int, string> triggerTargets = new Dictionary<int, string>();
        internal readonly Dictionary<int, string> exitTargets = new Dictionary<int, string>();

        // A transition taken while its parameters hold the given values (a bool as 0 or 1), from a state or
        // (from null) any state; the first that holds, in the order given, wins.
        internal class ParameterTransition
        {
            public string from;
            public string toState;
            public KeyValuePair<string, float>[] conditions;
        }

        internal readonly List<ParameterTransition> parameterTransitions = new List<ParameterTransition>();

        // The state an animator enters when it first runs.
        public string defaultState;

        internal static string ShortName(string state)
        {
            int dot = state.LastIndexOf('.');
            return dot >= 0 ? state.Substring(dot + 1) : state;
        }

        internal StateData Data(string state)
        {
            int h = Animator.StringToHash(ShortName(state));
            StateData d;
            if (!states.TryGetValue(h, out d))
            {
                d = new StateData();
                d.clip = new AnimationClip();
                d.clip.name = ShortName(state);
                d.clip.length = Animator.defaultClipLength;
                states[h] = d;
            }
            return d;
        }

        public void SetStateClip(string state, float length, bool loop)
        {
            StateData d = Data(state);
            d.clip.length = length;
            d.loop = loop;
        }

        public void SetStateClip(string state, AnimationClip clip, bool loop)
        {
            StateData d = Data(state);
            d.clip = clip ?? d.clip;
            d.loop = loop;
        }

        public void AddStateEndMessage(string state, string method)
        {
            Data(state).endMessages.Add(method);
        }

        public void AddTriggerTransition(string trigger, string toState)
        {
            triggerTargets[Animator.StringToHash(trigger)] = toState;
        }

        public void AddExitTransition(string fromState, string toState)
        {
            exitTargets[Animator.StringToHash(fromState)] = toState;
        }

        public void AddParameterTransition(string fromState, string toState, params KeyValuePair<string, float>[] conditions)
        {
            parameterTransitions.Add(new ParameterTransition { from = fromState, toState = toState, conditions = conditions });
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return stateName != null && (h == shortNameHash || h == fullPathHash);
        }
    }

    public class Animator : Behaviour
    {
        // Seconds a state's clip lasts when the host has not given it a length.
        public static float defaultClipLength = 1f;

        public RuntimeAnimatorController runtimeAnimatorController;

        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly HashSet<int> triggers = new HashSet<int>();

        string stateName;
        float stateTime;
        float lastClock;
        float _speed = 1f;

        public string currentStateName { get { return stateName; } }

        public float speed
        {
            get { return _speed; }
            set
            {
                Advance();
                _speed = value;
            }
        }

        // The controller's data, made here if the scene gave the animator no controller.
        public RuntimeAnimatorController controller
        {
            get
            {
                if (runtimeAnimatorController == null)
                {
                    runtimeAnimatorController = new RuntimeAnimatorController();
                    runtimeAnimatorController.name = name;
                }
                return runtimeAnimatorController;
            }
        }

        float CurrentLength()
        {
            if (stateName == null)
            {
                return 0f;
            }
            return controller.Data(stateName).clip.length;
        }

        // Moves the current state's clock up to now, sending its clip's end messages and taking its
        // exit transition when the clip ends.
        void Advance()
        {
            float now = Time.time;
            float dt = now - lastClock;
            lastClock = now;
            if (stateName == null || dt <= 0f || _speed == 0f)
            {
                return;
            }
            float length = CurrentLength();
            float before = stateTime;
            stateTime += dt * _speed;
            if (length <= 0f || stateTime < length || before >= length && !IsLooping())
            {
                return;
            }
            string ended = stateName;
            RuntimeAnimatorController.StateData d;
            if (controller.states.TryGetValue(StringToHash(ended), out d))
            {
                int cycles = d.loop ? (int)(stateTime / length) - (int)(before / length) : 1;
                for (int c = 0; c < cycles; c++)
                {
                    foreach (string m in d.endMessages)
                    {
                        gameObject.SendMessage(m, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            string next;
            if (stateName == ended && controller.exitTargets.TryGetValue(StringToHash(ended), out next))
            {
                float over = stateTime - length;
                Enter(next, 0f);
                stateTime = over;
            }
        }

        bool IsLooping()
        {
            RuntimeAnimatorController.StateData d;
            return stateName != null && controller.states.TryGetValue(StringToHash(stateName), out d) && d.loop;
        }

        void Enter(string state, float normalizedTime)
        {
            stateName = RuntimeAnimatorController.ShortName(state);
            stateTime = normalizedTime * CurrentLength();
            lastClock = Time.time;
        }

        // The player loop calls these, as it does a script's: the clock runs only while enabled.
        void OnEnable()
        {
            lastClock = Time.time;
            // Re-enabling keeps the state and parameters the animator already had; by default
            // Unity returns a disabled animator to its default state.
            if (stateName == null && runtimeAnimatorController != null && runtimeAnimatorController.defaultState != null)
            {
                Enter(runtimeAnimatorController.defaultState, 0f);
            }
        }

        void Update()
        {
            Advance();
            FollowParameters();
            Sample();
        }

        // Writes the current state's clip curves to what they animate, at the state's time in its clip.
        void Sample()
        {
            RuntimeAnimatorController.StateData d;
            if (stateName == null || !controller.states.TryGetValue(StringToHash(stateName), out d))
            {
                return;
            }
            AnimationClip clip = d.clip;
            float time = d.loop && clip.length > 0f ? stateTime % clip.length : Mathf.Min(stateTime, clip.length);
            foreach (AnimationClip.PositionCurve c in clip.curves)
            {
                Transform target = c.path == "" ? transform : transform.Find(c.path);
                if (target == null)
                {
                    continue;
                }
                Vector3 p = target.localPosition;
                p[c.axis] = c.curve.Evaluate(time);
                target.localPosition = p;
            }
        }

        float Parameter(string name)
        {
            int h = StringToHash(name);
            bool b;
            float f;
            int i;
            if (bools.TryGetValue(h, out b)) return b ? 1f : 0f;
            if (floats.TryGetValue(h, out f)) return f;
            return ints.TryGetValue(h, out i) ? i : 0f;
        }

        // Enters the state of the first parameter transition from here whose conditions hold (staying if it leads here).
        void FollowParameters()
        {
            foreach (RuntimeAnimatorController.ParameterTransition t in controller.parameterTransitions)
            {
                if (t.from != null && t.from != stateName) continue;
                bool holds = true;
                foreach (KeyValuePair<string, float> c in t.conditions) holds &= Parameter(c.Key) == c.Value;
                if (!holds) continue;
                if (t.toState == stateName) return;
                Advance();
                Enter(t.toState, 0f);
                return;
            }
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Advance();
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (this.stateName == RuntimeAnimatorController.ShortName(stateName))
                {
                    return;
                }
                normalizedTime = 0f;
            }
            // A state name the controller does not know is still entered here, and its clip is
            // made with defaultClipLength when first looked up; Unity logs a warning for an
            // unknown state and keeps the current one.
            Enter(stateName, normalizedTime);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            // The transition duration is ignored and the state is entered at once, as Play does;
            // Unity blends the two states over that duration.
            Play(stateName, layer, normalizedTimeOffset);
        }

        public void SetTrigger(string name)
        {
            int h = StringToHash(name);
            string target;
            if (controller.triggerTargets.TryGetValue(h, out target))
            {
                // A trigger with a target switches state here during the call, while Unity only
                // takes trigger transitions when it evaluates the animator in its update.
                Advance();
                Enter(target, 0f);
                return;
            }
            triggers.Add(h);
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(StringToHash(name));
        }

        public bool IsTriggerSet(string name)
        {
            return triggers.Contains(StringToHash(name));
        }

        public void SetBool(string name, bool value)
        {
            bools[StringToHash(name)] = value;
            // Parameter transitions are tried as soon as a value is set, here and in SetFloat and
            // SetInteger, so the new state shows before the next update; Unity only checks them
            // while it updates the animator.
            FollowParameters();
        }

        public bool GetBool(string name)
        {
            bool v;
            // An unknown parameter name gives the default value silently here; Unity logs a
            // warning that the parameter does not exist.
            bools.TryGetValue(StringToHash(name), out v);
            return v;
        }

        public void SetFloat(string name, float value)
        {
            floats[StringToHash(name)] = value;
            FollowParameters();
        }

        public float GetFloat(string name)
        {
            float v;
            floats.TryGetValue(StringToHash(name), out v);
            return v;
        }

        public void SetInteger(string name, int value)
        {
            ints[StringToHash(name)] = value;
            FollowParameters();
        }

        public int GetInteger(string name)
        {
            int v;
            ints.TryGetValue(StringToHash(name), out v);
            return v;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // The clock is moved up to the current game time on every query, while Unity reports
            // the state as of its last evaluation; layerIndex is ignored, as every layer argument
            // is in this stub.
            Advance();
            AnimatorStateInfo info = new AnimatorStateInfo();
            if (stateName == null)
            {
                return info;
            }
            float length = CurrentLength();
            info.stateName = stateName;
            info.shortNameHash = StringToHash(stateName);
            info.fullPathHash = StringToHash("Base Layer." + stateName);
            info.length = length;
            info.normalizedTime = length > 0f ? stateTime / length : 1f;
            return info;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (stateName == null)
            {
                return new AnimatorClipInfo[0];
            }
            AnimatorClipInfo info = new AnimatorClipInfo();
            info.clip = controller.Data(stateName).clip;
            info.weight = 1f;
            return new[] { info };
        }

        // Unity's hash of a name: its CRC-32.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return (int)~crc;
        }
    }
}
