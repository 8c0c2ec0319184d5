/*
 * Places a battle's structures: camps, the walls in front of each camp, and forts in lane slots
 * read from the battle field record. Build reads the field and wave records through the
 * controller, then builds camps with immediate spawns and forts with queued spawn requests. The
 * home side is built only on the first wave, while the visitor side is rebuilt on every wave; tag
 * matches add a second camp on each side. Home stats come from the home player's level master
 * data, visitor stats from the visitor's level master data in online and replay games and from the
 * wave record offline. LoadAssetBundle caches the camp and fort unit assets.
 */
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using Scramble.InGame.View;
using Scramble.Stub.MasterAccessor;
using UnityEngine;

namespace Scramble.InGame.Model
{
	/// <summary>
	/// Keeps no state of its own; every method works from the InGameController passed in, reading
	/// its spawner, board, view manager and wave index.
	/// </summary>
	public class FieldBuilder
	{
		/// <summary>
		/// Looks up the battle field record by the controller's field id and takes the current wave
		/// record, then builds camps before forts. initWithUI reaches every camp and fort argument
		/// but not the walls' arguments.
		/// </summary>
		public void Build(InGameController igc, bool initWithUI)
		{
			int battleFieldId = igc.GetBattleFieldID();
			BattleFieldRecord battleFieldData = MasterDataAccessor.GetBattleFieldRecord(battleFieldId);
			WavesRecord wave = igc.GetWaveRecord();

			this.BuildCamp(igc, wave, battleFieldData, initWithUI);
			this.BuildFort(igc, wave, battleFieldData, initWithUI);
		}

		/// <summary>
		/// Caches the camp asset and then the fort asset for one connection type and stage number.
		/// </summary>
		public void LoadAssetBundle(InGameController igc, WavesRecord wave, Player.ConnectionType connectionType, int stageNo)
		{
			LoadCampAssetBundle(igc, connectionType, stageNo);
			LoadFortAssetBundle(igc, connectionType, stageNo);
		}

