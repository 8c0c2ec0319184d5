/*
 * Plays the castle-fall sequence. On entry it resets the card and countdown views, hides the
 * footer canvas and records the unit that broke the castle. After 1.2 seconds it starts that
 * unit's camp-break voice and the fall movie, and ends 6.5 seconds later. A tap outside online
 * battles ends it at once and sets finishSkip. It always hands over to InGameStateGameEnd.
 */
using UnityEngine;

using Scramble.InGame;

using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;

using Scramble.InGame.Model;


using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

namespace Scramble.InGame.Controller
{
	//============================================================
	// 落城演出
	//============================================================
	public class InGameStateFallenCastle : InGameStateBase
	{
		/// @brief コンストラクタ
		public InGameStateFallenCastle()
		{

		}
		public override void StateInitialize(InGameController igc)
		{
			igc.viewManager.footerView.DeselectCard(true);
            igc.viewManager.countDownView.ResetView();

			m_attackerId = igc.GetFallenCastleUnitID();
			m_unitRecord = Scramble.Stub.MasterAccessor.UnitRecord.Create(m_attackerId, Scramble.Game.Master.CardMasterData.eRarity.NORMAL, 1);
			igc.viewManager.footerUiCanvas.SetActive(false);
			
		}

		public override void StateUpdate(InGameController igc)
		{
			m_timer += Time.deltaTime;
			igc.cutinManager.UpdateCutinManager();
			igc.board.UpdateBoardView(igc);

			if( !m_started)
			{
				if( m_timer > 1.2f )
				{
					// The voice callback jumps m_timer to 10, past the 6.5 limit, so the state
					// ends on the next update after the callback fires.
					Utility.PlayVoice(m_unitRecord.GetCampBreakVoice(), () =>
					{
						m_timer = 10f;
					});
					igc.viewManager.fallenCastleView.PlayMovie(m_attackerId);
					m_started = true;
					// The timer restarts here, so the 6.5 second limit counts from the movie
					// start, not from state entry.
					m_timer = 0f;
				}
			}
			else if (m_timer > 6.5f)
			{
				m_stateFinish = true;
			}

			if(Input.GetMouseButtonDown(0) && !igc.scene.IsBattleModeOnline())
			{
				igc.finishSkip = true;
				m_stateFinish = true;
				Utility.StopVoice(m_unitRecord.GetCampBreakVoice(), 0f);
			}
			
		}

		public override void StateTerminate(InGameController igc)
		{
		}

		public override InGameStateBase GetNextState(InGameController igc)
		{
			return new InGameStateGameEnd();
		}

		float m_timer = 0f;
		bool m_started;
		UnitRecord m_unitRecord;
		int m_attackerId;
	}
} // ns Scramble.InGame.Controller
