/*
 * Draws rectangle outlines as Gizmos lines. Corners come in the order (xMin, yMin), (xMax, yMin),
 * (xMax, yMax), (xMin, yMax), so joining each corner to the next traces the outline.
 * DrawLinked3DRects draws a at depth z and b at depth 0, then joins matching corners into a
 * box-like shape.
 */
using UnityEngine;

namespace MimeDex.Extensions {
    public static class GizmosUtils {
        public static void DrawRect(Rect rect, float z) {
            var corners = Corners(rect, z);
            for (int i = 0; i < 4; i++) {
                // (i + 1) % 4 joins corner 3 back to corner 0, which closes the outline.
                Gizmos.DrawLine(corners[i], corners[(i + 1) % 4]);
            }
        }

        public static void DrawLinked3DRects(Rect a, Rect b, float z) {
            DrawRect(a, z);
            DrawRect(b, 0);
            var cornersA = Corners(a, z);
            var cornersB = Corners(b, 0);
            for (int i = 0; i < 4; i++) {
                Gizmos.DrawLine(cornersA[i], cornersB[i]);
            }
        }

        private static Vector3[] Corners(Rect rect, float z) {
            return new Vector3[] {
                new Vector3(rect.xMin, rect.yMin, z),
                new Vector3(rect.xMax, rect.yMin, z),
                new Vector3(rect.xMax, rect.yMax, z),
                new Vector3(rect.xMin, rect.yMax, z),
            };
        }
    }
}
