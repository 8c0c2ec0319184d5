/*
 * Holds the player's own server record and derives display values from it, combining its fields
 * with master rows fetched from ServerDataPool. The level and exp helpers search the
 * UserExpMasterData list by level. The public Get*Exp methods pass their results through m_nextExp
 * and m_nextExpPercentage, which each Calc method overwrites just before the getter reads it.
 * max_level caches its scan in m_maxLevel, and GetData returns entry 0 of the pool's UserData
 * list.
 */
namespace Scramble.Game.Master
{
    using Lib.Api;
    using UnityEngine;
    using System;
    using Lib.Util;

    /// <summary>
	/// ユーザーデータ
	/// </summary>
	[Serializable]
	public class UserData : AbstractData
	{
        [Serializable]
		public struct Title
		{
            public Title(int[] titleIds, int panelId)
            {
                title_ids = titleIds;
                panel_id = panelId;
            }

			[SerializeField] public int[] title_ids;
			[SerializeField] public int panel_id;
		}

		/// <summary>
		/// Static, so one value is shared by all UserData instances rather than held per record.
		/// </summary>
		public static int user_gift_count = 0;
		public static bool get_gift_list = false;
		public static bool is_season_reset = false;
		public static int prev_season_arena_rank = 0;
		public static long league_term_end_at = 0;

		[SerializeField] public int id;
		[SerializeField] public string name;
		[SerializeField] public int level;
		[SerializeField] public int exp;//経験値
		[SerializeField] public int vermillion_stone;//朱石
		[SerializeField] public int pay_vermillion_stone;//課金朱石
		[SerializeField] public int free_vermillion_stone;//無料朱石
		[SerializeField] public int gold;
		[SerializeField] public int ether;
		[SerializeField] public int next_ether_powerup_at;
		[SerializeField] public int battle_point;
		[SerializeField] public int stamina;
		[SerializeField] public int stamina_max;
		[SerializeField] public int stamina_recovered_at;
		[SerializeField] public int max_arena_rank;
		[SerializeField] public int season_max_arena_rank;
		[SerializeField] public int event_point;
		[SerializeField] public int login_at;
		[SerializeField] public Title title;
		[SerializeField] public int guild_id;
		[SerializeField] public int guild_emblem_id;
		[SerializeField] public string guild_name;
		[SerializeField] public int title_id;
		[SerializeField] public int icon_id;
		[SerializeField] public int active_deck_no;
		[SerializeField] public int card_donation_count;
		[SerializeField] public int card_box_max;
		[SerializeField] public int lord_equipment_box_max;
		public long last_card_request_at;
		public long last_card_request_expire_at;
		[SerializeField] public int tutorial_status;//フラグ
		[SerializeField] public long tutorial_completed_at;
		[SerializeField] public int arena_rank;
		[SerializeField] public int arena_point;
		[SerializeField] public int max_arena_point;
		[SerializeField] public int season_max_arena_point;
		[SerializeField] public int win_count;
		[SerializeField] public int current_win_streak;
		[SerializeField] public int max_win_streak;
		[SerializeField] public bool is_promotion;
		[SerializeField] public bool is_cpu_battle;

		/// <summary>
		/// m_nextExp and m_nextExpPercentage are scratch outputs written by the Calc methods.
		/// m_maxLevel starts at -1, which means the level has not been computed yet.
		/// </summary>
		int m_nextExp = 0;
		float m_nextExpPercentage = 0f;
		int m_maxLevel = -1;
		
		public UserData() { }

		public override string PrimaryKey
		{
			get
			{
				return id.ToString();
			}
		}

