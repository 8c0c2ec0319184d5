/*
 * Keeps one in-memory store of server response data, keyed by the eDataType enum. The constructor
 * pairs each registered eDataType with a container derived from AbstractList and with the CLR type
 * of the records that container holds, and that table drives every later call. Callers store a
 * response through the AddData overloads. These find the target entry either from an explicit
 * eDataType or by matching the runtime type of the records against the registered types, then pass
 * the array to the container's SetData and stamp its updateSyncTime. Readers fetch a container
 * with GetList and empty one with Clear, and the shared pool is reached through the lazily created
 * Instance property.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Scramble.Game.Master;

namespace Scramble.Lib.Api
{
	/// <summary>
	/// Holds only the registration table. The records themselves live inside the AbstractList
	/// containers it hands out, so everyone who fetches the same container shares and changes the
	/// same state.
	/// </summary>
	public class ServerDataPool
	{
		//データのタイプ
		public enum eDataType
		{
			/// <summary>
			/// None is the value GetDataType returns when no registered CLR type matches. It is
			/// never registered, so GetList(None) returns null, and the AddData paths that resolve
			/// to None store nothing.
			/// </summary>
			None                                = 0,

			/// <summary>
			/// Only None and AccountTokenData have explicit values. Each later member takes the
			/// previous value plus one, so inserting or reordering a member shifts the numeric
			/// value of every member declared after it. Code that refers to members by name is
			/// unaffected.
			/// </summary>
			AccountTokenData                    = 1,            // アカウント認証
			DALTALORSessionData                                     ,    // SQEXセッション情報
		
			UserLoginData                       ,               // ユーザーログインデータ

				
			CheckMasterVersionData              ,               // マスターバージョンデータ

				
			CardMasterData                      ,               // カードマスターデータ

				
			UnitMasterData                      ,               // ユニットマスターデータ

				
			AttackRangeMasterData               ,               // 攻撃範囲マスターデータ

				
			PositionMasterData                  ,               // コスト配置マスターデータ

				
			FlavorTextMasterData                ,               // フレーバーマスターデータ

				
			UserCardData                        ,               // ユーザーが所有しているカードデータ

				
			UserMyDeckData                      ,               // ユーザーの保存しているデッキデータ
				
			UserOtherDeckData                   ,               // ユーザーの他のデッキデータ
			
			UserCardCompositeCardData           ,               // ユーザーが合成可能なカードデータ

				
			UserDeckUserCardData                ,               // ユーザーのデッキ内にあるカードデータ

				
			BattleStartData                     ,               // バトル開始時データ

				
			UserData                            ,               // ユーザーデータ

				
			UserItemData                        ,               // ユーザーが持っているアイテムのデータ

				
			ItemMasterData                      ,               // アイテムマスターデータ

				
			BattleFinishData                    ,               // バトル終了時データ

				
			FirstRewardData                     ,               // バトル初回報酬データ

				
			RewardBasicData                     ,               // バトル固定報酬データ

				
			RewardFreeData                      ,               // バトル無償報酬データ

				
			RewardStaminaBoxData                ,               // バトルスタミナBOX報酬データ

				
			RewardStaminaBoxOpenData            ,               // スタミナBOX報酬データ

				
			ResultRankingData                   ,               // ランキングデータ

				
			ResultMissionData                   ,               // ミッションデータ

				
			BattleUserData                      ,               // バトル画面のユーザーデータ

				
			BattleMasterData                    ,               // バトルマスターデータ

				
			BattleGetData                       ,               // GETBOXデータ

				
			UnitAbilityMasterData               ,               // ユニットアビリティマスター

				
			UnitBuffMasterData                  ,               // ユニットバフ状態データ

				
			CutinMasterData                     ,               // カットインマスター

				
			TreasureBoxMasterData               ,               // アイテムBOXマスターデータ

				
			UserExpMasterData                   ,               // ユーザーレベルマスターデータ
		
			ConstantMasterData					,				// 定数マスターデータ

			FriendData                          ,               // フレンドデータ

				
			WorldsData                          ,               // ワールド一覧データ

				
			WorldMasterData                     ,               // ワールドマスター

				
			AreaMasterData                      ,               // エリアマスター

				
			ChapterMasterData                   ,               // チャプターマスター

				
			QuestMasterData                     ,               // クエストマスター

				
			QuestDetailMasterData               ,               // クエストマスター

				
			QuestRewardMasterData               ,               // クエスト報酬マスター

				
			MissionMasterData                   ,               // ミッションマスター

				
			UserQuestDetailData                 ,               // ユーザークエストデータ

				
			UserQuestMissionData                ,               // ユーザークエストミッションデータ

				
			QuestStartData                      ,               // クエスト開始データ

				
			QuestFinishData                     ,               // クエスト終了データ

				
			EventQuestClusterData               ,               // イベントクエスト一覧データ

				
			EventQuestMasterData                ,               // イベントクエストマスター

				
			EventQuestDetailMasterData          ,               // イベントクエストマスター

				
			EventQuestRewardMasterData          ,               // クエスト報酬マスター

				
			EventMissionMasterData              ,               // ミッションマスター

				
			UserEventQuestDetailData            ,               // イベント用ユーザークエストデータ

				
			UserEventQuestMissionData           ,               // イベント用ユーザークエストミッションデータ

				
			EventQuestStartData                 ,               // イベント用クエスト開始データ
		
			EventQuestFinishData                ,               // イベント用クエスト終了データ

				
			SubQuestClusterData                 ,               // サブクエスト一覧データ

				
			SubQuestMasterData                  ,               // サブクエストマスター

				
			SubQuestDetailMasterData            ,               // サブクエストマスター

				
			SubQuestRewardMasterData            ,               // クエスト報酬マスター

				
			SubQuestMissionMasterData           ,               // ミッションマスター

				
			UserSubQuestDetailData              ,               // サブ用ユーザークエストデータ

				
			UserSubQuestMissionData             ,               // サブ用ユーザークエストミッションデータ

				
			SubQuestStartData                   ,               // サブ用クエスト開始データ
		
			SubQuestFinishData                  ,               // サブ用クエスト終了データ

				
			RoleTextMasterData                  ,               // ロールテキストマスター

				
			UserGiftData                        ,               // ユーザーギフトデータ
		
			UserTreasureGiftData                ,               // ユーザーギフトデータ(ギフトBOX外報酬)

			ReceivedGiftData                    ,               // 受領ギフトデータ

				
			TrophyMasterData                    ,               // トロフィーマスター

				
			TrophyUserData                      ,               // ユーザーのトロフィー進捗

				
			TrophyReadData                      ,               // トロフィー既読数

				
			ReceivedTrophyData                  ,               // 受領トロフィーデータ

				
			GachaData                           ,               // ガチャで抽選可能なマスター群
		
			GachaTicketData                     ,               // ガチャチケットデータ

			GachaMonthlyPassData				,				// 月額券データ

				
			GachaRollData                       ,               // ガチャ抽選データ

				
			GachaEffectData                     ,               // ガチャ演出データ

				
			GachaExtraData                      ,               // ガチャ交換所データ

				
			BattleFieldData                     ,               // 戦場演出設定データ

				
			WavesMasterData                     ,               // 戦場Waveマスターデータ

				
			EnemyDecksMasterData                ,               // 洞穴敵デッキマスター

				
			EnemiesMasterData                   ,               // 戦場敵マスターデータ

				
			LeaderAbilitiesMasterData           ,               // リーダーアビリティマスター

				
			BgSoundSetData                      ,               // 戦場BGM SEデータ

				
			BossDisplayMasterData               ,               // ボス強制表示演出マスター

				
			CardExpTableMasterData              ,               // カード経験値テーブルマスターデータ

				
			RewardMasterData                    ,               // バトル報酬データ

				
			TreasureMasterData                  ,               // 報酬アイテムマスター

				
			AreaMasterAllData                   ,               // エリアマスター受信データ

				
			ChapterMasterAllData                ,               // チャプターマスター受信データ

				
			QuestMasterAllData                  ,               // クエストマスター受信データ

				
			QuestDetailMasterAllData            ,               // クエストデータ受信データ

				
			MatchingRankMasterData              ,               // 協力マッチングランクマスター

				
			BattleRuleMasterData                ,               // バトルルールマスター

				
			BattleRewardData                    ,               // バトル報酬データ
		
			TickerData                          ,               // ホームのお知らせデータ

				
			BannerData                          ,               // バナーデータ

				
			TipsMasterData                      ,               // TIPSマスターデータ

				
			MatchingRankData                    ,               // 協力マッチングランクデータ

				
			MatchingRankBalanceData             ,               // 協力マッチングのランクに応じたバランスマスターデータ

				
			UltimateSpellMasterData             ,               // 必殺技マスターデータ

				
			RankingData                         ,               // 協力ランキングデータ

				
			CardCompositeAbilityRateMasterData  ,               // アビリティの交換比率
		
			ShopInformationData					,				// ショップ情報データ
		
			ShopOrderData						,				// ショップ情報データ(『確認メッセージ』、『配置格納場所』、『商品カテゴリ』)

			ShopBannerData						,				// ショップバナー情報

			ShopPackData						,				// ショップパック情報

			ShopStoneData						,				// ショップ石情報

			ShopGoldData						,				// ショップゴールド情報

			ShopItemData						,				// ショップアイテム情報

			ShopPassData						,				// ショップ振興券情報

			ShopCardData						,				// ショップカード情報

			ShopPremiumData						,				// ショップ der らっくす情報

			ShopDailyData						,				// ショップ 日替わり情報

			ShopRefreshData						,				// ショップ 日替わりリフレッシュボタン情報

			ShopProductionData					,				// ショップ演出情報

		
			LordMasterData                      ,               // ロードマスター
		
			UserLordData                        ,               // ユーザーのロード情報

			UnitCardParameterData			    ,               // 戦場情報.cardParametersに乗って来るパラメータデータ

			UserBirthdayData				    ,               // 生年月日

		
			ChatBoardData						,				// ギルドチャット一覧
		
			GuildSelfData						,				// 自身のギルドデータ
		
			GuildMembersData					,				// ギルドメンバーデータ

			GuildListRecommendData				,				// ギルドリストおすすめ取得データ

			GuildListSearchData					,				// ギルドリスト検索取得データ

	
			UserMaterialData						,				// ユーザー素材データ(guests/materials)
			BridgeTransactionData                   ,               // ブリッジトランザクションデータ
			GuildRoleData                       ,               // ギルドロールデータ
			GuildLocationData                   ,               // ギルド場所データ
			ChatMyLastPostData                  ,               // 自分の最新PostData
			ChatNotShowedBoardData                  ,               // 未表示のGuildBoardデータ
			UserLoginBonusData                    ,             // ログインボーナスデータ
			LoginBonusMaster                    ,               // ログインボーナス配布期間র報酬所持数
			LoginBonusTableMaster               ,               // ログインボーナス報酬テーブルデータ
			GuildMemberViewUserData             ,               // ギルドメンバー別情報GET
			SingleAbilitiesMasterData           ,               // 単体アビリティマスター
           
			ArenaRankData                       ,               // 戦場ランク一覧データ

			ArenaMatchingRangeData              ,               // 戦場マッチング範囲一覧データ

			ArenaRankRewardData                 ,               // 戦場ランク表示ランク報酬マスターデータ

			RankingIndividualTopData            ,               // 戦場ランキング（個人）ランキング取得データ

			RankingIndividualMyData             ,               // 戦場ランキング（個人）マイ順位取得データ

			RankingGuildTopData                 ,               // 戦場ランキング（ギルド）ランキング取得データ

			RankingGuildMyData                  ,               // 戦場ランキング（ギルド）マイ順位取得データ

			CardCompositeTablesMasterData       ,               // カード合成必要経験値マスターデータ

			CardLimitbreakTablesMasterData      ,               // カード限界突破必要経験値マスターデータ

			GuildDonateInfosData			    ,				// ギルド募集カード一覧（募集カード:複数人）

			ChatMyCardRequestData			    ,				// 募集カード

			ChatMyCardDonateData			    ,				// 捧げたカード

			BingoFramesData					    ,				// ビンゴフレーム一覧（複数フレーム）

			BingoMissionData				    ,				// ビンゴフレームミッション            

			UserBingoMissionData			    ,				// ユーザ進行度

			UserDonateInfo					    ,				// ユーザー捧げ状況

			SkipTreasuresData				    ,				// スキップ宝箱一覧

            SkipTreasureBoxData                 ,               // 結果画面のスキッブ宝箱データ

            ExchangeMaterialTablesMasterData    ,               //交換マテリアルマスター

            TitleMasterData                     ,               // 称号マスター

            IconMasterData                      ,               // アイコンマスター

            UserTitleData                       ,               // ユーザの称号データ

            UserIconData                        ,               // ユーザのアイコンデータ

            CardDonationMasterData              ,               // カード寄付マスターデータ

			PurChaseHistoryData					,				// パック購入履歴データ


			GuildEvent								,				//ギルドイベント一覧
			GuildEventAchievementRewards			,				//ギルドイベント総貢献度達成報酬一覧
			GuildEventRankingRewards				,				//ギルドイベント所属ギルドランキング達成報酬一覧
			GuildEventMemberAchievementRewards		,				//ギルドイベント個人貢献度達成報酬一覧
			GuildEventMemberRankingRewards			,				//ギルドイベント個人ランキング達成報酬一覧
			GuildEventRewardTables					,				//ギルドイベント報酬テーブル一覧
			GuildEventInfo							,				//ギルドイベント情報

			GuildChatTokenData							,				// ギルドチャットの認証トークン

            WebViewPageMasterData,                                  // WebViewページーのデータ

            CardPricesMasterData,                                  // カード相場マスターデータ
			RankingGuildEventIndividualTopData      ,               // ギルドイベントランキング（個人）ランキング取得データ
			RankingGuildEventIndividualMyData       ,               // ギルドイベントランキング（個人）マイ順位取得データ
			RankingGuildEventTopData                ,               // ギルドイベントランキング（ギルド）ランキング取得データ
			RankingGuildEventMyData                 ,               // ギルドイベントランキング（ギルド）マイ順位取得データ

			GuildsOpenRewardGuildAchievement		,		// イベントギルド貢献度達成報酬(開けて欲しい宝箱一覧)
			GuildsOpenRewardRankingAchievement		,		// イベントギルドランキング順位報酬(開けて欲しい宝箱一覧)

			GuildMimicBattle                        ,               // 擬態イベントデータ
			ChatMimicBattleInfos                    ,               // 擬態イベント告知データ

			UnitLocationMasterData					,				//戦場 ユニット配置アニメーション
			ArenaStatusData							,				// 戦場周回数

            SingleAbilityMaterialMaster             ,               // 個別アビリティ強化素材マスター
            SingleAbilityLevelTableMaster           ,               // 個別アビリティ強化必要経験値マスター
            UserSingleAbilityMaterialData           ,               // ユーザー個別アビリティ強化素材データ
            LordMaterialMaster                      ,               // ロード強化素材マスター
            LordPowerUpTableMaster                  ,               // ロード強化レベルマスター
            UserLordPowerUpMaterialData             ,               // ユーザーロード強化素材データ
            VermillionStonesMasterData              ,               // 朱石変換テーブル

            BattleCpuData							,				// バトル開始(cpu)
			GuildEmblemData							,				// ギルドエンブレムデータ

			GoldBonusesData							,				// ゴールド配達ボーナスデータ

			PremiumLoginBonusesDetailsMasterData	,				// プレミアムログインボーナス配布期間中の報酬所持数
			LoginRewardMasterData                   ,				// ログイン報酬の配布物一覧

			APIConfigResponseData					,				// APIコンフィグ取得結果
			ArcanaRecoveryData						,				// アルカナ回復データ

			ItemSummaryData							,				// アイテム一覧(ガチャの直接入手用)

			TrophyCompletedCountData				,				// トロフィーチェック完了済みの件数

			AchievementData							,				// 実績一覧
			FriendGuildData							,				// フレンドギルド
			FriendGuildMemberData					,				// フレンドギルドメンバー一覧
			UserReplayData							,				// ユーザーリプレイデータ
			PickupReplayData						,				// リプレイデータ
			BattleEventAchievementRewardData		,				// 宵越報酬
			BattleEventRewardTableData				,				// イベント報酬テーブル
			InformationGetData                      ,               // 通知バトル獲得状況一覧
			EventConditionData                      ,               // 開催条件情報一覧
			EventBattleData                         ,               // お祭りバトル一覧用データ
			EventData                               ,               // イベント中のお祭りバトル情報

			CampaignData							,				// キャンペーン情報構造体

			ColiseumMatchingRangeMasterData         ,               // 猫城マッチング範囲マスタ
			UserColiseumData                        ,               // ユーザーの猫城ランキングデータ

			StaticDeckMasterData                    ,               // 静的デッキマスターデータ

			GuildBoardReplayData					,               // ギルドリプレイデータ
			SoulOverflowData						,               // 宵の器情報
			ResultCrushFortBonusData				,               // 猫城分散戦トーナメントボーナス表示用データ
			StaticDeckData                          ,             // 静的デッキデータ
            ShopExchangeProductData,
            ShopExchangeData,
            ShopExchangeTreasureData,

			BattleMaintenanceData					,				// バトルメンテナンス情報
			SkinMasterData                          ,               // スキンマスターデータ

			ReplayLogData                           ,               // バトル再生用操作ログ

			EventMatchingRangeMasterData			,				// イベントバトルマッチング範囲マスタ
			UserSkinData                            ,               // スキンデータ

			EventPageData                           ,               // イベントトップ画面用管理データ

            ReplayUrlData                           ,               // バトルデータの取得先情報
		}
		
		//ソートタイプ
		public enum eSortType
		{
			/// <summary>
			/// The two sort directions take the values 0 and 1 in declaration order.
			/// </summary>
			AscendingOrder,		//昇順
			DescendingOrder,	//降順
		}

		//-----------------------
		//		メンバー		
		//-----------------------

		private static ServerDataPool m_instance;

		/// <summary>
		/// Maps each registered eDataType to its DataList. It is filled only by the constructor
		/// through RegisterNewDataListType and gains no entries afterwards, so the constructor
		/// alone defines which data types the pool supports.
		/// </summary>
		private Dictionary<eDataType, DataList> m_dicDataList;

		/// <summary>
		/// Bundles the three values that one registration needs. The type field repeats the
		/// dictionary key, so code that iterates the values can read the key without the pair.
		/// </summary>
		private class DataList
		{
			public eDataType type;

			/// <summary>
			/// The container that owns the stored records. GetList returns this same instance, so
			/// callers read and change the pool's state directly through it.
			/// </summary>
			public AbstractList list;

			/// <summary>
			/// The element type that GetDataType compares against using exact Type equality. A
			/// subclass of this type does not match it, and several entries may register the same
			/// type.
			/// </summary>
			public Type dataType;
		}

		//-------------------------
		//		コンストラクタ
		//-------------------------
		public ServerDataPool()
		{
			//リストの生成
			m_dicDataList = new Dictionary<eDataType, DataList>();

			//リストの登録
			RegisterNewDataListType( eDataType.AccountTokenData				, new SingleDataList()    				, typeof(AccountTokenData) );
			// Each call adds one dictionary entry with Dictionary.Add. Registering the same
			// eDataType twice would throw ArgumentException inside the constructor, and the first
			// read of Instance would then fail without storing a pool.
			RegisterNewDataListType( eDataType.DALTALORSessionData				, new SingleDataList()    				, typeof(DALTALORSessionData) );

			RegisterNewDataListType( eDataType.UserLoginData				, new SingleDataList()    				, typeof(UserLoginData)				);


			RegisterNewDataListType( eDataType.CheckMasterVersionData		, new SingleDataList()    				, typeof(CheckMasterVersionData)	);


			// This entry gets its own list class, CardMasterList, instead of SingleDataList or
			// MultiDataList. The chosen container decides what SetData does with an incoming
			// array, because this class passes arrays through unchanged.
			RegisterNewDataListType( eDataType.CardMasterData				, new CardMasterList()    				, typeof(CardMasterData)			);


			RegisterNewDataListType( eDataType.UnitMasterData				, new UnitMasterList()    				, typeof(UnitMasterData)			);


			RegisterNewDataListType( eDataType.AttackRangeMasterData		, new AttackRangeMasterList()    		, typeof(AttackRangeMasterData)		);


			RegisterNewDataListType( eDataType.FlavorTextMasterData			, new FlavorTextMasterList()    		, typeof(FlavorTextMasterData)		);


			RegisterNewDataListType( eDataType.UserCardData					, new UserCardList()    				, typeof(UserCardData)				);


			RegisterNewDataListType( eDataType.UserMyDeckData				, new UserMyDeckList()    				, typeof(UserMyDeckData)			);
			RegisterNewDataListType( eDataType.UserOtherDeckData			, new UserOtherDeckList()    			, typeof(UserOtherDeckData)			);

			RegisterNewDataListType( eDataType.UserCardCompositeCardData	, new UserCardCompositeCardList()		, typeof(UserCardCompositeCardData)	);


			RegisterNewDataListType( eDataType.UserDeckUserCardData			, new UserDeckUserCardList()    		, typeof(UserDeckUserCardData)		);


			RegisterNewDataListType( eDataType.BattleStartData				, new BattleStartList()    				, typeof(BattleStartData)			);


			// For type-based routing, the enum member and the registered type share a name here,
			// so a UserData record passed to AddData(AbstractData) resolves to this entry,
			// provided no other entry registers UserData.
			RegisterNewDataListType( eDataType.UserData						, new SingleDataList()    				, typeof(UserData)					);


			RegisterNewDataListType( eDataType.UserItemData					, new MultiDataList()    				, typeof(UserItemData)				);


			RegisterNewDataListType( eDataType.ItemMasterData				, new MultiDataList()    				, typeof(ItemMasterData)			);


			RegisterNewDataListType( eDataType.BattleFinishData				, new SingleDataList()    				, typeof(BattleFinishData)			);


			RegisterNewDataListType( eDataType.FirstRewardData				, new SingleDataList()    				, typeof(FirstRewardData)			);


			RegisterNewDataListType( eDataType.RewardBasicData				, new MultiDataList()    				, typeof(RewardBasicData)			);


			// The element type here is TreasureBoxData, which seven other entries also register:
			// RewardStaminaBoxOpenData, UserGiftData, UserTreasureGiftData, ReceivedGiftData,
			// ReceivedTrophyData, GachaExtraData and ShopExchangeTreasureData. A TreasureBoxData
			// array passed to a type-based AddData lands in whichever of these the GetDataType
			// scan meets first. Callers storing these records must pass the eDataType explicitly
			// to reach a particular entry.
			RegisterNewDataListType( eDataType.RewardFreeData				, new RewardFreeDataList()    			, typeof(TreasureBoxData)			);


			RegisterNewDataListType( eDataType.RewardStaminaBoxData			, new MultiDataList()    				, typeof(RewardStaminaBoxData)		);


			// This entry shares TreasureBoxData with RewardFreeData and the gift entries, so only
			// an explicit eDataType reliably reaches it. It also uses its own list class rather
			// than MultiDataList.
			RegisterNewDataListType( eDataType.RewardStaminaBoxOpenData		, new RewardStaminaBoxOpenDataList()	, typeof(TreasureBoxData)			);


			RegisterNewDataListType( eDataType.ResultRankingData			, new MultiDataList()    				, typeof(ResultRankingData)			);


			RegisterNewDataListType( eDataType.ResultMissionData			, new MultiDataList()    				, typeof(ResultMissionData)			);


			RegisterNewDataListType( eDataType.BattleUserData				, new BattleUserList()    				, typeof(BattleUserData)			);


			RegisterNewDataListType( eDataType.BattleMasterData				, new BattleList()    					, typeof(BattleMasterData)			);


			// typeof(BattleGetData) is also the element type registered for InformationGetData
			// further down. A type-based AddData with BattleGetData records therefore cannot tell
			// these two entries apart.
			RegisterNewDataListType( eDataType.BattleGetData				, new MultiDataList()    				, typeof(BattleGetData)				);


			// Unit ability masters get a dedicated list class, UnitAbilityMasterList, so the
			// SetData behaviour for this entry is defined there rather than in a generic
			// container.
			RegisterNewDataListType( eDataType.UnitAbilityMasterData		, new UnitAbilityMasterList()    		, typeof(UnitAbilityMasterData)		);


			RegisterNewDataListType( eDataType.UnitBuffMasterData			, new UnitBuffMasterList()    			, typeof(UnitBuffMasterData)		);


			RegisterNewDataListType( eDataType.CutinMasterData				, new CutinMasterList()    				, typeof(CutinMasterData)			);


			RegisterNewDataListType( eDataType.TreasureBoxMasterData		, new TreasureBoxMasterList()    		, typeof(TreasureBoxMasterData)		);


			RegisterNewDataListType( eDataType.UserExpMasterData			, new UserExpMasterList()    			, typeof(UserExpMasterData)			);

			RegisterNewDataListType( eDataType.ConstantMasterData			, new ConstantMasterList()    			, typeof(ConstantMasterData)		);


			// FriendData uses FriendList with the same-named record type, so type-based AddData
			// calls with FriendData arrays route here directly.
			RegisterNewDataListType( eDataType.FriendData					, new FriendList()    					, typeof(FriendData)				);


			RegisterNewDataListType( eDataType.WorldsData					, new MultiDataList()    				, typeof(WorldsData)				);


			RegisterNewDataListType( eDataType.WorldMasterData				, new MultiDataList()    				, typeof(WorldMasterData)			);


			// Area, chapter, quest and quest-detail masters each get their own list class. The
			// separate AreaMasterAllData and similar entries below register different element
			// types, so they do not collide with these in GetDataType.
			RegisterNewDataListType( eDataType.AreaMasterData				, new AreaMasterList()    				, typeof(AreaMasterData)			);


			RegisterNewDataListType( eDataType.ChapterMasterData			, new ChapterMasterList()    			, typeof(ChapterMasterData)			);


			RegisterNewDataListType( eDataType.QuestMasterData				, new QuestMasterList()    				, typeof(QuestMasterData)			);


			RegisterNewDataListType( eDataType.QuestDetailMasterData		, new QuestDetailMasterList()    		, typeof(QuestDetailMasterData)		);


			RegisterNewDataListType( eDataType.QuestRewardMasterData		, new MultiDataList()    				, typeof(QuestRewardMasterData)		);


			RegisterNewDataListType( eDataType.MissionMasterData			, new MultiDataList()    				, typeof(MissionMasterData)			);


			// User quest progress entries use dedicated list classes, while the reward and mission
			// masters just above use MultiDataList.
			RegisterNewDataListType( eDataType.UserQuestDetailData			, new UserQuestDetailList()    			, typeof(UserQuestDetailData)		);


			RegisterNewDataListType( eDataType.UserQuestMissionData			, new UserQuestMissionList()    		, typeof(UserQuestMissionData)		);


			RegisterNewDataListType( eDataType.QuestStartData				, new QuestStartList()    				, typeof(QuestStartData)			);


			RegisterNewDataListType( eDataType.QuestFinishData				, new SingleDataList()    				, typeof(QuestFinishData)			);


			RegisterNewDataListType( eDataType.EventQuestClusterData		, new MultiDataList()    				, typeof(EventQuestClusterData)		);


			RegisterNewDataListType( eDataType.EventQuestMasterData			, new EventQuestMasterList()    		, typeof(EventQuestMasterData)		);


			RegisterNewDataListType( eDataType.EventQuestDetailMasterData	, new EventQuestDetailMasterList()    	, typeof(EventQuestDetailMasterData));


			RegisterNewDataListType( eDataType.EventQuestRewardMasterData	, new MultiDataList()    				, typeof(EventQuestRewardMasterData)	);


			RegisterNewDataListType( eDataType.EventMissionMasterData		, new MultiDataList()    				, typeof(EventMissionMasterData)	);


			RegisterNewDataListType( eDataType.UserEventQuestDetailData		, new UserEventQuestDetailList()    	, typeof(UserEventQuestDetailData)	);


			RegisterNewDataListType( eDataType.UserEventQuestMissionData	, new UserEventQuestMissionList() 		, typeof(UserEventQuestMissionData)	);


			// Unlike QuestStartData, which uses QuestStartList, the event-quest start and finish
			// entries both use SingleDataList with their own record types.
			RegisterNewDataListType( eDataType.EventQuestStartData			, new SingleDataList()	    			, typeof(EventQuestStartData)		);
		
			RegisterNewDataListType( eDataType.EventQuestFinishData			, new SingleDataList()	    			, typeof(EventQuestFinishData)		);


			RegisterNewDataListType( eDataType.SubQuestClusterData			, new MultiDataList()    				, typeof(SubQuestClusterData)		);


			RegisterNewDataListType( eDataType.SubQuestMasterData			, new SubQuestMasterList()    			, typeof(SubQuestMasterData)		);


			RegisterNewDataListType( eDataType.SubQuestDetailMasterData		, new SubQuestDetailMasterList()    	, typeof(SubQuestDetailMasterData)	);


			RegisterNewDataListType( eDataType.SubQuestRewardMasterData		, new MultiDataList()    				, typeof(SubQuestRewardMasterData)	);


			RegisterNewDataListType( eDataType.SubQuestMissionMasterData	, new MultiDataList()    				, typeof(SubQuestMissionMasterData)	);


			RegisterNewDataListType( eDataType.UserSubQuestDetailData		, new UserSubQuestDetailList()    		, typeof(UserSubQuestDetailData)	);


			RegisterNewDataListType( eDataType.UserSubQuestMissionData		, new UserSubQuestMissionList() 		, typeof(UserSubQuestMissionData)	);


			// Sub-quest start and finish follow the same pattern as the event-quest ones: a
			// SingleDataList each, keyed by distinct record types, so type-based routing reaches
			// them unambiguously.
			RegisterNewDataListType( eDataType.SubQuestStartData			, new SingleDataList()    				, typeof(SubQuestStartData)			);
			
			RegisterNewDataListType( eDataType.SubQuestFinishData			, new SingleDataList()    				, typeof(SubQuestFinishData)		);


			RegisterNewDataListType( eDataType.RoleTextMasterData			, new MultiDataList()    				, typeof(RoleTextMasterData)		);


			// UserGiftData and UserTreasureGiftData hold the same element type, TreasureBoxData,
			// in separate containers. Which one receives a batch depends only on the eDataType the
			// caller passes.
			RegisterNewDataListType( eDataType.UserGiftData					, new MultiDataList()    				, typeof(TreasureBoxData)		);
			RegisterNewDataListType( eDataType.UserTreasureGiftData			, new MultiDataList()    				, typeof(TreasureBoxData)		);


			// This is the third consecutive TreasureBoxData entry in MultiDataList form, again
			// reachable only through an explicit eDataType.
			RegisterNewDataListType( eDataType.ReceivedGiftData				, new MultiDataList()    				, typeof(TreasureBoxData)			);


			RegisterNewDataListType( eDataType.TrophyMasterData				, new MultiDataList()    				, typeof(TrophyMasterData)			);


			RegisterNewDataListType( eDataType.TrophyUserData				, new TrophyUserList()    				, typeof(TrophyUserData)			);


			RegisterNewDataListType( eDataType.TrophyReadData				, new SingleDataList()    				, typeof(TrophyReadData)			);


			// The gift entries above use MultiDataList, but this TreasureBoxData entry uses
			// SingleDataList, so the same record type can sit in containers of different kinds
			// depending on the key.
			RegisterNewDataListType( eDataType.ReceivedTrophyData			, new SingleDataList()    				, typeof(TreasureBoxData)			);


			// Routing follows the registered Type, not the enum member's name. A GachaMasterData
			// array given to AddData(AbstractData[]) resolves to GachaData.
			RegisterNewDataListType( eDataType.GachaData					, new MultiDataList()    				, typeof(GachaMasterData)			);


			RegisterNewDataListType( eDataType.GachaTicketData				, new MultiDataList()    				, typeof(GachaTicketData)			);


			RegisterNewDataListType( eDataType.GachaMonthlyPassData			, new MultiDataList()    				, typeof(GachaMonthlyPassData)		);


			RegisterNewDataListType( eDataType.GachaRollData				, new MultiDataList()    				, typeof(GachaRollData)				);


			RegisterNewDataListType( eDataType.GachaEffectData				, new SingleDataList()    				, typeof(GachaEffectData)			);


			// GachaExtraData is another TreasureBoxData entry, so the exchange-counter rewards
			// must be stored with the explicit key.
			RegisterNewDataListType( eDataType.GachaExtraData				, new MultiDataList()    				, typeof(TreasureBoxData)			);


			RegisterNewDataListType( eDataType.BattleFieldData				, new BattleFieldList()    				, typeof(BattleFieldData)			);


			RegisterNewDataListType( eDataType.WavesMasterData				, new WavesMasterList()    				, typeof(WavesMasterData)			);


			// Registration order need not follow enum order: EnemiesMasterData is registered
			// before EnemyDecksMasterData here. Keyed lookups do not depend on that order.
			RegisterNewDataListType( eDataType.EnemiesMasterData			, new EnemiesMasterList()    			, typeof(EnemiesMasterData)			);


			RegisterNewDataListType( eDataType.EnemyDecksMasterData			, new EnemyDecksMasterList()    		, typeof(EnemyDecksMasterData)		);


			RegisterNewDataListType( eDataType.BgSoundSetData				, new BgSoundSetList()    				, typeof(BgSoundSetData)			);


			RegisterNewDataListType( eDataType.BossDisplayMasterData		, new BossDisplayMasterList()    		, typeof(BossDisplayMasterData)		);


			RegisterNewDataListType( eDataType.CardExpTableMasterData		, new CardExpTableMasterList()    		, typeof(CardExpTableMasterData)	);


			RegisterNewDataListType( eDataType.RewardMasterData				, new MultiDataList()    				, typeof(RewardMasterData)			);


			RegisterNewDataListType( eDataType.TreasureMasterData			, new TreasureMasterList()    			, typeof(TreasureMasterData)		);


			// The four "All" entries each register their own element type, such as
			// AreaMasterAllData, distinct from the per-item master types above. A batch routed by
			// type therefore never mixes with AreaMasterData and the others.
			RegisterNewDataListType( eDataType.AreaMasterAllData			, new AreaMasterAllList()    			, typeof(AreaMasterAllData)			);


			RegisterNewDataListType( eDataType.ChapterMasterAllData			, new ChapterMasterAllList()    		, typeof(ChapterMasterAllData)		);


			RegisterNewDataListType( eDataType.QuestMasterAllData			, new QuestMasterAllList()    			, typeof(QuestMasterAllData)		);


			RegisterNewDataListType( eDataType.QuestDetailMasterAllData		, new QuestDetailMasterAllList()    	, typeof(QuestDetailMasterAllData)	);


			RegisterNewDataListType( eDataType.MatchingRankMasterData		, new MatchingRankMasterList()    		, typeof(MatchingRankMasterData)	);


			RegisterNewDataListType( eDataType.BattleRuleMasterData			, new MultiDataList()    				, typeof(BattleRuleMasterData)		);


			// BattleRewardData registers a record type of the same name, distinct from
			// RewardMasterData registered a few lines above.
			RegisterNewDataListType( eDataType.BattleRewardData				, new MultiDataList()    				, typeof(BattleRewardData)			);
			

			RegisterNewDataListType( eDataType.TickerData					, new TickerList()    					, typeof(TickerData)				);


			RegisterNewDataListType( eDataType.BannerData					, new BannerDataList()    				, typeof(BannerData)				);


			RegisterNewDataListType( eDataType.TipsMasterData				, new TipsMasterList()    				, typeof(TipsMasterData)			);


			RegisterNewDataListType( eDataType.MatchingRankBalanceData		, new MatchingRankBalanceList()    		, typeof(MatchingRankBalanceData)	);


			RegisterNewDataListType( eDataType.UltimateSpellMasterData		, new UltimateSpellMasterList()    		, typeof(UltimateSpellMasterData)	);


			RegisterNewDataListType( eDataType.RankingData					, new RankingList()    					, typeof(RankingData)				);


			// The long enum name and its record type match, so a
			// CardCompositeAbilityRateMasterData array resolves here by type.
			RegisterNewDataListType( eDataType.CardCompositeAbilityRateMasterData, new MultiDataList()  			, typeof(CardCompositeAbilityRateMasterData)	);
			
			RegisterNewDataListType( eDataType.ShopInformationData			, new MultiDataList()    				, typeof(ShopInformationData)		);


			RegisterNewDataListType( eDataType.ShopBannerData				, new MultiDataList()    				, typeof(ShopBannerData)			);


			RegisterNewDataListType( eDataType.ShopStoneData				, new MultiDataList()    				, typeof(ShopStoneData)				);


			RegisterNewDataListType( eDataType.ShopGoldData					, new MultiDataList()    				, typeof(ShopGoldData)				);


			RegisterNewDataListType( eDataType.ShopPackData					, new MultiDataList()    				, typeof(ShopPackData)				);


			RegisterNewDataListType( eDataType.ShopItemData					, new MultiDataList()    				, typeof(ShopItemData)				);


			// The element type is ShopGachaPassportData, not a type named after ShopPassData.
			// Type-based AddData reaches this entry only with ShopGachaPassportData records.
			RegisterNewDataListType( eDataType.ShopPassData					, new MultiDataList()    				, typeof(ShopGachaPassportData)		);


			RegisterNewDataListType( eDataType.ShopCardData					, new MultiDataList()    				, typeof(ShopCardData)				);


			RegisterNewDataListType( eDataType.ShopProductionData			, new MultiDataList()    				, typeof(ShopProductionData)		);


			RegisterNewDataListType( eDataType.LordMasterData				, new MultiDataList()    				, typeof(LordMasterData)			);


			// UserLordData stores UserLordsData records; note the plural in the type name when
			// routing by type.
			RegisterNewDataListType( eDataType.UserLordData					, new SingleDataList()    				, typeof(UserLordsData)				);


			RegisterNewDataListType( eDataType.UnitCardParameterData		, new UnitCardParameterList()    		, typeof(UnitCardParameterData));


			// UserBirthdayData is keyed by the BirthdayData record type.
			RegisterNewDataListType( eDataType.UserBirthdayData				, new SingleDataList()    			, typeof(BirthdayData)			);


			// GuildBoard is also registered for ChatMyLastPostData and ChatNotShowedBoardData.
			// Board posts sent through a type-based AddData therefore reach whichever of the three
			// the scan meets first.
			RegisterNewDataListType( eDataType.ChatBoardData				, new MultiDataList()    			, typeof(GuildBoard)			);


			// GuildBase is registered here in a SingleDataList, and again for GuildListSearchData
			// and FriendGuildData. The same record type is routed to three different containers
			// only by explicit key.
			RegisterNewDataListType( eDataType.GuildSelfData				, new SingleDataList()    			, typeof(GuildBase)				);


			// GuildMember is shared with FriendGuildMemberData, so member lists for one's own
			// guild and a friend's guild must be stored with their explicit keys.
			RegisterNewDataListType( eDataType.GuildMembersData				, new MultiDataList()    			, typeof(GuildMember)			);


			// The recommended list uses GuildSearchData, while the search list below uses
			// GuildBase, so the two lists route by type to different places.
			RegisterNewDataListType( eDataType.GuildListRecommendData		, new MultiDataList()    			, typeof(GuildSearchData)		);


			RegisterNewDataListType( eDataType.GuildListSearchData			, new MultiDataList()    			, typeof(GuildBase)				);


			RegisterNewDataListType( eDataType.UserMaterialData				, new MultiDataList()   			, typeof(UserMaterialData)		);


			RegisterNewDataListType( eDataType.BridgeTransactionData		, new SingleDataList()    			, typeof(BridgeTransactionData)		);


			RegisterNewDataListType( eDataType.GuildRoleData				, new MultiDataList()    			, typeof(GuildRoleData)			);


			RegisterNewDataListType( eDataType.GuildLocationData			, new MultiDataList()    			, typeof(GuildLocationData)		);

			
			// This is the second GuildBoard entry; see ChatBoardData above for the routing
			// consequence.
			RegisterNewDataListType( eDataType.ChatMyLastPostData			, new MultiDataList()    			, typeof(GuildBoard)			);


			// This is the third GuildBoard entry, in a separate MultiDataList from the board and
			// the last-post lists.
			RegisterNewDataListType( eDataType.ChatNotShowedBoardData		, new MultiDataList()    			, typeof(GuildBoard)			);


			RegisterNewDataListType( eDataType.UserLoginBonusData			, new SingleDataList()    			, typeof(LoginBonusData)		);


			RegisterNewDataListType( eDataType.LoginBonusMaster				, new SingleDataList()    			, typeof(LoginBonusMasterData)	);


			// The login bonus reward table uses a dedicated list class, while the bonus state and
			// bonus master just above use SingleDataList.
			RegisterNewDataListType( eDataType.LoginBonusTableMaster		, new LoginBonusRewardTableMasterList()    			, typeof(LoginBonusRewardTableMasterData)	);


			RegisterNewDataListType( eDataType.GuildMemberViewUserData		, new SingleDataList()    			, typeof(GuildMemberViewData)	);


			RegisterNewDataListType( eDataType.SingleAbilitiesMasterData	, new SingleAbilityMasterList()			, typeof(SingleAbilityMasterData));


			// Arena rank and matching range get dedicated list classes, while the rank rewards
			// that follow use a plain MultiDataList.
			RegisterNewDataListType( eDataType.ArenaRankData				, new ArenaRankDataList()				, typeof(ArenaRankData)	);


			RegisterNewDataListType( eDataType.ArenaMatchingRangeData		, new ArenaMatchingRangeDataList()		, typeof(ArenaMatchingRangeData)	);


			RegisterNewDataListType( eDataType.ArenaRankRewardData			, new MultiDataList()					, typeof(ArenaRankRewardData)	);


			// RankingIndividualData is shared by the top and my-rank individual entries, so each
			// must be filled with its explicit key.
			RegisterNewDataListType( eDataType.RankingIndividualTopData		, new MultiDataList()    				, typeof(RankingIndividualData)			);


			RegisterNewDataListType( eDataType.RankingIndividualMyData		, new MultiDataList()    				, typeof(RankingIndividualData)			);


			// RankingGuildData is registered six times: for RankingGuildTopData,
			// RankingGuildMyData and the four RankingGuildEvent entries further down. Type-based
			// AddData cannot choose between them.
			RegisterNewDataListType( eDataType.RankingGuildTopData			, new MultiDataList()    				, typeof(RankingGuildData)			);


			RegisterNewDataListType( eDataType.RankingGuildMyData			, new MultiDataList()    				, typeof(RankingGuildData)			);
			

			RegisterNewDataListType( eDataType.CardCompositeTablesMasterData, new CardCompositeTablesMasterDataList(), typeof(CardCompositeTablesMasterData));


			RegisterNewDataListType( eDataType.CardLimitbreakTablesMasterData, new CardLimitbreakTablesMasterDataList(), typeof(CardLimitbreakTablesMasterData));
			

			// GuildDonateData is shared with ChatMyCardRequestData. It sits in a MultiDataList
			// here and in a SingleDataList there.
			RegisterNewDataListType( eDataType.GuildDonateInfosData			, new MultiDataList()    				, typeof(GuildDonateData)			);


			// This is the single-record counterpart of the GuildDonateData entry above; use the
			// explicit key to reach it.
			RegisterNewDataListType( eDataType.ChatMyCardRequestData		, new SingleDataList()    				, typeof(GuildDonateData)			);


			RegisterNewDataListType( eDataType.ChatMyCardDonateData			, new SingleDataList()    				, typeof(GuildDonateResultData)		);


			// Bingo frames use a dedicated list class, while the bingo missions use MultiDataList
			// with the BingoMissionsData type.
			RegisterNewDataListType( eDataType.BingoFramesData				, new BingoFramesDataList()				, typeof(BingoFramesData)			);


			RegisterNewDataListType( eDataType.BingoMissionData				, new MultiDataList()    				, typeof(BingoMissionsData)			);


			RegisterNewDataListType( eDataType.UserBingoMissionData			, new SingleDataList()					, typeof(UserBingoMissionData)			);


			RegisterNewDataListType( eDataType.UserDonateInfo				, new SingleDataList()					, typeof(UserDonateData)			);


			RegisterNewDataListType( eDataType.SkipTreasuresData			, new MultiDataList()					, typeof(SkipTreasuresData)			);


            // This entry's element type is SkipTreasureBoxData, distinct from SkipTreasuresData
            // one entry above, so the two route separately by type.
            RegisterNewDataListType( eDataType.SkipTreasureBoxData          , new SingleDataList()                  , typeof(SkipTreasureBoxData)      );

            RegisterNewDataListType( eDataType.ExchangeMaterialTablesMasterData, new MultiDataList()                , typeof(ExchangeMaterialTablesMasterData));

            RegisterNewDataListType( eDataType.TitleMasterData              , new SingleDataList()					, typeof(TitleMasterData)     );

            RegisterNewDataListType( eDataType.IconMasterData               , new SingleDataList()					, typeof(IconMasterData)      );

            RegisterNewDataListType( eDataType.UserTitleData                , new SingleDataList()					, typeof(UserTitleData)       );

            RegisterNewDataListType( eDataType.UserIconData                 , new SingleDataList()					, typeof(UserIconData)        );

            RegisterNewDataListType( eDataType.CardDonationMasterData       , new MultiDataList()					, typeof(CardDonationMasterData));

			// The enum member and record type share the capitalisation PurChaseHistoryData, which
			// type-based routing matches exactly.
			RegisterNewDataListType( eDataType.PurChaseHistoryData			, new SingleDataList()					, typeof(PurChaseHistoryData) );


			// Guild event entries each register their own element type, for example GuildEventBase
			// for GuildEvent, so these six MultiDataList entries and the one SingleDataList do not
			// collide in GetDataType.
			RegisterNewDataListType( eDataType.GuildEvent					, new MultiDataList()					, typeof(GuildEventBase)	);
			RegisterNewDataListType( eDataType.GuildEventAchievementRewards	, new MultiDataList()					, typeof(GuildEventAchievementReward)	);
			// The member-achievement and member-ranking entries are registered before
			// GuildEventRankingRewards, unlike their enum order; keyed lookups are unaffected.
			RegisterNewDataListType( eDataType.GuildEventMemberAchievementRewards, new MultiDataList()				, typeof(GuildEventMemberAchievementReward)	);
			RegisterNewDataListType( eDataType.GuildEventMemberRankingRewards	, new MultiDataList()				, typeof(GuildEventMemberRankingReward)	);
			RegisterNewDataListType( eDataType.GuildEventRankingRewards		, new MultiDataList()				, typeof(GuildEventRankingReward)	);
			RegisterNewDataListType( eDataType.GuildEventRewardTables		, new MultiDataList()				, typeof(GuildEventRewardTable)	);
			// GuildEventInfo is both the enum member and the record type, held as a single entry.
			RegisterNewDataListType( eDataType.GuildEventInfo				, new SingleDataList()				, typeof(GuildEventInfo)	);


            // WebViewPageMasterData is keyed by WebViewPageData records and uses WebViewPageList.
            RegisterNewDataListType(eDataType.WebViewPageMasterData, new WebViewPageList(), typeof(WebViewPageData));

            RegisterNewDataListType(eDataType.CardPricesMasterData, new CardPricesList(), typeof(CardPricesData));

			// Unlike RankingIndividualTopData, the individual guild-event rankings register
			// RankingGuildData, so they share an element type with the guild rankings. All six
			// RankingGuildData entries need explicit keys.
			RegisterNewDataListType( eDataType.RankingGuildEventIndividualTopData, new MultiDataList()   			, typeof(RankingGuildData)			);
			RegisterNewDataListType( eDataType.RankingGuildEventIndividualMyData, new MultiDataList()    			, typeof(RankingGuildData)			);
			RegisterNewDataListType( eDataType.RankingGuildEventTopData		, new MultiDataList()    				, typeof(RankingGuildData)			);
			RegisterNewDataListType( eDataType.RankingGuildEventMyData		, new MultiDataList()    				, typeof(RankingGuildData)			);

			// The two open-reward entries register different types, GuildOpenReward_TreasureBox
			// and GuildOpenRewards_Ranking, so each can be routed by type.
			RegisterNewDataListType( eDataType.GuildsOpenRewardGuildAchievement, new MultiDataList()				, typeof(GuildOpenReward_TreasureBox)	);
			RegisterNewDataListType( eDataType.GuildsOpenRewardRankingAchievement, new MultiDataList()				, typeof(GuildOpenRewards_Ranking)		);
			// GuildMimicBattleData and GuildMimicBattleChatInfo are distinct types, one held in a
			// single container and one in a list.
			RegisterNewDataListType( eDataType.GuildMimicBattle				, new SingleDataList()					, typeof(GuildMimicBattleData)			);
			RegisterNewDataListType( eDataType.ChatMimicBattleInfos			, new MultiDataList()					, typeof(GuildMimicBattleChatInfo)			);


			// UnitLocationMasterData is registered with a record type of the same name in a
			// MultiDataList.
			RegisterNewDataListType( eDataType.UnitLocationMasterData		, new MultiDataList()    				, typeof(UnitLocationMasterData)	);

			RegisterNewDataListType( eDataType.ArenaStatusData				, new SingleDataList()					, typeof(ArenaStatusData)  );

            // The single-ability material master stores SingleAbilityMaterialsMasterData in a
            // SingleDataList.
            RegisterNewDataListType( eDataType.SingleAbilityMaterialMaster  ,
                                     new SingleDataList()                   ,
                                     typeof(SingleAbilityMaterialsMasterData)   );

            // The level table is the only one of the ability and lord power-up entries here with a
            // dedicated list class.
            RegisterNewDataListType( eDataType.SingleAbilityLevelTableMaster,
                                     new SingleAbilityLevelTablesList()     ,
                                     typeof(SingleAbilityLevelTablesMasterData));

            RegisterNewDataListType( eDataType.UserSingleAbilityMaterialData,
                                     new SingleDataList()                   ,
                                     typeof(UserSingleAbilityMaterials)     );


            // LordMaterialMaster is keyed by LordPowerUpMaterialsMasterData, not by a type named
            // after the member.
            RegisterNewDataListType( eDataType.LordMaterialMaster           ,
                                     new SingleDataList()                   ,
                                     typeof(LordPowerUpMaterialsMasterData)     );

            RegisterNewDataListType( eDataType.LordPowerUpTableMaster        ,
                                     new SingleDataList()                   ,
                                     typeof(LordPowerUpTableMasterData)         );

            // UserLordPowerUpMaterialData stores UserLordMaterialsData records.
            RegisterNewDataListType( eDataType.UserLordPowerUpMaterialData   ,
                                     new SingleDataList()                    ,
                                     typeof(UserLordMaterialsData)           );

            // VermillionStonesMasterData uses its own VermillionStonesList container.
            RegisterNewDataListType( eDataType.VermillionStonesMasterData   ,
                                     new VermillionStonesList()             ,
                                     typeof(VermillionStonesMasterData)     );
			// BattleCpuData is held as a single record of the same-named type.
			RegisterNewDataListType( eDataType.BattleCpuData				, new SingleDataList(), typeof( BattleCpuData )			);
			RegisterNewDataListType(eDataType.GuildEmblemData				, new MultiDataList(), typeof(GuildEmblemData));

			RegisterNewDataListType( eDataType.GoldBonusesData			, new SingleDataList(), typeof(GoldBonusesData));

			// Premium login bonus details and login reward masters use dedicated list classes.
			RegisterNewDataListType(eDataType.PremiumLoginBonusesDetailsMasterData		, new PremiumLoginBonusesDetailsMasterList(), typeof(PremiumLoginBonusesDetailsMasterData));

			RegisterNewDataListType(eDataType.LoginRewardMasterData				, new LoginRewardMasterList(), typeof(LoginRewardMasterData));






			// ShopPremiumData, ShopDailyData and ShopRefreshData are registered far from the other
			// shop entries; registration order has no effect on keyed lookup.
			RegisterNewDataListType(eDataType.ShopPremiumData					, new SingleDataList()					, typeof(ShopPremiumData));

			RegisterNewDataListType(eDataType.ShopDailyData						, new MultiDataList()					, typeof(ShopDailyData));

			RegisterNewDataListType(eDataType.ShopRefreshData					, new SingleDataList()					, typeof(ShopRefreshData));


		
			RegisterNewDataListType(eDataType.APIConfigResponseData		, new SingleDataList(),				typeof(APIConfigResponseData));

			RegisterNewDataListType(eDataType.ArcanaRecoveryData		, new SingleDataList(),				typeof(ArcanaRecoveryData));

			// ItemSummaryData is keyed by ItemSummariesMasterData records.
			RegisterNewDataListType(eDataType.ItemSummaryData			, new SingleDataList(),				typeof(ItemSummariesMasterData));


			RegisterNewDataListType( eDataType.TrophyCompletedCountData, new SingleDataList(),				typeof(TrophyCompletedCountData));


			// AchievementData is a MultiDataList of the same-named type.
			RegisterNewDataListType(eDataType.AchievementData,			new MultiDataList(),
										typeof(AchievementData));

			// This is the third GuildBase entry, in a SingleDataList, and it needs its explicit
			// key.
			RegisterNewDataListType(eDataType.FriendGuildData,			new SingleDataList(),				typeof(GuildBase));

			RegisterNewDataListType(eDataType.FriendGuildMemberData,	new MultiDataList(),				typeof(GuildMember));

			// GuildBoardReplayData is also the element type of the GuildBoardReplayData entry
			// below. This one is a SingleDataList and that one is a MultiDataList, so explicit
			// keys are needed.
			RegisterNewDataListType(eDataType.UserReplayData, new SingleDataList(), typeof(GuildBoardReplayData));
			RegisterNewDataListType(eDataType.PickupReplayData, new MultiDataList(), typeof(PickupReplayData));
			RegisterNewDataListType(eDataType.BattleEventAchievementRewardData, new MultiDataList(), typeof(BattleEventAchievementRewardData));
			RegisterNewDataListType(eDataType.BattleEventRewardTableData, new MultiDataList(), typeof(BattleEventRewardTableData));

			// InformationGetData registers typeof(BattleGetData), the same type as the
			// BattleGetData entry. For example, AddData(new BattleGetData[]{ g }) reaches only
			// whichever entry the GetDataType scan meets first.
			RegisterNewDataListType(eDataType.InformationGetData, new InformationList(), typeof(BattleGetData));
			RegisterNewDataListType(eDataType.EventConditionData, new MultiDataList(), typeof(EventConditionData));
			RegisterNewDataListType(eDataType.EventBattleData, new MultiDataList(), typeof(EventBattleData));
			RegisterNewDataListType(eDataType.EventData, new MultiDataList(), typeof(EventData));

			RegisterNewDataListType(eDataType.CampaignData, new MultiDataList(), typeof(CampaignData));

			RegisterNewDataListType(eDataType.ColiseumMatchingRangeMasterData, new MultiDataList(), typeof(ColiseumMatchingRangeMasterData));
			RegisterNewDataListType(eDataType.UserColiseumData, new MultiDataList(), typeof(UserColiseumData));

			RegisterNewDataListType(eDataType.StaticDeckMasterData,			new MultiDataList(),	typeof(StaticDeckMasterData));

			// This is the second GuildBoardReplayData entry; see UserReplayData above.
			RegisterNewDataListType(eDataType.GuildBoardReplayData,			new MultiDataList(),	typeof(GuildBoardReplayData));//ギルドリプレイデータ
			RegisterNewDataListType(eDataType.SoulOverflowData, new SingleDataList(), typeof(SoulOverflowData));//宵の器情報
			RegisterNewDataListType(eDataType.ResultCrushFortBonusData, new SingleDataList(), typeof(ResultCrushFortBonusData));
			RegisterNewDataListType(eDataType.StaticDeckData, new StaticDeckList(), typeof(StaticDeckData));
            RegisterNewDataListType(eDataType.ShopExchangeProductData			, new MultiDataList()					, typeof(ShopExchangeProductData));
            RegisterNewDataListType(eDataType.ShopExchangeData					, new MultiDataList()					, typeof(ShopExchangeData));
            // This is the last of the eight TreasureBoxData entries, and it also needs its
            // explicit key.
            RegisterNewDataListType(eDataType.ShopExchangeTreasureData			, new MultiDataList()					, typeof(TreasureBoxData));

			RegisterNewDataListType(eDataType.BattleMaintenanceData           ,                   new MultiDataList()                   , typeof(BattleMaintenanceData));
			RegisterNewDataListType(eDataType.SkinMasterData,				new MultiDataList(),	typeof(SkinMasterData));

			RegisterNewDataListType(eDataType.ReplayLogData, new MultiDataList(), typeof(ReplayLogData));

			RegisterNewDataListType(eDataType.EventMatchingRangeMasterData, new MultiDataList(), typeof(EventMatchingRangeMasterData));

			RegisterNewDataListType(eDataType.UserSkinData,					new MultiDataList(),	typeof(UserSkinData));

			RegisterNewDataListType(eDataType.EventPageData,				new SingleDataList(),	typeof(EventPageData));
            
            RegisterNewDataListType(eDataType.ReplayUrlData,				new SingleDataList(),	typeof(ReplayUrlData));

			// GuildChatTokenData is declared mid-enum but registered last; only the key matters
			// for lookup.
			RegisterNewDataListType( eDataType.GuildChatTokenData				, new SingleDataList()					, typeof(GuildChatTokenData)	);	// ギルドチャットの認証トークン
		}

		//----------------------
		//		インスタンス	
		//----------------------
		public static ServerDataPool Instance
		{
			// The pool is created on the first read and reused afterwards. The constructor is
			// public, so a pool made with new is a separate, independently filled instance that
			// Instance never returns.
			get
			{
				if ( m_instance == null )
				{
					m_instance = new ServerDataPool();
				}
				return m_instance;
			}
		}

		//----------------------
		//		リスト取得		
		//----------------------
		public AbstractList GetList( eDataType dataType )
		{
			// GetList returns null instead of throwing, so callers must check the result before
			// use.
			if( m_dicDataList == null )
			{
				return null;
			}

			// A key absent from the table, such as None, yields null rather than a
			// KeyNotFoundException.
			if( !m_dicDataList.ContainsKey( dataType ) || m_dicDataList[dataType] == null )
			{
				return null;
			}

			// This is the live container, so clearing or filling it through the returned reference
			// changes what every other reader sees.
			return m_dicDataList[dataType].list;
		}

		/// <summary>
		/// Resolves through GetDataType, so an unregistered type falls to None and gives null. For
		/// an element type shared by several entries, the container returned is whichever entry
		/// GetDataType finds first.
		/// </summary>
		public AbstractList GetList( Type dataType )
		{
			return GetList( GetDataType( dataType ) );
		}

		/// <summary>
		/// This is a reverse lookup from a CLR type to its eDataType by linear scan over every
		/// entry. The cost grows with the number of registrations, and the scan runs on every
		/// type-based AddData and GetList call.
		/// </summary>
		public eDataType GetDataType( Type type )
		{
			if( m_dicDataList == null )
			{
				return eDataType.None;
			}

			// Callers may pass an array type directly: typeof(UserCardData[]) is reduced to
			// UserCardData before comparison. Only one level is unwrapped, so UserCardData[][]
			// becomes UserCardData[] and matches nothing. The type must not be null, because
			// IsArray is read on it directly.
			if( type.IsArray )
			{
				type = type.GetElementType();
			}

			// Dictionary enumeration order is not specified, so when several entries register the
			// same type, this code does not define which match is chosen. The first match ends the
			// scan.
			foreach( var pair in m_dicDataList )
			{
				// Exact Type equality is used, so a subclass of a registered type, or AbstractData
				// itself, does not match.
				if( pair.Value.dataType == type )
				{
					// The entry is re-read through its own stored key. The result equals
					// pair.Value.type, because RegisterNewDataListType stores the same value as
					// both key and type.
					return m_dicDataList[ pair.Value.type ].type;
				}
			}

			return eDataType.None;
		}

		//----------------------
		//		リスト削除		
		//----------------------
		public void Clear( eDataType type )
		{
			// Only registered types may be passed. The result of GetList is used without a null
			// check, so None or another unregistered member ends in a NullReferenceException.
			GetList( type ).Clear();
		}

		//--------------------------------
		//		データを追加し、ソート		
		//--------------------------------
		public void AddData( AbstractData data )
		{
			if( data == null )
			{
				return;
			}

			// Uses the record's runtime type, so a UserCardData passed as AbstractData still
			// resolves to UserCardData. A null record has already returned above.
			eDataType type = GetDataType( data.GetType() );
			if( type == eDataType.None )
			{
				return;
			}

			AddData( type , data );
		}
		public void AddData( AbstractData[] datas )
		{
			if( datas == null )
			{
				return;
			}

			// datas.GetType() is the array's runtime type, not the types of its elements. A
			// UserCardData[] passed as AbstractData[] resolves through the element type
			// UserCardData. An array built as new AbstractData[]{ card } has element type
			// AbstractData, matches nothing, and is dropped without error.
			eDataType type = GetDataType( datas.GetType() );
			if( type == eDataType.None )
			{
				return;
			}

			AddData( type, datas );
		}

		public void AddData( Type type, AbstractData[] datas )
		{
			if( datas == null )
			{
				return;
			}

			// This overload lets the caller name the element type when the array's own runtime
			// type is AbstractData[]. Array types are unwrapped by GetDataType, and an unmatched
			// type is not checked here but becomes a no-op inside the eDataType overload.
			AddData( GetDataType( type ), datas );
		}

		public void AddData( eDataType type, AbstractData data )
		{
			if( data == null )
			{
				return;
			}

			// The single record is wrapped in a new AbstractData[] of length one, so the
			// container's SetData always receives an array.
			AddData( type , new AbstractData[]{ data } );
		}

		public void AddData( eDataType type , AbstractData[] datas )
		{
			// All other AddData overloads funnel into this one, so the timestamp rule below
			// applies to every store.
			if( m_dicDataList == null || datas == null )
			{
				return;
			}

			// An empty array returns before SetData, so the container keeps its existing records
			// and its updateSyncTime stays unchanged.
			if( datas.Length == 0 )
			{
				return;
			}

			// The loop scans for the entry whose stored type matches instead of indexing by key.
			// It reaches the same entry, and an unregistered type finds nothing and stores
			// nothing.
			foreach( var pair in m_dicDataList )
			{
				if( pair.Value.type == type )
				{
					// The array reference is handed over as is. The container's SetData decides
					// whether existing contents are replaced or merged.
					pair.Value.list.SetData( datas );
					// The timestamp is set after SetData, so if SetData throws, the previous
					// updateSyncTime remains.
					pair.Value.list.updateSyncTime = ServerSyncTimeUtil.SyncUtcTime;	// 取得データの保存日時を保存しておく
					// Keys are unique, so at most one entry can match and the scan can stop.
					break;
				}
			}
		}

		//--------------------------------
		//		リストを登録		
		//--------------------------------
		private void RegisterNewDataListType( eDataType type, AbstractList list , Type dataType )
		{
			DataList newDataList = new DataList ();
			newDataList.type = type;
			newDataList.list = list;
			newDataList.dataType = dataType;
			// Dictionary.Add throws ArgumentException on a duplicate key, so each eDataType can be
			// registered only once. This is the only place entries enter the table.
			m_dicDataList.Add (type, newDataList);
		}
	}
}
