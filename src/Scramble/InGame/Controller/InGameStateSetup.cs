/*
 * Resets both sides' encampment info and shows the starting timer value. In replay mode it also
 * loads replay data and disables control for every player. It finishes on the first update and
 * then goes to tutorial setup or straight to field building.
 */
using UnityEngine;
using Scramble.InGame.Model;


namespace Scramble.InGame.Controller
{
	/// <summary>
	/// セットアップ出力ステート.
	/// </summary>
	public class InGameStateSetup : InGameStateBase
	{
		public InGameStateSetup()
		{
		}


		/// <summary>
		/// 初期化処理.
		/// </summary>
		public override void StateInitialize( InGameController igc )
		{
			// Both the player and enemy sides are reset before the first display.
			igc.board.GetEncampmentInfo( Board.Side.PLAYER_TEAM ).Reset();
			igc.board.GetEncampmentInfo( Board.Side.ENEMY_TEAM ).Reset();
			UpdateView( igc );

			// Replay data is set up before every player's control is disabled.
			if( igc.IsReplayMode() == true )
			{
				igc.SetupReplayData();

				// ユーザー操作不許可にしておく.
				Player[] all = igc.board.GetAllPlayers();
				foreach( Player p in all )
				{
					p.disableControl = true;
				}

			}

		}


		/// <summary>
		/// 更新処理.
		/// </summary>
		public override void StateUpdate( InGameController igc )
		{
			// 次ステートに進む.
			m_stateFinish = true;
		}


		/// <summary>
		/// 終了処理.
		/// </summary>
		public override void StateTerminate( InGameController igc )
		{
		}


		/// <summary>
		/// 次のステートを取得する.
		/// </summary>
		public override InGameStateBase GetNextState( InGameController igc )
		{
			// Tutorials and beginner quests go through InGameStateTutorialSetup; all other modes
			// skip to InGameStateBuildField.
			if( igc.IsTutorial() == true || igc.IsBeginnerQuest() == true  )
			{
				return new InGameStateTutorialSetup();
			}
			else
			{
				return new InGameStateBuildField();
			}
		}


		// ********************************
		// ビューを更新する.
		// ********************************
		void UpdateView( InGameController igc )
		{
			// The display timer is updated first, so the timer view shows the current seconds
			// value.
			igc.time.UpdateDisplayTimer( igc );

			igc.viewManager.timerView.nowSec = igc.time.displayTime.sec;
		}

	}

}
