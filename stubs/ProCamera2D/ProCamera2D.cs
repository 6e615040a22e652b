// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the camera follows the influence-weighted mid point of its targets in LateUpdate, smoothed, offset, shaken and clamped by numeric boundaries; zoom triggers ease the orthographic size.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    [Serializable]
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }

    public class ProCamera2D : MonoBehaviour
    {
        static ProCamera2D _instance;

        public static ProCamera2D Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<ProCamera2D>();
                return _instance;
            }
        }

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();
        public bool CenterTargetOnStart = true;
        public bool FollowHorizontal = true;
        public bool FollowVertical = true;
        public float HorizontalFollowSmoothness = 0.15f;
        public float VerticalFollowSmoothness = 0.15f;
        public Vector2 OverallOffset;

        Camera _camera;
        float _startSize;
        float _targetSize = -1f;
        float _sizeSmoothness;
        Vector2 _appliedExtra;

        Camera GameCamera
        {
            get
            {
                if (_camera == null)
                    _camera = GetComponent<Camera>();
                return _camera;
            }
        }

        internal float StartSize
        {
            get { return _startSize; }
        }

        void Awake()
        {
            _instance = this;
        }

        void Start()
        {
            if (GameCamera != null)
                _startSize = GameCamera.orthographicSize;
            if (CenterTargetOnStart)
                Reset(true);
        }

        void OnDestroy()
        {
            if (_instance == this)
                _instance = null;
        }

        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default(Vector2))
        {
            // The duration is ignored and the target gets its full influence at once, while
            // ProCamera2D eases the influence in over that time.
            CameraTarget target = new CameraTarget
            {
                TargetTransform = targetTransform,
                TargetInfluenceH = targetInfluenceH,
                TargetInfluenceV = targetInfluenceV,
                TargetOffset = targetOffset
            };
            CameraTargets.Add(target);
            return target;
        }

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
        {
            // Targets are removed at once whatever the duration, while ProCamera2D eases their
            // influence out over it before removing them.
            CameraTargets.RemoveAll(t => t.TargetTransform == targetTransform);
        }

        public CameraTarget GetCameraTarget(Transform targetTransform)
        {
            return CameraTargets.Find(t => t.TargetTransform == targetTransform);
        }

        public void Reset(bool centerOnTargets = true, bool resetSize = true, bool resetExtensions = true)
        {
            if (resetSize && GameCamera != null && _startSize > 0f)
            {
                GameCamera.orthographicSize = _startSize;
                _targetSize = -1f;
            }
            if (resetExtensions)
            {
                ProCamera2DShake shake = GetComponent<ProCamera2DShake>();
                if (shake != null)
                    shake.StopShaking();
                // Trigger zooms forget the targets were inside, so one around them zooms again.
                foreach (ProCamera2DTriggerZoom zoom in FindObjectsOfType<ProCamera2DTriggerZoom>())
                    zoom.OnReset();
            }
            if (centerOnTargets)
            {
                Vector3 p = transform.position;
                Vector2 followPos = (Vector2)p - _appliedExtra;
                Vector2 goal = FollowPoint(followPos);
                followPos = new Vector2(FollowHorizontal ? goal.x : followPos.x, FollowVertical ? goal.y : followPos.y);
                Vector2 final = Clamp(followPos + OverallOffset);
                _appliedExtra = final - followPos;
                transform.position = new Vector3(final.x, final.y, p.z);
            }
        }

        // Weighted average of the targets; a total influence under 1 keeps the rest of the weight on the current follow position.
        Vector2 FollowPoint(Vector2 current)
        {
            float h = 0f, v = 0f, totalH = 0f, totalV = 0f;
            foreach (CameraTarget t in CameraTargets)
            {
                if (t == null || t.TargetTransform == null)
                    continue;
                Vector3 tp = t.TargetTransform.position;
                h += (tp.x + t.TargetOffset.x) * t.TargetInfluenceH;
                v += (tp.y + t.TargetOffset.y) * t.TargetInfluenceV;
                totalH += t.TargetInfluenceH;
                totalV += t.TargetInfluenceV;
            }
            h = totalH > 1f ? h / totalH : h + current.x * (1f - totalH);
            v = totalV > 1f ? v / totalV : v + current.y * (1f - totalV);
            return new Vector2(h, v);
        }

        internal bool TryGetTargetsMidPoint(out Vector2 point)
        {
            float h = 0f, v = 0f, totalH = 0f, totalV = 0f;
            foreach (CameraTarget t in CameraTargets)
            {
                if (t == null || t.TargetTransform == null)
                    continue;
                Vector3 tp = t.TargetTransform.position;
                h += tp.x * t.TargetInfluenceH;
                v += tp.y * t.TargetInfluenceV;
                totalH += t.TargetInfluenceH;
                totalV += t.TargetInfluenceV;
            }
            point = new Vector2(totalH > 0f ? h / totalH : 0f, totalV > 0f ? v / totalV : 0f);
            return totalH > 0f || totalV > 0f;
        }

        Vector2 Clamp(Vector2 p)
        {
            ProCamera2DNumericBoundaries b = GetComponent<ProCamera2DNumericBoundaries>();
            if (b == null || !b.enabled || GameCamera == null)
                return p;
            float halfH = GameCamera.orthographicSize;
            float halfW = halfH * GameCamera.aspect;
            if (b.UseLeftBoundary && p.x - halfW < b.LeftBoundary)
                p.x = b.LeftBoundary + halfW;
            if (b.UseRightBoundary && p.x + halfW > b.RightBoundary)
                p.x = b.UseLeftBoundary && b.RightBoundary - b.LeftBoundary < 2f * halfW ? (b.LeftBoundary + b.RightBoundary) / 2f : b.RightBoundary - halfW;
            if (b.UseBottomBoundary && p.y - halfH < b.BottomBoundary)
                p.y = b.BottomBoundary + halfH;
            if (b.UseTopBoundary && p.y + halfH > b.TopBoundary)
                p.y = b.UseBottomBoundary && b.TopBoundary - b.BottomBoundary < 2f * halfH ? (b.BottomBoundary + b.TopBoundary) / 2f : b.TopBoundary - halfH;
            return p;
        }

        static float Approach(float from, float to, float smoothness, float dt)
        {
            if (smoothness <= 0f)
                return to;
            return from + (to - from) * (1f - (float)Math.Exp(-dt / smoothness));
        }

        internal void ZoomTo(float size, float smoothness)
        {
            _targetSize = size;
            _sizeSmoothness = smoothness;
        }

        void LateUpdate()
        {
            float dt = Time.deltaTime;
            if (_targetSize > 0f && GameCamera != null)
            {
                GameCamera.orthographicSize = Approach(GameCamera.orthographicSize, _targetSize, _sizeSmoothness, dt);
                if (Mathf.Abs(GameCamera.orthographicSize - _targetSize) < 0.0001f)
                {
                    GameCamera.orthographicSize = _targetSize;
                    _targetSize = -1f;
                }
            }

            // The follow position is the camera's position without the offset, boundary correction and shake added last frame.
            Vector3 p = transform.position;
            Vector2 current = (Vector2)p - _appliedExtra;
            Vector2 goal = FollowPoint(current);
            Vector2 followPos = new Vector2(
                FollowHorizontal ? Approach(current.x, goal.x, HorizontalFollowSmoothness, dt) : current.x,
                FollowVertical ? Approach(current.y, goal.y, VerticalFollowSmoothness, dt) : current.y);
            Vector2 final = Clamp(followPos + OverallOffset);
            ProCamera2DShake shake = GetComponent<ProCamera2DShake>();
            if (shake != null && shake.enabled)
                final += shake.CurrentOffset;
            _appliedExtra = final - followPos;
            transform.position = new Vector3(final.x, final.y, p.z);
        }
    }

    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public bool UseLeftBoundary;
        public float LeftBoundary = -10f;
        public bool UseRightBoundary;
        public float RightBoundary = 10f;
        public bool UseTopBoundary;
        public float TopBoundary = 10f;
        public bool UseBottomBoundary;
        public float BottomBoundary = -10f;
    }

    public class ProCamera2DShake : MonoBehaviour
    {
        public float Duration = 0.5f;
        public Vector2 Strength = new Vector2(0.5f, 0.5f);

        float _remaining;

        internal Vector2 CurrentOffset { get; private set; }

        public void Shake()
        {
            _remaining = Duration;
        }

        public void StopShaking()
        {
            _remaining = 0f;
            CurrentOffset = Vector2.zero;
        }

        void Update()
        {
            if (_remaining <= 0f)
            {
                CurrentOffset = Vector2.zero;
                return;
            }
            _remaining -= Time.deltaTime;
            float fade = Duration > 0f ? Mathf.Clamp01(_remaining / Duration) : 0f;
            CurrentOffset = new Vector2(UnityEngine.Random.Range(-1f, 1f) * Strength.x, UnityEngine.Random.Range(-1f, 1f) * Strength.y) * fade;
        }
    }

    public class ProCamera2DTriggerZoom : MonoBehaviour
    {
        public bool SetSizeAsMultiplier = true;
        public float TargetZoom = 1.5f;
        public float ZoomSmoothness = 1f;
        public bool ResetSizeOnExit;
        public float ResetSizeSmoothness = 1f;

        bool _inside;

        internal void OnReset()
        {
            _inside = false;
        }

        // The trigger area is the transform's rectangle (position and scale); it is tested against the targets' mid point.
        void Update()
        {
            ProCamera2D cam = ProCamera2D.Instance;
            Vector2 p;
            if (cam == null || !cam.TryGetTargetsMidPoint(out p))
                return;
            Vector3 c = transform.position;
            Vector3 s = transform.lossyScale;
            bool inside = Mathf.Abs(p.x - c.x) <= Mathf.Abs(s.x) / 2f && Mathf.Abs(p.y - c.y) <= Mathf.Abs(s.y) / 2f;
            if (inside && !_inside)
                cam.ZoomTo(SetSizeAsMultiplier ? cam.StartSize * TargetZoom : TargetZoom, ZoomSmoothness);
            else if (!inside && _inside && ResetSizeOnExit)
                cam.ZoomTo(cam.StartSize, ResetSizeSmoothness);
            _inside = inside;
        }
    }

    /// <summary>
    /// Has no members here, so it plays nothing, unlike ProCamera2D's cinematics component.
    /// </summary>
    public class ProCamera2DCinematics : MonoBehaviour
    {
    }
}
