using CommonLib.UI.UGUILibrary;
using Xunit;

namespace Tests.Tween
{
    public class EaseTypeUtilTests
    {
        // PopupAnim steps its open curve over rate 0..1 and its close curve over 1 - rate, from 0 to 1.
        [Fact]
        public void PopupAnimEasesEndAtTheirTargets()
        {
            var open = EaseTypeUtil.GetITweenEasingFunction(EaseTypeUtil.EaseType.easeOutBack);
            var close = EaseTypeUtil.GetITweenEasingFunction(EaseTypeUtil.EaseType.easeInBack);
            Assert.Equal(0f, open(0f, 1f, 0f), 5);
            Assert.True(open(0f, 1f, 0.7f) > 1f, "easeOutBack overshoots before it settles");
            Assert.Equal(1f, open(0f, 1f, 1f), 5);
            Assert.True(close(0f, 1f, 0.2f) < 0f, "easeInBack pulls back first");
            Assert.Equal(0f, close(0f, 1f, 0f), 5);
        }
    }
}
