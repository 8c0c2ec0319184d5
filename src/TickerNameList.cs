/*
 * Maps each TickerArea screen id to a slash-separated path string and uses that path to filter
 * ticker entries held by ServerDataPool. The dictionary is static and built lazily by
 * CreateTickerList on the first GetTickerData call, then reused by every later call. GetTickerData
 * searches the pool's TickerList for entries whose "display_target" equals the mapped path, so a
 * screen gets a ticker only when the server data names exactly that path.
 */
using UnityEngine;
using System.Collections.Generic;
using Scramble.Lib.Api;
using Scramble.Game.Master;

/// <summary>
/// ティッカーID名リスト
/// </summary>
public class TickerNameList : MonoBehaviour
{
	// ティッカーの登録ID一覧 VieweToolに表示する名前
	public enum TickerArea
	{
		/// <summary>
		/// Values run implicitly from NONE = 0 upward, so inserting a member shifts every later
		/// value; Unity stores serialized enum fields as integers, so existing inspector settings
		/// would then point at other areas.
		/// </summary>
		NONE = 0,					// なし
		HOME,						// ホーム
		HOME_GIFT,					// ホーム_プレゼントボックス
		HOME_TROPHY,				// ホーム_称号
		HOME_NOTICE,				// ホーム_キャンペーン速報
		HOME_MENU_ITEM,				// ホーム_メニュー_所持アイテム
		HOME_MENU_STORY,			// ホーム_メニュー_解放したストーリー
		HOME_MENU_BATTLEREPLAY,		// ホーム_メニュー_バトルリプレイ
		HOME_MENU_BATTLEHISTORY,	// ホーム_メニュー_バトル履歴
		HOME_MENU_BATTLEHISTORY_NOON,	// ホーム_メニュー_バトル履歴_ヌーン
		HOME_MENU_BATTLEHISTORY_DETAIL,	// ホーム_メニュー_バトル履歴_詳細
		HOME_MENU_BATTLEHISTYRY_OPPONENT,	// ホーム_メニュー_バトル履歴_対戦相手
		HOME_MENU_RANKINGHISTORY,	// ホーム_メニュー_ランキング成績
		HOME_MENU_OPTIONS,			// ホーム_メニュー_オプション設定
		HOME_MENU_GAMEEXPLAIN_LARGECATEGORY,	// ホーム_メニュー_ゲーム説明_大項目
		HOME_MENU_GAMEEXPLAIN_SMALLCATEGORY,	// ホーム_メニュー_ゲーム説明_小項目
		HOME_MENU_GAMEEXPLAIN_GAMEEXPLAIN,	// ホーム_メニュー_ゲーム説明
		HOME_MENU_OTHERTOP,			// ホーム_メニュー_その他
		HOME_MENU_CHANGEUSERNAME,	// ホーム_メニュー_ユーザー名変更
		HOME_MENU_OTHERTOP_FAQ,		// ホーム_メニュー_その他_FAQ
		HOME_BATTLE,				// ホーム_バトル
		HOME_BATTLE_RANKING,		// ホーム_バトル_ランキング報酬
		HOME_BATTLE_RANKING_REWARD,	// ホーム_バトル_今週のランキング報酬

		WORLD,						// ワールド
		WORLD_AREA,					// ワールド_エリア
		WORLD_QUEST,				// ワールド_エリア_クエスト
		WORLD_FRIEND,				// ワールド_エリア_クエスト_フレンド選択
		WORLD_EVENTTOP,				// ワールド_イベント
		WORLD_EVENT,				// ワールド_イベント_イベントクエスト

		PLAYER,						// プレイヤー
		PLAYER_TITLE,				// プレイヤー_称号
		PLAYER_WEAPON,				// プレイヤー_所持兵装
		PLAYER_SALEWEAPON,			// プレイヤー_残骸譲渡
		PLAYER_US,					// プレイヤー_英国連合
		PLAYER_ROAD,				// プレイヤー_ロード

