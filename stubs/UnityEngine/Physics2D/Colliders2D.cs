// Stand-in for UnityEngine's 2D colliders (Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D, EdgeCollider2D: shapes placed by their transforms, for queries and triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // The shape in world space: a closed polygon (or an open line for an edge), or a circle.
        internal abstract Vector2[] WorldPoints();
        internal virtual bool Closed { get { return true; } }
        internal virtual bool IsCircle(out Vector2 center, out float radius)
        {
            center = Vector2.zero;
            radius = 0f;
            return false;
        }

        internal Vector2 World(Vector2 local)
        {
            return transform.TransformPoint(new Vector3(local.x + offset.x, local.y + offset.y, 0f));
        }

        public Bounds bounds
        {
            get
            {
                Vector2 c;
                float r;
                float z = transform.position.z;
                if (IsCircle(out c, out r))
                {
                    return new Bounds(new Vector3(c.x, c.y, z), new Vector3(2f * r, 2f * r, 0f));
                }
                Vector2[] pts = WorldPoints();
                if (pts.Length == 0)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Vector2 min = pts[0], max = pts[0];
                foreach (Vector2 p in pts)
                {
                    min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                    max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
                }
                return new Bounds(new Vector3((min.x + max.x) / 2f, (min.y + max.y) / 2f, z), new Vector3(max.x - min.x, max.y - min.y, 0f));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Vector2 c;
            float r;
            if (IsCircle(out c, out r))
            {
                return (point - c).sqrMagnitude <= r * r;
            }
            return Closed && Shapes.Inside(WorldPoints(), point);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2[] WorldPoints()
        {
            float x = size.x / 2f, y = size.y / 2f;
            return new[] { World(new Vector2(-x, -y)), World(new Vector2(x, -y)), World(new Vector2(x, y)), World(new Vector2(-x, y)) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2[] WorldPoints()
        {
            return new Vector2[0];
        }

        internal override bool IsCircle(out Vector2 center, out float r)
        {
            Vector3 s = transform.lossyScale;
            center = World(Vector2.zero);
            r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return true;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        /// <summary>
        /// Only this one outline is held, while Unity's PolygonCollider2D can hold several paths
        /// through pathCount and SetPath, with this property being its first path.
        /// </summary>
        public Vector2[] points = new[] { new Vector2(0f, 0.5f), new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f) };

        internal override Vector2[] WorldPoints()
        {
            Vector2[] w = new Vector2[points.Length];
            for (int i = 0; i < w.Length; i++)
            {
                w[i] = World(points[i]);
            }
            return w;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        /// <summary>
        /// The edge is a line of zero thickness, as if Unity's edgeRadius were always 0, since this
        /// stub has no such field.
        /// </summary>
        public Vector2[] points = new[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        internal override bool Closed { get { return false; } }

        internal override Vector2[] WorldPoints()
        {
            Vector2[] w = new Vector2[points.Length];
            for (int i = 0; i < w.Length; i++)
            {
                w[i] = World(points[i]);
            }
            return w;
        }
    }

    // Plane geometry over the colliders' world shapes.
    static class Shapes
    {
        internal static bool Inside(Vector2[] poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                if ((poly[i].y > p.y) != (poly[j].y > p.y)
                    && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                {
                    inside = !inside;
                }
            }
            if (!inside)
            {
                // Points on the outline count as inside.
                for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                {
                    if (SegmentDistance(p, poly[j], poly[i]) < 1e-5f)
                    {
                        return true;
                    }
                }
            }
            return inside;
        }

        internal static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float len = ab.sqrMagnitude;
            float t = len > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / len) : 0f;
            return (p - (a + ab * t)).magnitude;
        }

        // Where the ray o + d t (t >= 0) first crosses segment a-b, or -1.
        internal static float RaySegment(Vector2 o, Vector2 d, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            float den = d.x * e.y - d.y * e.x;
            if (Math.Abs(den) < 1e-12f)
            {
                return -1f;
            }
            Vector2 ao = a - o;
            float t = (ao.x * e.y - ao.y * e.x) / den;
            float u = (ao.x * d.y - ao.y * d.x) / den;
            return t >= 0f && u >= 0f && u <= 1f ? t : -1f;
        }

        static IEnumerable<KeyValuePair<Vector2, Vector2>> Edges(Collider2D c, Vector2[] pts)
        {
            int n = c.Closed ? pts.Length : pts.Length - 1;
            for (int i = 0; i < n; i++)
            {
                yield return new KeyValuePair<Vector2, Vector2>(pts[i], pts[(i + 1) % pts.Length]);
            }
        }

        static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float t = RaySegment(a, b - a, c, d);
            return t >= 0f && t <= 1f;
        }

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (!a.bounds.Intersects(Flat(b.bounds, a.bounds.center.z)))
            {
                return false;
            }
            Vector2 ca, cb;
            float ra, rb;
            bool circleA = a.IsCircle(out ca, out ra), circleB = b.IsCircle(out cb, out rb);
            if (circleA || circleB)
            {
                return circleA ? CircleTouches(b, ca, ra) : CircleTouches(a, cb, rb);
            }
            Vector2[] pa = a.WorldPoints(), pb = b.WorldPoints();
            if (pa.Length > 0 && b.Closed && Inside(pb, pa[0]) || pb.Length > 0 && a.Closed && Inside(pa, pb[0]))
            {
                return true;
            }
            foreach (KeyValuePair<Vector2, Vector2> ea in Edges(a, pa))
            {
                foreach (KeyValuePair<Vector2, Vector2> eb in Edges(b, pb))
                {
                    if (SegmentsCross(ea.Key, ea.Value, eb.Key, eb.Value))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal static bool CircleTouches(Collider2D c, Vector2 center, float r)
        {
            Vector2 cc;
            float rc;
            if (c.IsCircle(out cc, out rc))
            {
                return (cc - center).magnitude <= r + rc;
            }
            Vector2[] pts = c.WorldPoints();
            if (c.Closed && Inside(pts, center))
            {
                return true;
            }
            foreach (KeyValuePair<Vector2, Vector2> e in Edges(c, pts))
            {
                if (SegmentDistance(center, e.Key, e.Value) <= r)
                {
                    return true;
                }
            }
            return false;
        }

        static Bounds Flat(Bounds b, float z)
        {
            b.center = new Vector3(b.center.x, b.center.y, z);
            return b;
        }

        // The first point along the ray (up to maxDistance) where it meets the collider, with the
        // surface normal there; a ray starting inside meets it at once.
        internal static bool Raycast(Collider2D c, Vector2 o, Vector2 d, float maxDistance, out float distance, out Vector2 normal)
        {
            distance = 0f;
            normal = -d;
            // A ray starting inside a closed shape or circle always hits at distance 0, with the
            // normal facing back along the ray. Unity does this only while
            // Physics2D.queriesStartInColliders is true, and this stub has no such switch.
            if (c.OverlapPoint(o))
            {
                return true;
            }
            if (d.sqrMagnitude < 1e-12f)
            {
                return false;
            }
            Vector2 center;
            float r;
            float best = float.PositiveInfinity;
            if (c.IsCircle(out center, out r))
            {
                Vector2 m = o - center;
                float bq = Vector2.Dot(m, d), cq = m.sqrMagnitude - r * r;
                float disc = bq * bq - cq;
                if (disc >= 0f && -bq - (float)Math.Sqrt(disc) >= 0f)
                {
                    best = -bq - (float)Math.Sqrt(disc);
                    normal = (o + d * best - center).normalized;
                }
            }
            else
            {
                Vector2[] pts = c.WorldPoints();
                foreach (KeyValuePair<Vector2, Vector2> e in Edges(c, pts))
                {
                    float t = RaySegment(o, d, e.Key, e.Value);
                    if (t >= 0f && t < best)
                    {
                        best = t;
                        Vector2 edge = (e.Value - e.Key).normalized;
                        normal = new Vector2(edge.y, -edge.x);
                        if (Vector2.Dot(normal, d) > 0f)
                        {
                            normal = -normal;
                        }
                    }
                }
            }
            distance = best;
            return best <= maxDistance;
        }
    }
}
