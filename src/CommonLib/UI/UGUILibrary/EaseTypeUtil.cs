using System;
using DG.Tweening;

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
            easeInBack, easeOutBack,
        }

        public static Func<float, float, float, float> GetITweenEasingFunction(EaseType easeType)
        {
            // easeOutBack -> DOTween's OutBack: the same curve under another name.
            Ease ease = (Ease)Enum.Parse(typeof(Ease), easeType.ToString().Substring(4));
            return (start, end, value) => DOVirtual.EasedValue(start, end, value, ease);
        }
    }
}
