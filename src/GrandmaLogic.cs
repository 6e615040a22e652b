using System;
using UnityEngine;
using SWS;
using DG.Tweening;

/// <summary>
/// Grandma on her spline path. CurrentProgress is her place on the path, written back to the
/// spline every frame, and WalkToTarget walks her along the path to an x position.
/// </summary>
public class GrandmaLogic : MonoBehaviour
{
    public splineMove splinePathMove;
    /// <summary>
    /// Path progress per second.
    /// </summary>
    public float speed = 5f;
    public float CurrentProgress;

    bool walking;
    float _targetX;
    float _direction;
    Action _callback;

    /// <summary>
    /// The spline tween is started and paused at once, so only CurrentProgress moves her.
    /// </summary>
    void Start()
    {
        if (splinePathMove == null)
        {
            splinePathMove = GetComponent<splineMove>();
        }
        splinePathMove.StartMove();
        splinePathMove.Pause(0f);
    }

    public void WalkToTarget(float targetX, Action callback = null)
    {
        _targetX = targetX;
        _callback = callback;
        _direction = targetX > transform.position.x ? 1f : -1f;
        walking = true;
    }

    void Update()
    {
        if (walking)
        {
            // Arrival is judged by passing _targetX in the walking direction, as in RayController;
            // the waypoints are expected in rising x order.
            if ((_targetX - transform.position.x) * _direction > 0)
            {
                CurrentProgress += _direction * speed * Time.deltaTime;
            }
            else
            {
                walking = false;
                Action done = _callback;
                _callback = null;
                if (done != null)
                {
                    done();
                }
            }
        }

        CurrentProgress = Mathf.Clamp(CurrentProgress, 0f, splinePathMove.tween.Duration(true));
        splinePathMove.tween.fullPosition = CurrentProgress;
    }
}
