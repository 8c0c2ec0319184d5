/*
 * Holds the end-of-game cutins for a fixed wait, then either hands control to the tutorial
 * sequence or moves on to InGameStateFinish. The wait is 4.5 seconds, or 8.2 after an online
 * time-up, and a tap skips it outside online battles. In tutorials and beginner quests, the
 * tutorial FSM gets BATTLE_WIN or BATTLE_LOSE. The state then ends only once the FSM reaches its
 * End state.
 */
using UnityEngine;

using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;
using Scramble.InGame.Model;
using Scramble.InGame.View;


namespace Scramble.InGame.Controller
{
	//============================================================
	// ゲーム終了演出
	//============================================================
	public class InGameStateGameEnd : InGameStateBase
	{
		float m_waitTimer = 0f;
		bool  m_tutorialSeq = false;
		float m_stateFinishTime = 4.5f;

		/// @brief コンストラクタ
		public InGameStateGameEnd()
		{

		}

		public override void StateInitialize(InGameController igc)
		{
			igc.viewManager.footerView.DeselectCard(true);
			igc.viewManager.countDownView.ResetView();

			if( igc.isOnlineBattleTimeUp )
			{
				// カットインを伸ばす
				m_stateFinishTime = 8.2f;
			}

        }

		public override void StateUpdate(InGameController igc)
		{
            if (Input.GetMouseButtonDown(0) && !igc.scene.IsBattleModeOnline())
            {
                // A tap sets the timer to the limit, and the same update ends the wait because
                // deltaTime is added before the strict comparison.
                m_waitTimer = m_stateFinishTime;
            }

			if ( !m_tutorialSeq )
			{
				m_waitTimer += Time.deltaTime;
				igc.cutinManager.UpdateCutinManager();

				if (m_waitTimer > m_stateFinishTime)
				{
					if (igc.IsTutorial() || igc.IsBeginnerQuest())
					{
						igc.viewManager.fallenCastleView.Hide();
						
						Player player = igc.board.GetMyPlayer();
						if (igc.rule.IsPlayerWin(player))
						{
							igc.tutorialSequenceFSM.Fsm.Event("BATTLE_WIN");
						}
						else
						{
							igc.tutorialSequenceFSM.Fsm.Event("BATTLE_LOSE");
						}
						m_tutorialSeq = true;
					}
					else
					{
						m_stateFinish = true;
					}
				}
			}
			else
			{
				if (igc.tutorialSequenceFSM.Fsm.ActiveStateName == "End")
				{
					m_tutorialSeq = false;
					m_stateFinish = true;
                    TutorialManager.Instance.WritebackPlayMode();
                }
			}
		}

        public override void StateTerminate(InGameController igc)
		{
			igc.viewManager.fallenCastleView.Hide();
			igc.cutinManager.StopAll();
		}

		public override InGameStateBase GetNextState(InGameController igc)
		{
			return new InGameStateFinish();
		}
	}
} // ns Scramble.InGame.Controller
