// Stand-in for the DOTween plug-in (DG.Tweening): the Transform shortcuts DOMove, DOMoveZ, DOPath (linear) and DOShakePosition.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType { Linear }

    public enum PathMode { Full3D }

    public static class ShortcutExtensions
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// The snapping argument is ignored in this stub, as it is in DOMoveZ; in DOTween, true
        /// rounds the moved values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore(duration, target, rel =>
            {
                Vector3 from = target.position, to = rel ? from + endValue : endValue;
                return p => target.position = from + (to - from) * p;
            });
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore(duration, target, rel =>
            {
                float from = target.position.z, to = rel ? from + endValue : endValue;
                return p =>
                {
                    var position = target.position;
                    target.position = new Vector3(position.x, position.y, from + (to - from) * p);
                };
            });
        }

        // Shakes around the start position: a new random offset `vibrato` times a second (within `strength`, fading out
        // if asked), and back on the start position at the end.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // randomness and snapping are unused here, whereas in DOTween randomness sets how far
            // each shake's direction may vary.
            var tween = new TweenerCore(duration, target, rel =>
            {
                Vector3 start = target.position, offset = Vector3.zero;
                int shakes = Math.Max(1, (int)(duration * vibrato)), shake = -1;
                return p =>
                {
                    if (p >= 1) { target.position = start; return; }
                    int current = (int)(p * shakes);
                    if (current != shake)
                    {
                        shake = current;
                        float fade = fadeOut ? 1 - p : 1;
                        offset = new Vector3(Random() * strength.x, Random() * strength.y, Random() * strength.z) * fade;
                    }
                    target.position = start + offset;
                };
            });
            return tween.SetEase(Ease.Linear);
        }

        static float Random() { return (float)(random.NextDouble() * 2 - 1); }

        // The path starts where the object is when the tween starts, then runs through the points at constant speed.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // This stub ignores resolution, gizmoColor and pathMode, and its only path type is
            // Linear; DOTween also offers curved CatmullRom and CubicBezier paths.
            return new TweenerCore(duration, target, rel =>
            {
                var start = target.position;
                var points = new Vector3[path.Length + 1];
                points[0] = start;
                for (int i = 0; i < path.Length; i++) points[i + 1] = rel ? start + path[i] : path[i];
                return LinearPath(target, points);
            });
        }

        internal static Action<float> LinearPath(Transform target, Vector3[] points)
        {
            if (points.Length == 1) return p => target.position = points[0];
            var lengths = new float[points.Length];
            for (int i = 1; i < points.Length; i++) lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
            float total = lengths[points.Length - 1];
            return p =>
            {
                float d = Math.Max(0, Math.Min(1, p)) * total;
                int i = 1;
                while (i < points.Length - 1 && lengths[i] < d) i++;
                float segment = lengths[i] - lengths[i - 1];
                float f = segment <= 0 ? 1 : (d - lengths[i - 1]) / segment;
                target.position = points[i - 1] + (points[i] - points[i - 1]) * f;
            };
        }
    }
}
