/*
 * Loads and prepares a battle in two halves. StateInitialize runs InitializeCore1, which sets up
 * the battle data and picks each side's user data for replay, online or quest play. It then
 * registers the players, queues asset bundle loads for each deck or CPU wave, starts downloads and
 * begins cache building. StateUpdate polls until the asset bundle loaders, the download queue and
 * cache building are all idle, and only then sets the finish flag. StateTerminate runs
 * InitializeCore2 to configure views, lanes, river, towers, cut-ins and rules. The next state is
 * always InGameStateSetup.
 */
using AssetBundles;
using UnityEngine;
using Norberex.BaseSystem.AB;
using Scramble.Game.Common;
using Scramble.Stub.MasterAccessor;
using Scramble.InGame.Model;
using Scramble.InGame.View;

namespace Scramble.InGame.Controller
{
	/// <summary>
	/// アセットバンドルのロードステート.
	/// </summary>
	public class InGameStateLoad : InGameStateBase
	{
		public InGameStateLoad()
		{

		}


		/// <summary>
		/// 初期化処理.
		/// </summary>
		public override void StateInitialize( InGameController igc )
		{
			// All of the first half of setup runs once here. The loads it starts complete over
			// later frames and are polled in StateUpdate.
			InitializeCore1( igc );
		}

		/// <summary>
		/// Re-shows the loading indicator by calling Setup_NowLoading only when isLoading is false.
		/// If the indicator is already active, it does nothing.
		/// </summary>
		void RepairNowLoading()
		{
			bool noLoading = !Menu_NowLoading.Instance.isLoading;
			if( noLoading == true )
			{
				Menu_NowLoading.Instance.Setup_NowLoading();
			}
		}

		/// <summary>
		/// 更新処理.
		/// </summary>
		public override void StateUpdate( InGameController igc )
		{
			// NowLoadingが表示されていない期間があることに対する暫定耐性
			RepairNowLoading();


			// Each check returns early and leaves the finish flag unset, so the same checks run
			// again on the next update.
			if( AssetBundleManager.IsLoading() == true )
			{
				return;
			}

			if( AssetManager.Instance.isLoading == true )
			{
				return;
			}

			// A positive requestCount means requests queued after StartDownload in InitializeCore1
			// are still pending.
			int remainCount = DownloadManager.instance.requestCount;
			if( remainCount > 0 )
			{
				return;
			}


			// Cache building started by MakeCaches in InitializeCore1 is checked last.
			if( igc.IsFinishMakeCaches() == false )
			{
				return;
			}

			// Reached only in an update where all four waits are clear at once.
			m_stateFinish = true;
		}


		/// <summary>
		/// 終了処理.
		/// </summary>
		public override void StateTerminate( InGameController igc )
		{
			// The second half of setup runs before the indicator is checked again.
			InitializeCore2( igc );

			RepairNowLoading();
		}

