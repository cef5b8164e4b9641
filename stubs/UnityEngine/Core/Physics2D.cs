// Stand-in for the Unity engine (UnityEngine.Collider2D, BoxCollider2D and the 2D trigger pass): axis-aligned boxes;
// each fixed step, overlapping pairs where one is a trigger get OnTriggerEnter2D / Stay2D / Exit2D. No rigid bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal virtual Vector2 LocalSize => new Vector2(0, 0);

        /// <summary>
        /// The box ignores the transform's rotation, while Unity's BoxCollider2D turns with its
        /// transform.
        /// </summary>
        internal void Box(out float minX, out float minY, out float maxX, out float maxY)
        {
            var p = transform.position;
            var s = transform.lossyScale;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            float hw = LocalSize.x * Math.Abs(s.x) / 2, hh = LocalSize.y * Math.Abs(s.y) / 2;
            minX = cx - hw; maxX = cx + hw; minY = cy - hh; maxY = cy + hh;
        }

        public Bounds bounds
        {
            get
            {
                Box(out var minX, out var minY, out var maxX, out var maxY);
                return new Bounds(new Vector3((minX + maxX) / 2, (minY + maxY) / 2, transform.position.z), new Vector3(maxX - minX, maxY - minY, 0));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Box(out var minX, out var minY, out var maxX, out var maxY);
            return point.x >= minX && point.x <= maxX && point.y >= minY && point.y <= maxY;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        internal override Vector2 LocalSize => size;
    }

    internal static class Physics2DWorld
    {
        static Dictionary<(int, int), (Collider2D, Collider2D)> touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        /// <summary>
        /// Unity reports a trigger overlap only when at least one collider of the pair has a
        /// Rigidbody2D. Here, any overlapping pair with a trigger gets the messages.
        /// </summary>
        internal static void Step()
        {
            var colliders = new List<Collider2D>();
            foreach (var go in World.objects)
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is Collider2D col && col.live) colliders.Add(col);
            var now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                colliders[i].Box(out var aMinX, out var aMinY, out var aMaxX, out var aMaxY);
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)) continue;
                    b.Box(out var bMinX, out var bMinY, out var bMaxX, out var bMaxY);
                    if (aMinX < bMaxX && bMinX < aMaxX && aMinY < bMaxY && bMinY < aMaxY) now[(a.GetInstanceID(), b.GetInstanceID())] = (a, b);
                }
            }
            var before = touching;
            touching = now;
            foreach (var pair in now) Notify(pair.Value, before.ContainsKey(pair.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in before) if (!now.ContainsKey(pair.Key)) Notify(pair.Value, "OnTriggerExit2D");
        }

        static void Notify((Collider2D a, Collider2D b) pair, string message)
        {
            if (!ReferenceEquals(pair.a.go, null) && !pair.a.go.destroyed) World.SendToAll(pair.a.go, message, pair.b);
            if (!ReferenceEquals(pair.b.go, null) && !pair.b.go.destroyed) World.SendToAll(pair.b.go, message, pair.a);
        }

        internal static void Clear() => touching.Clear();
    }
}
