/*
 * Describes one battle's setup as ints and strings: time limits, field id, sound set, cost, ticket
 * and open and close timestamps. The enums name the int codes for deck rule, user level rule and
 * event type; eDeckRuleType and eUserLevelType both run from None = 0 to Fixed = 3. IsMatch
 * compares ids as ints, and GetWithId fetches a record from ServerDataPool.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master{
	/// <summary>バトル取得マスター</summary>
	[System.Serializable]
	public class BattleGetData : AbstractData{
		#region 宣言
		/// <summary>デッキ使用条件</summary>
		public enum eDeckRuleType {
			/// <summary>なし</summary>
			None,
            /// <summary>プレイヤーデッキ</summary>
            Player,
			/// <summary>大会用固定デッキ</summary>
			Tournament,
			/// <summary>固定デッキ</summary>
			Fixed
		}

		/// <summary>バトル使用ユーザ条件</summary>
		public enum eUserLevelType {
			/// <summary>なし</summary>
			None,
			/// <summary>プレイヤー情報</summary>
			User,
			/// <summary>大会用固定値</summary>
            Tournament,
			/// <summary>固定値</summary>
			Fixed
		}

        /// <summary>
        /// Fragment is set to 4 explicitly, so 3 has no name. After None = 0, Normal = 1 and
        /// Coliseum = 2, the numbering continues as SubQuest = 5, Simulate = 6, Collaboration = 7
        /// and Event = 8.
        /// </summary>
        public enum eEventType {
            /// <summary>なし</summary>
            None,
            /// <summary>通常戦闘</summary>
            Normal,
            /// <summary>闘技場</summary>
            Coliseum,
            /// <summary>欠片戦争</summary>
            Fragment = 4,
            /// <summary>サブクエスト</summary>
            SubQuest,
            /// <summary>シミュレート戦闘</summary>
            Simulate,
            /// <summary>コラボ</summary>
            Collaboration,
            /// <summary>Event</summary>
            Event,
        }
		#endregion

		/// <summary>ID</summary>
		[UnityEngine.SerializeField]
		public int id ;
		/// <summary>イベントID</summary>
		[UnityEngine.SerializeField]
		public int event_id ;
		/// <summary>名前</summary>
		[UnityEngine.SerializeField]
		public string name ;
		/// <summary>説明</summary>
		[UnityEngine.SerializeField]
		public string description;
		/// <summary>画像URL</summary>
		[UnityEngine.SerializeField]
		public string image_url ;
		/// <summary>表示順番</summary>
		[UnityEngine.SerializeField]
		public int display_index ;
		/// <summary>制限時間</summary>
		[UnityEngine.SerializeField]
		public int game_time ;
		/// <summary>サドンデス開始時間</summary>
		[UnityEngine.SerializeField]
		public int sudden_death_time ;
		/// <summary>マナ倍加開始時間</summary>
		[UnityEngine.SerializeField]
		public int mana_twice_start_time;
		/// <summary>バトルフィールドID</summary>
		[UnityEngine.SerializeField]
		public int battle_field_id ;
		/// <summary>バトル用BGMセットID</summary>
		[UnityEngine.SerializeField]
		public int bg_sound_set_id;
		/// <summary>イベント種類区分</summary>
		[UnityEngine.SerializeField]
		public int event_type;
		/// <summary>デッキ条件区分</summary>
		[UnityEngine.SerializeField]
		public int deck_rule_type;
		/// <summary>ユーザレベル条件区分</summary>
		[UnityEngine.SerializeField]
		public int user_level_type;
		/// <summary>ユーザレベル条件値</summary>
		[UnityEngine.SerializeField]
		public int user_level;
		/// <summary>初回挑戦無料</summary>
		[UnityEngine.SerializeField]
		public int is_first_charenge_free;
		/// <summary>チケットID</summary>
		[UnityEngine.SerializeField]
		public int ticket_id;
		/// <summary>ジェム使用数</summary>
		[UnityEngine.SerializeField]
		public int cost;
		/// <summary>バトル固定デッキグループID</summary>
		[UnityEngine.SerializeField]
		public int static_deck_group_id;
		/// <summary>公開開始Unix timestamp</summary>
		[UnityEngine.SerializeField]
		public long opened_at;
		/// <summary>公開終了Unix timestamp</summary>
		[UnityEngine.SerializeField]
		public long closed_at;


		/// <summary>
		/// The key is id as a decimal string.
		/// </summary>
		public override string PrimaryKey{ 
			get {return id.ToString();}
		}

		/// <summary>
		/// The search object must be a boxed int, or the cast throws. Options other than "id"
		/// return false.
		/// </summary>
		public override bool IsMatch(string searchObject,object obj) {
			bool isMatching = false;	//該当パラメータがマッチしたか
			switch(searchObject) {
			case "id":
				isMatching = ((int)obj == this.id) ? true : false;
				break;
				
			default :
				break;
			}
			return isMatching;
		} 

        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static BattleGetData GetWithId(int id)
		{
			ServerDataPool pool = ServerDataPool.Instance;
			// The id is passed to Search as decimal text, and the result is null when nothing is
			// found or when it is not a BattleGetData.
			BattleGetData data = pool.GetList(ServerDataPool.eDataType.BattleGetData).Search(id.ToString()) as BattleGetData;

			return data;
		}

	}
}
