// Stands in for PlayMaker's FSM component (PlayMakerFSM): starts its FSM, updates it each frame, takes events.
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	static readonly List<PlayMakerFSM> s_enabled = new List<PlayMakerFSM>();

	Fsm m_fsm;

	public Fsm Fsm
	{
		get
		{
			if (m_fsm == null) m_fsm = new Fsm { Owner = this };
			return m_fsm;
		}
	}

	public FsmVariables FsmVariables { get { return Fsm.Variables; } }

	public string ActiveStateName { get { return Fsm.ActiveStateName; } }

	void OnEnable() { s_enabled.Add(this); }
	void OnDisable() { s_enabled.Remove(this); }

	void Start() { Fsm.Start(); }

	void Update() { Fsm.Update(); }

	public void SendEvent(string eventName) { Fsm.Event(eventName); }

	public void SetState(string stateName) { Fsm.SetState(stateName); }

	// Sends the event to every enabled FSM.
	public static void BroadcastEvent(string eventName)
	{
		foreach (var fsm in s_enabled.ToArray()) fsm.Fsm.Event(eventName);
	}
}
