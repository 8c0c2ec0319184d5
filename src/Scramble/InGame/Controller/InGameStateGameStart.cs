/*
 * Starts the match display. On entry it initializes the views, hides the loading screen and plays
 * the start animation. Each update then refreshes the board view and cutins, and keeps orders
 * running until the UI reports ready. Leaving sends a start-ready request over Photon in synced
 * battles and gives COM-controlled rival players the wave's initial mana.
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
	// ゲームスタート
	//============================================================
	public class InGameStateGameStart : InGameStateBase
	{
		//------------------------------------------------------------
		/// @brief コンストラクタ
		//------------------------------------------------------------

		public InGameStateGameStart()
		{

		}
	
		float m_time = .5f;
		public override void StateInitialize(InGameController igc)
		{
			// 各ノードの初期化
			igc.InitializeView();

			Menu_NowLoading.Instance.Deactive(true);

			//!< スタートアニメ
			igc.viewManager.stageRoot.playAnimGameStart();
		}

		public override void StateUpdate(InGameController igc)
		{
			if (m_time > 0)
			{
				m_time -= Time.deltaTime;
			}

			if (igc.IsReadyUI())
			{
				m_stateFinish = true;
			}
			else
			{
				igc.UpdateOrder();
			}
			igc.board.UpdateBoardView(igc);
			igc.cutinManager.UpdateCutinManager();
		}

		public override void StateTerminate(InGameController igc)
		{
			if ( igc.IsEnableSyncBattle() )
			{
				igc.photonCommand.PhotonRequestStartReady();
			}
			Player [] players = igc.board.GetRivalTeamPlayers();
			foreach ( Player player in players )
			{
				if (player.IsComControl())
				{
					//主人公をCOM操作にしている場合は初期値をセットする
					Scramble.Stub.MasterAccessor.WavesRecord wavesRecord = igc.GetWaveRecord();
					player.mana.manaValue = new PRIVAVO.Unity.FixedPoint.FFloat32(wavesRecord.GetInitialMana());
				}
			}
		}

		/// <summary>
		/// Tutorials and beginner quests go to InGameStateGameTutorial, which adds tutorial setup
		/// on top of the normal game state.
		/// </summary>
		public override InGameStateBase GetNextState(InGameController igc)
		{
			if (igc.IsTutorial() || igc.IsBeginnerQuest())
			{
				return new InGameStateGameTutorial();
			}
			return new InGameStateGame();
		}

	}
} // ns Scramble.InGame.Controller
