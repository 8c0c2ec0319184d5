using System;
using System.Collections.Generic;
using Scramble;
using Scramble.InGame.Model;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Core
{
	// The engine stand-in is static: tests that drive it share one collection so they never run at once.
	[Collection("Engine")]
	public class CoreTests : IDisposable
	{
		public CoreTests() { FrameLoop.Reset(); }
		public void Dispose() { FrameLoop.Reset(); }

		class Recorder : MonoBehaviour
		{
			public static List<string> log = new List<string>();
			void Awake() { log.Add("Awake"); }
			void OnEnable() { log.Add("OnEnable"); }
			void Start() { log.Add("Start"); }
			void Update() { log.Add("Update"); }
			void OnDisable() { log.Add("OnDisable"); }
			void OnDestroy() { log.Add("OnDestroy"); }
		}

		[Fact]
		public void LifecycleRunsInUnityOrderAndDestroyedObjectsEqualNull()
		{
			Recorder.log.Clear();
			var go = new GameObject("r");
			go.SetActive(false);
			var r = go.AddComponent<Recorder>();
			Assert.Empty(Recorder.log);
			go.SetActive(true);
			FrameLoop.Step();
			Object.Destroy(go);
			Assert.True(r != null);
			FrameLoop.Step();
			Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "OnDisable", "OnDestroy" }, Recorder.log);
			Assert.True(r == null && go == null && !go);
		}

		[Fact]
		public void SelfDestroyingEffectIsGoneAfterItsLifetime()
		{
			var view = new GameObject("fx").AddComponent<ManaReturnExplosionView>();
			FrameLoop.Step(1f / 60f);
			Assert.True(view != null);
			Assert.True(FrameLoop.RunUntil(() => view == null, 150));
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
			input.gameObject.SetActive(false);
			input.OnPointerClick();
			input.gameObject.SetActive(true);
			FrameLoop.Step();
			Assert.Equal(1, fired);
		}

		[Fact]
		public void InstantiateRepointsReferencesInsideTheCopy()
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			var root = new GameObject("signal");
			var good = new GameObject("good");
			var bad = new GameObject("bad");
			good.transform.SetParent(root.transform);
			bad.transform.SetParent(root.transform);
			var signal = root.AddComponent<SignalState>();
			Set(signal, "m_good", good);
			Set(signal, "m_bad", bad);
			FrameLoop.Step();
			Assert.True(good.activeSelf && !bad.activeSelf);

			Application.internetReachability = NetworkReachability.NotReachable;
			var copy = Object.Instantiate(signal, new Vector3(1f, 2f, 3f), Quaternion.identity);
			FrameLoop.Step();
			Assert.Equal("signal(Clone)", copy.name);
			Assert.Equal(new Vector3(1f, 2f, 3f), copy.transform.position);
			Assert.False(copy.transform.Find("good").gameObject.activeSelf);
			Assert.True(copy.transform.Find("bad").gameObject.activeSelf);
			Assert.True(good.activeSelf && !bad.activeSelf);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		[Serializable]
		public class Node
		{
			public string label;
			public List<int> values;
			public Node next;
		}

		class Holder : MonoBehaviour
		{
			public Node node;
			[SerializeField] int[] m_array;
			public GameObject target;
			[NonSerialized] public string skipped;
			public int[] array { get { return m_array; } }
		}

		[Fact]
		public void NewComponentsGetUnitysSerializedDefaults()
		{
			var manager = new GameObject("m").AddComponent<OfficialContentManager>();
			Assert.Empty(manager.contentDataList);
			Assert.Same(manager, OfficialContentManager.instance);

			var h = new GameObject("h").AddComponent<Holder>();
			Assert.Equal("", h.node.label);
			Assert.Empty(h.node.values);
			Assert.Empty(h.array);
			Assert.Null(h.target);
			Assert.Null(h.skipped);
		}

		static void Set(object o, string field, object value)
		{
			o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(o, value);
		}
	}
}
