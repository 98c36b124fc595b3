// Stand-in for Unity's Physics2D: raycasts and overlap tests against the colliders' world shapes (no simulation).
using System;

namespace UnityEngine
{
    public static class Physics2D
    {
        /// <summary>
        /// Nearest hit along the ray within distance, against enabled colliders of active objects on the mask's layers.
        /// A ray starting inside a collider hits it at distance 0 (point = origin, normal = -direction).
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D();
            if (direction.sqrMagnitude == 0) return best;
            Vector2 d = direction.normalized;
            // A collider lying more than 1e6 units along the ray is culled by this box, so it is
            // never hit; Unity accepts an infinite distance.
            Vector2 end = origin + d * MathF.Min(distance, 1e6f);
            Vector2 lo = new Vector2(MathF.Min(origin.x, end.x), MathF.Min(origin.y, end.y));
            Vector2 hi = new Vector2(MathF.Max(origin.x, end.x), MathF.Max(origin.y, end.y));
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in PlayerLoop.colliders)
            {
                if (c.destroyed || !c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.UpdateShape();
                if (c.max.x < lo.x || c.min.x > hi.x || c.max.y < lo.y || c.min.y > hi.y || !c.gameObject.activeInHierarchy) continue;
                float t;
                Vector2 normal;
                if (!RayShape(c, origin, d, out t, out normal) || t > distance || t >= bestT) continue;
                bestT = t;
                best.collider = c;
                best.distance = t;
                best.point = origin + d * t;
                best.normal = normal;
            }
            return best;
        }

        static bool RayShape(Collider2D c, Vector2 o, Vector2 d, out float t, out Vector2 normal)
        {
            t = 0;
            normal = -d;
            if (c.isCircle)
            {
                Vector2 m = o - c.worldCenter;
                float b = Vector2.Dot(m, d), cc = Vector2.Dot(m, m) - c.worldRadius * c.worldRadius;
                if (cc <= 0) return true;
                float disc = b * b - cc;
                if (disc < 0 || b > 0) return false;
                t = -b - MathF.Sqrt(disc);
                normal = (o + d * t - c.worldCenter).normalized;
                return true;
            }
            Vector2[] poly = c.polygon;
            if (poly.Length < 3) return false;
            if (Inside(poly, o)) return true;
            bool hit = false;
            t = float.PositiveInfinity;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 a = poly[i], e = poly[(i + 1) % poly.Length] - a;
                float denom = Cross(d, e);
                if (MathF.Abs(denom) < 1e-12f) continue;
                float ti = Cross(a - o, e) / denom, s = Cross(a - o, d) / denom;
                if (ti < 0 || s < 0 || s > 1 || ti >= t) continue;
                t = ti;
                hit = true;
                normal = new Vector2(e.y, -e.x).normalized;
                if (Vector2.Dot(normal, d) > 0) normal = -normal;
            }
            return hit;
        }

        /// <summary>Do the world shapes of a and b overlap? (Both shapes must be up to date.)</summary>
        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a.isCircle && b.isCircle)
            {
                float r = a.worldRadius + b.worldRadius;
                return (a.worldCenter - b.worldCenter).sqrMagnitude < r * r;
            }
            if (a.isCircle || b.isCircle)
            {
                Collider2D circle = a.isCircle ? a : b, poly = a.isCircle ? b : a;
                Vector2[] p = poly.polygon;
                if (p.Length < 3) return false;
                if (Inside(p, circle.worldCenter)) return true;
                for (int i = 0; i < p.Length; i++)
                    if (SegmentDistanceSq(circle.worldCenter, p[i], p[(i + 1) % p.Length]) < circle.worldRadius * circle.worldRadius) return true;
                return false;
            }
            Vector2[] pa = a.polygon, pb = b.polygon;
            if (pa.Length < 3 || pb.Length < 3) return false;
            for (int i = 0; i < pa.Length; i++)
                for (int j = 0; j < pb.Length; j++)
                    if (SegmentsCross(pa[i], pa[(i + 1) % pa.Length], pb[j], pb[(j + 1) % pb.Length])) return true;
            return Inside(pb, pa[0]) || Inside(pa, pb[0]);
        }

        static float Cross(Vector2 u, Vector2 v) { return u.x * v.y - u.y * v.x; }

        static bool Inside(Vector2[] poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                Vector2 a = poly[i], b = poly[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        static float SegmentDistanceSq(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float len = ab.sqrMagnitude;
            float s = len == 0 ? 0 : Math.Clamp(Vector2.Dot(p - a, ab) / len, 0f, 1f);
            return (a + ab * s - p).sqrMagnitude;
        }

        static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a), d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
            return d1 * d2 < 0 && d3 * d4 < 0;
        }
    }
}
