/**
 *  @file   UnitSpawner.cs
 *  @brief  ユニットを生成するためのクラス
 */

using System.Collections.Generic;

using UnityEngine;
using Unity.IL2CPP.CompilerServices;
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;

using Norberex.BaseSystem.AB;
using Scramble.Game.Master;
using Scramble.InGame.View;
using Scramble.Stub.MasterAccessor;

using UnitType = Scramble.Game.Master.UnitMasterData.UnitType;

namespace Scramble.InGame.Model
{
	/// <summary>
	/// Holds pending spawn requests, the stage and daylight numbers used to build prefab names, and
	/// the view manager that creates unit views. Initialize and SetStageAndDaylight must run before
	/// spawning or caching, because Spawn, PrevSpawn and GetUnitPrefabName read these fields.
	/// </summary>
	[Il2CppSetOption(Option.NullChecks, false)]
	public class UnitSpawner 
	{
		/// <summary>
		/// Queue of pending requests. RequestSpawn adds to it, and UpdateSpawn takes out whatever
		/// it releases for the current board time.
		/// </summary>
		UnitSpawnPool m_pool = new UnitSpawnPool();

		/// <summary>
		/// Stage number used in castle prefab names by every GetUnitPrefabName call except the one
		/// in LoadAssetBundle, which passes its own stageNo.
		/// </summary>
		int m_stageNo = 0;
		/// <summary>
		/// Daylight number added to castle prefab names by every GetUnitPrefabName call, asset
		/// bundle preloading included.
		/// </summary>
		int m_daylightNo = 0;

		Scramble.InGame.View.ViewManager m_viewManager;


		// constructor
		public UnitSpawner()
		{
		}

		/// <summary>
		/// Call this before caching or preloading castles; otherwise their names are built with
		/// stage 0 and daylight 0.
		/// </summary>
		public void SetStageAndDaylight( int stageNo, int daylightNo )
		{
			m_stageNo = stageNo;
			m_daylightNo = daylightNo;
		}

		public void Initialize( ViewManager viewManager )
		{
			m_viewManager = viewManager;
		}

		/// <summary>
		/// Nothing is spawned here. The request waits in the pool until UpdateSpawn finds it due.
		/// </summary>
		public void RequestSpawn( UnitSpawnRequest req )
		{
			if( req.unitId == 0 )
			{
			}
			m_pool.Add(req);
		}

		public void UpdateSpawn( Scramble.InGame.Controller.InGameController controller )
		{
			// The four players are fetched once per call, so the loop below only picks a unit pool
			// by the request's owner.
			var homePlayer	 = controller.board.GetHomePlayer();
			var visitor1Player = controller.board.GetVisitor1Player();
			var visitor2Player = controller.board.GetVisitor2Player();
			var visitor3Player = controller.board.GetVisitor3Player();


			UnitSpawnRequest req = null;
			// GetNextRequest is polled with the current board time until it returns null, so every
			// request due by now is spawned in this call, in the order the pool yields them.
			while( ( req = m_pool.GetNextRequest( controller.time.boardTime ) ) != null )
			{
				if ( req.ownerType == Player.ConnectionType.HOME ) 
				{
					Spawn( homePlayer.unitPool, req, controller );
				} 
				else if ( req.ownerType == Player.ConnectionType.VISITOR_1 ) 
				{
					Spawn( visitor1Player.unitPool, req, controller );
				}
				else if ( req.ownerType == Player.ConnectionType.VISITOR_2 ) 
				{
					Spawn( visitor2Player.unitPool, req, controller );
				}
				else if ( req.ownerType == Player.ConnectionType.VISITOR_3 ) 
				{
					Spawn( visitor3Player.unitPool, req, controller );
				}
				else
				{
					// Any owner that is not one of the four player connection types, NONE
					// included, goes to the board's neutral pool.
					Spawn( controller.board.neutralPool, req, controller );
				}
			}
		}

		// スポーンリクエストを処理する
		void Spawn( UnitPool pool, UnitSpawnRequest req, Scramble.InGame.Controller.InGameController controller )
		{
			// リクエストのユニットを作成
			// async なし
			Spawn( pool, req.position, req.ownerType, req.unitId, req.reductionMana, req.unitArg, controller );
		}

