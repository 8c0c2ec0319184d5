/*
 * Tests drive PopupAnim through a manual frame loop, stepping 1/60-second frames until the open or
 * close callback fires or a 60-frame budget runs out. Each test builds its own GameObject. They
 * cover three modes: the built-in scale ease, a close curve from an AnimationCurveTweener, and an
 * Animator.
 */
using System.Collections.Generic;
using CommonLib.UI.UGUILibrary;
using UnityEngine;
using Xunit;

namespace Tests.Tween
{
    [Collection("Engine")]
    public class PopupAnimTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the frame loop is reset before every
        /// test.
        /// </summary>
        public PopupAnimTests() { FrameLoop.Reset(); }

        [Fact]
        public void PopupAnimOpensWithItsEaseToFullScale()
        {
            var go = new GameObject("popup");
            // Adding the component while the object is inactive defers its Awake until
            // SetActive(true), so animType is set before the component first runs.
            go.SetActive(false);
            var popup = go.AddComponent<PopupAnim>();
            popup.animType = PopupAnim.AnimType.scale_normal;
            go.SetActive(true);
            bool opened = false;
            float max = 0f;
            popup.Open(() => opened = true);
            // The loop stops once the popup reports it is open, and max keeps the peak x scale
            // seen on any frame.
            for (int i = 0; i < 60 && !opened; i++)
            {
                FrameLoop.Step(1f / 60f);
                max = Mathf.Max(max, go.transform.localScale.x);
            }
            Assert.True(opened);
            Assert.Equal(Vector3.one, go.transform.localScale);
            Assert.True(max > 1.01f, "easeOutBack overshoots on the way");
        }

        // A close curve of its own runs forward: x starts at its 0 and ends at its 100.
        [Fact]
        public void PopupAnimPlaysItsCloseCurveFromStartToEnd()
        {
            var go = new GameObject("popup");
            go.AddComponent<RectTransform>();
            var tweener = go.AddComponent<AnimationCurveTweener>();
            var curve = new AnimationCurve();
            curve.AddKey(0f, 0f);
            curve.AddKey(1f, 1f);
            // The first group is left at its defaults, and only the second group is marked as the
            // close animation.
            tweener.tweenCurveGroups.Add(new AnimationCurveGroupData());
            tweener.tweenCurveGroups.Add(new AnimationCurveGroupData
            {
                showType = AnimationCurveGroupData.AnimType.close,
                tweenCurves = new List<TweenCurveData> { new TweenCurveData { curve = curve, max = 100f, noUseRangeFactor = true } },
            });
            var popup = go.AddComponent<PopupAnim>();
            bool opened = false, closed = false;

            popup.Open(() => opened = true);
            Assert.True(FrameLoop.RunUntil(() => opened, 60));
            popup.Close(() => closed = true);
            // Before any frame runs, the close curve is already applied at time 0: value 0 times
            // max 100 gives x = 0.
            Assert.Equal(0f, go.transform.localPosition.x);
            Assert.True(FrameLoop.RunUntil(() => closed, 60));
            // At time 1 the curve reads 1, and 1 × 100 gives 100 with no range factor.
            Assert.Equal(100f, go.transform.localPosition.x);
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
            // In animator mode, closing also deactivates the GameObject.
            Assert.False(go.activeSelf);
        }
    }
}
