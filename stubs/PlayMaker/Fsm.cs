// Stands in for PlayMaker's FSM runtime (HutongGames.PlayMaker): states of actions, joined by transitions on events.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmTransition
	{
		public string EventName { get; set; }
		public string ToState { get; set; }
	}

	public class FsmState
	{
		public FsmState(string name) { Name = name; }

		public string Name { get; private set; }
		public Fsm Fsm { get; internal set; }
		public FsmStateAction[] Actions { get; set; } = new FsmStateAction[0];
		public FsmTransition[] Transitions { get; set; } = new FsmTransition[0];
	}

	public abstract class FsmStateAction
	{
		public Fsm Fsm { get; internal set; }
		public FsmState State { get; internal set; }
		public GameObject Owner { get { return Fsm == null ? null : Fsm.GameObject; } }
		public bool Finished { get; private set; }

		// Called by the editor when the action is added; the runtime does not call it.
		public virtual void Reset() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		public virtual void OnExit() { }

		public void Finish() { Finished = true; }

		// Runs on the FSM's component, as any coroutine of the owner does.
		public Coroutine StartCoroutine(IEnumerator routine) { return Fsm.Owner.StartCoroutine(routine); }

		internal void Enter(FsmState state)
		{
			Fsm = state.Fsm;
			State = state;
			Finished = false;
			OnEnter();
		}
	}

	public class Fsm
	{
		public MonoBehaviour Owner { get; internal set; }
		public GameObject GameObject { get { return Owner == null ? null : Owner.gameObject; } }
		public FsmVariables Variables { get; } = new FsmVariables();

		public FsmState[] States { get; set; } = new FsmState[0];
		// Transitions taken from any state (and before the FSM has started).
		public FsmTransition[] GlobalTransitions { get; set; } = new FsmTransition[0];
		public string StartState { get; set; }

		public FsmState ActiveState { get; private set; }
		public string ActiveStateName { get { return ActiveState == null ? string.Empty : ActiveState.Name; } }

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null) return null;
			return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject.Value;
		}

		public void Start()
		{
			if (!string.IsNullOrEmpty(StartState)) SetState(StartState);
		}

		// An event the active state has no transition for is dropped.
		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent != null) Event(fsmEvent.Name);
		}

		public void Event(string eventName)
		{
			FsmTransition transition = null;
			if (ActiveState != null) transition = FindTransition(ActiveState.Transitions, eventName);
			if (transition == null) transition = FindTransition(GlobalTransitions, eventName);
			if (transition != null) SetState(transition.ToState);
		}

		static FsmTransition FindTransition(FsmTransition[] transitions, string eventName)
		{
			foreach (var transition in transitions)
			{
				if (transition.EventName == eventName) return transition;
			}
			return null;
		}

		public void SetState(string stateName)
		{
			FsmState next = null;
			foreach (var state in States)
			{
				if (state.Name == stateName) next = state;
			}
			if (next == null)
			{
				Debug.LogError("Fsm: no state " + stateName);
				return;
			}

			if (ActiveState != null)
			{
				foreach (var action in ActiveState.Actions) action.OnExit();
			}
			ActiveState = next;
			next.Fsm = this;

			// An action that moves the FSM on from OnEnter ends the entry of this state.
			foreach (var action in next.Actions)
			{
				action.Enter(next);
				if (ActiveState != next) return;
			}
			CheckFinished(next);
		}

		// Runs OnUpdate of the active state's unfinished actions once a frame.
		public void Update()
		{
			FsmState state = ActiveState;
			if (state == null) return;
			foreach (var action in state.Actions)
			{
				if (!action.Finished) action.OnUpdate();
				if (ActiveState != state) return;
			}
			CheckFinished(state);
		}

		void CheckFinished(FsmState state)
		{
			foreach (var action in state.Actions)
			{
				if (!action.Finished) return;
			}
			Event(FsmEvent.Finished);
		}
	}
}
