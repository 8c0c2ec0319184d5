/*
 * Maps three enums of sound cues (BGM, SE, VOICE) to asset names and passes those names to
 * SoundPool, either to load the asset or to fetch its SoundResource. Each family has its own
 * static dictionary. The dictionary is keyed by the enum member's name as returned by ToString and
 * is built lazily by a Create method that each public call runs first. The category string and the
 * fixed bundle argument "singleassets" travel with every name, so loading and fetching a cue
 * address the same pool entry. Only the BGM fetch changes the returned resource, marking it
 * looping and non-overlapping.
 */
using UnityEngine;
using Norberex.BaseSystem.Sound;
using Scramble.Lib.Sound;
using System.Collections.Generic;

namespace Scramble.Game.Sound
{
	/// <summary>
	/// All state lives in static fields, so once a table is built it lasts as long as the static
	/// class does; nothing here clears or rebuilds it.
	/// </summary>
	public static class SoundNameList
	{
		/// <summary>
		/// These category strings are the second argument of every SoundPool call for their family,
		/// so Load and GetResource for one cue must pass the same one to reach the same pool entry.
		/// </summary>
		public const string CATEGORY_NAME_BGM = "bgm";
		public const string CATEGORY_NAME_SE = "se";
		public const string CATEGORY_NAME_VOICE = "voice";

		/// <summary>
		/// Key is the enum member name (for example "DECIDE"), value is the asset name (for example
		/// "SE_0002"); each field stays null until its Create method first runs.
		/// </summary>
		private static Dictionary<string, string> m_bgm;
		private static Dictionary<string, string> m_se;
		private static Dictionary<string, string> m_voice;

		/// <summary>
		/// The null check at the top makes the build happen only once; without it a second call
		/// would re-Add existing keys and Dictionary.Add would throw ArgumentException.
		/// </summary>
		private static void CreateBGMList()
		{
			if(m_bgm != null)
			{
				return;
			}

			m_bgm = new Dictionary<string, string>();
			// Keys come from ToString rather than the numeric value, so the order of these lines
			// and the enum numbers play no part in lookup; renaming a member renames its key here
			// and in every lookup alike.
			m_bgm.Add( BGM.INGAME_BGM_11_BF_RUINS.ToString(),					"BGM_11_BF_Ruins"				);
			m_bgm.Add( BGM.OUTGAME_BGM_01_MAIN_THEME.ToString(),				"BGM_01_MainTheme"				);
			m_bgm.Add( BGM.OUTGAME_BGM_02_HOME.ToString(),						"BGM_02_Home"					);
			m_bgm.Add( BGM.OUTGAME_BGM_03_SET_FORMATION.ToString(),				"BGM_03_SetFormation"			);
			m_bgm.Add( BGM.BGM_17_RESULT_WIN.ToString(),						"BGM_17_Result_Win"				);
			m_bgm.Add( BGM.BGM_18_RESULT_LOSE.ToString(),						"BGM_18_Result_Lose"			);
			m_bgm.Add( BGM.BGM_20_GACHA.ToString(),								"BGM_20_Gacha"					);
		}

