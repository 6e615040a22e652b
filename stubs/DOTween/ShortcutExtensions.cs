// Stand-in for DOTween (DG.Tweening): the DO* shortcut extension methods (core, sprite, UI and audio modules); each tween's target is the object it was called on.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Position(target, false, endValue, AxisConstraint.None, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Position(target, false, new Vector3(endValue, 0f, 0f), AxisConstraint.X, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Position(target, false, new Vector3(0f, endValue, 0f), AxisConstraint.Y, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Position(target, true, endValue, AxisConstraint.None, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Position(target, true, new Vector3(endValue, 0f, 0f), AxisConstraint.X, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Position(target, true, new Vector3(0f, endValue, 0f), AxisConstraint.Y, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Position(target, true, new Vector3(0f, 0f, endValue), AxisConstraint.Z, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);
        }

        // Moves along the waypoints from the current position, at constant speed; pathMode only says how a look-at would orient it.
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            TweenerCore<Vector3, Path, PathOptions> t = DOTween.ApplyTo(() => target.position, x => target.position = x, new Path(pathType, path, resolution), duration, PathPlugin.Instance);
            t.plugOptions.mode = pathMode;
            return t.SetTarget(target);
        }

        static TweenerCore<Vector3, Vector3, VectorOptions> Position(Transform target, bool local, Vector3 endValue, AxisConstraint axis, float duration, bool snapping)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = local
                ? DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration)
                : DOTween.To(() => target.position, x => target.position = x, endValue, duration);
            t.plugOptions.axisConstraint = axis;
            t.plugOptions.snapping = snapping;
            return t.SetTarget(target);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this RawImage target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }
    }

    public static class DOTweenModuleAudio
    {
        // The volume end value is clamped to 0..1.
        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
        {
            endValue = endValue < 0f ? 0f : (endValue > 1f ? 1f : endValue);
            return DOTween.To(() => target.volume, x => target.volume = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<float, float, FloatOptions> DOSetFloat(this AudioMixer target, string floatName, float endValue, float duration)
        {
            return DOTween.To(() =>
            {
                float current;
                target.GetFloat(floatName, out current);
                return current;
            }, x => target.SetFloat(floatName, x), endValue, duration).SetTarget(target);
        }
    }
}
