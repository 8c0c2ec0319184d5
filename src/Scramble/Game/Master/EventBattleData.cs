/*
 * Describes one event battle row as received from the server: its identity, schedule, limits and
 * deck rules, plus nested event, static deck and schedule data. Read-only properties expose the
 * raw integers and Unix timestamps by casting them to enums or converting them to DateTime. Two
 * static helpers find battles in the ServerDataPool's EventBattleData list, one by id and one by
 * event id. Rows are keyed by id, and IsMatch supports only the "id" option.
 */
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using System;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class EventBattleData : AbstractData
	{

		/**
		 * イベントバトル定義
		 */

		[SerializeField]
		public int id;

		[SerializeField]
		public int event_id;

		[SerializeField]
		public EventData event_data;

		[SerializeField]
		public string name;

		[SerializeField]
		public string description;

		[SerializeField]
		public string image_url;

		[SerializeField]
		public string deck_image_path;

		/// <summary>
		/// Stored as a raw Unix value; Open_At_Date converts it through UnixTime.FromUnixTime on
		/// every read, and closed_at works the same way with Close_At_Date.
		/// </summary>
		[SerializeField]
		public long opened_at;

		[SerializeField]
		public long closed_at;

		[SerializeField]
		public int display_index;

		[SerializeField]
		public int game_time;

		[SerializeField]
		public int sudden_death_time;

		[SerializeField]
		public int mana_twice_start_time;

		[SerializeField]
		public int battle_field_id;

		[SerializeField]
		public int bg_sound_set_id;

		[SerializeField]
		public int event_type;

		[SerializeField]
		public int deck_rule_type;
		
		[SerializeField]
		public int user_level_type;

		[SerializeField]
		public int user_level;

		[SerializeField]
		public int is_first_charenge_free;

		[SerializeField]
		public int ticket_id;

		[SerializeField]
		public int cost;

		[SerializeField]
		public int static_deck_group_id;

		[SerializeField]
		public StaticDeckData[] static_decks;

		[SerializeField]
		public int win_limit;

		[SerializeField]
		public int lose_limit;

		/// <summary>
		/// The open and close times stay as strings, and nothing in this class parses them.
		/// </summary>
		[SerializeField]
		public BattleSchedule[] schedules;
		
		[SerializeField]
		public int event_page_id;

		/// <summary>
		/// The 'opened_at' to DateTime.
		/// </summary>
		/// <value>開始時刻</value>
		public DateTime Open_At_Date
		{
			get
			{
				return UnixTime.FromUnixTime (this.opened_at);
			}
		}

		/// <summary>
		/// The 'closed_at' to DateTime.
		/// </summary>
		/// <value>終了時刻</value>
		public DateTime Close_At_Date
		{
			get
			{
				return UnixTime.FromUnixTime (this.closed_at);
			}
		}

		/// <summary>
		/// イベントの種類を返す
		/// </summary>
		/// <value>イベントの種類</value>
		public BattleMasterData.eEventType event_type_enum
		{
			get
			{
				// A C# enum cast does not check its value, so an event_type with no matching
				// member comes through as an unnamed enum value.
				return (BattleMasterData.eEventType)event_type;
			}
		}

		/// <summary>
		/// 使用できるデッキを返す
		/// </summary>
		/// <value>使用できるデッキ</value>
		public BattleGetData.eDeckRuleType deck_rule_type_enum
		{
			get
			{
				return (BattleGetData.eDeckRuleType)deck_rule_type;
			}
		}

		/// <summary>
		/// ユーザーの条件を返す
		/// </summary>
		/// <value>ユーザーの条件</value>
		public BattleGetData.eUserLevelType user_level_type_enum
		{
			get
			{
				return (BattleGetData.eUserLevelType)user_level_type;
			}
		}

		/// <summary>
		/// 初回チャレンジ無料フラグ
		/// </summary>
		/// <value>初回チャレンジ無料ならtrue, 違うならfalse</value>
		public bool IsFirstCharengeFree
		{
			get
			{
				// Any nonzero value counts as free, so a stored 2 gives true.
				return (is_first_charenge_free != 0) ? true : false;
			}
		}

		/// <summary>
		/// リファレンスを返す
		/// </summary>
		/// <returns>リファレンス</returns>
		/// <param name="id">ID.</param>
		public static EventBattleData GetWithId(int id)
		{
			ServerDataPool dataPool = ServerDataPool.Instance;
			// The id is passed in its string form to the list's one-argument Search, and the as
			// cast yields null when no EventBattleData comes back.
			EventBattleData ret = dataPool.GetList(ServerDataPool.eDataType.EventBattleData).Search(id.ToString()) as EventBattleData;

			return ret;
		}

		/// <summary>
		/// Gets the event page identification.
		/// </summary>
		/// <returns>The event page identification.</returns>
		/// <param name="event_id">Event identifier.</param>
		public static int GetEventPageId(int event_id)
		{
			// The page of the first battle in the pool whose event_id is the given event id.
			EventBattleData ret = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.EventBattleData).GetData<EventBattleData>(obj => ((EventBattleData)obj).event_id == event_id);

			if (ret == null)
			{
				// When no battle in the pool belongs to the event, callers get 0 rather than an
				// exception.
				return 0;
			}

			return ret.event_page_id;
		}

		#region implement
		public override string PrimaryKey {
			get {
				return this.id.ToString();
			}
		}
		public override bool IsMatch (string searchObject, object obj)
		{
			switch ( searchObject ) {
			case "id":
				// obj must be a boxed int; any other type fails at the unboxing cast.
				return ((int)obj == this.id) ? true : false;	
			default:
				return false;	
			}
		}
		#endregion

		[System.Serializable]
		public class BattleSchedule
		{
			[SerializeField]
			public string closed_time;

			[SerializeField]
			public string opened_time;
		}
	}
}
