/*
 * Runs the normal game state with tutorial setup. On entry the pause button is hidden in tutorials
 * only, the own team's used-card counts are reset, and rival players lose control. The tutorial
 * FSM then receives BATTLE_START, and leaving also closes the tutorial end-game UI.
 */
using UnityEngine;

using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Model;
using Scramble.InGame.View;
using Scramble.Game.Sound;

namespace Scramble.InGame.Controller
{
	public class InGameStateGameTutorial : InGameStateGame
	{
		public InGameStateGameTutorial()
		{
			
		}

		public override void StateInitialize(InGameController igc)
		{
			base.StateInitialize(igc);

			if ( igc.IsTutorial() )
			{
				// チュートリアルはポーズボタン消す
				igc.viewManager.HidePauseButton();
			}
			// 使用済み枚数の初期化
			Player[] myTeam = igc.board.GetMyTeamPlayers();
			foreach(var myPlayer in myTeam)
			{
				myPlayer.ResetUseCardCount();
			}

			Player[] enemyTeam = igc.board.GetRivalTeamPlayers();
			foreach (var enemyPlayer in enemyTeam)
			{
				enemyPlayer.disableControl = true;
			}
			
			igc.tutorialSequenceFSM.Fsm.Event("BATTLE_START");
		}

		public override void StateUpdate(InGameController igc)
		{
			base.StateUpdate(igc);
		}
		
		public override void StateTerminate(InGameController igc)
		{
			base.StateTerminate(igc);
			TutorialManager.Instance.tutorialUIView.CloseEndGame();
		}
	}
} // ns Scramble.InGame.Controller
