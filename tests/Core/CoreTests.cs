/*
 * Runs game components frame by frame on FrameLoop and checks their timing: an effect that
 * destroys itself, a coroutine waiting on a click, and the signal icon's recheck intervals.
 * Private fields are filled through Set.
 */
using System;
using Scramble;
using Scramble.InGame.Model;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
	// The engine stand-in is static: tests that drive it share one collection so they never run at once.
	[Collection("Engine")]
	public class CoreTests : IDisposable
	{
		public CoreTests() { FrameLoop.Reset(); }
		public void Dispose() { FrameLoop.Reset(); }

		[Fact]
		public void SelfDestroyingEffectIsGoneAfterItsLifetime()
		{
			var view = new GameObject("fx").AddComponent<ManaReturnExplosionView>();
			FrameLoop.Step(1f / 60f);
			Assert.True(view != null);
			Assert.True(FrameLoop.RunUntil(() => view == null, 150));
			// Time.time between 1.9 and 2.1 pins the effect's lifetime near 2 s; the 150-step cap
			// only bounds the wait.
			Assert.InRange(Time.time, 1.9f, 2.1f);
			Assert.Null(GameObject.Find("fx"));
		}

		[Fact]
		public void CoroutineWaitsForTheClickAndStopsWithItsObject()
		{
			var input = new GameObject("input").AddComponent<InputDisplay>();
			int fired = 0;
			input.Tap(() => fired++);
			FrameLoop.Step();
			Assert.Equal(0, fired);
			input.OnPointerClick();
			FrameLoop.Step();
			Assert.Equal(1, fired);

			input.Tap(() => fired++);
			// The click arrives while the object is inactive, and deactivating it stops its
			// coroutine, so the second callback never fires and the count stays 1.
			input.gameObject.SetActive(false);
			input.OnPointerClick();
			input.gameObject.SetActive(true);
			FrameLoop.Step();
			Assert.Equal(1, fired);
		}

		// The signal icon shows the network's state, and checks again sooner while it is down (every 1 s, else 5 s).
		[Fact]
		public void SignalStateShowsTheNetworkAndRechecksSoonerWhileItIsDown()
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			var good = new GameObject("good");
			var bad = new GameObject("bad");
			var signal = new GameObject("signal").AddComponent<SignalState>();
			Set(signal, "m_good", good);
			Set(signal, "m_bad", bad);
			FrameLoop.Step();
			Assert.True(good.activeSelf && !bad.activeSelf);

			Application.internetReachability = NetworkReachability.NotReachable;
			// While the network is up, the next check comes after 5 s, which at 1/60 s a step is
			// 300 steps: none of the first 290 sees the outage, but the next 20 do.
			Assert.False(FrameLoop.RunUntil(() => bad.activeSelf, 290));
			Assert.True(FrameLoop.RunUntil(() => bad.activeSelf, 20));
			Assert.False(good.activeSelf);

			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			// While the network is down, the check repeats every second, about 60 steps, inside
			// the 70 allowed.
			Assert.True(FrameLoop.RunUntil(() => good.activeSelf, 70));
			Assert.False(bad.activeSelf);
		}

		static void Set(object o, string field, object value)
		{
			o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(o, value);
		}
	}
}