		//############################################
		//キャンプを建てる
		//############################################
		void BuildCamp(InGameController igc, WavesRecord wave, BattleFieldRecord fieldRecord, bool initWithUI)
		{
			UnitSpawner spawner = igc.spawner;
			Board board = igc.board;

			// visitor_1 is the visitor in normal matches and the home side's partner in tag
			// matches; in tag matches visitor_2 and visitor_3 take those two roles on the visitor
			// side.
			Player homePlayer = board.GetPlayer(Player.ConnectionType.HOME);
			Player visitor_1_player = board.GetPlayer(Player.ConnectionType.VISITOR_1);
			Player visitor_2_player = board.GetPlayer(Player.ConnectionType.VISITOR_2);
			Player visitor_3_player = board.GetPlayer(Player.ConnectionType.VISITOR_3);
			ViewManager viewManager = igc.viewManager;

			//#### ホームキャンプの生成
			if (igc.waveIndex == 0)
			{//最初のウエーブのときだけ
				// Home camp and walls are spawned on the first wave only; later waves call this
				// again but rebuild only the visitor side.
				UnitArgBase arg = new UnitArgBase();
				arg.isPlaySpawnVoice = true;
				arg.initWithUI = initWithUI;

				//キャンプは常に居場所のマスターデータを参照する
				//他人のタワーを見ている時にもキャンプは居場所のものを表示する
				if (homePlayer.userData != null)
				{
					// Level always follows the home player's user data. HP, attack and break from
					// the master row are applied only when its home_hp is non-zero, so a zero row
					// leaves those three unset on the argument.
					arg.nowLevel = homePlayer.userData.level;
					var playerMaster = UserExpMasterData.GetMasterByLevel(homePlayer.userData.level);
					if (playerMaster.home_hp != 0)
					{
						arg.SetMaxHp(playerMaster.home_hp);
						arg.SetAttackPower(playerMaster.home_attack);
						arg.SetBreakPower(playerMaster.home_destructive);
					}
				}

				// In tag matches the first home camp stands on the 1P tag node instead of the
				// usual home camp node.
				spawner.Spawn(homePlayer.unitPool, new F32Vector3(Utility.IsTagMatchMode() ? viewManager.tagPositive1PCampNode.position : viewManager.homeCampNode.position), Player.ConnectionType.HOME, 910001, new FFloat32(0), arg, igc);

				if (Utility.IsTagMatchMode())
				{
					//タッグマッチなので、もう一つほーむを作る
					if (Utility.IsOnlineBattleMode())
					{//ユーザーデータから参照モード
						// The partner camp gets the same arg object again: level, attack and break
						// are overwritten here, but SetMaxHp is not called, so the max HP set for
						// the first camp is still on it.
						arg.nowLevel = visitor_1_player.userData.level;
						var playerMaster = UserExpMasterData.GetMasterByLevel(visitor_1_player.userData.level);
						if (playerMaster.home_hp != 0)
						{
							arg.SetAttackPower(playerMaster.home_attack);
							arg.SetBreakPower(playerMaster.home_destructive);
						}
					} else
					{//ウエブから参照モード
						// Offline tag matches take the partner camp's level and powers from the
						// wave record, the same source the visitor camp uses offline.
						arg.nowLevel = wave.GetCampLevel();
						arg.SetAttackPower(wave.GetCampAttackPower());
						arg.SetBreakPower(wave.GetCampBrokenPower());
					}
					arg.isBoss = true;
					// VISITOR_1 is passed as an extra argument after HOME. The returned unit is
					// kept only so that its HP bar can be hidden, and inside this branch the 2P
					// tag node is always the one chosen.
					Unit unit = spawner.Spawn(homePlayer.unitPool, new F32Vector3(Utility.IsTagMatchMode() ? viewManager.tagPositive2PCampNode.position : viewManager.homeCampNode.position), Player.ConnectionType.HOME, 910001, new FFloat32(0), arg, igc, Player.ConnectionType.VISITOR_1);
					//味方のHPUIは表示しないように修正
					//こいつに関しては、Spawn内で作ったHPUIが反映されないので、１フレーム待ってからの退避隠匿
					unit.unitViewInfo.uiView.DisableUI();
				}

				//キャンプの前の城壁を配置
				UnitArgBase wallArg = new UnitArgBase();
				// Walls are flagged as boss units. Both walls share one wallArg and sit at x = -2 and
				// x = +2 on the camp's z line.
				wallArg.isBoss = true;				//所属キャンプが破壊されたとき
				spawner.Spawn(homePlayer.unitPool, new F32Vector3(-2, 0, viewManager.homeCampNode.position.z), Player.ConnectionType.HOME, 910005, new FFloat32(0), wallArg, igc);
				spawner.Spawn(homePlayer.unitPool, new F32Vector3(2, 0, viewManager.homeCampNode.position.z), Player.ConnectionType.HOME, 910005, new FFloat32(0), wallArg, igc);
			}

			//#### ビジターキャンプの生成
			{
				// A fresh argument object is used for the visitor camp, which is rebuilt on every
				// wave.
				UnitArgBase arg = new UnitArgBase();
				arg.isPlaySpawnVoice = true;
				arg.initWithUI = initWithUI;

				//2nd以降のウエーブ生成のときは強制的に初期化する
				if (igc.waveIndex > 0)
				{
					arg.initWithUI = true;
				}

				// In tag matches the visitor camp belongs to VISITOR_2, otherwise to VISITOR_1;
				// BuildFort and PutFort make the same choice.
				Player player = Utility.IsTagMatchMode() ? visitor_2_player : visitor_1_player;
				//キャンプは常に居場所のマスターデータを参照する
				//他人のタワーを見ている時にもキャンプは居場所のものを表示する
				if (IsVisitorBuildFromUser(igc))
				{//ユーザーデータから参照モード
					// Online and replay games use the visitor's own level master row, applied only
					// when home_hp is non-zero. Offline games take level, HP, attack and break
					// straight from the wave record.
					arg.nowLevel = player.userData.level;
					var playerMaster = UserExpMasterData.GetMasterByLevel(player.userData.level);
					if (playerMaster.home_hp != 0)
					{
						arg.SetMaxHp(playerMaster.home_hp);
						arg.SetAttackPower(playerMaster.home_attack);
						arg.SetBreakPower(playerMaster.home_destructive);
					}
				} else
				{//ウエブから参照モード
					arg.nowLevel = wave.GetCampLevel();
					arg.SetMaxHp(wave.GetCampHp());
					arg.SetAttackPower(wave.GetCampAttackPower());
					arg.SetBreakPower(wave.GetCampBrokenPower());
				}
				spawner.Spawn(player.unitPool, new F32Vector3(Utility.IsTagMatchMode() ? viewManager.tagNegative1PCampNode.position : viewManager.visitorCampNode.position), player.connectionType, 910001, new FFloat32(0), arg, igc);
				if (Utility.IsTagMatchMode())
				{
					//タッグマッチなので、もう一つほーむを作る
					if (Utility.IsOnlineBattleMode())
					{//ユーザーデータから参照モード
						// The visitor-side partner camp follows the home pattern, using
						// VISITOR_3's level or the wave record and reusing the visitor camp's arg,
						// max HP included.
						arg.nowLevel = visitor_3_player.userData.level;
						var playerMaster = UserExpMasterData.GetMasterByLevel(visitor_3_player.userData.level);
						if (playerMaster.home_hp != 0)
						{
							arg.SetAttackPower(playerMaster.home_attack);
							arg.SetBreakPower(playerMaster.home_destructive);
						}
					}
					else
					{//ウエブから参照モード
						arg.nowLevel = wave.GetCampLevel();
						arg.SetAttackPower(wave.GetCampAttackPower());
						arg.SetBreakPower(wave.GetCampBrokenPower());
					}
					arg.isBoss = true;
					Unit unit = spawner.Spawn(player.unitPool, new F32Vector3(Utility.IsTagMatchMode() ? viewManager.tagNegative2PCampNode.position : viewManager.visitorCampNode.position), player.connectionType, 910001, new FFloat32(0), arg, igc, Player.ConnectionType.VISITOR_3);
					//味方のHPUIは表示しないように修正
					//こいつに関しては、Spawn内で作ったHPUIが反映されないので、１フレーム待ってからの退避隠匿
					unit.unitViewInfo.uiView.DisableUI();
				}
				//キャンプの前の城壁を配置
				UnitArgBase wallArg = new UnitArgBase();
				wallArg.isBoss = true;				//所属キャンプが破壊されたとき
				// Visitor walls sit at x = -2 and x = +2 on the visitor camp node's z and go into
				// the visitor player's pool; the tag-match camp nodes are not used for walls on
				// either side.
				spawner.Spawn(player.unitPool, new F32Vector3(-2, 0, viewManager.visitorCampNode.position.z), player.connectionType, 910005, new FFloat32(0), wallArg, igc);
				spawner.Spawn(player.unitPool, new F32Vector3(2, 0, viewManager.visitorCampNode.position.z), player.connectionType, 910005, new FFloat32(0), wallArg, igc);
			}
		}

