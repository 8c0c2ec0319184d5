/*
 * Runs the pause screen: it opens the pause view on entry and polls its retire and return flags
 * each update. On exit it saves the option toggles and resumes the board, then moves to
 * InGameStateFinish after a retire or back to InGameStateGame otherwise.
 */
using UnityEngine;
using Scramble.InGame.View;


namespace Scramble.InGame.Controller
{
	/// <summary>
	/// ポーズステート.
	/// </summary>
	public class InGameStatePause : InGameStateBase
	{
		PauseView	m_pauseView;
		bool		m_isRetire;


		public InGameStatePause()
		{

		}


		/// <summary>
		/// 初期化処理.
		/// </summary>
		public override void StateInitialize( InGameController igc )
		{
			// The view is kept for StateUpdate, StateTerminate and GetNextState.
			m_pauseView = igc.viewManager.OpenPauseView( igc );
		}


		/// <summary>
		/// 更新処理.
		/// </summary>
		public override void StateUpdate( InGameController igc )
		{
			// リタイア.
			if( m_pauseView.isRetired == true )
			{
				// Retire is checked before return, so it wins if both flags are set. m_isRetire
				// records the choice for GetNextState.
				m_stateFinish = true;
				igc.rule.Retired();
				igc.bgmManager.PlayLoseME( 0 );
				m_isRetire = true;

				// チュートリアル中だった場合はチュートリアルを終了させる
				if( igc.IsBeginnerQuest() == true) 
				{
					TutorialManager.Instance.Close();
					igc.tutorialSequenceFSM.SetState( "End" );
				}

				return;
			}
			
			// 対戦戻る.
			if( m_pauseView.isReturnedToInGame == true )
			{
				m_stateFinish = true;
				return;
			}
		}


		/// <summary>
		/// 終了処理.
		/// </summary>
		public override void StateTerminate( InGameController igc )
		{
			// Options are saved whichever button closed the view. Turning card info off also hides
			// the detail view.
			var result = m_pauseView.GetResultPauseView();

			OptionSettings.Data.m_playModeActive   = result.playModeActive;
			OptionSettings.Data.m_cardInfoVisible  = result.cardInfoVisible;
			OptionSettings.Save();

			if( OptionSettings.Data.m_cardInfoVisible == false )
			{
				igc.viewManager.detailView.Hide();
			}
			igc.ResumeBoardUpdate();
			igc.tapPauseButton = false;
		}


		/// <summary>
		/// 次のステートを取得する.
		/// </summary>
		public override InGameStateBase GetNextState( InGameController igc )
		{
			// FinishAPI is called before moving to the finish state.
			if( m_isRetire == true )
			{
				igc.FinishAPI();
				return new InGameStateFinish();
			}
			else
			{
				return new InGameStateGame();
			}
		}


	}

}