		/// <summary>
		/// Clamped into 0..vermillion_stone_max from the constant master: with a max of 999, a
		/// stored 1200 shows as 999 and -3 shows as 0.
		/// </summary>
		public int vermillion_stone_disp {
			get {
				return Mathf.Clamp(this.vermillion_stone, 0, ConstantMasterData.GetInt("vermillion_stone_max"));
			}
		}
		public bool isEtherPowerUpOK{
			get {
				return UnixTime.LeftTimeBool(this.next_ether_powerup_at);
			}
		}
		public string NextEtherPowerUpTime {
			get {
				string time = RealTimeManager.LeftTimeString((ulong)next_ether_powerup_at, false);
				return time;
			}
		}
		/// <summary>
		/// The raw int is cast with no range check, so a status with no matching member still comes
		/// back as an unnamed enum value.
		/// </summary>
		public TutorialManager.eTutorialState TutorialState_enum{
			get{
				return (TutorialManager.eTutorialState)this.tutorial_status;
			}
		}
		public DateTime Tutorial_Completed_At_Date {
			get {
				return UnixTime.FromUnixTime (this.tutorial_completed_at);
			}
		}
		/// <summary>
		/// Returns null when the pool's list is not an ArenaRankDataList; otherwise looks up the
		/// row for arena_rank.
		/// </summary>
		public ArenaRankData arena_rank_data{
			get{
				ArenaRankDataList arenaList = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.ArenaRankData ) as ArenaRankDataList;
				if (null == arenaList) {
					return null;
				}
				return arenaList.GetWithRank (this.arena_rank);
			}
		}

		#region interface IDataType
		/// <summary>
		/// Only "user_id" is recognised, and obj must be a boxed int or the unboxing cast throws;
		/// any other key returns false.
		/// </summary>
		public override bool IsMatch( string searchObject, object obj )
		{
			bool isMatch = false;
			// 言語設定やマスターデータごとに変化する変数はSwitch-Caseをつかわない
			switch( searchObject )
			{
				case "user_id":
					isMatch = ( (int)obj == id ? true : false );
					break;
				default:break;
			}
			return isMatch;
		}
		#endregion
		
		public int GetLevel( int nowExp )
		{
			return CalcGetLevel( nowExp );
		}
		
		public int GetOriginNextExp( int nowLevel )
		{
			if( nowLevel == 0 ) return 0;
			
			CalcNextLevelOriginExp( nowLevel );
			return m_nextExp;
		}
		
		public int GetNextExp( int nowLevel, int nowExp )
		{
			CalcNextLevelExp( nowLevel, nowExp );
			return m_nextExp;
		}
		
		public float GetNextExpPercentage( int nowLevel, int nowExp )
		{
			CalcNextLevelExpPercentage( nowLevel, nowExp );
			return m_nextExpPercentage;
		}
		
		/// <summary>
		/// The result depends on row order, because the first row whose exp exceeds nowExp stops
		/// the scan and the level below it is returned. With levels 1, 2 and 3 at 0, 100 and 250, a
		/// nowExp of 150 stops at level 3 and returns 2. If no row exceeds nowExp, the highest
		/// level is returned, and an empty list returns -1.
		/// </summary>
		private int CalcGetLevel( int nowExp )
		{
			int level = -1;
			int maxLevel = -1;
			ServerDataPool pool = ServerDataPool.Instance;
			UserExpMasterData[] userExpMasterDatas = pool.GetList(ServerDataPool.eDataType.UserExpMasterData).GetDataAll<UserExpMasterData>();
			foreach( var data in userExpMasterDatas )
            {
                // maxLevel is only raised from rows visited before the break, so it is complete
                // only when the scan reaches the end.
                if (maxLevel < data.level)
                {
                    maxLevel = data.level;
                }

				if( data.exp > nowExp )
				{
					level = (data.level - 1);
					break;
				}
			}
			
			if( level < 0 )
			{
				level = maxLevel;
			}
			
			return level;
		}

		/// <summary>
		/// Scans only while m_maxLevel is negative, so the first non-empty result stays cached for
		/// this instance. An empty list leaves -1, which rescans on the next read.
		/// </summary>
		public int max_level{
			get{
				if( m_maxLevel < 0 )
				{
	                ServerDataPool pool = ServerDataPool.Instance;
	                UserExpMasterData[] userExpMasterDatas = pool.GetList(ServerDataPool.eDataType.UserExpMasterData).GetDataAll<UserExpMasterData>();
					foreach( var data in userExpMasterDatas )
					{
						if( m_maxLevel < data.level )
						{
							m_maxLevel = data.level;
						}
					}
				}
				return m_maxLevel;
			}
		}
		/// <summary>
		/// Compares the stored level field, not a level derived from exp.
		/// </summary>
		public bool is_max_level{
			get{
				return level == max_level;
			}
		}
		
