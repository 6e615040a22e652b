// Stand-in for DOTween (DG.Tweening.Plugins): how each value type is interpolated, and the options of each.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
        public bool snapping;
    }

    public struct VectorOptions
    {
        public AxisConstraint axisConstraint;
        public bool snapping;
    }

    public struct ColorOptions
    {
        public bool alphaOnly;
    }

    public struct StringOptions
    {
    }

    public struct PathOptions
    {
        public PathMode mode;
    }
}

namespace DG.Tweening.Plugins.Core
{
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        public abstract T2 ConvertToStartValue(TweenerCore<T1, T2, TPlugOptions> t, T1 value);

        public abstract void SetRelativeEndValue(TweenerCore<T1, T2, TPlugOptions> t);

        public abstract void SetChangeValue(TweenerCore<T1, T2, TPlugOptions> t);

        public abstract float GetSpeedBasedDuration(TPlugOptions options, float unitsXSecond, T2 changeValue);

        public abstract void EvaluateAndApply(TweenerCore<T1, T2, TPlugOptions> t, float easedPercentage);
    }

    internal sealed class FloatPlugin : ABSTweenPlugin<float, float, FloatOptions>
    {
        public static readonly FloatPlugin Instance = new FloatPlugin();

        public override float ConvertToStartValue(TweenerCore<float, float, FloatOptions> t, float value)
        {
            return value;
        }

        public override void SetRelativeEndValue(TweenerCore<float, float, FloatOptions> t)
        {
            t.endValue = t.startValue + t.endValue;
        }

        public override void SetChangeValue(TweenerCore<float, float, FloatOptions> t)
        {
            t.changeValue = t.endValue - t.startValue;
        }

        public override float GetSpeedBasedDuration(FloatOptions options, float unitsXSecond, float changeValue)
        {
            return Math.Abs(changeValue / unitsXSecond);
        }

        public override void EvaluateAndApply(TweenerCore<float, float, FloatOptions> t, float easedPercentage)
        {
            float v = t.startValue + t.changeValue * easedPercentage;
            t.setter(t.plugOptions.snapping ? (float)Math.Round(v) : v);
        }
    }

    /// <summary>
    /// Ignores plugOptions.axisConstraint in SetChangeValue and EvaluateAndApply, so every Vector2
    /// tween changes both axes. DOTween's Vector2 plugin limits the change to the constrained axis,
    /// as the Vector3 plugin below does.
    /// </summary>
    internal sealed class Vector2Plugin : ABSTweenPlugin<Vector2, Vector2, VectorOptions>
    {
        public static readonly Vector2Plugin Instance = new Vector2Plugin();

        public override Vector2 ConvertToStartValue(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 value)
        {
            return value;
        }

        public override void SetRelativeEndValue(TweenerCore<Vector2, Vector2, VectorOptions> t)
        {
            t.endValue = new Vector2(t.startValue.x + t.endValue.x, t.startValue.y + t.endValue.y);
        }

        public override void SetChangeValue(TweenerCore<Vector2, Vector2, VectorOptions> t)
        {
            t.changeValue = new Vector2(t.endValue.x - t.startValue.x, t.endValue.y - t.startValue.y);
        }

        public override float GetSpeedBasedDuration(VectorOptions options, float unitsXSecond, Vector2 changeValue)
        {
            return (float)Math.Sqrt(changeValue.x * changeValue.x + changeValue.y * changeValue.y) / unitsXSecond;
        }

        public override void EvaluateAndApply(TweenerCore<Vector2, Vector2, VectorOptions> t, float easedPercentage)
        {
            float x = t.startValue.x + t.changeValue.x * easedPercentage;
            float y = t.startValue.y + t.changeValue.y * easedPercentage;
            if (t.plugOptions.snapping)
            {
                x = (float)Math.Round(x);
                y = (float)Math.Round(y);
            }
            t.setter(new Vector2(x, y));
        }
    }

    internal sealed class Vector3Plugin : ABSTweenPlugin<Vector3, Vector3, VectorOptions>
    {
        public static readonly Vector3Plugin Instance = new Vector3Plugin();

        public override Vector3 ConvertToStartValue(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value)
        {
            return value;
        }

        public override void SetRelativeEndValue(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            t.endValue = new Vector3(t.startValue.x + t.endValue.x, t.startValue.y + t.endValue.y, t.startValue.z + t.endValue.z);
        }

        // With an axis constraint only that axis changes.
        public override void SetChangeValue(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            AxisConstraint axis = t.plugOptions.axisConstraint;
            t.changeValue = new Vector3(
                axis == AxisConstraint.None || axis == AxisConstraint.X ? t.endValue.x - t.startValue.x : 0f,
                axis == AxisConstraint.None || axis == AxisConstraint.Y ? t.endValue.y - t.startValue.y : 0f,
                axis == AxisConstraint.None || axis == AxisConstraint.Z ? t.endValue.z - t.startValue.z : 0f);
        }

        public override float GetSpeedBasedDuration(VectorOptions options, float unitsXSecond, Vector3 changeValue)
        {
            return (float)Math.Sqrt(changeValue.x * changeValue.x + changeValue.y * changeValue.y + changeValue.z * changeValue.z) / unitsXSecond;
        }

        // A constrained tween writes only its axis; the others are read back so other changes survive.
        public override void EvaluateAndApply(TweenerCore<Vector3, Vector3, VectorOptions> t, float easedPercentage)
        {
            AxisConstraint axis = t.plugOptions.axisConstraint;
            Vector3 v = axis == AxisConstraint.None ? t.startValue : t.getter();
            if (axis == AxisConstraint.None || axis == AxisConstraint.X)
            {
                v.x = Snap(t, t.startValue.x + t.changeValue.x * easedPercentage);
            }
            if (axis == AxisConstraint.None || axis == AxisConstraint.Y)
            {
                v.y = Snap(t, t.startValue.y + t.changeValue.y * easedPercentage);
            }
            if (axis == AxisConstraint.None || axis == AxisConstraint.Z)
            {
                v.z = Snap(t, t.startValue.z + t.changeValue.z * easedPercentage);
            }
            t.setter(v);
        }

        static float Snap(TweenerCore<Vector3, Vector3, VectorOptions> t, float v)
        {
            return t.plugOptions.snapping ? (float)Math.Round(v) : v;
        }
    }

    internal sealed class ColorPlugin : ABSTweenPlugin<Color, Color, ColorOptions>
    {
        public static readonly ColorPlugin Instance = new ColorPlugin();

        public override Color ConvertToStartValue(TweenerCore<Color, Color, ColorOptions> t, Color value)
        {
            return value;
        }

        public override void SetRelativeEndValue(TweenerCore<Color, Color, ColorOptions> t)
        {
            Color s = t.startValue;
            Color e = t.endValue;
            t.endValue = new Color(s.r + e.r, s.g + e.g, s.b + e.b, s.a + e.a);
        }

        public override void SetChangeValue(TweenerCore<Color, Color, ColorOptions> t)
        {
            Color s = t.startValue;
            Color e = t.endValue;
            t.changeValue = new Color(e.r - s.r, e.g - s.g, e.b - s.b, e.a - s.a);
        }

        public override float GetSpeedBasedDuration(ColorOptions options, float unitsXSecond, Color changeValue)
        {
            return 1f / unitsXSecond;
        }

        // alphaOnly (DOFade) writes the alpha and keeps the colour's current channels.
        public override void EvaluateAndApply(TweenerCore<Color, Color, ColorOptions> t, float easedPercentage)
        {
            Color s = t.startValue;
            Color c = t.changeValue;
            float a = s.a + c.a * easedPercentage;
            if (t.plugOptions.alphaOnly)
            {
                Color current = t.getter();
                t.setter(new Color(current.r, current.g, current.b, a));
            }
            else
            {
                t.setter(new Color(s.r + c.r * easedPercentage, s.g + c.g * easedPercentage, s.b + c.b * easedPercentage, a));
            }
        }
    }

    // Writes the end text character by character over the start text, which is worn away as it goes.
    internal sealed class StringPlugin : ABSTweenPlugin<string, string, StringOptions>
    {
        public static readonly StringPlugin Instance = new StringPlugin();

        public override string ConvertToStartValue(TweenerCore<string, string, StringOptions> t, string value)
        {
            return value ?? string.Empty;
        }

        public override void SetRelativeEndValue(TweenerCore<string, string, StringOptions> t)
        {
        }

        public override void SetChangeValue(TweenerCore<string, string, StringOptions> t)
        {
            t.changeValue = t.endValue;
        }

        public override float GetSpeedBasedDuration(StringOptions options, float unitsXSecond, string changeValue)
        {
            return changeValue.Length / unitsXSecond;
        }

        public override void EvaluateAndApply(TweenerCore<string, string, StringOptions> t, float easedPercentage)
        {
            string start = t.startValue;
            string end = t.changeValue;
            int len = (int)Math.Round(end.Length * easedPercentage);
            len = Math.Max(0, Math.Min(end.Length, len));
            if (t.isRelative)
            {
                t.setter(start + end.Substring(0, len));
                return;
            }
            string written = end.Substring(0, len);
            if (len < end.Length && len < start.Length)
            {
                int left = start.Length > end.Length ? start.Length - (int)(start.Length * ((float)len / end.Length)) : start.Length - len;
                left = Math.Min(left, start.Length - len);
                written += start.Substring(len, left);
            }
            t.setter(written);
        }
    }

    // Moves along a path at constant speed; the start position is put in front of the waypoints when the tween starts.
    internal sealed class PathPlugin : ABSTweenPlugin<Vector3, Path, PathOptions>
    {
        public static readonly PathPlugin Instance = new PathPlugin();

        public override Path ConvertToStartValue(TweenerCore<Vector3, Path, PathOptions> t, Vector3 value)
        {
            t.endValue.FinalizePath(value);
            return t.endValue;
        }

        /// <summary>
        /// The body is empty here, so SetRelative on a path tween leaves the waypoints as given.
        /// DOTween instead offsets each waypoint by the target's current position.
        /// </summary>
        public override void SetRelativeEndValue(TweenerCore<Vector3, Path, PathOptions> t)
        {
        }

        public override void SetChangeValue(TweenerCore<Vector3, Path, PathOptions> t)
        {
            t.changeValue = t.endValue;
        }

        public override float GetSpeedBasedDuration(PathOptions options, float unitsXSecond, Path changeValue)
        {
            return changeValue.length / unitsXSecond;
        }

        public override void EvaluateAndApply(TweenerCore<Vector3, Path, PathOptions> t, float easedPercentage)
        {
            t.setter(t.endValue.GetPoint(easedPercentage));
        }
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        public PathType type;
        public int subdivisionsXSegment;
        public Vector3[] wps;
        public float length;
        public bool isFinalized;

        Vector3[] samples;
        float[] distances;

        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            this.type = type;
            this.subdivisionsXSegment = Math.Max(1, subdivisionsXSegment);
            wps = waypoints == null ? new Vector3[0] : (Vector3[])waypoints.Clone();
        }

        // Samples the path from start through the waypoints and measures it.
        internal void FinalizePath(Vector3 start)
        {
            List<Vector3> points = new List<Vector3>();
            points.Add(start);
            foreach (Vector3 wp in wps)
            {
                if (Vector3.Distance(points[points.Count - 1], wp) > 0.00001f)
                {
                    points.Add(wp);
                }
            }
            List<Vector3> sampled = new List<Vector3>();
            if (type == PathType.Linear || points.Count < 3)
            {
                sampled.AddRange(points);
            }
            else
            {
                for (int i = 0; i < points.Count - 1; i++)
                {
                    Vector3 p0 = points[i > 0 ? i - 1 : i];
                    Vector3 p1 = points[i];
                    Vector3 p2 = points[i + 1];
                    Vector3 p3 = points[i + 2 < points.Count ? i + 2 : i + 1];
                    for (int k = 0; k < subdivisionsXSegment; k++)
                    {
                        sampled.Add(CatmullRom(p0, p1, p2, p3, (float)k / subdivisionsXSegment));
                    }
                }
                sampled.Add(points[points.Count - 1]);
            }
            samples = sampled.ToArray();
            distances = new float[samples.Length];
            for (int i = 1; i < samples.Length; i++)
            {
                distances[i] = distances[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
            }
            length = distances[distances.Length - 1];
            isFinalized = true;
        }

        // The point at a fraction of the path's length.
        public Vector3 GetPoint(float perc)
        {
            if (samples.Length == 1 || length <= 0f)
            {
                return samples[samples.Length - 1];
            }
            float d = Math.Max(0f, Math.Min(1f, perc)) * length;
            int i = 1;
            while (i < samples.Length - 1 && distances[i] < d)
            {
                i++;
            }
            float segment = distances[i] - distances[i - 1];
            float f = segment > 0f ? (d - distances[i - 1]) / segment : 1f;
            Vector3 a = samples[i - 1];
            Vector3 b = samples[i];
            return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            return new Vector3(CatmullRom(p0.x, p1.x, p2.x, p3.x, t), CatmullRom(p0.y, p1.y, p2.y, p3.y, t), CatmullRom(p0.z, p1.z, p2.z, p3.z, t));
        }

        static float CatmullRom(float p0, float p1, float p2, float p3, float t)
        {
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t * t + (3f * p1 - p0 - 3f * p2 + p3) * t * t * t);
        }
    }
}
