// Stand-in for Simple Waypoint System (SWS): a PathManager holds waypoints; splineMove moves its transform along them with a DOTween path tween (linear segments, linear ease).
using UnityEngine;
using DG.Tweening;

namespace SWS
{
    public enum TimeValue
    {
        time,
        speed
    }

    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints = new Transform[0];

        public Vector3[] GetPathPoints(bool local = false)
        {
            Vector3[] points = new Vector3[waypoints.Length];
            for (int i = 0; i < waypoints.Length; i++)
                points[i] = local ? waypoints[i].localPosition : waypoints[i].position;
            return points;
        }
    }

    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public TimeValue timeValue = TimeValue.speed;
        public float speed = 5f;
        public PathMode pathMode = PathMode.Full3D;
        public Tweener tween;

        // Puts the object on the first waypoint and starts a tween through all of them: 'speed' is the duration (time) or units per second (speed).
        public void StartMove()
        {
            if (pathContainer == null || pathContainer.waypoints == null || pathContainer.waypoints.Length == 0)
                return;
            Stop();
            Vector3[] points = pathContainer.GetPathPoints();
            transform.position = points[0];
            tween = transform.DOPath(points, speed, PathType.Linear, pathMode).SetEase(Ease.Linear).SetAutoKill(false);
            if (timeValue == TimeValue.speed)
                tween.SetSpeedBased();
        }

        public void Stop()
        {
            CancelInvoke("Resume");
            if (tween != null)
                tween.Kill();
            tween = null;
        }

        public void Pause(float seconds = 0f)
        {
            CancelInvoke("Resume");
            if (tween != null)
                tween.Pause();
            if (seconds > 0f)
                Invoke("Resume", seconds);
        }

        public void Resume()
        {
            CancelInvoke("Resume");
            if (tween != null)
                tween.Play();
        }

        public void SetPath(PathManager newPath)
        {
            Stop();
            pathContainer = newPath;
            StartMove();
        }

        void OnDestroy()
        {
            if (tween != null)
                tween.Kill();
        }
    }
}
