// Stand-in for the DOTween plug-in (DG.Tweening): tweens that advance every engine frame by Time.deltaTime,
// capture their start value on their first update, ease their progress, and end (or are killed) like DOTween's.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    public abstract class Tween
    {
        public TweenCallback onUpdate;

        internal float duration, elapsed;
        internal Ease ease;
        internal bool relative, started, active = true, complete, playing = true, autoKill = true;
        internal UnityEngine.Object target;
        internal bool hasTarget;
        // Called on the first update with the relative flag; returns the setter of the eased progress (0 = start, 1 = end).
        internal Func<bool, Action<float>> startup;
        Action<float> apply;

        internal void Update(float dt)
        {
            if (hasTarget && !target) { Deactivate(); return; }
            if (!started) { started = true; apply = startup(relative); }
            elapsed += dt;
            float f = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            apply(Easing.Evaluate(ease, f));
            if (onUpdate != null) onUpdate();
            if (f >= 1) Complete();
        }

        internal void Complete()
        {
            complete = true;
            playing = false;
            if (autoKill) Deactivate();
        }

        internal void GoToEnd()
        {
            if (!started) { started = true; apply = startup(relative); }
            apply(1);
            complete = true;
        }

        internal void Deactivate() { active = false; playing = false; }

        internal void Restart()
        {
            if (!active) return;
            started = complete = false;
            elapsed = 0;
            playing = true;
        }
    }

    public abstract class Tweener : Tween { }

    internal sealed class TweenerCore : Tweener
    {
        internal TweenerCore(float duration, UnityEngine.Object target, Func<bool, Action<float>> startup)
        {
            this.duration = duration;
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
            this.startup = startup;
            TweenManager.Add(this);
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            EngineHost.FrameUpdate += Update;
            EngineHost.WorldReset += () => { foreach (var t in tweens) t.Deactivate(); tweens.Clear(); };
        }

        internal static void Add(Tween t) { if (!tweens.Contains(t)) tweens.Add(t); }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.playing) continue;
                try { t.Update(dt); }
                catch (Exception e)
                {
                    // DOTween's safe mode: a tween whose getter/setter throws is killed with a warning
                    Debug.LogWarning("DOTween: a tween was killed because it threw: " + e.Message);
                    t.Deactivate();
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class DOTween
    {
        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore(duration, null, rel =>
            {
                float from = getter(), to = rel ? from + endValue : endValue;
                return p => setter(from + (to - from) * p);
            });
        }

        public static Tweener To(Core.DOGetter<Vector2> getter, Core.DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new TweenerCore(duration, null, rel =>
            {
                Vector2 from = getter(), to = rel ? from + endValue : endValue;
                return p => setter(new Vector2(from.x + (to.x - from.x) * p, from.y + (to.y - from.y) * p));
            });
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete && !t.complete && !(t.hasTarget && !t.target)) t.GoToEnd();
            t.Deactivate();
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenCompletion(t);
        }

        sealed class TweenCompletion : YieldInstruction
        {
            readonly Tween tween;
            public TweenCompletion(Tween tween) { this.tween = tween; }
            public override bool keepWaiting => tween != null && tween.active && !tween.complete;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            if (!t.started) t.relative = isRelative;
            return t;
        }
    }

    internal static class Easing
    {
        const float S = 1.70158f, S2 = S * 1.525f, PI = (float)Math.PI;

        static float Pow(float a, float b) { return (float)Math.Pow(a, b); }
        static float Sin(float a) { return (float)Math.Sin(a); }
        static float Sqrt(float a) { return (float)Math.Sqrt(a); }

        static float OutBounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }

        static float Elastic(float t, float p)
        {
            return Pow(2, 10 * (t - 1)) * Sin((t - 1 - p / 4) * 2 * PI / p);
        }

        static float InOutQuad(float t) { return t < 0.5f ? 2 * t * t : -2 * t * t + 4 * t - 1; }

        // Standard Penner curves; Unset behaves as DOTween's default ease, OutQuad.
        internal static float Evaluate(Ease e, float t)
        {
            if (t >= 1) return 1;
            float u = t - 1;
            switch (e)
            {
                // A custom curve is not applied in this stub: INTERNAL_Custom runs linearly,
                // whereas DOTween evaluates the tween's own custom ease function.
                case Ease.Linear: case Ease.INTERNAL_Custom: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * PI / 2);
                case Ease.OutSine: return Sin(t * PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return InOutQuad(t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return u * u * u + 1;
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 4 * u * u * u + 1;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1 - u * u * u * u;
                case Ease.InOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - 8 * u * u * u * u;
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: return u * u * u * u * u + 1;
                case Ease.InOutQuint: return t < 0.5f ? 16 * t * t * t * t * t : 16 * u * u * u * u * u + 1;
                case Ease.InExpo: return t == 0 ? 0 : Pow(2, 10 * u);
                case Ease.OutExpo: return t == 1 ? 1 : 1 - Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t == 0 || t == 1) return t;
                    return t < 0.5f ? 0.5f * Pow(2, 20 * t - 10) : 1 - 0.5f * Pow(2, -20 * t + 10);
                case Ease.InCirc: return 1 - Sqrt(1 - t * t);
                case Ease.OutCirc: return Sqrt(1 - u * u);
                case Ease.InOutCirc:
                    return t < 0.5f ? (1 - Sqrt(1 - 4 * t * t)) / 2 : (Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1) / 2;
                case Ease.InElastic: return t == 0 || t == 1 ? t : -Elastic(t, 0.3f);
                case Ease.OutElastic: return t == 0 || t == 1 ? t : 1 + Elastic(1 - t, 0.3f);
                case Ease.InOutElastic:
                    if (t == 0 || t == 1) return t;
                    return t < 0.5f ? -0.5f * Elastic(2 * t, 0.45f) : 1 + 0.5f * Elastic(2 - 2 * t, 0.45f);
                case Ease.InBack: return t * t * ((S + 1) * t - S);
                case Ease.OutBack: return u * u * ((S + 1) * u + S) + 1;
                case Ease.InOutBack:
                    if (t < 0.5f) { float a = 2 * t; return 0.5f * a * a * ((S2 + 1) * a - S2); }
                    float b = 2 * t - 2;
                    return 0.5f * (b * b * ((S2 + 1) * b + S2) + 2);
                case Ease.InBounce: return 1 - OutBounce(1 - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) * 0.5f : OutBounce(2 * t - 1) * 0.5f + 0.5f;
                // Flash curves: the progression (linear / in / out / in-out) with two flashes back and forth on top
                case Ease.Flash: return t + 0.25f * Sin(4 * PI * t);
                // These flash curves have a fixed shape, whereas DOTween's flash eases take the
                // number of flashes from the tween's overshoot setting and their strength from its
                // period.
                case Ease.InFlash: return t * t + 0.25f * Sin(4 * PI * t);
                case Ease.OutFlash: return -t * (t - 2) + 0.25f * Sin(4 * PI * t);
                case Ease.InOutFlash: return InOutQuad(t) + 0.25f * Sin(4 * PI * t);
                case Ease.INTERNAL_Zero: return 1;
                default: return -t * (t - 2);
            }
        }
    }
}
