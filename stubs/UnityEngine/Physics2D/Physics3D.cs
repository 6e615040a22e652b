// Stand-in for UnityEngine's 3D physics pieces the scripts touch (Collider, Rigidbody, RaycastHit, Physics.Raycast): a ray against the colliders' world boxes; trigger enter when two boxes start to overlap, one a trigger; no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box is scaled but not rotated, whereas Unity's bounds enclose the rotated collider.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool freezeRotation;

        public void AddRelativeForce(float x, float y, float z)
        {
            // Velocity changes at once, by force times fixedDeltaTime over mass, whereas Unity
            // applies an added force during its next physics step.
            velocity += transform.TransformDirection(new Vector3(x, y, z)) * (Time.fixedDeltaTime / mass);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                float t;
                // A ray starting inside a box hits it at distance 0 here, while Unity's raycast
                // skips colliders that contain the ray's origin.
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Slab(ray, c.bounds, out t) && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo.collider = c;
                    hitInfo.distance = t;
                    hitInfo.point = ray.GetPoint(t);
                }
            }
            return hitInfo.collider != null;
        }

        static readonly List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();

        // One physics step: both objects of a pair of live colliders, one a trigger, get OnTriggerEnter when their
        // boxes start to overlap.
        public static void Simulate()
        {
            List<Collider> live = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.enabled) live.Add(c);
            List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if ((live[i].isTrigger || live[j].isTrigger) && live[i].gameObject != live[j].gameObject && live[i].bounds.Intersects(live[j].bounds))
                        now.Add(new KeyValuePair<Collider, Collider>(live[i], live[j]));
            foreach (KeyValuePair<Collider, Collider> p in now)
                if (!touching.Exists(q => q.Key == p.Key && q.Value == p.Value))
                {
                    p.Key.gameObject.SendMessage("OnTriggerEnter", p.Value, SendMessageOptions.DontRequireReceiver);
                    p.Value.gameObject.SendMessage("OnTriggerEnter", p.Key, SendMessageOptions.DontRequireReceiver);
                }
            touching.Clear();
            touching.AddRange(now);
        }

        // Where the ray enters the box (0 if it starts inside).
        static bool Slab(Ray ray, Bounds b, out float t)
        {
            float tMin = 0f, tMax = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi)
                    {
                        t = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            t = tMin;
            return tMin <= tMax;
        }
    }
}
