// Stand-in for UnityEngine's Physics2D and RaycastHit2D: ray and overlap queries over the scene's active, enabled 2D colliders, and trigger enter/stay/exit messages between layers the collision matrix lets touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool queriesHitTriggers = true;

        // The project's layer collision matrix: pairs of layers whose colliders never touch.
        static readonly HashSet<int> ignoredLayerPairs = new HashSet<int>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            int pair = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore)
            {
                ignoredLayerPairs.Add(pair);
            }
            else
            {
                ignoredLayerPairs.Remove(pair);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignoredLayerPairs.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
        }

        // Trigger pairs touching at the last Simulate, each as (a, b) with a before b.
        static readonly List<KeyValuePair<Collider2D, Collider2D>> touching = new List<KeyValuePair<Collider2D, Collider2D>>();

        static List<Collider2D> Live(int layerMask, float minDepth, float maxDepth, bool forQuery)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || (forQuery && c.isTrigger && !queriesHitTriggers))
                {
                    continue;
                }
                float z = c.transform.position.z;
                if (z >= minDepth && z <= maxDepth)
                {
                    found.Add(c);
                }
            }
            return found;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask, minDepth, maxDepth);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        // Hits nearest first; among hits at the same distance, the collider nearest the camera (lowest z) first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            Vector2 d = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Live(layerMask, minDepth, maxDepth, true))
            {
                float dist;
                Vector2 normal;
                if (Shapes.Raycast(c, origin, d, distance, out dist, out normal))
                {
                    RaycastHit2D hit = new RaycastHit2D();
                    hit.collider = c;
                    hit.distance = dist;
                    hit.point = origin + d * dist;
                    hit.normal = normal;
                    hit.fraction = float.IsInfinity(distance) || distance <= 0f ? 0f : dist / distance;
                    hits.Add(hit);
                }
            }
            hits.Sort((a, b) => a.distance != b.distance ? a.distance.CompareTo(b.distance) : a.collider.transform.position.z.CompareTo(b.collider.transform.position.z));
            return hits.ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            Collider2D[] all = OverlapPointAll(point, layerMask, minDepth, maxDepth);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Live(layerMask, minDepth, maxDepth, true))
            {
                if (c.OverlapPoint(point))
                {
                    found.Add(c);
                }
            }
            found.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
            return found.ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Live(layerMask, minDepth, maxDepth, true))
            {
                if (Shapes.CircleTouches(c, point, radius))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        // One physics step: every pair of overlapping colliders where one is a trigger, on layers that collide, gets
        // OnTriggerEnter2D when they start to touch, OnTriggerStay2D while they touch and
        // OnTriggerExit2D when they part (or one is disabled, deactivated or destroyed), on both objects.
        public static void Simulate(float step)
        {
            // The step argument is never used: nothing moves and no rigidbody is stepped, only
            // trigger messages are worked out. Pairs fire whether or not either object has a
            // Rigidbody2D, which Unity requires before it sends trigger messages.
            List<Collider2D> live = Live(AllLayers, float.NegativeInfinity, float.PositiveInfinity, false);
            List<KeyValuePair<Collider2D, Collider2D>> now = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // Only colliders on the same GameObject are skipped, while Unity also never
                    // pairs colliders attached to the same Rigidbody2D, such as a body's child
                    // colliders.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) && Shapes.Overlap(a, b))
                    {
                        now.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
                    }
                }
            }
            List<KeyValuePair<Collider2D, Collider2D>> before = new List<KeyValuePair<Collider2D, Collider2D>>(touching);
            touching.Clear();
            touching.AddRange(now);
            foreach (KeyValuePair<Collider2D, Collider2D> p in before)
            {
                if (!Contains(now, p))
                {
                    Send(p, "OnTriggerExit2D");
                }
            }
            foreach (KeyValuePair<Collider2D, Collider2D> p in now)
            {
                Send(p, Contains(before, p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
        }

        static bool Contains(List<KeyValuePair<Collider2D, Collider2D>> list, KeyValuePair<Collider2D, Collider2D> p)
        {
            foreach (KeyValuePair<Collider2D, Collider2D> q in list)
            {
                if (ReferenceEquals(q.Key, p.Key) && ReferenceEquals(q.Value, p.Value) || ReferenceEquals(q.Key, p.Value) && ReferenceEquals(q.Value, p.Key))
                {
                    return true;
                }
            }
            return false;
        }

        static void Send(KeyValuePair<Collider2D, Collider2D> p, string message)
        {
            if (p.Key != null && p.Key.gameObject.activeInHierarchy)
            {
                p.Key.gameObject.SendMessage(message, p.Value, SendMessageOptions.DontRequireReceiver);
            }
            if (p.Value != null && p.Value.gameObject.activeInHierarchy)
            {
                p.Value.gameObject.SendMessage(message, p.Key, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