		/// <summary>
		/// Builds one unit at once and returns it. It reads master data, creates the view and an
		/// optional UI, builds the Unit subclass for the unit type, runs OnSpawn and adds the unit
		/// to pool. prefabNameType lets a caller use another owner's prefab; NONE means ownerType
		/// is used.
		/// </summary>
		public Unit Spawn( UnitPool pool , F32Vector3 spawnPos , Player.ConnectionType ownerType , int unitId , FFloat32 reductionMana , UnitArgBase unitArg , Scramble.InGame.Controller.InGameController controller, Player.ConnectionType prefabNameType = Player.ConnectionType.NONE )
		{
			// マスタデータ取得
			Scramble.Stub.MasterAccessor.UnitRecord unitRecord;
			// The master record is built from the unit id plus the rarity and current level
			// carried by unitArg.
			unitRecord = UnitRecord.Create( unitId, unitArg.GetRarity(), unitArg.nowLevel );
			Scramble.Game.Master.UnitMasterData.UnitType unitType = unitRecord.GetUnitType();

			// NORMAL is the rarity used when unitArg is null.
			Scramble.Game.Master.CardMasterData.eRarity rarity = Scramble.Game.Master.CardMasterData.eRarity.NORMAL;

			Board.Side side = Utility.GetBoardSide( ownerType );
			if( unitArg != null )
			{
				rarity = unitArg.GetRarity();
			}

			bool isPlayer = false;
			// Only the HOME board side counts as the player. The flag is passed to CreateUnitUI
			// and to the stand-by gauge.
			if( side == Board.Side.HOME )
			{
				isPlayer = true;
			}

			// Camp units get isPlayDieSe set on unitArg before the unit is built, so the
			// constructor and OnSpawn already see the flag.
			if ( unitType == UnitType.CAMP )
			{
				unitArg.isPlayDieSe = true;
			}


			// Example: ownerType VISITOR_1 with prefabNameType NONE resolves the VISITOR_1 prefab.
			// With prefabNameType HOME the home-side prefab is used, but the unit still belongs to
			// VISITOR_1.
			Player.ConnectionType prefabType = (prefabNameType == Player.ConnectionType.NONE) ? ownerType : prefabNameType;

			// 生成
			string prefabName = GetUnitPrefabName( unitRecord, prefabType, m_stageNo, m_daylightNo );
			UnitView uv = m_viewManager.CreateUnitView(prefabName, spawnPos);
			UnitUIView uiv = null;
			// A UI is made only for the types IsCreateUI allows. Otherwise uiv stays null and is
			// passed on as null.
			if (IsCreateUI(unitRecord, ownerType))
			{
				uiv = m_viewManager.CreateUnitUI(isPlayer, unitRecord.GetUnitSize(), unitType);
			}
			
			// クラス生成
			Unit unit = CreateUnitFromType(unitType, ownerType, spawnPos, unitRecord, uv, uiv, unitArg, controller );
			// OnSpawn runs after CreateUnitFromType has attached the views, and before the unit is
			// added to pool.
			unit.OnSpawn(controller, unitArg);

			// スポーン時間UI
			if(unitType == UnitType.TOWER || unitType == UnitType.CAMP )
			{
				// The gauge starts at the current board time, lasts the unit's spawn wait time and
				// sits at the spawn position.
				if( unitArg.isTimerActive )
				{
					var standByGauge = m_viewManager.CreateStandByGauge();
					standByGauge.Set( unit.GetSpawnWaitTime(), controller.time.boardTime, spawnPos, isPlayer, controller.viewManager.objectPool );
				}
			}

			// Each spawned unit gets a new create id from UnitCreateInfo. The debug log below
			// prints that id.
			unit.unitCreateInfo.createId = UnitCreateInfo.GetNewCreateID();

			// The unit joins the pool only after its view, OnSpawn, gauge and create id are in
			// place.
			pool.AddUnit( unit );

			//ユニット生成ログ出力//
			if (InGameDebugLog.enable && InGameDebugLog.isCreateUnitLog) 
			{
				// The log line holds these tab-separated fields: a label, board time in
				// milliseconds, create id, view name and owner label, then the x,y position and a
				// newline.
				string sendText = "ユニット生成\t";
				sendText += controller.time.boardTime.milliSec.ToString() + "\t";
				sendText += unit.unitCreateInfo.createId + "\t";
				sendText += unit.unitViewInfo.name + "\t";

				if (ownerType == Scramble.InGame.Model.Player.ConnectionType.HOME) {
					sendText += "HOME\t";
				} else if (ownerType == Scramble.InGame.Model.Player.ConnectionType.VISITOR_1) {
					sendText += "VISITOR_1\t";
				} else if (ownerType == Scramble.InGame.Model.Player.ConnectionType.VISITOR_2) {
					sendText += "VISITOR_2\t";
				} else if (ownerType == Scramble.InGame.Model.Player.ConnectionType.VISITOR_3) {
					sendText += "VISITOR_3\t";
				} else {
					// Any other owner type, NONE included, is logged as NEUTRAL, matching the
					// neutral pool that UpdateSpawn picks for it.
					sendText += "NEUTRAL\t";
				}

				sendText += unit.unitBody.position.x.ToString() + ",";
				sendText += unit.unitBody.position.y.ToString();

				sendText += "\n";
				InGameDebugLog.PutLog(sendText);
			}
			return unit;
		}

