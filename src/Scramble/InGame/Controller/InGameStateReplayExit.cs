/*
 * Asks whether to leave a replay: the exit view opens on entry and its finish flag is mirrored
 * each update. On exit the board resumes and the exit request resets. Confirming leads to
 * InGameStateFinish, and declining returns to InGameStateGame.
 */
using UnityEngine;
using Scramble.InGame.View;


namespace Scramble.InGame.Controller
{
	/// <summary>
	/// リプレイ抜けるステート.
	/// </summary>
	public class InGameStateReplayExit : InGameStateBase
	{
		ReplayExitView m_replayExitView;


		public InGameStateReplayExit()
		{

		}


		/// <summary>
		/// 初期化処理.
		/// </summary>
		public override void StateInitialize( InGameController igc )
		{
			m_replayExitView = igc.viewManager.OpenReplayExitView();
		}


		/// <summary>
		/// 更新処理.
		/// </summary>
		public override void StateUpdate( InGameController igc )
		{
			m_stateFinish = m_replayExitView.isFinish;
		}


		/// <summary>
		/// 終了処理.
		/// </summary>
		public override void StateTerminate( InGameController igc )
		{
			// Both run whatever the answer was.
			igc.ResumeBoardUpdate();
			igc.ResetExitReplay();
		}


		/// <summary>
		/// 次のステートを取得する.
		/// </summary>
		public override InGameStateBase GetNextState( InGameController igc )
		{
			// A confirmed exit calls FinishAPI before switching to the finish state.
			if( m_replayExitView.GetResult().ok == true )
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
