/*
 * Watches the local player's count of destroyed forts and fires an event once it reaches a target.
 * OnEnter caches the player from the in-game controller's board, and OnUpdate compares its
 * clushFortCount against the target every frame.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;
using Scramble.InGame;
using Scramble.InGame.Controller;
namespace HutongGames.PlayMaker.Actions
{
    // 砦破壊検知
	[ActionCategory("Scramble")]
	[Tooltip("[インゲーム専用]砦破壊検知")]
	public class Act_DestroyFortEvent : FsmStateAction
	{
		/// <summary>
		/// Threshold for the finish event; it fires when clushFortCount is greater than or equal to
		/// this, so a target of 2 fires on the frame the count reaches 2.
		/// </summary>
		[RequiredField]
        [Tooltip("砦の破壊数がこの数になったらイベントを発生させる")]
		public FsmInt m_targetDestroyCount;

        [Tooltip("砦破壊時に発生させたいイベント")]
		public FsmEvent m_finishEvent;

		/// <summary>
		/// Cached in OnEnter so OnUpdate can read the count without looking up the controller
		/// again.
		/// </summary>
		private Scramble.InGame.Model.Player m_myPlayer;

		public override void Reset()
		{
			m_targetDestroyCount = 1;
			m_finishEvent = null;
		}

		public override void OnEnter ()
		{
			InGameController igc = IngameCustomActionUtil.GetIngameController();
			if(igc != null)
			{
				m_myPlayer = igc.board.GetMyPlayer();
			}

			// With no controller or no local player, the action finishes without sending
			// m_finishEvent.
			if(m_myPlayer == null)
			{
				Finish();
			}
		}

		public override void OnUpdate ()
		{
			if(m_targetDestroyCount.Value <= m_myPlayer.clushFortCount)
			{
				Fsm.Event(m_finishEvent);
				Finish();
			}
		}
	}
}