		/// <summary>
		/// Returns false when the record turns UI off or the type is MAGIC, MAGIC_SHOT, BRIDGE or
		/// CAMP_WALL. ownerType does not change the result.
		/// </summary>
		bool IsCreateUI( UnitRecord unitRecord, Player.ConnectionType ownerType )
		{
			Scramble.Game.Master.UnitMasterData.UnitType unitType = unitRecord.GetUnitType();

			if( !unitRecord.isCreateUI() )
			{
				return false;
			}

			if ( unitType == UnitType.MAGIC || unitType == UnitType.MAGIC_SHOT )
			{
				return false;
			}

			if ( unitType == UnitType.BRIDGE )
			{
				return false;
			}

			if ( unitType == UnitType.CAMP_WALL )
			{
				return false;
			}

			return true;
		}

		// 事前にキャッシュしておく
		public void CreateUnitCache( int unitId, Player.ConnectionType connectionType, Scramble.InGame.Controller.InGameController controller, int cacheCount )
		{
			// Reserves pooled instances of the unit itself and of every unit it summons, so later
			// spawns can take prefabs from the object pool.
			ReserveUnitPool( unitId, connectionType, controller, cacheCount );
			// The record is read at NORMAL rarity and level 1, only to find the summoned unit ids.
			UnitRecord unitRecord = MasterDataAccessor.GetUnitRecord( unitId, Scramble.Game.Master.CardMasterData.eRarity.NORMAL, 1 );

			// A summoned unit gets six times the cache count. Example: cacheCount 4 reserves 4 of
			// the unit and 24 of its summon.
			if ( unitRecord.GetSpawnUnitId() != 0 )
			{
				// 召喚設定ならその分の召喚器をキャッシュ 初期 6分
				ReserveUnitPool( unitRecord.GetSpawnUnitId(), connectionType, controller, cacheCount * 6);
			}

			
			// 能力が召喚ならその分の召喚器をキャッシュ
			foreach( var ability in unitRecord.GetAbilities() )
			{

				// Each summoning ability adds its own batch of cacheCount * 6 for its spawn id.
				if (ability.IsSpawnUnit() )
				{
					ReserveUnitPool( ability.SpawnUnitId(), connectionType, controller, cacheCount * 6 );
				}
			}
		}

		void ReserveUnitPool( int unitId, Player.ConnectionType connectionType, Scramble.InGame.Controller.InGameController igc, int reserveNum )
		{
			// Names are resolved at NORMAL rarity and level 1 with the given connection type, so
			// castles and forts map to their side-specific prefab.
			UnitRecord unitRecord = UnitRecord.Create( unitId, Scramble.Game.Master.CardMasterData.eRarity.NORMAL, 1 );
			string prefabName = GetUnitPrefabName( unitRecord, connectionType, m_stageNo, m_daylightNo );

			global::UnityEngine.GameObject prefab = igc.viewManager.SearchUnitPrefab( prefabName );

			// When the view manager finds no prefab under this name, nothing is registered and no
			// effects are cached.
			if ( prefab == null )
			{
				return;
			}

			// reserveNum is handed to the object pool together with the prefab.
			igc.viewManager.objectPool.RegistryPrefab( prefab, reserveNum );

			//エフェクト生成（攻撃開始、攻撃、スポーン、死亡、押し出し）

			UnitView view  = prefab.GetComponent<UnitView>();
			// Unit effects are cached reserveNum times, but only when the prefab has a UnitView
			// component.
			if( view )
			{

				view.MakeCacheUnitEffect(igc.viewManager, reserveNum);
			}
		}