		/// <summary>
		/// Yields the next level's exp threshold itself, not the amount still needed. When
		/// nowLevel+1 has no row it falls back to the current level's row, and if neither row
		/// exists, reading row.exp throws NullReferenceException.
		/// </summary>
		private void CalcNextLevelOriginExp( int nowLevel )
		{
			ServerDataPool pool = ServerDataPool.Instance;
			UserExpMasterData row = pool.GetList(ServerDataPool.eDataType.UserExpMasterData).Search((nowLevel+1).ToString()) as UserExpMasterData;
			if( row == null )
			{
				row = pool.GetList(ServerDataPool.eDataType.UserExpMasterData).Search(nowLevel.ToString()) as UserExpMasterData;
			}

			m_nextExp = row.exp;
		}
		
		/// <summary>
		/// Exp still needed is the next threshold minus nowExp, for example 250 − 150 = 100; with
		/// no next-level row it reports 0.
		/// </summary>
		private void CalcNextLevelExp( int nowLevel, int nowExp )
		{
			int nextLevel = nowLevel + 1;

			ServerDataPool pool = ServerDataPool.Instance;
			UserExpMasterData row = pool.GetList(ServerDataPool.eDataType.UserExpMasterData).Search(nextLevel.ToString()) as UserExpMasterData;
			
			m_nextExp = row == null ? 0 : row.exp - nowExp;
		}
		
		/// <summary>
		/// Progress within the level: with level 2 at 100, level 3 at 250 and nowExp 150 it gives
		/// (150−100)/(250−100) ≈ 0.33. With no next row the denominator is the numerator itself, so
		/// a nonzero numerator yields 1. The current level's row must exist or nowData.exp throws.
		/// </summary>
		private void CalcNextLevelExpPercentage( int nowLevel, int nowExp )
		{
            ServerDataPool pool = ServerDataPool.Instance;
            UserExpMasterData nowData = pool.GetList(ServerDataPool.eDataType.UserExpMasterData).Search(nowLevel.ToString()) as UserExpMasterData;
			UserExpMasterData nextData = pool.GetList(ServerDataPool.eDataType.UserExpMasterData).Search((nowLevel+1).ToString()) as UserExpMasterData;
			
			float numerator = (float)(nowExp - nowData.exp); //Numerator
			float denominator = (float)(nextData == null ? numerator : nextData.exp - nowData.exp); //Denominator
			m_nextExpPercentage = numerator / denominator;
		}

        /// <summary>
        /// Turns seconds into hours and zero-padded minutes, dropping seconds, so 3725 gives
        /// "1:02"; hours are not wrapped at 24. A null builder is replaced by a new one of capacity
        /// 25 and handed back through ref; otherwise the builder is cleared and reused.
        /// </summary>
        public static string GenerateStaminaTime(long recoverTime, ref System.Text.StringBuilder stringBuilder)
        {
            String hour, minute;
            hour = (recoverTime / (60L * 60L)).ToString();

            minute = ((recoverTime / 60L) % 60).ToString();
            if (int.Parse(minute) < 10)
            {
                minute = "0" + minute;
            }

            if (stringBuilder == null)
            {
                stringBuilder = new System.Text.StringBuilder(25);
            }

            stringBuilder.Length = 0;
            stringBuilder.Append(hour).Append(":");
            stringBuilder.Append(minute);
            return stringBuilder.ToString();
        }
    
		/// <summary>
		/// Falls back to the literal 剣士 when title_id has no TitleMasterData row; the title struct
		/// is not consulted.
		/// </summary>
		public string GetTitleName()
		{
			TitleMasterData titleData = TitleMasterData.GetMaster (title_id);
			if (titleData != null) {
				return titleData.name;
			}
			return "剣士";
		}

        public static UserData GetData()
        {
            // The as-cast yields null when entry 0 is not a UserData.
            UserData user_data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
            return user_data;
        }

		public bool IsJoinedGuild()
		{
			return IsGuildValid (this.guild_id);
		}

		/// <summary>
		/// Any positive id counts as a guild; 0 and negatives mean none.
		/// </summary>
		public static bool IsGuildValid(int pGuildID)
		{
			return pGuildID > 0;
		}
    }
}