		/// <summary>
		/// 初期化つぶしその1.
		/// </summary>
		void InitializeCore1( InGameController igc )
		{
			Board board = igc.board;
			ViewManager viewManager = igc.viewManager;


			// ---------------------------------
			// バトル基本データのセットアップ.
			// ---------------------------------
			igc.SetupDefine( "singleassets/in_game_define" );
			// The quest record and battle master come from the scene before any user data is
			// chosen.
			igc.SetupQuestRecord( igc.scene.GetQuestDetailRecord() );
			igc.SetupBattleMaster( igc.scene.GetBattleMasterData() );
			
			Scramble.Game.Master.BattleUserData homeUserData      = null;
			Scramble.Game.Master.BattleUserData visitor1UserData  = null;

			// Replay takes both home and visitor1 data from the replay pool, and online takes both
			// from the server pool by connection type. Quest play fills only home, so visitor1
			// stays null and the CPU side comes from the quest's waves instead.
			if( igc.IsReplayMode() == true )
			{
				homeUserData     = Utility.GetServerPoolReplayHomeUserData();
				visitor1UserData = Utility.GetServerPoolReplayVisitor1UserData();

				// Both sides are shuffled before DeckLog, so the logged order is the shuffled one.
				homeUserData.Shuffle();
				visitor1UserData.Shuffle();

				homeUserData.DeckLog();
				visitor1UserData.DeckLog();
			}
			else if( Utility.IsOnlineBattleMode() == true )
			{
				homeUserData     = Utility.GetServerPoolUserData( Player.ConnectionType.HOME );
				visitor1UserData = Utility.GetServerPoolUserData( Player.ConnectionType.VISITOR_1 );
			}
			else
			{
				homeUserData = igc.scene.GetQuestBattleUserData();
			}

			// ---------------------------------
			// BGSound.
			// ---------------------------------
			igc.SetupBgSoundSet();

			// ---------------------------------
			// プレイヤー登録.
			// ---------------------------------
			Scramble.Game.Master.BattleUserData visitor2UserData  = null;
			// Visitor2 and visitor3 data are null in every mode when passed to InitializePlayer.
			Scramble.Game.Master.BattleUserData visitor3UserData  = null;
			board.InitializePlayer( igc, homeUserData, visitor1UserData, visitor2UserData, visitor3UserData );

			// ---------------------------------
			// ユニットAB.
			// ---------------------------------
			Player homePlayer     = board.GetHomePlayer();
			Player visitor1Player = board.GetVisitor1Player();
			Player visitor2Player = board.GetVisitor2Player();
			Player visitor3Player = board.GetVisitor3Player();
			FieldBuilder fieldBuilder = new FieldBuilder();


			// アセットバンドルのロード.
			int stageNo = GetStageNo( igc );
			// Online play loads each human deck. Visitor1 is used without a null check, while
			// visitor2 and visitor3 are loaded only when present.
			if( Utility.IsOnlineBattleMode() == true )
			{
				igc.spawner.LoadAssetBundleFromDeck( homePlayer.deck, homePlayer.connectionType,  stageNo );
				igc.spawner.LoadAssetBundleFromDeck( visitor1Player.deck, visitor1Player.connectionType,  stageNo );

				if( visitor2Player != null  )
				{
					igc.spawner.LoadAssetBundleFromDeck( visitor2Player.deck, visitor2Player.connectionType,  stageNo );
				}
				if( visitor3Player != null  )
				{
					igc.spawner.LoadAssetBundleFromDeck( visitor3Player.deck, visitor3Player.connectionType,  stageNo );
				}
			}
			else
			{
				igc.spawner.LoadAssetBundleFromDeck( homePlayer.deck, homePlayer.connectionType,  stageNo );

				// The CPU side is VISITOR_1 alone, or VISITOR_1 to VISITOR_3 in tag match. Every
				// wave is loaded once per CPU connection type, so a tag match with 2 waves queues
				// 3 × 2 = 6 field loads and 6 spawner loads.
				Player.ConnectionType[] cpuTeam = new Player.ConnectionType[]{ Player.ConnectionType.VISITOR_1 };
				if( Utility.IsTagMatchMode() == true )
				{
					cpuTeam = new Player.ConnectionType[]{ Player.ConnectionType.VISITOR_1, Player.ConnectionType.VISITOR_2, Player.ConnectionType.VISITOR_3 };
				}

				foreach( Player.ConnectionType conType in cpuTeam )
				{
					for (int i = 0; i < igc.questDetailRecord.GetWaveCount(); i++) {
						int waveId = igc.questDetailRecord.GetWaveID(i);
						WavesRecord waveRecord = MasterDataAccessor.GetWaveRecord( waveId );
						// The field builder and the spawner receive the same wave record,
						// connection type and stage number.
						fieldBuilder.LoadAssetBundle( igc, waveRecord, conType, stageNo );
						igc.spawner.LoadAssetBundleFromWave( waveRecord, conType, stageNo );
					}
				}
			}
			// ---------------------------------
			// サウンド初期化.
			// ---------------------------------
			igc.SetupBGMManager();
			igc.SetupFirstPlayJingleManager();

			Player myPlayer = board.GetMyPlayer();
			igc.viewManager.stampWindow.SetupStamp( myPlayer.GetLordAssetID() );
			
			
			// ---------------------------------
			// ダウンロード.
			// ---------------------------------
			DownloadManager.instance.StartDownload();
			// These two calls start the work whose completion StateUpdate waits for through
			// requestCount and IsFinishMakeCaches.
			igc.MakeCaches();
		}


