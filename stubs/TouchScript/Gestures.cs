// Stand-in for TouchScript (TouchScript, TouchScript.Gestures): gesture components raise their events when the host recognises the gesture and calls Fire/Pan/EndPan.
using System;
using UnityEngine;

namespace TouchScript
{
    internal static class TouchScriptNamespace
    {
    }
}

namespace TouchScript.Gestures.TransformGestures
{
    internal static class TransformGesturesNamespace
    {
    }
}

namespace TouchScript.Gestures
{
    public abstract class Gesture : MonoBehaviour
    {
        public Vector2 ScreenPosition { get; protected set; }

        public Vector2 NormalizedScreenPosition
        {
            get { return new Vector2(ScreenPosition.x / Screen.width, ScreenPosition.y / Screen.height); }
        }

        protected bool Raise(EventHandler<EventArgs> handler, Vector2 screenPosition)
        {
            if (!enabled || !gameObject.activeInHierarchy)
                return false;
            ScreenPosition = screenPosition;
            Call(handler);
            return true;
        }

        // A handler's error is logged and the input goes on, as the engine does.
        protected void Call(EventHandler<EventArgs> handler)
        {
            try { if (handler != null) handler(this, EventArgs.Empty); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class TapGesture : Gesture
    {
        public event EventHandler<EventArgs> Tapped;

        public bool Fire(Vector2 screenPosition)
        {
            return Raise(Tapped, screenPosition);
        }
    }

    public class PressGesture : Gesture
    {
        public event EventHandler<EventArgs> Pressed;

        public bool Fire(Vector2 screenPosition)
        {
            return Raise(Pressed, screenPosition);
        }
    }

    public class ReleaseGesture : Gesture
    {
        public event EventHandler<EventArgs> Released;

        public bool Fire(Vector2 screenPosition)
        {
            return Raise(Released, screenPosition);
        }
    }

    public class LongPressGesture : Gesture
    {
        public event EventHandler<EventArgs> LongPressed;

        public bool Fire(Vector2 screenPosition)
        {
            return Raise(LongPressed, screenPosition);
        }
    }

    public class PanGesture : Gesture
    {
        public event EventHandler<EventArgs> PanStarted;
        public event EventHandler<EventArgs> Panned;
        public event EventHandler<EventArgs> PanCompleted;

        bool panning;

        public Vector3 WorldTransformCenter { get; private set; }

        // One pointer move while pressed: the first one starts the pan.
        public bool Pan(Vector2 screenPosition, Vector3 worldPosition)
        {
            if (!enabled || !gameObject.activeInHierarchy)
                return false;
            WorldTransformCenter = worldPosition;
            if (!panning)
            {
                panning = true;
                Raise(PanStarted, screenPosition);
            }
            return Raise(Panned, screenPosition);
        }

        // Pointer released: ends a started pan.
        public bool EndPan(Vector2 screenPosition)
        {
            if (!panning)
                return false;
            panning = false;
            ScreenPosition = screenPosition;
            Call(PanCompleted);
            return true;
        }
    }
}
