// Stand-in for DOTween's Tween, Tweener, TweenerCore, DOTween.To and its enums and delegates: tweens that run for real on the frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween also has Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// DOTween also has the Flash eases and internal values after InOutBounce, but this stub stops
    /// at InOutBounce.
    /// </summary>
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
    }

    public abstract class Tween
    {
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool active = true, isPlaying = true, started;
        internal TweenCallback onStart, onComplete;
        internal UnityEngine.Object target;

        // Reads the start value from the getter.
        protected abstract void Startup();
        // Writes the value at the eased fraction e of start to end.
        protected abstract void Apply(float e);

        bool TargetGone { get { return (object)target != null && target == null; } }

        void EnsureStarted()
        {
            if (started) return;
            started = true;
            Startup();
            if (onStart != null) onStart();
        }

        // Fraction through one loop -> eased fraction of start to end, going back on odd Yoyo loops.
        void ApplyAt(int loop, float p)
        {
            float t = loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - p : p;
            Apply(curve != null ? curve.Evaluate(t) : EaseManager.Evaluate(ease, t));
        }

        internal void Update(float dt)
        {
            if (TargetGone) { active = false; return; }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
            }
            EnsureStarted();
            position += dt;
            if (loops >= 0 && position >= duration * loops) { DoComplete(); return; }
            if (duration <= 0f) { ApplyAt(0, 1f); return; }
            int loop = (int)(position / duration);
            ApplyAt(loop, position / duration - loop);
        }

        internal void DoComplete()
        {
            if (!active) return;
            EnsureStarted();
            ApplyAt(loops > 0 ? loops - 1 : 0, 1f);
            active = false;
            if (onComplete != null) onComplete();
        }
    }

    /// <summary>
    /// DOTween's Tweener adds members such as ChangeEndValue, but this one adds none.
    /// </summary>
    public abstract class Tweener : Tween { }

    public static class DOTween
    {
        public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static TweenerCore<int> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new TweenerCore<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t));
        }

        public static TweenerCore<Color> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color>(getter, setter, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T endValue;
        T startValue;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            TweenManager.Add(this);
        }

        protected override void Startup() { startValue = getter(); }
        protected override void Apply(float e) { setter(lerp(startValue, endValue, e)); }
    }

    // Keeps the live tweens and advances them once a frame from a hidden runner object.
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                // A runner that was destroyed means the world was torn down: its tweens go with it.
                if ((object)runner != null) tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            tweens.Add(t);
        }

        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.active && t.isPlaying) t.Update(dt);
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        void Update() { TweenManager.Update(Time.deltaTime); }
    }
}