		/// <summary>
		/// Returns true in online battles and in replays, false otherwise. When true, visitor camp
		/// and fort stats come from the visitor player's level master row; when false, they come
		/// from the wave record.
		/// </summary>
		bool IsVisitorBuildFromUser(InGameController igc)
		{
			if (Utility.IsOnlineBattleMode())
			{
				//オンライン対戦が最もわかりやすいケース
				return true;
			}
			else if (igc.IsReplayMode())
			{
				//リプレイの時もその人の砦を参照する
				return true;
			}
			else
			{
				//オフライン対戦
				return false;
			}
		}

		/// <summary>
		/// Loads and caches, at NORMAL rarity, the same unit id that BuildCamp spawns as camps, for
		/// the given connection type and stage.
		/// </summary>
		void LoadCampAssetBundle(InGameController igc, Player.ConnectionType connectionType, int stageNo)
		{
			UnitSpawner spawner = igc.spawner;
			//キャンプをロードしてキャッシュする
			spawner.LoadAssetBundleUnit(910001, CardMasterData.eRarity.NORMAL, connectionType, stageNo);
			spawner.LoadAssetBundleUnit(910001, CardMasterData.eRarity.NORMAL, connectionType, stageNo);
		}

		//############################################
		//砦を建てる
		//############################################
		void BuildFort(InGameController igc, WavesRecord wave, BattleFieldRecord fieldRecord, bool initWithUI)
		{
			UnitSpawner spawner = igc.spawner;
			Board board = igc.board;

			//砦を配置する準備ができていないバトルフィールドの場合はそうそうと帰る
			if (!fieldRecord.IsReady())
			{
				return;
			}

			// Home fort stats stay zero when the home player has no user data. PutFort treats zero
			// as not given, so those setters are skipped.
			int homeFortHp = 0;
			int homeFortAttack = 0;
			int homeFortBreak = 0;

			Player homePlayer = board.GetPlayer(Player.ConnectionType.HOME);
			if (homePlayer.userData != null)
			{
				var playerMaster = UserExpMasterData.GetMasterByLevel(homePlayer.userData.level);
				homeFortHp = playerMaster.fort_hp;
				homeFortAttack = playerMaster.fort_attack;
				homeFortBreak = playerMaster.fort_destructive;
			}

			int visitorFortHp = 0;
			int visitorFortAttack = 0;
			int visitorFortBreak = 0;

			// The visitor side follows the same online-or-replay rule as the camp: the visitor's
			// level master row, otherwise the fort values in the wave record.
			Player player = Utility.IsTagMatchMode() ? board.GetPlayer(Player.ConnectionType.VISITOR_2) : board.GetPlayer(Player.ConnectionType.VISITOR_1);
			if (IsVisitorBuildFromUser(igc))
			{
				var playerMaster = UserExpMasterData.GetMasterByLevel(player.userData.level);
				visitorFortHp = playerMaster.fort_hp;
				visitorFortAttack = playerMaster.fort_attack;
				visitorFortBreak = playerMaster.fort_destructive;
			}
			else
			{
				visitorFortHp = wave.GetFortHp();
				visitorFortAttack = wave.GetFortAttackPower();
				visitorFortBreak = wave.GetFortBrokenPower();
			}

			//ホームの砦
			if (igc.waveIndex == 0)
			{//最初のウエーブのときだけ
				// Home forts go on the POSITIVE side on the first wave only, while visitor forts
				// on the NEGATIVE side are placed on every wave; both pass fort level 0.
				this.BuildFortCore(igc, Board.AbsoluteLocation.POSITIVE, 0, homeFortHp, homeFortAttack, homeFortBreak, fieldRecord, initWithUI);
			}

			//ビジターの砦
			this.BuildFortCore(igc, Board.AbsoluteLocation.NEGATIVE, 0, visitorFortHp, visitorFortAttack, visitorFortBreak, fieldRecord, initWithUI);
		}

