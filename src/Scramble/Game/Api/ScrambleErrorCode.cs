/*
 * Gathers the error codes a server reply can carry as string constants, so handlers such as
 * ShareReplayRequestJob.OnErrorResponce can switch on a parsed ErrorCode. Matching is by exact
 * string, which is why the values keep their mixed forms: six-character codes starting with E,
 * bare three-digit numbers and one word code. Because the fields are const, each value is compiled
 * into the code that reads it, so a changed value takes effect only where that code is rebuilt.
 */
using UnityEngine;

namespace Scramble.Game.Api{
	/// <summary>
	/// エラー種別クラス
	/// </summary>
	public class ScrambleErrorCode{
		/// <summary>
		/// Compared as text like the rest, so a reply carrying 00, or a number instead of the
		/// string 0, would not match it.
		/// </summary>
		public const string SUCCESS						= "0";
		public const string ERROR_SYSTEM_ERROR			= "E09999";
		public const string ERROR_NOTFOUND_USER			= "E20101";
		public const string ERROR_TIME_OUT				= "E10002";
		public const string ERROR_BAN					= "E10003";
		public const string ERROR_APP_VERSION			= "E10010";
		public const string ERROR_MAINTENANCE			= "E11001";
		public const string ERROR_TAKEOVER				= "";
		public const string ERROR_COMPETITION_MAINTENANCE	= "E20402";
		
		/// <summary>
		/// The friend codes 501 through 509 have no E prefix; a reply must carry these exact three
		/// digits to match.
		/// </summary>
		public const string ERROR_USER_NOT_FOUND		= "501"; 			// ユーザーが見つからない
		public const string ERROR_MY_FRIEND_UPPER_LIMIT	= "502"; 			// 自分のフレンドが上限を超える
		public const string ERROR_OTHER_FRIEND_UPPER_LIMIT = "503"; 		// オリジンのフレンドが超える
		public const string ERROR_REQUEST_USER_NOT_FOUND = "504"; 			// リクエストを送っているユーザが見つからない。もしくはリクエストに含まれているユーザが見つからない。
		public const string ERROR_NOT_REQUEST			= "505"; 			// フレンドリクエストを受けていない
		public const string ERROR_FRIEND_ALL_AUTHORIZE	= "506"; 			// 自分のフレンドの人数が上限を超える
		public const string ERROR_FRIEND_ALL_REJECTS	= "507"; 			// 対象のフレンドの人数が上限を超える
		public const string ERROR_REJECT_NOT_REQUEST	= "508"; 			// 対象者がリクエストが存在しない（過去分削除タスク実行済み場合）
		public const string ERROR_NOT_FRIEND			= "509"; 			// 対象はフレンドではない
		public const string ERROR_NOT_CHANGE_LOCK		= "E20201"; 		// ロック変更に失敗
		public const string ERROR_NEW_LOGIN_DATE		= "E10012"; 		// ログイン判定に失敗
		public const string ERROR_NOT_SELL_CARD			= "E20202"; 		// カードの売却に失敗
		public const string ERROR_NOT_POWER_UP_CARD		= "E20203"; 		// 素材の入力が超過（強化）
		public const string ERROR_NOT_EVOLUTION_CARD	= "E20204"; 		// 素材の入力が超過（進化）
		/// <summary>
		/// A word rather than a number, matched exactly as written, letter case included.
		/// </summary>
		public const string ERROR_SHORTAGE_GOLD			= "gold_shortage_error"; 	// gold不足
		public const string ERROR_MY_BOX_UPPER_LIMIT	= "E20601";
		public const string ERROR_DISABLE_WORD			= "E20102";
		public const string ERROR_LOCAL_CONNECTING		= "E30000";
		public const string ERROR_JSON_PARSE			= "E30001";
		public const string ERROR_HASH_CHECK			= "E30002";
		public const string ERROR_MASTER_IS_OLD_CHECK	= "E30003";