		// 必要なユニットのAssetBundle読み込み
		public void LoadAssetBundleUnit( int unitId, Scramble.Game.Master.CardMasterData.eRarity rare, Player.ConnectionType connectionType, int stageNo, int characterId = 0 )
		{
			// Preloads the unit and then its spawn unit at NORMAL rarity. Each ability's spawn
			// unit is preloaded at rarity rare. Every call gets the same characterId, so cut-in
			// file requests repeat when characterId is nonzero.
			LoadAssetBundle( unitId, rare, connectionType , stageNo ,characterId );
			UnitRecord unitRecord = MasterDataAccessor.GetUnitRecord( unitId, rare, 1 );

			if ( unitRecord.GetSpawnUnitId() != 0 )
			{
				LoadAssetBundle( unitRecord.GetSpawnUnitId(), Scramble.Game.Master.CardMasterData.eRarity.NORMAL, connectionType, stageNo, characterId );
			}

			foreach ( var ability in unitRecord.GetAbilities() )
			{
				if ( ability.IsSpawnUnit() )
				{
					LoadAssetBundle( ability.SpawnUnitId(), rare, connectionType, stageNo, characterId );
				}
			}
		}

		public void CreateUnitsCacheFromDeck( Deck deck, Player.ConnectionType connectionType, Scramble.InGame.Controller.InGameController controller )
		{
			List<Card> cards = deck.GetDeckCardAll();
			foreach ( Card card in cards )
			{
				// The cache count is twice the card's sortie count. Example: sortie count 3 gives
				// 6 pooled instances of the unit and 36 of each summon.
				CreateUnitCache( card.master.GetUnitID(), connectionType, controller, card.master.GetSortiCount() * 2 );
			}
		}
		public void LoadAssetBundleFromDeck( Deck deck, Player.ConnectionType connectionType, int stageNo )
		{
			List<Card> cards = deck.GetDeckCardAll();
			foreach ( Card card in cards )
			{
				// Each deck card is preloaded with its own rarity and character id.
				LoadAssetBundleUnit( card.master.GetUnitID(), card.master.GetRarity() , connectionType, stageNo, card.master.GetCharacterID());
			}
		}

		public void CreateUnitsCasheFromWave( WavesRecord wave, Player.ConnectionType connectionType, Scramble.InGame.Controller.InGameController controller )
		{
			// Scans enemy slots 0 through 7. A slot is used only when both its enemy id and its
			// enemy card id are nonzero.
			for( int i = 0; i < 8; ++i )
			{
				if( wave.GetEnemyID( i ) == 0 ){ continue; }
				int enemyCardId = wave.GetEnemyCardID( i );
				if ( enemyCardId == 0 ) { continue; }
				CardRecord card = MasterDataAccessor.GetCardRecord( enemyCardId );
				// Uses the same twice-the-sortie-count rule as decks.
				CreateUnitCache(card.GetUnitID(), connectionType, controller, card.GetSortiCount() * 2 );
			}
		}
		public void LoadAssetBundleFromWave( WavesRecord wave, Player.ConnectionType connectionType, int stageNo )
		{
			for( int i = 0; i < 8; ++i )
			{
				if( wave.GetEnemyID( i ) == 0 ){ continue; }
				int enemyCardId = wave.GetEnemyCardID( i );
				if ( enemyCardId == 0 ) { continue; }
				CardRecord card = MasterDataAccessor.GetCardRecord( enemyCardId );
				LoadAssetBundleUnit( card.GetUnitID(), card.GetRarity(), connectionType , stageNo , card.GetCharacterID());
			}

			// When no boss display master exists, only the slot units are loaded. A UNIT-type boss
			// is loaded at NORMAL rarity with character id 0, so no cut-in files are requested for
			// it.
			int bossDisplayId = wave.GetBossDisplayID();
			var data = Scramble.Game.Master.BossDisplayMasterData.GetMaster(bossDisplayId);
			if( data == null ) return;

			if( data.bossType == Scramble.Game.Master.BossDisplayMasterData.BossDisplayType.UNIT )
			{
				LoadAssetBundleUnit( data.unit_id, Scramble.Game.Master.CardMasterData.eRarity.NORMAL , connectionType, stageNo, 0);
			}
		}

		#region デッキ編成用