		/// <summary>
		/// Caches, at NORMAL rarity, the unit id that PutFort requests for forts, in the same way
		/// the camp asset is cached.
		/// </summary>
		void LoadFortAssetBundle(InGameController igc, Player.ConnectionType connectionType, int stageNo)
		{
			UnitSpawner spawner = igc.spawner;
			//砦をキャッシュ
			spawner.LoadAssetBundleUnit(920001, CardMasterData.eRarity.NORMAL, connectionType, stageNo);
			spawner.LoadAssetBundleUnit(920001, CardMasterData.eRarity.NORMAL, connectionType, stageNo);
		}

		/// <summary>
		/// Places one side's forts from four slots in the field record, skipping NONE, and stores
		/// how many landed in each lane on that side's encampment info. Example: slots CENTER_BACK,
		/// LEFT_FRONT, NONE, RIGHT_MIDDLE give center 1, left 1, right 1.
		/// </summary>
		void BuildFortCore(InGameController igc, Board.AbsoluteLocation location, int fortLevel, int fortHp, int fortAttack, int fortBreak, BattleFieldRecord fieldRecord, bool initWithUI)
		{
			UnitSpawner spawner = igc.spawner;
			Board board = igc.board;
			int rightLaneFortCount = 0;
			int leftLaneFortCount = 0;
			int centerLaneFortCount = 0;
			// Only the NEGATIVE side is affected here; the POSITIVE side is built on wave 0 only
			// in any case.
			if (location == Board.AbsoluteLocation.NEGATIVE && igc.waveIndex > 0)
			{
				//2回目以降はビジター側はビュー作成済みにしておく
				initWithUI = true;
			}

			for (int i = 0; i < 4; i++)
			{
				BattleFieldData.FortPosType posType;
				if (location == Board.AbsoluteLocation.POSITIVE)
				{
					posType = fieldRecord.GetHomeFortPos(i);
				}
				else
				{
					posType = fieldRecord.GetVisitorFortPos(i);
				}

				if (posType == BattleFieldData.FortPosType.NONE)
				{
					continue;
				}

				this.PutFort(spawner, location, posType, fortLevel, fortHp, fortAttack, fortBreak, initWithUI);
				// Any slot that is not NONE and neither a center nor a left type is counted as
				// right.
				if (posType == BattleFieldData.FortPosType.CENTER_BACK ||
					posType == BattleFieldData.FortPosType.CENTER_FRONT ||
					posType == BattleFieldData.FortPosType.CENTER_MIDDLE)
				{
					centerLaneFortCount++;
				}
				else if (posType == BattleFieldData.FortPosType.LEFT_BACK ||
					posType == BattleFieldData.FortPosType.LEFT_FRONT ||
					posType == BattleFieldData.FortPosType.LEFT_MIDDLE)
				{
					leftLaneFortCount++;
				}
				else
				{
					rightLaneFortCount++;
				}
			}

			// These counts are overwritten each time a side is built, so on later waves the
			// NEGATIVE side's counts follow the layout read this time.
			board.GetEncampmentInfo(location).defaultHomeCenterLaneFortCount = centerLaneFortCount;
			board.GetEncampmentInfo(location).defaultHomeRightLaneFortCount = rightLaneFortCount;
			board.GetEncampmentInfo(location).defaultHomeLeftLaneFortCount = leftLaneFortCount;

		}