		private static void CreateSEList()
		{
			if(m_se != null)
			{
				return;
			}

			m_se = new Dictionary<string, string>();
			// Keys must be unique but values need not be: DECIDE and GENERAL both play SE_0002,
			// and SKIP, USE_CARD_NG and MANA_POPUP all play SE_0019.
			m_se.Add( SE.DECIDE_STRONG.ToString(),					"SE_0001"	);
			m_se.Add( SE.DECIDE.ToString(),							"SE_0002"	);
			m_se.Add( SE.CANCEL.ToString(),							"SE_0003"	);
			m_se.Add( SE.GENERAL_STRONG.ToString(),					"SE_2027"	);
			m_se.Add( SE.GENERAL.ToString(),						"SE_0002"	);
			m_se.Add( SE.TAB.ToString(),							"SE_0006"	);
			m_se.Add( SE.FLICK.ToString(),							"SE_0004"	);
			m_se.Add( SE.SKIP.ToString(),							"SE_0019"	);
			m_se.Add( SE.INVALID.ToString(),						"SE_0071"	);
			m_se.Add( SE.INVALIDATE_SE_ID.ToString(),				string.Empty	);
			// RANGE_NUMBER_CHANGE has the value 10000 although it sits between 9 and 10 in the
			// enum; that is harmless for this table because only the member name is used as the
			// key.
			m_se.Add( SE.RANGE_NUMBER_CHANGE.ToString(),			"SE_0086"	);
			m_se.Add( SE.START.ToString(),							"SE_0009"	);
			m_se.Add( SE.MANA_BONUS.ToString(),						"SE_0046"	);
			m_se.Add( SE.SUDDEN_DEATH.ToString(),					"SE_0045"	);
			m_se.Add( SE.TIMEUP_COUNT_DOWN.ToString(),				"SE_0020"	);
			m_se.Add( SE.CARD_TOUCH.ToString(),						"SE_1040"	);
			m_se.Add( SE.USE_CARD.ToString(),						"SE_0029"	);
			m_se.Add( SE.STAMP_MENU.ToString(),						"SE_0004"	);
			m_se.Add( SE.POINT_UP.ToString(),						"SE_0021"	);
			m_se.Add( SE.MANA_MAX.ToString(),						"SE_0016"	);
			m_se.Add( SE.LORD_SPELL_RECAST.ToString(),				"SE_0053"	);
			m_se.Add( SE.CAMP_BREAK.ToString(),						"SE_0013"	);
			m_se.Add( SE.FORT_BREAK.ToString(),						"SE_0035"	);
			m_se.Add( SE.IN_RIVER_S.ToString(),						"SE_3001"	);
			m_se.Add( SE.IN_RIVER_M.ToString(),						"SE_3002"	);
			m_se.Add( SE.IN_RIVER_L.ToString(),						"SE_3003"	);
			m_se.Add( SE.DOWN_EFFECT.ToString(),					"SE_2022"	);
			m_se.Add( SE.UP_EFFECT.ToString(),						"SE_2023"	);
			m_se.Add( SE.STATUS_UP.ToString(),						"SE_2047"	);
			m_se.Add( SE.STATUS_DOWN.ToString(),					"SE_2048"	);
			m_se.Add( SE.INVOKE_US.ToString(),						"SE_0024"	);
			m_se.Add( SE.THE_INVOCATION_US.ToString(),				"SE_0025"	);
			m_se.Add( SE.FEMALE_1_SWORD.ToString(),					"SE_1002"	);
			m_se.Add( SE.CAMP_RECOVERY.ToString(),					"SE_0053"	);
			m_se.Add( SE.USE_CARD_NG.ToString(),					"SE_0019"	);
			m_se.Add( SE.CAMP_BROKEN_2D.ToString(),					"SE_0057"	);
			m_se.Add( SE.CAMP_BOMB.ToString(),						"SE_2049"	);
			m_se.Add( SE.YOU_LOSE_2D.ToString(),					"SE_1039"	);
			m_se.Add( SE.YOU_DRAW_2D.ToString(),					"SE_1039"	);
			m_se.Add( SE.TIME_OVER.ToString(),						"SE_1039"	);
			m_se.Add( SE.WAVE_START.ToString(),						"SE_0024"	);
			m_se.Add( SE.WAVE_HP_REPAIR.ToString(),					"SE_2040"	);
			m_se.Add( SE.MANA_REDUCTION.ToString(),					"SE_2046"	);
			m_se.Add( SE.MANA_POPUP.ToString(),						"SE_0019"	);
			m_se.Add( SE.RESULT_POINT.ToString(),					"SE_6001"	);
			m_se.Add( SE.RESULT_LEVEL_UP.ToString(),				"SE_6002"	);
			m_se.Add( SE.RESULT_GET_ITEM.ToString(),				"SE_6003"	);
			m_se.Add( SE.RESULT_ARENA_RANK_UP.ToString(),			"SE_6004"	);
			m_se.Add( SE.RESULT_ARENA_RANK_DOWN.ToString(),			"SE_6005"	);
			m_se.Add( SE.RESULT_PROMOTION_WIN.ToString(),			"SE_6006"	);
			m_se.Add( SE.RESULT_PROMOTION_LOSE.ToString(),			"SE_6007"	);
			m_se.Add( SE.RESULT_PROMOTION_BATTLE.ToString(),		"SE_6008"	);
			m_se.Add( SE.RESULT_PROMOTION_SUCCESS.ToString(),		"SE_6009"	);
			m_se.Add( SE.RESULT_PROMOTION_FAILED.ToString(),		"SE_6010"	);
			m_se.Add( SE.RESULT_CROWN_CLEAR.ToString(),				"SE_6011"	);
			m_se.Add( SE.RESULT_CROWN_COMPLETE.ToString(),			"SE_6012"	);
			m_se.Add( SE.RESULT_SMALL_TREASURE_BOX.ToString(),		"SE_6021"	);
			m_se.Add( SE.RESULT_MIDDLE_TREASURE_BOX.ToString(),		"SE_6022"	);
			m_se.Add( SE.RESULT_LEARGE_TREASURE_BOX.ToString(),		"SE_6023"	);
			m_se.Add( SE.RESULT_EVENT_TREASURE_BOX.ToString(),		"SE_6024"	);
			m_se.Add( SE.RESULT_OPEN_TREASURE_BOX.ToString(),		"SE_6031"	);
			m_se.Add( SE.GACHA_BLUE_MAGIC.ToString(),				"SE_5001"	);
			m_se.Add( SE.GACHA_GOLD_MAGIC.ToString(),				"SE_5002"	);
			m_se.Add( SE.GACHA_RAINBOW_MAGIC.ToString(),			"SE_5003"	);
			m_se.Add( SE.GACHA_CARD_APPEAR.ToString(),				"SE_5101"	);
			m_se.Add( SE.GACHA_BLUE_STAR.ToString(),				"SE_5111"	);
			m_se.Add( SE.GACHA_RED_STAR.ToString(),					"SE_5112"	);
			m_se.Add( SE.GACHA_N_CARD.ToString(),					"SE_5201"	);
			m_se.Add( SE.GACHA_R_CARD.ToString(),					"SE_5202"	);
			m_se.Add( SE.GACHA_SR_CARD.ToString(),					"SE_5203"	);
			m_se.Add( SE.GACHA_UR_CARD.ToString(),					"SE_5204"	);
			m_se.Add( SE.GACHA_REVERSAL_CARD.ToString(),			"SE_5205"	);
			m_se.Add( SE.GACHA_LIMIT_BREAK_EFFECT.ToString(),		"SE_5301"	);
			m_se.Add( SE.GACHA_GET_SOUL.ToString(),					"SE_5311"	);
			m_se.Add( SE.FIRSTGETWINDOW_OPEN.ToString(),			"SE_1041"	);
			m_se.Add( SE.FIRSTGET_CARD_C_B.ToString(),				"SE_0062"	);
			m_se.Add( SE.FIRSTGET_CARD_A.ToString(),				"SE_0063"	);
			m_se.Add( SE.FIRSTGET_CARD_S_U.ToString(),				"SE_0064"	);
			m_se.Add( SE.VS_LIGHTNING.ToString(),					"SE_0068"	);
			m_se.Add( SE.GOLD_GET.ToString(),						"SE_0041"	);
			m_se.Add( SE.BUTTON_NEXT_PAGE.ToString(),				"SE_0006"	);
			m_se.Add( SE.BUTTON_CHANGE_VALUE.ToString(),			"SE_0007"	);
			m_se.Add( SE.BUTTON_CLICK.ToString(),					"SE_0007"	);
			m_se.Add( SE.LOGIN_BONUS.ToString(),					"SE_0111"	);
			m_se.Add( SE.BINGO_STAMP.ToString(),					"SE_0121"	);
			m_se.Add( SE.BINGO_LINE.ToString(),						"SE_0122"	);
			m_se.Add( SE.BINGO_SHEET_FINISH.ToString(),				"SE_0123"	);
			m_se.Add( SE.BINGO_NEW_SHEET.ToString(),				"SE_0124"	);
			m_se.Add( SE.LEVEL_UP_USER_START.ToString(),			"SE_0075"	);
			m_se.Add( SE.LEVEL_UP_USER.ToString(),					"SE_0076"	);
			m_se.Add( SE.LEVEL_UP_USER_POINT.ToString(),			"SE_0005"	);
			m_se.Add( SE.GET_EXP_EFFECT.ToString(),					"SE_0085"	);
			m_se.Add( SE.GET_GOLD_EFFECT.ToString(),				"SE_0079"	);
			m_se.Add( SE.GET_STONE_EFFECT.ToString(),				"SE_0082"	);
			m_se.Add( SE.LIMIT_BREAK_CARD_APPEAR.ToString(),		"SE_0087"	);
			m_se.Add( SE.LIMIT_BREAK_EFFECT.ToString(),				"SE_0055"	);
			m_se.Add( SE.SUB_QUEST_RELEASE.ToString(),				"SE_0072"	);
			m_se.Add( SE.SINGLEABILITY_OPEN.ToString(),				"SE_0088"	);
			m_se.Add( SE.SINGLEABILITY_POWERUP.ToString(),			"SE_0089"	);
			m_se.Add( SE.GET_GOLD_EFFECT_ROLLUP.ToString(),			"SE_0080"	);
			m_se.Add( SE.GET_GOLD_EFFECT_ROLLUP_FINISH.ToString(),	"SE_0081"	);
			m_se.Add( SE.GET_STONE_EFFECT_ROLLUP.ToString(),		"SE_0083"	);
			m_se.Add( SE.GET_STONE_EFFECT_ROLLUP_FINISH.ToString(),	"SE_0084"	);
			m_se.Add( SE.GET_EXP_GUAGEUP_ONESHOT.ToString(),		"SE_0093"	);
			m_se.Add( SE.GET_EXP_GUAGEUP_ROLL.ToString(),			"SE_0091"	);
			m_se.Add( SE.GET_EXP_GUAGEUP_FINISH.ToString(),			"SE_0092"	);
			m_se.Add( SE.QUEST_CHAPTER_RELEASE.ToString(),			"SE_6051"	);
			m_se.Add( SE.QUEST_KEY_OPEN.ToString(),					"SE_6052"	);
			m_se.Add( SE.SHOP_SOUL_EFFECT.ToString(),				"SE_0094"	);
			m_se.Add( SE.GIFT_MISSION_RECEIVE.ToString(),			"SE_0095"	);
			m_se.Add( SE.FRAGMENT_EVENT_QUEST_GET_ITEM.ToString(),	"SE_6061"	);
			m_se.Add( SE.ETHER_BULK_EXCHANGE_EFFECT.ToString(),		"SE_0096"	);
			m_se.Add( SE.ETHER_BULK_EXCHANGE_COUNTUP.ToString(),	"SE_0097"	);
			m_se.Add( SE.VERSUS_LIGHTNING.ToString(),				"SE_6062"	);
			m_se.Add( SE.COLISEUM_WIN_COUNT.ToString(),				"SE_6101"	);
			m_se.Add( SE.COLISEUM_REWARD.ToString(),				"SE_6102"	);
			m_se.Add( SE.COLISEUM_INCREMENT.ToString(),				"SE_6103"	);
			m_se.Add( SE.COLISEUM_LOSE_COUNT.ToString(),			"SE_6104"	);
		}

