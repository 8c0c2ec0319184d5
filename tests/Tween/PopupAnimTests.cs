using CommonLib.UI.UGUILibrary;
using UnityEngine;
using Xunit;

namespace Tests.Tween
{
    [Collection("Engine")]
    public class PopupAnimTests
    {
        public PopupAnimTests() { FrameLoop.Reset(); }

        [Fact]
        public void PopupAnimOpensWithItsEaseToFullScale()
        {
            var go = new GameObject("popup");
            // The object stays inactive while animType is set, so the value is in place before
            // Awake and OnEnable, as a prefab's serialized value would be.
            go.SetActive(false);
            var popup = go.AddComponent<PopupAnim>();
            popup.animType = PopupAnim.AnimType.scale_normal;
            go.SetActive(true);
            bool opened = false;
            float max = 0f;
            popup.Open(() => opened = true);
            // The loop is capped at 60 frames, one second at 1/60 s, and stops on the frame the
            // open callback fires.
            for (int i = 0; i < 60 && !opened; i++)
            {
                FrameLoop.Step(1f / 60f);
                // The peak is kept every frame so the overshoot is seen even though the scale ends
                // at exactly one.
                max = Mathf.Max(max, go.transform.localScale.x);
            }
            Assert.True(opened);
            Assert.Equal(Vector3.one, go.transform.localScale);
            Assert.True(max > 1.01f, "easeOutBack overshoots on the way");
        }

        [Fact]
        public void PopupAnimWithAnAnimatorReportsItsOpenAndItsClose()
        {
            var go = new GameObject("popup");
            go.SetActive(false);
            var popup = go.AddComponent<PopupAnim>();
            popup.animType = PopupAnim.AnimType.animator;
            popup.animtor = go.AddComponent<Animator>();
            go.SetActive(true);
            bool opened = false, closed = false;

            popup.Open(() => opened = true);
            Assert.True(FrameLoop.RunUntil(() => opened, 60));
            popup.Close(() => closed = true);
            Assert.True(FrameLoop.RunUntil(() => closed, 60));
            // Closing leaves the object inactive rather than destroyed.
            Assert.False(go.activeSelf);
        }
    }
}
