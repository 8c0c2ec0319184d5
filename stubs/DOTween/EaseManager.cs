// Stand-in for DOTween's EaseManager: the Ease curves computed for real (Penner's equations).
using System;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        const float BackOvershoot = 1.70158f;

        // t in 0..1 (one loop) -> eased fraction of start to end.
        public static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Linear) return t;
            if (ease == Ease.Unset) ease = Ease.OutQuad;
            // After Linear the enum runs in families of three: In, Out, InOut.
            int index = (int)ease - (int)Ease.InSine;
            int family = index / 3;
            switch (index % 3)
            {
                case 0: return In(family, t);
                case 1: return 1f - In(family, 1f - t);
                default: return t < 0.5f ? In(family, t * 2f) * 0.5f : 1f - In(family, 2f - t * 2f) * 0.5f;
            }
        }

        // family: 0 Sine, 1 Quad, 2 Cubic, 3 Quart, 4 Quint, 5 Expo, 6 Circ, 7 Elastic, 8 Back, 9 Bounce
        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case 5: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case 6: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case 7:
                    if (t <= 0f || t >= 1f) return t;
                    const float period = 0.3f;
                    return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1 - period / 4) * (2 * Math.PI) / period));
                case 8: return t * t * ((BackOvershoot + 1) * t - BackOvershoot);
                case 9: return 1f - OutBounce(1f - t);
                default: return (float)Math.Pow(t, family + 1);
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
