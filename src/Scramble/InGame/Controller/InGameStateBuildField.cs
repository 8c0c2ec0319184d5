/*
 * Builds the battle field for each wave in timed steps. StateInitialize creates each side's lord
 * view according to the mode. Outside online play and replays, it also sets up the boss display
 * from the wave record. StateUpdate builds the field once m_fieldBuildCount seconds have passed.
 * On later waves it first clears the previous rival units, then runs FieldBuilder and spawning.
 * The state ends after m_stateFinishCount seconds, and StateTerminate enables the lord animators
 * on both teams.
 */
using UnityEngine;

using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Model;
using Scramble.InGame.View;
using Scramble.Game.Sound;

using Scramble.InGame;

namespace Scramble.InGame.Controller
{
	///============================================================
	// ボス戦フィールド構築
	//============================================================
	public class InGameStateBuildField : InGameStateBase
	{
		/// <summary>
		/// Seconds since the state began, summed from Time.deltaTime on each update; both
		/// thresholds below are compared against it.
		/// </summary>
		private float m_timer;
		/// <summary>
		/// Latches the field build so it runs on exactly one update: the first one where m_timer
		/// passes m_fieldBuildCount.
		/// </summary>
		private bool m_once;
		/// <summary>
		/// Seconds before the field is built; the build fires on the first update where m_timer is
		/// strictly above 1.
		/// </summary>
		private float m_fieldBuildCount = 1f;
		/// <summary>
		/// Seconds before the state ends, leaving about 0.8 seconds after the build; it must stay
		/// above m_fieldBuildCount or the state could end before building.
		/// </summary>
		private float m_stateFinishCount = 1.8f;

		/// @brief コンストラクタ
		public InGameStateBuildField ()
		{

		}

		/// <summary>
		/// Runs once on entry. It creates lord views and stores them in each player's
		/// myLordAnimator, choosing the tag or single layout and which sides to create by mode,
		/// then starts the BGM and refreshes the board view.
		/// </summary>
		public override void StateInitialize(InGameController igc)
		{
			// 2戦目の場合は野営地エフェクト
			if (igc.waveIndex > 0)
			{
				// Wave indices start at 0, so the camp effect appears only from the second fight
				// on, placed at the visitor camp node.
				igc.viewManager.CreateSpawnEnemyCampEffect(igc.viewManager.visitorCampNode.position);
			}

			ViewManager viewManager = igc.viewManager;
			Player homePlayer = igc.board.GetHomePlayer();
			Player visitor1Player = igc.board.GetVisitor1Player();
			Player visitor2Player = igc.board.GetVisitor2Player();
			Player visitor3Player = igc.board.GetVisitor3Player();

			// プレイヤーの城を作る
			if (Utility.IsOnlineBattleMode() )
			{
				// Online battles create every participant's lord from their own lord ID: four in
				// tag mode (home plus three visitors), two otherwise.
				if (Utility.IsTagMatchMode())
				{
					homePlayer.myLordAnimator = viewManager.CreateLordTagHome(homePlayer.GetLordID());
					visitor1Player.myLordAnimator = viewManager.CreateLordTagVisitor1(visitor1Player.GetLordID());
					visitor2Player.myLordAnimator = viewManager.CreateLordTagVisitor2(visitor2Player.GetLordID());
					visitor3Player.myLordAnimator = viewManager.CreateLordTagVisitor3(visitor3Player.GetLordID());
				}
				else
				{
					homePlayer.myLordAnimator = viewManager.CreateLordHome(homePlayer.GetLordID());
					visitor1Player.myLordAnimator = viewManager.CreateLordVisitor(visitor1Player.GetLordID());
				}
			}
			else if (igc.IsReplayMode())
			{
				// Replays build the same sets of lords as online play, from each player's own lord
				// ID.
				if (Utility.IsTagMatchMode() )
				{
					homePlayer.myLordAnimator = viewManager.CreateLordTagHome(homePlayer.GetLordID());
					visitor1Player.myLordAnimator = viewManager.CreateLordTagVisitor1(visitor1Player.GetLordID());
					visitor2Player.myLordAnimator = viewManager.CreateLordTagVisitor2(visitor2Player.GetLordID());
					visitor3Player.myLordAnimator = viewManager.CreateLordTagVisitor3(visitor3Player.GetLordID());
				}
				else
				{
					homePlayer.myLordAnimator = viewManager.CreateLordHome(homePlayer.GetLordID());
					visitor1Player.myLordAnimator = viewManager.CreateLordVisitor(visitor1Player.GetLordID());
				}
			}
			else
			{	
				// Offline play creates only the home lord here; visitor lords, if any, come from
				// SetupBossDisplay using the wave's boss data.
				if (Utility.IsTagMatchMode())
				{
					homePlayer.myLordAnimator = viewManager.CreateLordTagHome(homePlayer.GetLordID());
				}
				else
				{
					homePlayer.myLordAnimator = viewManager.CreateLordHome(homePlayer.GetLordID());
				}
				SetupBossDisplay(igc);
			}

			igc.bgmManager.PlayBGM();
			// ビュー更新
			igc.board.UpdateBoardView(igc);
		}

