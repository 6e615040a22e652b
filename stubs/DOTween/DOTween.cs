// Stand-in for DOTween (DG.Tweening): tweens run in the engine stand-in's player loop, which calls DOTween.ManualUpdate once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Unlike DOTween, this enum has no Elastic, Back, Bounce or Flash eases.
    /// </summary>
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc
    }

    /// <summary>
    /// DOTween also has Incremental looping; this stub has only Restart and Yoyo.
    /// </summary>
    public enum LoopType
    {
        Restart, Yoyo
    }

    public enum AxisConstraint
    {
        None = 0, X = 2, Y = 4, Z = 8
    }

    public enum PathType
    {
        Linear, CatmullRom
    }

    public enum PathMode
    {
        Ignore, Full3D, TopDown2D, Sidescroller2D
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;

        static readonly List<Tween> activeTweens = new List<Tween>();

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return ApplyTo(getter, setter, endValue, duration, FloatPlugin.Instance);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return ApplyTo(getter, setter, endValue, duration, Vector2Plugin.Instance);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return ApplyTo(getter, setter, endValue, duration, Vector3Plugin.Instance);
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return ApplyTo(getter, setter, endValue, duration, ColorPlugin.Instance);
        }

        public static TweenerCore<string, string, StringOptions> To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration)
        {
            return ApplyTo(getter, setter, endValue ?? string.Empty, duration, StringPlugin.Instance);
        }

        // Tweens only the alpha of a colour; the other channels are read back each frame.
        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = ApplyTo(getter, setter, new Color(0f, 0f, 0f, endValue), duration, ColorPlugin.Instance);
            t.plugOptions.alphaOnly = true;
            return t;
        }

        internal static TweenerCore<T1, T2, TPlugOptions> ApplyTo<T1, T2, TPlugOptions>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, ABSTweenPlugin<T1, T2, TPlugOptions> plugin) where TPlugOptions : struct
        {
            TweenerCore<T1, T2, TPlugOptions> t = new TweenerCore<T1, T2, TPlugOptions>();
            t.getter = getter;
            t.setter = setter;
            t.endValue = endValue;
            t.duration = duration < 0f ? 0f : duration;
            t.tweenPlugin = plugin;
            t.easeType = defaultEaseType;
            t.autoKill = defaultAutoKill;
            t.active = true;
            activeTweens.Add(t);
            return t;
        }

        // Kills the tweens whose target or id is targetOrId; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            int count = 0;
            foreach (Tween t in activeTweens.ToArray())
            {
                if (t.active && (ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId)))
                {
                    DoKill(t, complete);
                    count++;
                }
            }
            return count;
        }

        // The tweens now playing (the host asks whether a text is still being typed).
        public static List<Tween> PlayingTweens()
        {
            // With no tween playing this gives an empty list, where DOTween gives null.
            return activeTweens.FindAll(t => t.active && t.isPlaying);
        }

        public static int KillAll(bool complete = false)
        {
            Tween[] all = activeTweens.ToArray();
            foreach (Tween t in all)
            {
                DoKill(t, complete);
            }
            return all.Length;
        }

        // Advances every playing tween; tweens created during this call start on the next one.
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in activeTweens.ToArray())
            {
                if (!t.active || !t.isPlaying)
                {
                    continue;
                }
                // Safe mode: a tween whose target was destroyed is killed.
                UnityEngine.Object unityTarget = t.target as UnityEngine.Object;
                if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
                {
                    DoKill(t, false);
                    continue;
                }
                float dt = (t.isIndependentUpdate ? unscaledDeltaTime : deltaTime) * t.timeScale;
                if (!t.delayComplete)
                {
                    t.elapsedDelay += dt;
                    if (t.elapsedDelay < t.delay)
                    {
                        continue;
                    }
                    dt = t.elapsedDelay - t.delay;
                    t.elapsedDelay = t.delay;
                    t.delayComplete = true;
                }
                if (!t.startupDone && !DoStartup(t))
                {
                    continue;
                }
                if (!t.playedOnce)
                {
                    t.playedOnce = true;
                    Fire(t.onStart);
                    if (!t.active)
                    {
                        continue;
                    }
                }
                GoTo(t, t.fullPosition + dt, true);
            }
        }

        internal static bool DoStartup(Tween t)
        {
            t.startupDone = true;
            try
            {
                t.Startup();
                return true;
            }
            catch (Exception e)
            {
                SafeModeKill(t, e);
                return false;
            }
        }

        // Jumps t to a time counted over all its loops, applies the value and fires the callbacks.
        internal static void GoTo(Tween t, float to, bool updateMode)
        {
            int prevLoops = t.completedLoops;
            bool wasComplete = t.isComplete;
            if (to < 0f)
            {
                to = 0f;
            }
            int loops = t.loops == 0 ? 1 : t.loops;
            if (loops > 0 && (t.duration <= 0f || to >= t.duration * loops))
            {
                t.completedLoops = loops;
                t.position = t.duration;
                t.isComplete = true;
            }
            else if (t.duration <= 0f)
            {
                t.completedLoops++;
                t.position = 0f;
            }
            else
            {
                t.completedLoops = (int)(to / t.duration);
                t.position = to - t.completedLoops * t.duration;
                t.isComplete = false;
            }
            bool backwards = t.loopType == LoopType.Yoyo && (t.position < t.duration ? t.completedLoops % 2 != 0 : t.completedLoops % 2 == 0);
            float p = backwards ? t.duration - t.position : t.position;
            float pct = t.duration > 0f ? p / t.duration : (backwards ? 0f : 1f);
            try
            {
                t.Apply(EaseCurves.Evaluate(t.easeType, pct));
            }
            catch (Exception e)
            {
                SafeModeKill(t, e);
                return;
            }
            Fire(t.onUpdate);
            if (updateMode)
            {
                for (int i = prevLoops; i < t.completedLoops && t.active; i++)
                {
                    Fire(t.onStepComplete);
                }
            }
            if (t.isComplete && !wasComplete)
            {
                Fire(t.onComplete);
                if (t.autoKill)
                {
                    DoKill(t, false);
                }
            }
        }

        internal static void DoKill(Tween t, bool complete)
        {
            if (!t.active)
            {
                return;
            }
            if (complete && !t.isComplete && t.loops >= 0)
            {
                t.delayComplete = true;
                if (t.startupDone || DoStartup(t))
                {
                    GoTo(t, t.duration * Math.Max(1, t.loops), false);
                }
                if (!t.active)
                {
                    return;
                }
            }
            t.active = false;
            t.isPlaying = false;
            activeTweens.Remove(t);
            Fire(t.onKill);
        }

        static void SafeModeKill(Tween t, Exception e)
        {
            Debug.LogWarning("DOTween safe mode: a tween was killed after an error in its getter or setter: " + e);
            t.active = false;
            t.isPlaying = false;
            activeTweens.Remove(t);
        }

        static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween safe mode: an error inside a tween callback was taken care of: " + e);
            }
        }
    }

    internal static class EaseCurves
    {
        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return Power(t, 2, 0);
                case Ease.InOutQuad: return Power(t, 2, 2);
                case Ease.InCubic: return Power(t, 3, 0);
                case Ease.OutCubic: return Power(t, 3, 1);
                case Ease.InOutCubic: return Power(t, 3, 2);
                case Ease.InQuart: return Power(t, 4, 0);
                case Ease.OutQuart: return Power(t, 4, 1);
                case Ease.InOutQuart: return Power(t, 4, 2);
                case Ease.InQuint: return Power(t, 5, 0);
                case Ease.OutQuint: return Power(t, 5, 1);
                case Ease.InOutQuint: return Power(t, 5, 2);
                case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo: return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < 0.5f ? 0.5f * (1f - (float)Math.Sqrt(1 - 4 * t * t)) : 0.5f * ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1f);
                default: return Power(t, 2, 1);
            }
        }

        // Polynomial eases: kind 0 = in, 1 = out, 2 = in-out.
        static float Power(float t, int power, int kind)
        {
            if (kind == 0)
            {
                return (float)Math.Pow(t, power);
            }
            if (kind == 1)
            {
                return 1f - (float)Math.Pow(1 - t, power);
            }
            return t < 0.5f ? 0.5f * (float)Math.Pow(2 * t, power) : 1f - 0.5f * (float)Math.Pow(2 - 2 * t, power);
        }
    }
}
