/*
 * Checks two tutorial actions inside a PlayMaker FSM built in code. WaitingFsm puts the action in
 * state Wait, with a transition to Done on the given event. Each test steps two frames and
 * confirms the FSM is still waiting. It then makes the awaited condition true and allows up to ten
 * frames for the state to reach Done.
 */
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

		// A tutorial FSM whose state Wait runs the action and moves to Done on the event.
		static PlayMakerFSM WaitingFsm(FsmStateAction action, string eventName)
		{
			var fsm = new GameObject("Tutorial").AddComponent<PlayMakerFSM>();
			fsm.Fsm.States = new[]
			{
				new FsmState("Wait")
				{
					Actions = new FsmStateAction[] { action },
					Transitions = new[] { new FsmTransition { EventName = eventName, ToState = "Done" } },
				},
				new FsmState("Done"),
			};
			fsm.Fsm.StartState = "Wait";
			return fsm;
		}

		[Fact]
		public void WaitSceneActionMovesItsStateOnWhenTheSceneAndObjectAreThere()
		{
			SceneManager.RegisterBuilder("PmHome", scene => new GameObject("PmHomeRoot"));
			var wait = new Act_WaitScene { m_sceneName = "PmHome", m_findGameObject = "PmHomeRoot", m_sendEvent = new FsmEvent("LOADED") };
			var fsm = WaitingFsm(wait, "LOADED");

			// Two frames with neither the scene nor the object present must leave the FSM in Wait,
			// so the event has not fired early.
			FrameLoop.Step();
			FrameLoop.Step();
			Assert.Equal("Wait", fsm.ActiveStateName);

			// Loading the registered scene runs its builder, which creates PmHomeRoot, the object
			// named in m_findGameObject.
			SceneManager.LoadScene("PmHome", LoadSceneMode.Additive);
			Assert.True(FrameLoop.RunUntil(() => fsm.ActiveStateName == "Done", 10));
			Assert.True(wait.Finished);
		}

		[Fact]
		public void CheckActiveActionWaitsForAnObjectThatIsHiddenWhenTheStateStarts()
		{
			var arrow = new GameObject("PmArrow");
			arrow.transform.SetParent(new GameObject("PmGuide").transform);
			// The arrow is hidden before the FSM starts, so the action's first checks see it
			// inactive under PmGuide.
			arrow.SetActive(false);
			var check = new Act_CheckGameObjectActive { m_targetSceneName = string.Empty, m_targetGameObjectPath = "PmGuide/PmArrow", m_finishEvent = new FsmEvent("SHOWN") };
			var fsm = WaitingFsm(check, "SHOWN");

			FrameLoop.Step();
			FrameLoop.Step();
			Assert.Equal("Wait", fsm.ActiveStateName);

			// Showing the arrow is the only change made, so reaching Done within ten frames ties
			// the transition to the arrow becoming active.
			arrow.SetActive(true);
			Assert.True(FrameLoop.RunUntil(() => fsm.ActiveStateName == "Done", 10));
		}
	}
}