		public override void StateUpdate(InGameController igc)
		{
			m_timer += Time.deltaTime;

			if (m_timer > m_fieldBuildCount && !m_once)
			{
				m_once = true;
				// From the second wave (index 1) on, the previous opponent's units are removed
				// before the new field is built, and the camp recovery sound plays.
				if (igc.waveIndex > 0)
				{
					//!< 1戦目以外は前回の相手チームのキャラは削除する
					if ( Utility.IsTagMatchMode() )
					{
						// In tag mode only the VISITOR_2 and VISITOR_3 units are cleared and
						// VISITOR_1 keeps its units; outside tag mode VISITOR_1 is the one
						// cleared.
						igc.board.ClearUnits(igc, Player.ConnectionType.VISITOR_2);
						igc.board.ClearUnits(igc, Player.ConnectionType.VISITOR_3);
					}
					else
					{
						igc.board.ClearUnits(igc, Player.ConnectionType.VISITOR_1);
					}
					// 回復サウンド
					PlayRecoversound();
				}
				// フィールド作る
				{
					var fieldBuilder = new FieldBuilder();
					// Neutral camps are enabled only from the second wave on; the first build
					// (waveIndex 0) passes false.
					bool isEnableNeutralCamp = igc.waveIndex > 0;
					fieldBuilder.Build(igc, isEnableNeutralCamp);
				}
				// Spawns are updated right after the field is built, in the same update, and the
				// board view is refreshed again.
				igc.spawner.UpdateSpawn(igc);
				igc.board.UpdateBoardView(igc);
			}

			// Checked after the build block, so even one long frame that crosses both thresholds
			// still builds the field before the state ends.
			if (m_timer > m_stateFinishCount)
			{
				m_stateFinish = true;
			}
		}

		/// <summary>
		/// Lord animators are enabled only when leaving this state, for every player on both teams,
		/// after the build and spawn have run.
		/// </summary>
		public override void StateTerminate(InGameController igc)
		{
			Player[] players = igc.board.GetMyTeamPlayers();
			foreach(Player player in players)
			{
				player.EnableLordAnimator();
			}
			
			Player[] rivalPlayers	= igc.board.GetRivalTeamPlayers();
			foreach (Player player in rivalPlayers)
			{
				player.EnableLordAnimator();
			}
		}

		/// <summary>
		/// Synced battles always go to InGameStateSyncGame, whatever the wave; otherwise wave 0
		/// leads to the game start and later waves to a wave start.
		/// </summary>
		public override InGameStateBase GetNextState(InGameController igc)
		{
			if ( igc.IsEnableSyncBattle() )
			{
				return new InGameStateSyncGame();
			}

			// 1回目ならゲームスタートへ
			if( igc.waveIndex == 0 )
			{
				return new InGameStateGameStart();
			}

			//!< ウェーブスタートへ
			return new InGameStateWaveStart();
		}