		/// <summary>
		/// Holds four entries, one for each VOICE member.
		/// </summary>
		private static void CreateVOICEList()
		{
			if(m_voice != null)
			{
				return;
			}
			
			m_voice = new Dictionary<string, string>();
			m_voice.Add( VOICE.SYSTEM_QUICKDRIVE.ToString(),	"SV_0008");
			m_voice.Add( VOICE.SYSTEM_CURE_ALL.ToString(),		"SV_0006"	);
			m_voice.Add( VOICE.SYSTEM_US.ToString(),			"SV_0012"	);
			m_voice.Add( VOICE.TITLE_CALL.ToString(),			"SV_0013");
		}


		/// <summary>
		/// Precondition: the member must have an entry in its table, or the indexer throws
		/// KeyNotFoundException before SoundPool is reached. Trace: Load(SE.DECIDE) builds the SE
		/// table if needed, looks up "DECIDE", gets "SE_0002" and calls
		/// SoundPool.instance.Load("SE_0002", "se", false, "singleassets").
		/// </summary>
		public static void Load(BGM bgm, bool isParmanent = false)
		{
			CreateBGMList();
			// isParmanent is forwarded unchanged; this class does not interpret it.
			SoundPool.instance.Load( m_bgm[ bgm.ToString() ], CATEGORY_NAME_BGM, isParmanent, "singleassets" );
		}