		/// <summary>
		/// Queues a fort through RequestSpawn instead of spawning it directly as the camps are.
		/// Left-lane slots mark the fort argument as left, max level is fixed at 75, and a zero HP,
		/// attack or break skips that setter.
		/// </summary>
		void PutFort(UnitSpawner spawner, Board.AbsoluteLocation location, BattleFieldData.FortPosType posType, int level, int hp, int attackPower, int breakPower, bool initWithUI)
		{
			F32Vector3 spawnPos = GetFortSpawnPos(posType, location);

			bool isLeft = false;
			if (posType == BattleFieldData.FortPosType.LEFT_BACK ||
				posType == BattleFieldData.FortPosType.LEFT_FRONT ||
				posType == BattleFieldData.FortPosType.LEFT_MIDDLE)
			{
				isLeft = true;
			}

			UnitArgFort arg = new UnitArgFort(isLeft);
			arg.isPlaySpawnVoice = true;
			arg.SetMaxLevel(75);
			arg.nowLevel = level;
			arg.initWithUI = initWithUI;
			if (attackPower != 0)
			{
				arg.SetAttackPower(attackPower);
			}
			if (breakPower != 0)
			{
				arg.SetBreakPower(breakPower);
			}
			if (hp != 0)
			{
				arg.SetMaxHp(hp);
			}

			// Ownership matches BuildCamp: POSITIVE forts belong to HOME, NEGATIVE ones to
			// VISITOR_2 in tag matches and to VISITOR_1 otherwise; NONE is only the starting
			// value.
			Player.ConnectionType conType = Player.ConnectionType.NONE;
			if (location == Board.AbsoluteLocation.POSITIVE)
			{
				conType = Player.ConnectionType.HOME;
			}
			else
			{
				if (Utility.IsTagMatchMode())
				{
					conType = Player.ConnectionType.VISITOR_2;
				}
				else
				{
					conType = Player.ConnectionType.VISITOR_1;
				}
			}

			UnitSpawnRequest request = new UnitSpawnRequest(spawnPos, 920001, conType, arg);
			spawner.RequestSpawn(request);
		}

