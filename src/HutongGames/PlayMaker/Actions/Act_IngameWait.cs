/*
 * Waits a set number of seconds, counting only frames in which the in-game controller reports that
 * the battle is updating. A time of 0 or less, or a missing controller, finishes at once.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;
using Scramble.InGame;
using Scramble.InGame.Controller;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Scramble")]
    [Tooltip("[インゲーム専用]ゲーム進行停止中は進まないウェイト")]
	public class Act_IngameWait : FsmStateAction
	{
        [Tooltip("待ち時間")]
		public FsmFloat m_time;

        [Tooltip("待ち時間終了時に発生させたいイベント")]
		public FsmEvent m_finishEvent;

		/// <summary>
		/// Accumulated battle-running time, reset to 0 in OnEnter.
		/// </summary>
		private float m_timeCounter = 0f;
        private InGameController        m_igc       = null;

		public override void Reset()
		{
			m_time = 0;
			m_finishEvent = null;
		}

		public override void OnEnter ()
		{
			m_igc = IngameCustomActionUtil.GetIngameController();
			if(m_igc == null || m_time.Value <= 0)
			{
				Fsm.Event(m_finishEvent);
				Finish();
			}
			else
			{
				m_timeCounter = 0f;
			}
		}

		public override void OnUpdate ()
		{
			// The time spent paused is not counted; with m_time 2 and a 1-second pause in the
			// middle, the event fires after about 3 real seconds.
			if ( m_igc.IsUpdateBattle() )
			{
				m_timeCounter += Time.deltaTime;
			}

			// The greater-than-or-equal comparison lets a single long frame pass the target
			// without the action waiting an extra frame.
			if ( m_timeCounter >= m_time.Value )
			{
				Fsm.Event(m_finishEvent);
				Finish();
			}
		}
	}
}