		public static void Load(SE se, bool isParmanent = false)
		{
			CreateSEList();
			SoundPool.instance.Load( m_se[ se.ToString() ], CATEGORY_NAME_SE, isParmanent, "singleassets" );
		}

		public static void Load(VOICE voice, bool isParmanent = false)
		{
			CreateVOICEList();
			SoundPool.instance.Load( m_voice[ voice.ToString() ], CATEGORY_NAME_VOICE, isParmanent, "singleassets" );
		}

		/// <summary>
		/// Unlike the SE and VOICE overloads, this one post-processes the resource so every BGM
		/// obtained by enum loops and does not overlap itself.
		/// </summary>
		public static SoundResource GetResource(BGM bgm)
		{
			CreateBGMList();
			SoundResource resource = GetBGMResource( m_bgm[ bgm.ToString() ] );
			// A null result from the pool is returned as is, so callers must check it before use.
			if(resource != null)
			{
				resource.isLoop			= true;
				resource.dontOverlap	= true;
			}
			return resource;
		}

		/// <summary>
		/// Takes a raw asset name and skips the table, so it works for BGM names not listed in the
		/// enum; it does not set isLoop or dontOverlap, which only GetResource(BGM) does.
		/// </summary>
		public static SoundResource GetBGMResource(string name)
		{
			return SoundPool.instance.GetResource( name, CATEGORY_NAME_BGM, "singleassets" );
		}

