using System;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.PlayMakerUtage
{
	[Collection("Engine")]
	public class PlayMakerTests : IDisposable
	{
		public PlayMakerTests() { FrameLoop.Reset(); }
		public void Dispose() { FrameLoop.Reset(); }

		[Fact]
		public void WaitSceneActionMovesItsStateOnWhenTheSceneAndObjectAreThere()
		{
			SceneManager.RegisterBuilder("PmHome", scene => new GameObject("PmHomeRoot"));
			var fsm = new GameObject("Tutorial").AddComponent<PlayMakerFSM>();
			var wait = new Act_WaitScene { m_sceneName = "PmHome", m_findGameObject = "PmHomeRoot", m_sendEvent = new FsmEvent("LOADED") };
			fsm.Fsm.States = new[]
			{
				new FsmState("Wait")
				{
					Actions = new FsmStateAction[] { wait },
					Transitions = new[] { new FsmTransition { EventName = "LOADED", ToState = "Done" } },
				},
				new FsmState("Done"),
			};
			fsm.Fsm.StartState = "Wait";

			FrameLoop.Step();
			FrameLoop.Step();
			Assert.Equal("Wait", fsm.ActiveStateName);

			SceneManager.LoadScene("PmHome", LoadSceneMode.Additive);
			Assert.True(FrameLoop.RunUntil(() => fsm.ActiveStateName == "Done", 10));
			Assert.True(wait.Finished);
		}

		[Fact]
		public void CheckActiveActionWaitsForAnObjectThatIsHiddenWhenTheStateStarts()
		{
			var arrow = new GameObject("PmArrow");
			arrow.transform.SetParent(new GameObject("PmGuide").transform);
			arrow.SetActive(false);
			var fsm = new GameObject("Tutorial").AddComponent<PlayMakerFSM>();
			var check = new Act_CheckGameObjectActive { m_targetSceneName = string.Empty, m_targetGameObjectPath = "PmGuide/PmArrow", m_finishEvent = new FsmEvent("SHOWN") };
			fsm.Fsm.States = new[]
			{
				new FsmState("Wait")
				{
					Actions = new FsmStateAction[] { check },
					Transitions = new[] { new FsmTransition { EventName = "SHOWN", ToState = "Done" } },
				},
				new FsmState("Done"),
			};
			fsm.Fsm.StartState = "Wait";

			FrameLoop.Step();
			FrameLoop.Step();
			Assert.Equal("Wait", fsm.ActiveStateName);

			arrow.SetActive(true);
			Assert.True(FrameLoop.RunUntil(() => fsm.ActiveStateName == "Done", 10));
		}
	}
}