		public const string ERROR_GUILD_CREATE_NO_ENOUGH_MONEY	= "E20104"; 			// ギルド作成に必要なmoneyが足りない
		public const string ERROR_GUILD_IS_GUILD_MEMBER			= "E21201"; 			// ギルドメンバーである
		public const string ERROR_GUILD_NOT_EXIST				= "E21234"; 			// ギルドが存在しない
		public const string ERROR_DISABLE_CHANGE_GUILD_MEMBER_IN_EVENT			= "E21235";
		public const string ERROR_GUILD_MAX_MEMBER				= "E21203"; 			// ギルドメンバーが上限
		public const string ERROR_GUILD_ALREADY_APPLY			= "E21204"; 			// 既に申請中
		/// <summary>
		/// E21206 is also the value of ERROR_GUILD_MEMBER_AUTH_CHANGE_NO_GUILD and
		/// ERROR_DONATE_ERROR_CANT_DONATE_SELF, so a received code cannot show which of the three
		/// was meant. A single switch may use only one of them as a case label, because C# rejects
		/// duplicate case values.
		/// </summary>
		public const string ERROR_GUILD_NO_ENOUGH_POINT			= "E21206";
		public const string ERROR_NOT_GUILD_MEMBER			    = "E21202"; 			// ギルドメンバーではない
		public const string ERROR_GUILD_MEMBER_AUTH_CHANGE_NO_AUTH    = "E21207";           // 昇格降格対象者のメンバーではない・自分で昇格降格を行おうとしていないか・認証レベルが低い
		/// <summary>
		/// Same value as ERROR_GUILD_NO_ENOUGH_POINT; see the note there.
		/// </summary>
		public const string ERROR_GUILD_MEMBER_AUTH_CHANGE_NO_GUILD	  = "E21206";			// 変化先のギルドが存在しない
		public const string ERROR_GUILD_MEMBER_AUTH_CHANGE_PROMOTION_DISABLE  = "E21208";   // ギルドマスターへの昇格は不可能
		public const string ERROR_GUILD_MEMBER_AUTH_CHANGE_RELEGATION_DISABLE = "E21209";   // 降格対象者が リーダー じゃない などの場合の降格処理は不可能
		public const string ERROR_GUILD_EVENT_OUT_OF_PERIOD     = "E21221";                 // ギルドイベント 期間外
		public const string ERROR_GUILD_EVENT_BEING_HELD     = "E21225";                    // ギルドイベント 開催中
		public const string ERROR_GUILD_EVENT_NOT_JOINED        = "E21223";                 // ギルドイベント 未参加
		public const string ERROR_GUILD_EVENT_ALREADY_GOT_REWARD= "E21222";                 // ギルドイベント 報酬受け取り済み
		public const string ERROR_GUILD_EVENT_NOT_EXIST_REWARD  = "E21224";                 // ギルドイベント 報酬なし
		public const string ERROR_GUILD_JOIN_NOT_ENOUGH_RATE    = "E21230";                 // ギルドイベント 加入率 未満
		public const string ERROR_GUILD_CARD_DONATE_MUTLI_ERROR = "E21236";                 // ギルドカード寄付 多重
		public const string SERVER_BUSY_ON_JOIN_LEAVE           = "E21238";                 // ギルド変更専用 多重エラー

		//身代わりバトル関連
		public const string ERROR_GUILD_MIMIC_BATTLE_IN_RECRUIT = "E20226";					// 既に身代わりバトルを募集している
		public const string ERROR_GUILD_MIMIC_BATTLE_NO_RECRUIT = "E21227";					// 指定した招待状が有効ではない
		public const string ERROR_GUILD_MIMIC_BATTLE_IN_BATTLE	= "E21229";					// 相手が他の身代わりバトル中
		public const string ERROR_GUILD_MIMIC_BATTLE_VS_SELF	= "E21228";					// 自分の招待状に自分で回答した

		/// <summary>
		/// ShareReplayRequestJob treats this code like ERROR_DISABLE_WORD: it sets
		/// Apis.m_isDisableWord, shows a normal error dialog with the server message and aborts the
		/// HTTP manager instead of running the base error handling.
		/// </summary>
		public const string ERROR_NULL_INPUT               = "E21232";                      // invaild 文字入力
		/// <summary>
		/// ShareReplayRequestJob gives this code no special treatment; it falls through to the base
		/// error handling.
		/// </summary>
		public const string ERROR_POST_CHAT_NULL_INPUT     = "E21205";                      // チャットの空文字

		//募集関連
		public const string ERROR_DONATE_IN_PROCESSING			 = "E21212";				// 既に募集中
		public const string ERROR_DONATE_ERROR_CHAT_MSG    		 = "E21210";                // ギルドに所属していない
		public const string ERROR_IS_OTHER_GUILD_MEMBER    		 = "E21211";                // 他のギルドのメンバー
		public const string ERROR_DONATE_ERROR_CHAT_MSG2   		 = "E21215";				// 対象外のカード
		public const string ERROR_DONATE_ERROR_OVER_HOLD_NUMBER  = "E21217";				// 持ち数が上限
		/// <summary>
		/// Same value as ERROR_GUILD_NO_ENOUGH_POINT, so it cannot sit in one switch next to that
		/// constant.
		/// </summary>
		public const string ERROR_DONATE_ERROR_CANT_DONATE_SELF  = "E21206"; 				// 自分に寄附できない
		public const string ERROR_DONATE_ERROR_TARGET_USER_NOT_HOLD = "E21213";				// 持っていないカード
		public const string ERROR_DONATE_ERROR_NO_ENOUGH_MEDAL   = "E21219";
		public const string ERROR_DONATE_ERROR_OVER_REQIEST_COUNT = "E21218";				// 既に寄附リクエストを送っている

		public const string ERROR_GACHA_ROLL                     = "E21102";                // ガチャのroll
		public const string ERROR_EVENT_QUEST_EXPIRED            = "E20301";                // イベントクエスト 有効期限切れ

		// 交換所関連
		public const string ERROR_INVALID_BUY_COUNT_PARAMATER   = "E21905";	// 引数にbuy_countが存在しない・無効な値
		public const string ERROR_TERM                    = "E21901";				// 交換品の交換条件を満たしていない
		public const string ERROR_OVER_BUY_COUNT          = "E21902";				// 交換品の所持数を超えている
		public const string ERROR_LACK_TRADE_PROSSESSION  = "E21903";				// 交換品を交換するための所持品が足りない
	}
}
