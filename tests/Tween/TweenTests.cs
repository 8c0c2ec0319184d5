/*
 * Checks the tween components by stepping the frame loop in fixed sixtieths of a second. Run turns
 * seconds into a rounded frame count, so Run(0.25f) is 15 steps and Run(0.6f) is 36. MakeScale
 * builds a half-second scale tween from zero to two and counts FinishEvent calls in a one-element
 * array returned through the out parameter. It calls ResetTween before handing the tween back. The
 * tests read localScale or localPosition after chosen spans and compare the finish count.
 */
using UnityEngine;
using Xunit;

namespace Tests.Tween
{
    [Collection("Engine")]
    public class TweenTests
    {
        public TweenTests() { FrameLoop.Reset(); }

        static YTweenScale MakeScale(YTween.LoopType loop, out int[] finished)
        {
            var tween = new GameObject("scale").AddComponent<YTweenScale>();
            tween.From = Vector3.zero;
            tween.To = Vector3.one * 2f;
            tween.duration = 0.5f;
            tween.LoopTypeEnum = loop;
            // A lambda cannot capture an out parameter, so the array goes into a local that the
            // listener increments and the caller reads through finished.
            var count = finished = new int[1];
            tween.FinishEvent.AddListener(() => count[0]++);
            tween.ResetTween();
            return tween;
        }

        static void Run(float seconds)
        {
            // With a 0.5 second duration, 36 frames run just past the end, which is why tests use
            // Run(0.6f) to be sure a tween has finished.
            for (int i = 0; i < Mathf.RoundToInt(seconds * 60f); i++) FrameLoop.Step(1f / 60f);
        }

        [Fact]
        public void PingPongGoesBackAndNeverFinishes()
        {
            var tween = MakeScale(YTween.LoopType.PingPong, out var finished);
            // After 30 frames the full half second has played, so scale is near 2; ping-pong then
            // runs back to about 1 after 15 more frames and about 0 after 15 beyond that, never
            // firing FinishEvent.
            Run(0.5f);
            Assert.InRange(tween.transform.localScale.x, 1.9f, 2f);
            Run(0.25f);
            Assert.InRange(tween.transform.localScale.x, 0.8f, 1.2f);
            Run(0.25f);
            Assert.InRange(tween.transform.localScale.x, 0f, 0.1f);
            Assert.Equal(0, finished[0]);
            Assert.True(tween.IsAnimate);
        }

        // Callers (GachaLimitBreakParts) disable a tween, change From/To, and enable it to play again.
        [Fact]
        public void DisableStopsAndEnablePlaysTheNewValues()
        {
            var tween = MakeScale(YTween.LoopType.Once, out var finished);
            Run(0.25f);
            // Disabling after 15 frames freezes the scale midway; the next 30 frames must neither
            // move it nor fire FinishEvent.
            tween.enabled = false;
            var stopped = tween.transform.localScale;
            Run(0.5f);
            Assert.Equal(stopped, tween.transform.localScale);
            Assert.Equal(0, finished[0]);
            tween.From = Vector3.one * 3f;
            tween.To = Vector3.one * 4f;
            tween.enabled = true;
            // After re-enabling with new values, 36 frames outlast the half second, so the scale
            // ends exactly at the new To and FinishEvent fires once.
            Run(0.6f);
            Assert.Equal(Vector3.one * 4f, tween.transform.localScale);
            Assert.Equal(1, finished[0]);
        }

        // ActorDisplay falls back to another tween when the group has none with the ID.
        [Fact]
        public void GroupCallsBackOnceAllSelectedTweensEnd()
        {
            var root = new GameObject("group");
            var group = root.AddComponent<YTweenGroup>();
            var scale = root.AddComponent<YTweenScale>();
            scale.To = Vector3.one;
            scale.duration = 0.2f;
            var child = new GameObject("child");
            child.transform.SetParent(root.transform);
            var move = child.AddComponent<YTweenPositionExt>();
            move.SetPositionTo(new Vector3(10f, 0f, 0f));
            move.SetDuration(0.5f);
            // Both tweens share ID 3; no tween has ID 4, so that call returns false and its
            // callback is never counted.
            scale.ID = move.ID = 3;
            int called = 0;
            Assert.False(group.TweenPlaySelect(4, () => called++));
            Assert.True(group.TweenPlaySelect(3, () => called++));
            // At 18 frames the 0.2 second scale is done but the half-second move is not, so the
            // callback has not run; at 36 frames both are done and it has run once.
            Run(0.3f);
            Assert.Equal(0, called);
            Run(0.3f);
            Assert.Equal(1, called);
            Assert.Equal(new Vector3(10f, 0f, 0f), child.transform.localPosition);
        }

        // The prefab may point the scale tween at another object than its own.
        [Fact]
        public void ScaleTweensTheTargetTransformItIsGiven()
        {
            var target = new GameObject("target").transform;
            var tween = new GameObject("scale").AddComponent<YTweenScale>();
            // Points the private __Trans field at another object; the asserts show the scale lands
            // on that target while the tween's own object keeps scale one.
            typeof(YTweenScale).GetField("__Trans", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(tween, target);
            tween.To = Vector3.one * 2f;
            tween.duration = 0.5f;
            tween.ResetTween();
            Run(0.6f);
            Assert.Equal(Vector3.one * 2f, target.localScale);
            Assert.Equal(Vector3.one, tween.transform.localScale);
        }
    }
}
