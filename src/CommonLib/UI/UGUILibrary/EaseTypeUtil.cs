using System;
using UnityEngine;

namespace CommonLib.UI.UGUILibrary
{
    /// <summary>
    /// iTween's ease types as plain functions of (start, end, value), value running 0 to 1, for
    /// animations stepped by hand.
    /// </summary>
    public static class EaseTypeUtil
    {
        public enum EaseType
        {
            easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
            easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
            easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
            easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
            easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
            easeInElastic, easeOutElastic, easeInOutElastic, punch,
        }

        public static Func<float, float, float, float> GetITweenEasingFunction(EaseType easeType)
        {
            Func<float, float> ease = GetEase(easeType);
            return (start, end, value) => start + (end - start) * ease(value);
        }

        static Func<float, float> GetEase(EaseType easeType)
        {
            switch (easeType)
            {
                case EaseType.spring:
                    return Spring;
                // punch is no start-to-end ease; it runs straight like linear.
                case EaseType.linear:
                case EaseType.punch:
                    return v => v;
            }

            // easeIn<Family>, easeOut<Family>, easeInOut<Family>: the Out and InOut forms are
            // built from the In form of the family.
            string name = easeType.ToString();
            if (name.StartsWith("easeInOut"))
            {
                Func<float, float> inEase = In(name.Substring(9));
                return v => v < 0.5f ? inEase(v * 2f) * 0.5f : 1f - inEase(2f - v * 2f) * 0.5f;
            }
            if (name.StartsWith("easeOut"))
            {
                Func<float, float> inEase = In(name.Substring(7));
                return v => 1f - inEase(1f - v);
            }
            return In(name.Substring(6));
        }

        static Func<float, float> In(string family)
        {
            switch (family)
            {
                case "Quad": return v => v * v;
                case "Cubic": return v => v * v * v;
                case "Quart": return v => v * v * v * v;
                case "Quint": return v => v * v * v * v * v;
                case "Sine": return v => 1f - Mathf.Cos(v * Mathf.PI / 2f);
                case "Expo": return v => v <= 0f ? 0f : Mathf.Pow(2f, 10f * (v - 1f));
                case "Circ": return v => 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - v * v));
                case "Back": return v => v * v * (2.70158f * v - 1.70158f);
                case "Bounce": return v => 1f - OutBounce(1f - v);
                default: return InElastic;
            }
        }

        static float InElastic(float v)
        {
            if (v <= 0f || v >= 1f)
            {
                return v;
            }
            const float period = 0.3f;
            return -Mathf.Pow(2f, 10f * (v - 1f)) * Mathf.Sin((v - 1f - period / 4f) * (2f * Mathf.PI) / period);
        }

        static float OutBounce(float v)
        {
            if (v < 1f / 2.75f)
            {
                return 7.5625f * v * v;
            }
            if (v < 2f / 2.75f)
            {
                v -= 1.5f / 2.75f;
                return 7.5625f * v * v + 0.75f;
            }
            if (v < 2.5f / 2.75f)
            {
                v -= 2.25f / 2.75f;
                return 7.5625f * v * v + 0.9375f;
            }
            v -= 2.625f / 2.75f;
            return 7.5625f * v * v + 0.984375f;
        }

        // Overshoots and settles on the end value.
        static float Spring(float v)
        {
            v = Mathf.Clamp01(v);
            return (Mathf.Sin(v * Mathf.PI * (0.2f + 2.5f * v * v * v)) * Mathf.Pow(1f - v, 2.2f) + v) * (1f + 1.2f * (1f - v));
        }
    }
}