		/// <summary>
		/// Replaces the boss display for the current wave. It deletes the old display unit, then
		/// looks up the boss entry by the wave record's display ID. It returns early, with the old
		/// unit already gone, when no master entry exists.
		/// </summary>
		private void SetupBossDisplay(InGameController igc)
		{
			// 古いボスユニットを削除
			igc.DeleteBossDisplayUnit();

			ViewManager viewManager = igc.viewManager;

			int bossDisplayID = igc.GetWaveRecord().GetBossDisplayID();	
			var boss = Scramble.Game.Master.BossDisplayMasterData.GetMaster(bossDisplayID);
			if (boss == null)
			{
				return;
			}

			GameObject bossChara = null;
			// LORD type: each visitor player takes the boss lord as its lord master and gets a
			// lord view built from boss.lord_id, three visitors in tag mode and one otherwise.
			// bossChara stays null on this path.
			if (boss.bossType == Scramble.Game.Master.BossDisplayMasterData.BossDisplayType.LORD)
			{
				// 敵ロードにする
				if (Utility.IsTagMatchMode())
				{
					Player visitorPlayer1 = igc.board.GetVisitor1Player();
					visitorPlayer1.SetLordMaster(boss.lord_id);
					visitorPlayer1.myLordAnimator = viewManager.CreateLordTagVisitor1(boss.lord_id);

					Player visitorPlayer2 = igc.board.GetVisitor2Player();
					visitorPlayer2.SetLordMaster(boss.lord_id);
					visitorPlayer2.myLordAnimator = viewManager.CreateLordTagVisitor2(boss.lord_id);

					Player visitorPlayer3 = igc.board.GetVisitor3Player();
					visitorPlayer3.SetLordMaster(boss.lord_id);
					visitorPlayer3.myLordAnimator = viewManager.CreateLordTagVisitor3(boss.lord_id);	
				}
				else
				{
					Player visitorPlayer1 = igc.board.GetVisitor1Player();
					visitorPlayer1.SetLordMaster(boss.lord_id);
					visitorPlayer1.myLordAnimator = viewManager.CreateLordVisitor(boss.lord_id);
				}
			}
			else if (boss.bossType == Scramble.Game.Master.BossDisplayMasterData.BossDisplayType.UNIT)
			{
				// ユニットを2Dから出す
				Scramble.Stub.MasterAccessor.UnitRecord unitRecord = Scramble.Stub.MasterAccessor.MasterDataAccessor.GetUnitRecord(boss.unit_id, Scramble.Game.Master.CardMasterData.eRarity.NORMAL, 1);
				// The unit record is looked up at NORMAL rarity and supplies both the prefab name
				// and the scale used for every copy.
				string unitName = unitRecord.GetPrefabName();
				// Tag mode places three copies: one friend at the positive 2P position and two
				// enemies at the negative 1P and 2P positions. Each call overwrites bossChara, so
				// only the last instance is held.
				if (Utility.IsTagMatchMode())
				{
					SetupUnitViewBoss(ref bossChara, igc, unitRecord, unitName, viewManager.rootTagPositive2PCharaPos, true);
					SetupUnitViewBoss(ref bossChara, igc, unitRecord, unitName, viewManager.rootTagNegative1PCharaPos, false);
					SetupUnitViewBoss(ref bossChara, igc, unitRecord, unitName, viewManager.rootTagNegative2PCharaPos, false);
				}
				else
				{
					SetupUnitViewBoss(ref bossChara, igc, unitRecord, unitName, viewManager.root2PCharaPos, false);
				}
			}

			// Only outside tag mode is bossChara registered as the display unit. It is null for
			// LORD type, for other types, or when the prefab was not found.
			if (!Utility.IsTagMatchMode())
			{
			
				igc.SetBossDisplayUnit(bossChara);
			}
		
		}

		/// <summary>
		/// Instantiates the unit prefab through the object pool, turns it to face the right way,
		/// triggers its spawn animation, and attaches it under parent at the record's scale. Leaves
		/// bossChara untouched when the prefab or instance is null.
		/// </summary>
		private void SetupUnitViewBoss(ref GameObject bossChara, InGameController igc, Scramble.Stub.MasterAccessor.UnitRecord unitRecord, string unitName, Transform parent, bool isFriend) 
		{
			GameObject unitPrefab = igc.viewManager.SearchUnitPrefab(unitName);
			if (unitPrefab != null)
			{
				bossChara = igc.viewManager.objectPool.InstantiatePrefab(unitPrefab);
				if (bossChara != null)
				{
					var animator = bossChara.GetComponent<Animator>();

					//味方は180度。敵と同じだけ回転させると正面を向いてしまう。
					if (!isFriend)
					{
						// Enemy copies get a 180 degree yaw on the transform itself.
						bossChara.transform.Rotate(0f, 180f, 0f);
					}
					else
					{
						// Friend copies keep their transform and pass 180 to the animator's vector
						// integer instead.
						animator.SetInteger("vector", 180);
					}
					animator.SetTrigger("spawn");
					// With worldPositionStays false the local transform is kept, so the instance
					// sits at the parent's origin. The scale is then set as a local value, e.g. a
					// ratio of 1.5 gives localScale (1.5, 1.5, 1.5).
					bossChara.transform.SetParent(parent, false);
					float scale = unitRecord.GetScaleRatio().FloatValue;
					bossChara.transform.localScale = new Vector3(scale, scale, scale);
				}
			}
		}	

		/// <summary>
		/// Plays the camp recovery sound effect through the sound system; it is called only on wave
		/// changes after the first.
		/// </summary>
		private void PlayRecoversound()
		{				
			Norberex.BaseSystem.Sound.SoundResource resouce = SoundNameList.GetResource(SoundNameList.SE.CAMP_RECOVERY);
			Norberex.BaseSystem.Sound.SoundSystem.instance.Play(resouce, null, 0f);
		}
	}
} // ns Scramble.InGame.Controller