		/// <summary>
		/// Returns the pool's resource without changing any flags; looping and overlap are whatever
		/// the pool supplies.
		/// </summary>
		public static SoundResource GetResource(SE se)
		{
			CreateSEList();
			return SoundPool.instance.GetResource( m_se[ se.ToString() ], CATEGORY_NAME_SE, "singleassets" );
		}

		public static SoundResource GetResource(VOICE voice)
		{
			CreateVOICEList();
			return SoundPool.instance.GetResource( m_voice[ voice.ToString() ], CATEGORY_NAME_VOICE, "singleassets" );
		}

		/// <summary>
		/// Numbered 0 to 6 in declaration order; every member has an entry in the BGM table.
		/// </summary>
		public enum BGM
		{
			//------------------------
			//	ゲーム内
			//------------------------
			INGAME_BGM_11_BF_RUINS				=  0,	//バトルフィールド

			//------------------------
			//	ゲーム外
			//------------------------
			OUTGAME_BGM_01_MAIN_THEME			=  1,	//メインテーマ
			OUTGAME_BGM_02_HOME					=  2,	//ホーム
			OUTGAME_BGM_03_SET_FORMATION		=  3,	//編成

			//------------------------
			//	リザルト
			//------------------------
			BGM_17_RESULT_WIN					=  4,	//リザルト勝利
			BGM_18_RESULT_LOSE					=  5,	//リザルト敗北

			//------------------------
			// ガチャ
			//------------------------
			BGM_20_GACHA						=  6,	//ガチャ(ガチャ演出全部)
		}