		SERVANT_EDITDECK,			// 使徒_デッキ編集
		SERVANT_POWERUP,			// 使徒_強化
		SERVANT_EVOLUTION,			// 使徒_覚醒
		SERVANT_SALE,				// 使徒_譲渡
		SERVANT_OWNLIST,			// 使徒_所持使徒
		SERVANT_ENCYCLOPEDIA,		// 使徒_百科事典

		SHOP_VARMILIONSTONE,		// ショップ_煌石
		SHOP_ITEM,					// ショップ_独占契約

		GACHA,						// ガチャ

		FRIEND_LIST,				// フレンド_リスト
		FRIEND_APPROVE,				// フレンド_申請
		FRIEND_SEARCH,				// フレンド_マッチング
		FRIEND_NOON,				// フレンド_ヌーン
	}
	/// <summary>
	/// Static and shared by every instance; it stays null until the first lookup and is then kept
	/// and reused.
	/// </summary>
	private static Dictionary<TickerArea, string> m_ticker = null;


	/// <summary>
	/// ティッカーリストの生成
	/// </summary>
	private static void CreateTickerList()
	{
		// Returns at once after the first build, so the table is filled only once while m_ticker
		// stays set.
		if (null != m_ticker)
		{
			return;
		}

		// インスタンス
		m_ticker = new Dictionary<TickerArea, string>();

		// 登録開始
		m_ticker.Add(TickerArea.NONE, string.Empty);
		// Every TickerArea member gets exactly one entry, so indexing with any declared member
		// succeeds; NONE maps to an empty string.
		m_ticker.Add(TickerArea.HOME, "Home");
		m_ticker.Add(TickerArea.HOME_GIFT, "Home/GiftBox");
		m_ticker.Add(TickerArea.HOME_TROPHY, "Home/Trophy");
		m_ticker.Add(TickerArea.HOME_NOTICE, "Home/Notice");
		m_ticker.Add(TickerArea.HOME_MENU_ITEM, "Home/Menu/Item");
		m_ticker.Add(TickerArea.HOME_MENU_STORY, "Home/Menu/Story");
		m_ticker.Add(TickerArea.HOME_MENU_BATTLEREPLAY, "Home/Menu/BattleReplay");
		m_ticker.Add(TickerArea.HOME_MENU_BATTLEHISTORY, "Home/Menu/BattleHistory");
		m_ticker.Add(TickerArea.HOME_MENU_BATTLEHISTORY_NOON, "Home/Menu/BattleHistory/noon");
		m_ticker.Add(TickerArea.HOME_MENU_BATTLEHISTORY_DETAIL, "Home/Menu/BattleHistory/Detail");
		m_ticker.Add(TickerArea.HOME_MENU_BATTLEHISTYRY_OPPONENT, "Home/Menu/BattleHistory/Opponent");
		m_ticker.Add(TickerArea.HOME_MENU_RANKINGHISTORY, "Home/Menu/RankingHistory");
		m_ticker.Add(TickerArea.HOME_MENU_OPTIONS, "Home/Menu/Options");
		m_ticker.Add(TickerArea.HOME_MENU_GAMEEXPLAIN_LARGECATEGORY, "Home/Menu/GameExplain/LargeCategory");
		// Nested screens repeat their parent's path, as the small category path extends the large
		// category one, and each string has to equal the server's display_target value exactly to
		// match.
		m_ticker.Add(TickerArea.HOME_MENU_GAMEEXPLAIN_SMALLCATEGORY, "Home/Menu/GameExplain/LargeCategory/SmallCategory");
		m_ticker.Add(TickerArea.HOME_MENU_GAMEEXPLAIN_GAMEEXPLAIN, "Home/Menu/GameExplain/LargeCategory/SmallCategory/GameExplain");
		m_ticker.Add(TickerArea.HOME_MENU_OTHERTOP, "Home/Menu/OtherTop");
		m_ticker.Add(TickerArea.HOME_MENU_CHANGEUSERNAME, "Home/Menu/OtherTop/ChangeUserName");
		m_ticker.Add(TickerArea.HOME_MENU_OTHERTOP_FAQ, "Home/Menu/Other/FAQ");
		m_ticker.Add(TickerArea.HOME_BATTLE, "Home/SelectBattleMode");
		m_ticker.Add(TickerArea.HOME_BATTLE_RANKING, "Home/SelectBattleMode/Overallranking");
		m_ticker.Add(TickerArea.HOME_BATTLE_RANKING_REWARD, "Home/SelectBattleMode/OverallrankingReward");

		m_ticker.Add(TickerArea.WORLD, "World");
		m_ticker.Add(TickerArea.WORLD_AREA, "World/Area");
		m_ticker.Add(TickerArea.WORLD_QUEST, "World/Area/SelectQuest");
		m_ticker.Add(TickerArea.WORLD_FRIEND, "World/Area/SelectQuest/FriendSelect");
		m_ticker.Add(TickerArea.WORLD_EVENTTOP, "World/Event");
		m_ticker.Add(TickerArea.WORLD_EVENT, "World/Event/SelectEventQuest");

		m_ticker.Add(TickerArea.PLAYER, "Player");
		m_ticker.Add(TickerArea.PLAYER_TITLE, "Player/PlayerTitle");
		m_ticker.Add(TickerArea.PLAYER_WEAPON, "Player/PlayerWeapon");
		m_ticker.Add(TickerArea.PLAYER_SALEWEAPON, "Player/SalePlayerWeapon");
		m_ticker.Add(TickerArea.PLAYER_US, "Player/SelectUS");
		m_ticker.Add(TickerArea.PLAYER_ROAD, "Player/SelectRoad");

		m_ticker.Add(TickerArea.SERVANT_EDITDECK, "Servant/EditDeck");
		m_ticker.Add(TickerArea.SERVANT_POWERUP, "Servant/PowerUp");
		m_ticker.Add(TickerArea.SERVANT_EVOLUTION, "Servant/Evolution");
		m_ticker.Add(TickerArea.SERVANT_SALE, "Servant/Sale");
		m_ticker.Add(TickerArea.SERVANT_OWNLIST, "Servant/OwnList");
		// Path strings do not always follow the enum names, as SERVANT_ENCYCLOPEDIA maps to
		// "Servant/Book", so read the string here rather than deriving it from the name.
		m_ticker.Add(TickerArea.SERVANT_ENCYCLOPEDIA, "Servant/Book");

		m_ticker.Add(TickerArea.SHOP_VARMILIONSTONE, "Shop/VermilionStone");
		m_ticker.Add(TickerArea.SHOP_ITEM, "Shop/ItemStore");

		m_ticker.Add(TickerArea.GACHA, "Gacha");

		m_ticker.Add(TickerArea.FRIEND_LIST, "Friend/FriendList");
		m_ticker.Add(TickerArea.FRIEND_APPROVE, "Friend/ApproveFriend");
		m_ticker.Add(TickerArea.FRIEND_SEARCH, "Friend/SearchFriend");
		m_ticker.Add(TickerArea.FRIEND_NOON, "Friend/NoonFriend");
	}


	/// <summary>
	/// ティッカーデータの取り出し
	/// </summary>
	public static TickerData[] GetTickerData(TickerArea tickerArea)
	{
		// Builds the table if needed before the lookup below relies on it.
		CreateTickerList();
		ServerDataPool serverData = ServerDataPool.Instance;
		// If the pool entry is not a TickerList, "as" yields null and the SearchAll call throws
		// NullReferenceException.
		TickerList tickerList = serverData.GetList(ServerDataPool.eDataType.TickerData) as TickerList;
		// A TickerArea value with no entry, such as an integer cast outside the enum, makes the
		// indexer throw KeyNotFoundException; for HOME_GIFT the search key is "Home/GiftBox".
		TickerData[] tickerData = tickerList.SearchAll("display_target", m_ticker[tickerArea]) as TickerData[];

		// The result is null whenever SearchAll returns something other than a TickerData array,
		// so callers need to check before iterating.
		return tickerData;
	}
}