		/// <summary>
		/// Maps a slot to a board position. x comes from the lane (left -2, center 0, right 2) and
		/// z from the depth (back -3.4, middle and front both -2.0), while y keeps its default; an
		/// unlisted slot such as NONE leaves the zero vector.
		/// </summary>
		F32Vector3 GetFortSpawnPos(BattleFieldData.FortPosType posType, Board.AbsoluteLocation location)
		{
			FFloat32 centerBackDistance = new FFloat32(-3.4f);//1sc	-3.4
			FFloat32 centerMiddleDistance = new FFloat32(-2.0f);	//2sc	-2.0
			FFloat32 centerFrontDistance = new FFloat32(-2.0f);	//3sc	-2.0
			FFloat32 rightSideDistance = new FFloat32(2.0f);		//4sc	2.0
			FFloat32 centerSideDistance = new FFloat32(0.0f);		//5sc	0.0
			FFloat32 leftSideDistance = new FFloat32(-2.0f);	//6sc	-2.0

			F32Vector3 ret = new F32Vector3();

			switch (posType)
			{
				case BattleFieldData.FortPosType.CENTER_BACK:
					ret.x = centerSideDistance;
					ret.z = centerBackDistance;
					break;
				case BattleFieldData.FortPosType.CENTER_FRONT:
					ret.x = centerSideDistance;
					ret.z = centerFrontDistance;
					break;
				case BattleFieldData.FortPosType.CENTER_MIDDLE:
					ret.x = centerSideDistance;
					ret.z = centerMiddleDistance;
					break;
				case BattleFieldData.FortPosType.LEFT_BACK:
					ret.x = leftSideDistance;
					ret.z = centerBackDistance;
					break;
				case BattleFieldData.FortPosType.LEFT_FRONT:
					ret.x = leftSideDistance;
					ret.z = centerFrontDistance;
					break;
				case BattleFieldData.FortPosType.LEFT_MIDDLE:
					ret.x = leftSideDistance;
					ret.z = centerMiddleDistance;
					break;
				case BattleFieldData.FortPosType.RIGHT_BACK:
					ret.x = rightSideDistance;
					ret.z = centerBackDistance;
					break;
				case BattleFieldData.FortPosType.RIGHT_FRONT:
					ret.x = rightSideDistance;
					ret.z = centerFrontDistance;
					break;
				case BattleFieldData.FortPosType.RIGHT_MIDDLE:
					ret.x = rightSideDistance;
					ret.z = centerMiddleDistance;
					break;
			}

			if (location == Board.AbsoluteLocation.POSITIVE)
			{
				//左右逆にしない。
			}
			else
			{
				// The NEGATIVE side is a point mirror through the origin: LEFT_BACK is (-2, 0,
				// -3.4) for POSITIVE and (2, 0, 3.4) for NEGATIVE.
				ret.x *= -1;
				ret.z *= -1;
			}


			return ret;
		}
	}
}
