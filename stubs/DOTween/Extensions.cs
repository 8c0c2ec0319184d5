// Stand-in for DOTween's TweenSettingsExtensions, TweenExtensions and shortcut extensions (DOFade, DOScale, DOLocalMove...) as the game calls them.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // loops -1 repeats forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.curve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.curve = animCurve;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// This is internal and takes a UnityEngine.Object here, whereas DOTween's SetTarget is
        /// public and takes any object.
        /// </summary>
        internal static T SetTarget<T>(this T t, Object target) where T : Tween
        {
            t.target = target;
            return t;
        }
    }

    // A null tween is tolerated by every call, as in DOTween.
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null) return;
            if (complete) t.DoComplete();
            t.active = false;
        }

        // Jumps to the end value and fires OnComplete.
        public static void Complete(this Tween t)
        {
            // Here an infinite-loop tween jumps to the end of its first loop and stops, while
            // DOTween's Complete leaves such a tween alone.
            if (t != null) t.DoComplete();
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.isPlaying = false;
            return t;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

        public static TweenerCore<float> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<float> DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.To(() => target.color.a, x => { var c = target.color; c.a = x; target.color = c; }, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(() => target.localScale, x => target.localScale = x, endValue, duration, Lerp).SetTarget(target);
        }

        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(() => target.localPosition, x => target.localPosition = x, endValue, duration, Lerp).SetTarget(target);
        }

        public static TweenerCore<float> DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration).SetTarget(target);
        }

        // Each axis turns the short way round, as DOTween's default RotateMode.Fast does.
        public static TweenerCore<Vector3> DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(() => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration,
                (a, b, t) => new Vector3(a.x + Delta(a.x, b.x) * t, a.y + Delta(a.y, b.y) * t, a.z + Delta(a.z, b.z) * t)).SetTarget(target);
        }

        static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }
}