		/*
		 * 	全キャラのプレビューを生成する
		 * 	※
		 * 	RequestSpawn()/UpdateSpawn()を使わない特殊ケースです。時は動かしません（生成しません）
		 */
		public PreviewUnits PrevSpawn( int unitId , int cardId , Transform parent , int sortieCount, Scramble.InGame.Controller.InGameController controller )
		{
			// Every preview copy starts at the origin and uses the device's own connection type.
			// No request is queued, and the copies go into PreviewUnits, not a unit pool.
			var spawnPos = F32Vector3.kZero;

			// マスタデータ取得
			UnitRecord unitRecord = UnitRecord.Create( unitId, CardMasterData.eRarity.NORMAL, 1 );

			string prefabName = GetUnitPrefabName( unitRecord, Utility.GetMyDeviceConnectionType(), m_stageNo, m_daylightNo );

			// パラメータ作成
			UnitArgBase unitArg = new UnitArgBase();	// 引数
			unitArg.isPlaySpawnVoice = false;			// 音声再生オフ
			unitArg.isPrev = true;						// プレビュー編だよ
			// isHerd is true only when more than one copy is built.
			unitArg.isHerd = (sortieCount > 1) ? true : false;
			
			PreviewUnits previewUnits = new PreviewUnits();

			for( int i = 0; i < sortieCount; ++i )
			{
				if( cardId != 0 )
				{
					// All copies share one unitArg instance, and SetCardID is called on it again
					// in each iteration.
					unitArg.SetCardID( cardId );		// カードIDをセットするとレクルートなんとかが設定される
				}

				// キャラクター生成
				UnitView unitView = m_viewManager.CreateUnitView(prefabName, spawnPos);
				// Previews are always NormalUnit whatever the unit type, and SetupView receives a
				// null UI view.
				Unit unit = new NormalUnit( Utility.GetMyDeviceConnectionType(), spawnPos, unitRecord, unitArg, controller );

				// View セットアップ
				unit.SetupView( controller, unitView, null, unitArg );

				// spawnアニメのためだけにこの処理を通過したことが過去なかった??
				unitView.animator.SetBool( "spawn", false );
				// player_side is set to true for every preview, whichever view mode is chosen
				// below.
				unitView.animator.SetBool( "player_side", true );

				unitView.animator.SetBool( "preview", true );

				// A NEGATIVE absolute board location uses the visitor view mode; any other
				// location uses the home mode.
				if( Utility.GetBoardAbsoluteLocation() == Board.AbsoluteLocation.NEGATIVE )
				{
					unitView.VisitorViewMode();
				}
				else
				{
					unitView.HomeViewMode();
				}

				if( unit.unitCreateInfo.cardRecord.master.IsTargetAreaShow() )
				{
					unitView.SetAttackRange(true);
				}

				previewUnits.AddUnit( unit );

				unitView.transform.SetParent(parent);

				// The offset's x goes to local x and its y to local z, so copies spread over the
				// ground plane. The YAndScale child is raised by the prefab image offset Y from
				// master data.
				var offset = (Vector2)SortieUnitPosition.GetSortiePositionOffset(sortieCount, i, unitRecord, true);
				unitView.transform.localPosition = new Vector3(offset.x, 0, offset.y);
				unitView.YAndScale.transform.localPosition = new Vector3(0, unitRecord.GetPrefabImageOffsetY().FloatValue, 0);
			}

			return previewUnits;
		}

		#endregion

		// アセットバンドルの読み込み
		public void LoadAssetBundle( int unitId, Scramble.Game.Master.CardMasterData.eRarity rarity, Player.ConnectionType connectionType, int stageNo, int characterId )
		{
			// マスタデータ取得
			UnitRecord unitRecord = UnitRecord.Create( unitId, rarity, 1 );

			// 生成して見本として非表示状態で配置しておく
			string prefabName = GetUnitPrefabName( unitRecord, connectionType, stageNo, m_daylightNo );
			// Example: a castle at stage 2 on home side, daylight 1, outside tag match, preloads
			// "singleassets/s002_castle_pl_01".
			AssetManager.Instance.PreLoadAssetBundleAtAssetName( "singleassets/" + prefabName );

			// For a nonzero characterId, two cut-in files are requested, enemy first and then
			// player. For example, characterId 5 gives "Ingame/cutin/sv_5_cutin_enemy.usm".
			if( characterId != 0 )
			{
				string file = "Ingame/cutin/sv_"+characterId+"_cutin_enemy.usm";
				Scramble.Game.Common.DownloadManager.instance.AddRequest( file, false );
				file = "Ingame/cutin/sv_"+characterId+"_cutin_player.usm";
				Scramble.Game.Common.DownloadManager.instance.AddRequest( file, false );
			}
		}

