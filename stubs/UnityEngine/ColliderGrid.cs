// Stand-in helper for Unity's 2D physics broad phase: colliders bucketed by their world box in 1-unit cells, re-bucketed when they move.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class ColliderGrid
    {
        const int MaxCells = 64;          // a collider covering more cells is kept in the "large" list
        const int MaxQueryCells = 256;    // a query covering more cells scans every collider instead

        static readonly Dictionary<long, List<Collider2D>> cells = new Dictionary<long, List<Collider2D>>();
        static readonly List<Collider2D> large = new List<Collider2D>();
        static readonly HashSet<Collider2D> dirty = new HashSet<Collider2D>();
        static int stamp;

        /// <summary>The collider was added, moved, reshaped or destroyed: re-bucket it before the next query.</summary>
        public static void MarkDirty(Collider2D c) { dirty.Add(c); }

        public static void Clear()
        {
            cells.Clear();
            large.Clear();
            dirty.Clear();
        }

        /// <summary>Fills result with each collider whose box may touch [lo, hi] (once each; state not filtered).</summary>
        public static void Query(Vector2 lo, Vector2 hi, List<Collider2D> result)
        {
            Flush();
            result.Clear();
            int x0 = Cell(lo.x), y0 = Cell(lo.y), x1 = Cell(hi.x), y1 = Cell(hi.y);
            if ((long)(x1 - x0 + 1) * (y1 - y0 + 1) > MaxQueryCells)
            {
                result.AddRange(PlayerLoop.colliders);
                return;
            }
            stamp++;
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                {
                    List<Collider2D> list;
                    if (!cells.TryGetValue(Key(x, y), out list)) continue;
                    foreach (Collider2D c in list)
                        if (c.queryStamp != stamp) { c.queryStamp = stamp; result.Add(c); }
                }
            result.AddRange(large);
        }

        static void Flush()
        {
            if (dirty.Count == 0) return;
            foreach (Collider2D c in dirty)
            {
                Remove(c);
                if (!c.destroyed) Insert(c);
            }
            dirty.Clear();
        }

        static void Remove(Collider2D c)
        {
            if (c.inLarge) large.Remove(c);
            else if (c.inCells)
                for (int x = c.cellX0; x <= c.cellX1; x++)
                    for (int y = c.cellY0; y <= c.cellY1; y++)
                        cells[Key(x, y)].Remove(c);
            c.inLarge = c.inCells = false;
        }

        static void Insert(Collider2D c)
        {
            c.UpdateShape();
            c.cellX0 = Cell(c.min.x); c.cellY0 = Cell(c.min.y);
            c.cellX1 = Cell(c.max.x); c.cellY1 = Cell(c.max.y);
            if ((long)(c.cellX1 - c.cellX0 + 1) * (c.cellY1 - c.cellY0 + 1) > MaxCells)
            {
                large.Add(c);
                c.inLarge = true;
                return;
            }
            for (int x = c.cellX0; x <= c.cellX1; x++)
                for (int y = c.cellY0; y <= c.cellY1; y++)
                {
                    List<Collider2D> list;
                    if (!cells.TryGetValue(Key(x, y), out list)) cells[Key(x, y)] = list = new List<Collider2D>();
                    list.Add(c);
                }
            c.inCells = true;
        }

        static int Cell(float v) { return (int)System.Math.Floor(System.Math.Clamp(v, -1e6f, 1e6f)); }
        static long Key(int x, int y) { return ((long)x << 32) ^ (uint)y; }
    }
}
