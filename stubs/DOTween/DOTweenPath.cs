// Stand-in for the DOTween Pro path component (DG.Tweening.DOTweenPath): a component holding its waypoints, duration and
// ease; its tween (kept after completing, so it can be restarted) runs from the object's start through the waypoints.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public float duration = 1;
        public Ease easeType = Ease.OutQuad;
        public List<Vector3> wps = new List<Vector3>();

        Tween tween;
        Vector3 startPosition;
        bool startFromHere;

        public Tween GetTween()
        {
            if (tween == null)
            {
                startPosition = transform.position;
                tween = new TweenerCore(duration, transform, rel =>
                {
                    var points = new Vector3[wps.Count + 1];
                    points[0] = startFromHere ? transform.position : startPosition;
                    wps.CopyTo(points, 1);
                    return ShortcutExtensions.LinearPath(transform, points);
                }).SetEase(easeType);
                tween.playing = false;
                tween.autoKill = false;
            }
            return tween;
        }

        // Restarts the path from the object's start position, or from where the object is now when fromHere is true.
        public void DORestart(bool fromHere = false)
        {
            var t = GetTween();
            startFromHere = fromHere;
            t.Restart();
            TweenManager.Add(t);
        }
    }
}