		/// <summary>
		/// CAMP maps to CampUnit, FORT to FortUnit, and SHOT, SIDE_SHOT and MAGIC_SHOT to
		/// MissileUnit. Six other types map to NormalUnit. The views are attached before the unit
		/// is returned.
		/// </summary>
		Unit CreateUnitFromType( UnitType type , Player.ConnectionType ownerType , F32Vector3 spawnPos , UnitRecord unitRecord , UnitView unitView , UnitUIView uiView , UnitArgBase unitArg, Scramble.InGame.Controller.InGameController controller)
		{
			Unit unit = null;

			switch( type )
			{
			case Scramble.Game.Master.UnitMasterData.UnitType.CAMP:
				unit = new CampUnit( ownerType , spawnPos , unitRecord, unitArg, controller );
				break;

			case Scramble.Game.Master.UnitMasterData.UnitType.FORT:
				unit = new FortUnit( ownerType , spawnPos , unitRecord, unitArg, controller );
				break;

			case Scramble.Game.Master.UnitMasterData.UnitType.SERVANT:
			case Scramble.Game.Master.UnitMasterData.UnitType.MAGIC:
			case Scramble.Game.Master.UnitMasterData.UnitType.TOWER:
			case Scramble.Game.Master.UnitMasterData.UnitType.LORDSPELL:
			case Scramble.Game.Master.UnitMasterData.UnitType.CAMP_WALL: // キャンプ壁
			case Scramble.Game.Master.UnitMasterData.UnitType.BRIDGE: // 橋
				unit = new NormalUnit( ownerType , spawnPos , unitRecord, unitArg, controller );
				break;

			case Scramble.Game.Master.UnitMasterData.UnitType.SHOT:
			case Scramble.Game.Master.UnitMasterData.UnitType.SIDE_SHOT:
			case Scramble.Game.Master.UnitMasterData.UnitType.MAGIC_SHOT:
				unit = new MissileUnit( ownerType , spawnPos , unitRecord, unitArg, controller );
				break;

			}

			unit.SetupView( controller, unitView , uiView, unitArg );

			return unit;
		}

		// prefabの解決.
		// Serverからの受け渡しとして、ユニットIDとレアリティを用いて計算するが、
		// 各クラスで行うのは面倒なのでここで行ってしまう。
		private string GetUnitPrefabName( Scramble.Stub.MasterAccessor.UnitRecord unitRecord, Player.ConnectionType connectionType, int stageNo, int daylight_no )
		{
			// Starts from the master prefab name. CAMP replaces it whole, while FORT and SIDE_SHOT
			// only get a side suffix.
			string prefabName = unitRecord.GetPrefabName();

			UnitType unitType = unitRecord.GetUnitType();

			Board.Side side = Utility.GetBoardSide(connectionType);

			// Example: stage 2, HOME side, daylight 1 in tag match builds "s002_castle_", then
			// "s002_castle_pl_0", then "s002_castle_pl_01", then "s002_castle_pl_01_L".
			if ( unitType == UnitType.CAMP ) 
			{
				// 城
				prefabName = "s00"+stageNo+"_castle_";

				// あくまで城のプレファブ名を取得することが目的なのでホームかビジターかでプレファブ名を変えるだけ
				// それ以外は考慮しない
				if ( side == Board.Side.HOME )
				{
					prefabName += "pl_0";
				}
				else
				{
					prefabName += "en_0";
				}

				// 時間帯追加
				prefabName += daylight_no;

				// In tag match, HOME and VISITOR_2 get "_L" and VISITOR_1 and VISITOR_3 get "_R".
				// NONE gets neither suffix.
				if ( Utility.IsTagMatchMode() )
				{
					if ( ( connectionType == Player.ConnectionType.HOME ) || ( connectionType == Player.ConnectionType.VISITOR_2 ) )
					{
						prefabName += "_L";
					}

					if ( ( connectionType == Player.ConnectionType.VISITOR_1 ) || ( connectionType == Player.ConnectionType.VISITOR_3 ) )
					{
						prefabName += "_R";
					}
				}
			}
			else if ( unitType == UnitType.FORT || unitType == UnitType.SIDE_SHOT )
			{
				// 砦

				// 左右があるようだ
				if ( side == Board.Side.HOME )
				{
					// The home side adds "0" to the master name, and every other side adds "1".
					prefabName += "0";
				}
				else
				{
					prefabName += "1";
				}
			}

			return prefabName;
		}

		public enum CreateUnitType
		{
			Camp,
			LeftFort,
			RightFort,
			Tower,
			Normal,
			Missile,

			Test, // test

			TypeNum
		}
	}
}
