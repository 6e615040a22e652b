// Stand-in for DOTween (DG.Tweening): the tween objects and their settings and controls.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;
        public bool isRelative;
        public object id;
        public object target;
        public TweenCallback onStart;
        public TweenCallback onUpdate;
        public TweenCallback onStepComplete;
        public TweenCallback onComplete;
        public TweenCallback onKill;

        internal bool active;
        internal bool isPlaying = true;
        internal bool isIndependentUpdate;
        internal bool autoKill = true;
        internal bool isSpeedBased;
        internal bool startupDone;
        internal bool playedOnce;
        internal bool delayComplete = true;
        internal bool isComplete;
        internal float duration;
        internal float delay;
        internal float elapsedDelay;
        internal float position;
        internal int loops = 1;
        internal int completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;

        // Time elapsed over all loops; setting it jumps there (starting the tween if needed) and keeps the play state.
        public float fullPosition
        {
            get
            {
                int loopsToCount = position >= duration ? completedLoops - 1 : completedLoops;
                return Math.Max(0, loopsToCount) * duration + position;
            }
            set
            {
                if (!active)
                {
                    return;
                }
                delayComplete = true;
                elapsedDelay = delay;
                if (!startupDone && !DOTween.DoStartup(this))
                {
                    return;
                }
                DOTween.GoTo(this, value, false);
            }
        }

        internal abstract void Startup();

        internal abstract void Apply(float easedPercentage);
    }

    public abstract class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null && t.active)
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null && t.active)
            {
                t.id = id;
            }
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null && t.active)
            {
                t.target = target;
            }
            return t;
        }

        // loops -1 repeats for ever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null && t.active && !t.startupDone)
            {
                // A loops of 0 is kept as 0 in this stub, while DOTween turns 0 into 1. Duration
                // and Complete still count it as one loop through Math.Max(1, loops).
                t.loops = loops < -1 ? -1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = ease;
            }
            return t;
        }

        // true: the tween runs on unscaled time, independent of Time.timeScale.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active)
            {
                t.isIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.startupDone)
            {
                t.delay = delay;
                t.elapsedDelay = 0f;
                t.delayComplete = delay <= 0f;
            }
            return t;
        }

        // The end value is added to the start value when the tween starts.
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && t.active && !t.startupDone)
            {
                t.isRelative = isRelative;
            }
            return t;
        }

        // The duration given at creation is read as units per second.
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (t != null && t.active && !t.startupDone)
            {
                t.isSpeedBased = isSpeedBased;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onUpdate = action;
            }
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onStepComplete = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onKill = action;
            }
            return t;
        }
    }

    public static class TweenExtensions
    {
        // complete: the tween first jumps to its end (firing OnComplete), then is killed.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                DOTween.DoKill(t, complete);
            }
        }

        public static void Complete(this Tween t)
        {
            if (t == null || !t.active || t.isComplete || t.loops < 0)
            {
                return;
            }
            t.delayComplete = true;
            if (t.startupDone || DOTween.DoStartup(t))
            {
                DOTween.GoTo(t, t.duration * Math.Max(1, t.loops), false);
            }
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active)
            {
                t.isPlaying = false;
            }
            return t;
        }

        /// <summary>
        /// Sets isPlaying even on a tween that has completed, so IsPlaying then returns true.
        /// DOTween's Play leaves a completed tween not playing.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active)
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        // A speed-based tween knows its duration only once it has started.
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return -1f;
            }
            if (!includeLoops)
            {
                return t.duration;
            }
            return t.loops < 0 ? float.PositiveInfinity : t.duration * Math.Max(1, t.loops);
        }

        // The length of a path tween, known once the tween has started; -1 otherwise.
        public static float PathLength(this Tween t)
        {
            TweenerCore<UnityEngine.Vector3, Path, PathOptions> pathTween = t as TweenerCore<UnityEngine.Vector3, Path, PathOptions>;
            if (pathTween == null || !pathTween.active || pathTween.endValue == null || !pathTween.endValue.isFinalized)
            {
                return -1f;
            }
            return pathTween.endValue.length;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue;
        public T2 endValue;
        public T2 changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal ABSTweenPlugin<T1, T2, TPlugOptions> tweenPlugin;

        // Reads the start value from the getter (after any delay) and works out the change.
        internal override void Startup()
        {
            startValue = tweenPlugin.ConvertToStartValue(this, getter());
            if (isRelative)
            {
                tweenPlugin.SetRelativeEndValue(this);
            }
            tweenPlugin.SetChangeValue(this);
            if (isSpeedBased)
            {
                duration = tweenPlugin.GetSpeedBasedDuration(plugOptions, duration, changeValue);
            }
        }

        internal override void Apply(float easedPercentage)
        {
            tweenPlugin.EvaluateAndApply(this, easedPercentage);
        }
    }
}