		/// <summary>
		/// 初期化つぶしその2.
		/// </summary>
		void InitializeCore2( InGameController igc )
		{
			Board board = igc.board;
			ViewManager viewManager = igc.viewManager;


			// ---------------------------------
			// 通信対戦向けの表示.
			// ---------------------------------
			if( Utility.IsOnlineBattleMode() == true )
			{
				// Online play hides pause and shows the emote and mute buttons. Replay only hides
				// pause and leaves the emote buttons as they are. Quest play hides the emote, mute
				// and score views.
				igc.viewManager.HidePauseButton();
				igc.viewManager.emoButton.SetActive(true);
				igc.viewManager.emoMuteButton.gameObject.SetActive(true);
			}
			else
			if( igc.IsReplayMode() == true )
			{
				igc.viewManager.HidePauseButton();
			}
			else
			{
				igc.viewManager.emoButton.SetActive(false);
				igc.viewManager.emoMuteButton.gameObject.SetActive(false);
				igc.viewManager.HidePlayerScoreView();
			}


			// ---------------------------------
			// プレイヤー関連.
			// ---------------------------------
			Player myPlayer = board.GetMyPlayer();
			// The rival is the first entry of the rival team, so an empty rival list fails here.
			Player rival    = board.GetRivalTeamPlayers()[ 0 ];


			// Replay shows footers for both home and visitor1 in the replay-specific views. Other
			// modes show only the local player's footer.
			if( igc.IsReplayMode() == true )
			{
				Player homePlayer = board.GetHomePlayer();
				homePlayer.SetupFooterView( igc.viewManager, igc.viewManager.replayDeckViewHome, igc.viewManager.replayLsCardViewHome );

				Player visitor1Player = board.GetVisitor1Player();
				visitor1Player.SetupFooterView( igc.viewManager, igc.viewManager.replayDeckViewVisitor, igc.viewManager.replayLsCardViewVisitor );
			}
			else
			{
				myPlayer.SetupFooterView( igc.viewManager, igc.viewManager.deckView, igc.viewManager.lsCardView );
			}


			// ---------------------------------
			// 盤面初期化.
			// ---------------------------------
			board.InitializeLane();
			igc.time.ResetTime();
			// Sets up the stage view and gives the spawner its stage and daylight numbers.
			SetupBgSoundSet( igc );
			// ---------------------------------
			// 通信対戦モード時のプレイヤー情報ビュー.
			// ---------------------------------
			if( Utility.IsOnlineBattleMode() == true )
			{
				// Online uses the normal info views for the local player and the rival, and replay
				// uses the replay info views. Quest play hides both normal info views.
				viewManager.myPlayerInfoView   .SetPlayerInfo( myPlayer );
				viewManager.rivalPlayerInfoView.SetPlayerInfo( rival );
			}
			else
			if( igc.IsReplayMode() == true )
			{
				viewManager.replayHomePlayerInfoView.SetPlayerInfo( myPlayer );
				viewManager.replayVisitorPlayerInfoView.SetPlayerInfo( rival );
			}
			else
			{
				viewManager.myPlayerInfoView.gameObject.SetActive( false );
				viewManager.rivalPlayerInfoView.gameObject.SetActive( false );
			}


			// ---------------------------------
			// ユニットスポナー.
			// ---------------------------------
			igc.spawner.Initialize( viewManager );


			// ---------------------------------
			// 川.
			// ---------------------------------
			board.stageType = igc.bgSoundSetRecord.GetStageType();
			// The stage type is assigned first so it is already set when the river is initialized.
			board.InitializeRiver( igc );


			// ---------------------------------
			// タワー.
			// ---------------------------------
			viewManager.stageRoot.Initialize( igc );


			// ---------------------------------
			// カットイン.
			// ---------------------------------
			igc.cutinManager.InitializeCutinManager( viewManager.cutinDisplay , viewManager.waveIndex );


			// ---------------------------------
			// フル3マッチ検知.
			// ---------------------------------
			igc.SetupRule();


			// ---------------------------------
			// ゲーム速度の初期化.
			// デッキ編成クエストでユーザーが速度をいじったままになるのを回避するためにバトルの最初でリセットしている.
			// ---------------------------------
			Utility.SetUnitAnimationSpeedRatio( 1.0f );
			Utility.InitializeFpsChecker();
		}


		/// <summary>
		/// 次のステートを取得する.
		/// </summary>
		public override InGameStateBase GetNextState( InGameController igc )
		{
			// Always advances to InGameStateSetup.
			return new InGameStateSetup();
		}


		// ********************************
		// BGサウンドを設定する.
		// ********************************
		void SetupBgSoundSet( InGameController igc )
		{
			// Sets up the stage view from the record's stage ID. It then derives the stage number
			// from that same name and passes it, with the record's daylight number, to the
			// spawner.
			BgSoundSetRecord record = igc.bgSoundSetRecord;

			string stageName = record.GetStageID();
			igc.viewManager.SetupStage( stageName );
			igc.spawner.SetStageAndDaylight( igc.viewManager.GetStageNo( stageName ), record.GetDaylightNo() );
		}


		/// <summary>
		/// Works out the same stage number as SetupBgSoundSet without setting up the stage view.
		/// InitializeCore1 uses it for asset loads before the stage view exists.
		/// </summary>
		int GetStageNo( InGameController igc )
		{
			BgSoundSetRecord record = igc.bgSoundSetRecord;
			string stageName = record.GetStageID();
			int stageNo = igc.viewManager.GetStageNo( stageName );
			return stageNo;
		}



	}

}