		/// <summary>
		/// The numbers do not affect lookup, but they must stay distinct: if two members shared a
		/// value, ToString could return the other member's name and the lookup would hit the wrong
		/// key. Unity also serializes enum fields (such as the SE fields on ToogleSetSe) by number,
		/// so changing a number changes what saved components select.
		/// </summary>
		public enum SE
		{
			//------------------------
			// UI
			//------------------------	
			DECIDE_STRONG				=   0,// 決定音_強、リーダー変更、戦闘準備完了
			DECIDE						=   1,// 決定音_通常、ホーム、リーダー変更画面以外のシーケンスボタン
			CANCEL						=   2,// キャンセル音
			GENERAL_STRONG				=   3,// 汎用音_強
			GENERAL						=   4,// 汎用音_通常
			TAB							=   5,// タブ
			FLICK						=   6,// フリック音
			SKIP						=   7,// シーン遷移音
			INVALID						=   8,// 無効音
			INVALIDATE_SE_ID			=   9,// 無効値
			RANGE_NUMBER_CHANGE			= 10000,
			START						=  10,// ゲームスタート
			MANA_BONUS					=  11,// マナボーナス取得
			SUDDEN_DEATH				=  12,// サデンデス発生
			TIMEUP_COUNT_DOWN			=  13,// 制限時間カウントダウン
			/// <summary>
			/// SET_HAND_CARD, PAUSE_BUTTON, MENU_CONTENT and POINT_UP_JINGLE have no entry in the
			/// SE table, so Load or GetResource with them throws KeyNotFoundException.
			/// </summary>
			SET_HAND_CARD				=  14,
			CARD_TOUCH					=  15,// カード触る
			USE_CARD					=  16,// カード使用
			STAMP_MENU					=  17,// スタンプメニュー、スタンプ展開
			PAUSE_BUTTON				=  18,
			MENU_CONTENT				=  19,
			POINT_UP					=  20,// 制圧加算
			POINT_UP_JINGLE				=  21,
			MANA_MAX					=  22,// マナMAX
			LORD_SPELL_RECAST			=  23,// ロードスペル再選択可能
			CAMP_BREAK					=  24,// 駐屯地破壊
			FORT_BREAK					=  25,// 砦破壊
			IN_RIVER_S					=  26,// 川SE_小
			IN_RIVER_M					=  27,// 川SE_中
			IN_RIVER_L					=  28,// 川SE_大
			DOWN_EFFECT					=  29,// ステータスダウン演出
			UP_EFFECT					=  30,// ステータスアップ演出
			STATUS_UP					=  31,// ステータス上昇
			STATUS_DOWN					=  32,// ステータス下降
			INVOKE_US					=  33,// 当たり前だよなぁ
			THE_INVOCATION_US			=  34,// 俺たちの出番だ
			FEMALE_1_SWORD				=  35,// 剣SE
			CAMP_RECOVERY				=  36,// 駐屯地回復
			USE_CARD_NG					=  37,// 使用カード判定NG
			CAMP_BROKEN_2D				=  38,// 2D駐屯地破壊
			CAMP_BOMB					=  39,// 自爆
			YOU_LOSE_2D					=  40,// 2Dシーン敗北
			YOU_DRAW_2D					=  41,// 2Dシーン引き分け
			TIME_OVER					=  42,// 2DシーンてTimeOver
			WAVE_START					=  43,// ウェーブ開始
			WAVE_HP_REPAIR				=  44,// ウェーブボーナス
			MANA_REDUCTION				=  45,// マナ減少演出
			MANA_POPUP					=  46,// マナポップアップ
			RESULT_POINT				=  47,// 制圧ポイントが上昇
			RESULT_LEVEL_UP				=  48,// ユーザーレベルアップ
			RESULT_GET_ITEM				=  49,// 個人ランク上昇    
			RESULT_ARENA_RANK_UP		=  50,// アリーナ上昇
			RESULT_CROWN_CLEAR			=  51,// クラウンチャレンジクリア
			RESULT_CROWN_COMPLETE		=  52,// クラウンチャレンジコンプリート
			RESULT_SMALL_TREASURE_BOX	=  53,// 小宝箱出現
			RESULT_MIDDLE_TREASURE_BOX	=  54,// 中宝箱出現
			RESULT_LEARGE_TREASURE_BOX	=  55,// 大宝箱出現
			RESULT_EVENT_TREASURE_BOX	=  56,// イベント宝箱出現
			RESULT_OPEN_TREASURE_BOX	=  57,// 宝箱オープン音
			GACHA_BLUE_MAGIC			=  58,// 青魔法陣
			GACHA_GOLD_MAGIC			=  59,// 金魔法陣
			GACHA_RAINBOW_MAGIC			=  60,// 虹魔法陣
			GACHA_CARD_APPEAR			=  61,// カードの登場演出
			GACHA_BLUE_STAR				=  62,// 青い出目演出
			GACHA_RED_STAR				=  63,// 赤い出目演出
			GACHA_N_CARD				=  64,// アーツギャルＺ
			GACHA_R_CARD				=  65,// アライブギャルＺ
			GACHA_SR_CARD				=  66,// スーパーギャルＺ
			GACHA_UR_CARD				=  67,// ウルトラギャルＺ
			GACHA_REVERSAL_CARD			=  68,// リバーサルギャルＺ
			FIRSTGETWINDOW_OPEN			=  69,// 初登場ウインドウOPEN音
			FIRSTGET_CARD_C_B			=  70,// 初登場ギャルRMT演出、SSR演出、SSR衝撃波、URページめくり
			FIRSTGET_CARD_A				=  71,// 初登場ギャルAプラチナフレーム演出
			FIRSTGET_CARD_S_U			=  72,// 初登場ギャルS・UロイヤルG演出
			VS_LIGHTNING				=  73,// バトルの相手が倒されるときの雷
			GOLD_GET					=  74,// ゴールド取得
			BUTTON_NEXT_PAGE			=  75,// 次ページ送りボタン
			BUTTON_CHANGE_VALUE			=  76,// カーソル移動　左右
			BUTTON_CLICK				=  77,// 一般的なボタン(念のためもう１つ作ってます)
			LOGIN_BONUS					=  78,// ログインボーナス取得
			BINGO_STAMP					=  79,// ビンゴ、スタンプを押す音  ※達成スタンプでは鳴らない
			BINGO_LINE					=  80,// ビンゴ達成
			BINGO_SHEET_FINISH			=  81,// ビンゴシート完成
			BINGO_NEW_SHEET				=  82,// 新しいシートをもらった
			LEVEL_UP_USER_START			=  83,// レベルアップデモ開始
			LEVEL_UP_USER				=  84,// ユーザーレベルアップ
			LEVEL_UP_USER_POINT			=  85,// ユーザー経験値ロールアップ
			GET_EXP_EFFECT				=  86,// プレイヤー経験値取得(エフェクト)
			GET_GOLD_EFFECT				=  87,// ゴールド取得(エフェクト)
			GET_STONE_EFFECT			=  88,// ソウル取得(エフェクト)
			LIMIT_BREAK_CARD_APPEAR		=  89,// 限界突破登場
			LIMIT_BREAK_EFFECT			=  90,// 限界突破インパクト&限界突破ボタン
			SUB_QUEST_RELEASE			=  91,// サブクエストクリアによってのメインクエストか小クエストの解禁
			GACHA_LIMIT_BREAK_EFFECT	=  92,// ガチャで被ったの時の演出
			SINGLEABILITY_OPEN			=  93,// 個人能力を上げたとき登場の音
			SINGLEABILITY_POWERUP		=  94,// 個人能力を上げたとき
			GET_GOLD_EFFECT_ROLLUP		=  95,// ゴールドロールアップ中
			GET_GOLD_EFFECT_ROLLUP_FINISH=  96,// ゴールドロールアップ終端演出
			GET_STONE_EFFECT_ROLLUP		=  97,// ソウルロールアップ中
			GET_STONE_EFFECT_ROLLUP_FINISH= 98,// ソウルロールアップ終端演出
			QUEST_CHAPTER_RELEASE		=  99,// チャプター解放	クエスト画面	SE_QuestChapterRelease	
			QUEST_KEY_OPEN				= 100,// 鍵開けるときの音	クエスト画面	SE_QuestKeyOpen			

