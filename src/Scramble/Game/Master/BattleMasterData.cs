/*
 * Holds one battle master record loaded from server data, keyed by its numeric id. It exposes its
 * integer code fields as enums and maps the event code to a mode label. GetMaster fetches a record
 * from the shared ServerDataPool battle list by the id turned into a string, and IsMatch lets list
 * searches compare the id field.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[Serializable]
	public class BattleMasterData : AbstractData
	{
		[SerializeField] public int id;
		[SerializeField] public int event_id;
		/// <summary>
		/// event_type, deck_rule_type and user_level_type hold raw integer codes; the *_enum
		/// properties below cast them to the enums without any range check.
		/// </summary>
		[SerializeField] public int event_type;
		[SerializeField] public int deck_rule_type;
		[SerializeField] public int user_level_type;
		[SerializeField] public int user_level;
		[SerializeField] public string name;
		[SerializeField] public string description;
		[SerializeField] public string rule;
		[SerializeField] public string image_url;
		[SerializeField] public string deck_image_path;
		[SerializeField] public int wday;
		[SerializeField] public int user_group;
		[SerializeField] public System.DateTime opened_at;
		[SerializeField] public System.DateTime closed_at;
		[SerializeField] public int is_first_charenge_free;
		[SerializeField] public int ticket_id;
		[SerializeField] public int cost;
		[SerializeField] public int static_deck_id;
		[SerializeField] public int display_index;
		[SerializeField] public int mana_twice_start_time;
		[SerializeField] public int battle_field_id;
		[SerializeField] public int bg_sound_set_id;
		[SerializeField] public int game_time;
		[SerializeField] public int sudden_death_time;

		#region enum

		// デッキ・編成ルール判定用タイプ
		public enum eDeckRuleType : int
		{
			None = 0,
			Player = 1,
			Tournament = 2,
			Lock = 3
		}

		//イベントタイプ
		public enum eEventType : int
		{
			None = 0,
			Normal = 1, //レートバトル
			Coliseum = 2, //コロシアム(未実装は4)
			Pice = 4, //カケラ収集クエスト(仮)
			LordSubQuest = 5, //サブクエスト
			Simulation = 6, //ギルドルームバトル
			Collaboration = 7, //コラボイベント
			EventQuest = 8, // イベントバトル
			Weekly = 9, // 曜日対戦
		}

		public enum eUserLevelType : int
		{
			None = 0,
			User = 1, //プレイヤーレベル
			Tournament = 2, //大会専用編成制限
			Lock = 3,       // コンテンツ解放演出が始まるまでロック
		}

		#endregion

		#region enum_correspondence_table


		#endregion

		#region iprimarykey_interface

		/// <summary>
		/// プライマリーキーのドメイン
		/// </summary>
		public override string PrimaryKey
		{
			get 
			{
				return id.ToString();
			}
		}

		#endregion

		#region getter_setter_API

		/// <summary>
		/// Casting an int to an enum never fails in C#, so a code the enum lacks, such as
		/// event_type 3, comes back as an undefined eEventType value instead of throwing.
		/// </summary>
		public eEventType event_type_enum { get { return (eEventType)event_type; } }
		public eDeckRuleType deck_rule_type_enum { get { return (eDeckRuleType)deck_rule_type; } }
		public eUserLevelType user_level_type_enum { get { return (eUserLevelType)user_level_type; } }

		/// <summary>
		/// バトルモード名称の取得
		/// </summary>
		/// <returns>モード名称</returns>
		public string GetModeName()
		{
			var modeText = "";

			// None and any code without a case, for example 3 or another undefined value, fall
			// through to the default label.
			switch ((eEventType)event_type)
			{
				case eEventType.Normal:
					modeText = "レートバトル";
					break;
				case eEventType.Weekly:
					modeText = "曜日対戦";
					break;
				case eEventType.Pice:
					modeText = "カケラ収集クエスト";
					break;
				case eEventType.Coliseum:
					modeText = "コロシアム";
					break;
				case eEventType.EventQuest:
					modeText = "イベントバトル";
					break;
				case eEventType.Collaboration:
					modeText = "コラボイベント";
					break;
				case eEventType.LordSubQuest:
					modeText = "サブクエスト";
					break;
				case eEventType.Simulation:
					modeText = "ギルドルームバトル";
					break;

				default:
					modeText = "特殊対戦";
					break;
			}
			return modeText;
		}
		#endregion

		#region routien_API

		/// <summary>
		/// マッチング判定、指定の項目と比較
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool result = false;

			switch (searchObject)
			{
				// obj must box an int; any other type, a string id included, throws
				// InvalidCastException on the unboxing cast.
				case "id":
					result = ((int)obj == id) ? true : false;
					break;

				// Any other field name never matches.
				default:
					break;
			}

			return result;
		}

		#endregion

		/// <summary>
		/// ユニークキーで指定されたデータを取得
		/// </summary>
		public static BattleMasterData GetMaster(int primaryKey)
		{
			BattleMasterData r_param = null;

			var pool = ServerDataPool.Instance;

			// Both as casts give null when the stored type differs, and a null list makes the next
			// call throw NullReferenceException.
			var battleList = pool.GetList(ServerDataPool.eDataType.BattleMasterData) as BattleList;

			// The lookup uses the one-argument Search with the same string that PrimaryKey
			// produces for a record.
			r_param = battleList.Search(primaryKey.ToString()) as BattleMasterData;

			return r_param;
		}
	}
}