			//------------------------
			// 予約SE番号
			//------------------------	
			GET_EXP_GUAGEUP_ONESHOT		= 10100,
			GET_EXP_GUAGEUP_ROLL		= 10101,
			GET_EXP_GUAGEUP_FINISH		= 10102,
			/// <summary>
			/// The 10xxx members are grouped by hundreds and are registered in the SE table like
			/// the others; their values only need to stay clear of the low range.
			/// </summary>
			RESULT_ARENA_RANK_DOWN		= 10200,// アリーナ下降
			RESULT_PROMOTION_WIN		= 10206,// 昇格戦　勝ち　昇格戦で相手に勝った時	SE_ResultPromotionWin	SE_6006
			RESULT_PROMOTION_LOSE		= 10207,// 昇格戦　負け	昇格戦で相手に負けた時	SE_ResultPromotionLose	SE_6007
			RESULT_PROMOTION_BATTLE		= 10208,// 昇格戦　ゴング　昇格戦開始決定時	SE_ResultPromotionBattle	SE_6008
			RESULT_PROMOTION_SUCCESS	= 10209,// 昇格戦　昇格許可がおりた…！	昇格戦で初めて相手を負かした時	SE_ResultPromotionSuccess	SE_6009
			RESULT_PROMOTION_FAILED		= 10210,// 昇格戦　再挑戦可能…！	昇格戦で昇格に失敗したが引き続き挑戦できる状態が発生した時	SE_ResultPromotionFailed	SE_6010
			SHOP_SOUL_EFFECT			= 10300,// ショップソウルの効果音	SOULボタン	SE_ShopSoulEffect	SE_0094
			GIFT_MISSION_RECEIVE		= 10400,// ミッションのギフト受取り	ホーム画面、クエスト画面のギフトのボタン	SE_GiftMissionReceive	SE_0095
			FRAGMENT_EVENT_QUEST_GET_ITEM=10500,// イベントクエストのゲット演出	1回成功、1星または2星を１つ以上初めてもらった時	SE_FragmentEventQuestGetItem	SE_6061
			GACHA_GET_SOUL				= 10600,
			ETHER_BULK_EXCHANGE_EFFECT	= 10700,// エーテル置き換え演出	置き換えボタンを押下時	SE_EtherBulkExchangeEffect	SE_0096		
			ETHER_BULK_EXCHANGE_COUNTUP	= 10701,// エーテルを増やす演出	エーテルのロールアップ中のループ用	SE_EtherBulkExchangeCountUp	SE_0097	
			VERSUS_LIGHTNING			= 10800,// バトルの相手が倒される時の雷	SE_6062
			COLISEUM_WIN_COUNT			= 10900,// コロシアム勝利数演出	SE_ColiseumWCount	SE_6101
			COLISEUM_REWARD				= 10901,// コロシアムランクアップ報酬演出	SE_ColiseumReward	SE_6102
			COLISEUM_INCREMENT			= 10902,// コロシアム　加算音	SE_ColinInc	SE_6103
			COLISEUM_LOSE_COUNT			= 10903,// コロシアム　コンティニュー演出	SE_ColiseumLoseCount		SE_6104
		}

		/// <summary>
		/// Every member here has an entry in the voice table.
		/// </summary>
		public enum VOICE
		{
			//------------------------
			// システムボイス
			//------------------------
			SYSTEM_QUICKDRIVE		=  0,	//クイック・ドロー！
			SYSTEM_CURE_ALL			=  1,	//状態異常回復
			SYSTEM_US				=  2,	//当然だよなぁ
			TITLE_CALL				=  3,	//よっ・・・ようこそ
		}
	}
}
