/*
 * Holds one guild event's server data: the event, the guild's progress, the rank list of the
 * player's own guild and the number of entered guilds. The API constructor takes the ranks the
 * server sent and rebuilds them around the current member list from GuildBase, so each current
 * member gets one entry and ranks of non-members are dropped. That list is then sorted for
 * display. A second, full rank array is stored separately through Set_GuildMemberRanksAll together
 * with a sync time stamp. GuildEventCondition carries progress flags and scores, and CloneData
 * copies them between instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    /// <summary>
    /// ギルドイベント情報
    /// </summary>
    [Serializable]
    public class GuildEventInfo : AbstractData
    {
        /// <summary>
        /// イベント情報
        /// </summary>
        [SerializeField]
        public GuildEventBase guild_event;

        /// <summary>
        /// イベント情報
        /// </summary>
        [SerializeField]
        public GuildEventCondition guild_event_condition;

		/// <summary>
		/// Ranks of the own guild's current members in display order, built by the API constructor;
		/// null when GuildBase returned no member list.
		/// </summary>
		[SerializeField]
        public GuildMemberRank[] guild_member_ranks;

        /// <summary>
        /// 全参加ギルド数
        /// </summary>
        [SerializeField]
        public int enter_guilds_count;

		/// <summary>
		/// Sync time of the last Set_GuildMemberRanksAll call, taken from
		/// ServerSyncTimeUtil.SyncUtcTime.
		/// </summary>
		public ulong updateDate_guild_member_ranks_All; 
		
		[SerializeField]
		public GuildMemberRank[] guild_member_ranks_All { get; private set; }

		public void Set_GuildMemberRanksAll(GuildMemberRank[] pMemberRanksAll)
		{
			guild_member_ranks_All = pMemberRanksAll;
			// Set in the same call as the array, so the stamp records when this array was stored.
			updateDate_guild_member_ranks_All = ServerSyncTimeUtil.SyncUtcTime;
		}
		
		//コンストラクタ
		public GuildEventInfo(){}
		
		//コンストラクタ(API取得用)
		public GuildEventInfo(GuildEventBase eventInfo, GuildEventCondition event_condition, GuildMemberRank[] member_rank,
			int enter_guilds_count)
		{
			guild_event = eventInfo;
			guild_event_condition = event_condition;
			this.enter_guilds_count = enter_guilds_count;

			// The member list and own user both come from GuildBase statics; with no user data
			// myUserID falls back to -1.
			GuildMember[] guildMembers = GuildBase.GetSelfGuildMembers();
			UserData userData = GuildBase.GetMyUserData();
			int myUserID = userData == null ? -1 : userData.id;

			if (guildMembers != null)
			{
				// member_rank must not be null here, because the List constructor rejects a null
				// source.
				List<GuildMemberRank> memberRankList = new List<GuildMemberRank>(member_rank);
				List<GuildMemberRank> guildMemberRanks = new List<GuildMemberRank>(guildMembers.Length);

				for (int i = 0; i < guildMembers.Length; i++)
				{
					int guildmemberID = guildMembers[i].id;
					GuildMemberRank rankInfo = memberRankList.Find(obj => obj.guild_member.id == guildmemberID);

					// A member with no entry from the server gets a fresh rank whose ranking_point
					// is 0, so every current member appears in the list.
					if (rankInfo == null)
					{
						rankInfo = new GuildMemberRank();
						rankInfo.guild_member = guildMembers[i];
					}
					
					guildMemberRanks.Add(rankInfo);
				}
				
				//ソート
				//獲得点数、自分＞他ギルメン、ユーザーランク、メンバーリストのID
				guildMemberRanks.Sort((a, b) =>
				{
					// Higher ranking_point comes first: for a = 120 and b = 80 this returns 80 -
					// 120 = -40, putting a ahead.
					if (b.ranking_point != a.ranking_point)
					{
						return b.ranking_point - a.ranking_point;
					}
					
					if (a.guild_member.user.id != b.guild_member.user.id)
					{
						// On a points tie the own user is placed ahead of any other member.
						if (a.guild_member.user.id == myUserID || b.guild_member.user.id == myUserID)
						{
							return a.guild_member.user.id == myUserID ? -1 : 1;
						}
					}

					// Next comes higher arena_point, and last the lower guild member id, so
					// members with distinct ids never compare equal.
					if (b.guild_member.user.arena_point != a.guild_member.user.arena_point)
					{
						return b.guild_member.user.arena_point - a.guild_member.user.arena_point;
					}

					return a.guild_member.id - b.guild_member.id;
				});
             
		        guild_member_ranks = guildMemberRanks.ToArray();
			}
			else
			{
				guild_member_ranks = null;
			}

		}

		/// <summary>
		/// 一意を表すキー文字列を返します。
		/// </summary>
		/// <value></value>
		public override string PrimaryKey
		{
			get
			{
				// guild_event must be set, as the key is its id in decimal form.
				return guild_event.id.ToString();
			}
		}

		/// <summary>
		/// 一意を表すキーを指定したオブジェクトと比較します。
		/// </summary>
		/// <param name="searchObject"></param>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool isMatch = false;
			switch (searchObject)
			{
				case "id":
					// obj must be a boxed int, or the unboxing cast throws; any option other than
					// "id" gives false.
					isMatch = ((int)obj == guild_event.id) ? true : false;
					break;
			}
			return isMatch;
		}
    }

    /// <summary>
    /// ギルドの進捗状況情報
    /// </summary>
    [Serializable]
    public class GuildEventCondition
    {

        /// <summary>貢献度達成数</summary>
        public int guild_rank;
        /// <summary>獲得点数</summary>
        public int guild_score;
        /// <summary>報酬条件達成フラグ</summary>
        public int guild_achievement_phase;
        /// <summary>貢献度条件フラグ(Phase開放報酬)</summary>
        public int guild_achievement_is_opened;
        /// <summary>貢献度条件フラグ(Phase報酬受取可能フラグ)</summary>
        public int guild_achievement_is_deliverable;

        /// <summary>貢献度条件フラグ(Phase報酬宝箱マスターID) </summary>
        public int treasure_box_id;

        /// <summary>獲得点数 </summary>
        public int member_score;
        /// <summary>貢献度条件（メンバーフェーズ） </summary>
        public int member_achievement_phase;

        /// <summary>ランキング報酬条件フラグ</summary>
        public int ranking_reward_is_opened;
        /// <summary>ランキング報酬受取可能フラグ</summary>
        public int ranking_reward_is_deliverable;

        /// <summary>
        /// 進捗状況を複製する。
        /// </summary>
        /// <param name="cloneFrom"></param>
        public void CloneData(GuildEventCondition cloneFrom, int guildEventRewardID)
        {
            // Copies all ten progress fields from cloneFrom, which must not be null.
            this.guild_rank = cloneFrom.guild_rank;
            this.guild_score = cloneFrom.guild_score;

            this.guild_achievement_is_opened = cloneFrom.guild_achievement_is_opened;
            this.guild_achievement_is_deliverable = cloneFrom.guild_achievement_is_deliverable;
            this.treasure_box_id = cloneFrom.treasure_box_id;


            this.member_score = cloneFrom.member_score;
            this.member_achievement_phase = cloneFrom.member_achievement_phase;

            this.ranking_reward_is_opened = cloneFrom.ranking_reward_is_opened;
            this.ranking_reward_is_deliverable = cloneFrom.ranking_reward_is_deliverable;
            this.guild_achievement_phase = cloneFrom.guild_achievement_phase;
        }
    }
    
    /// <summary>
    /// ギルドランキング情報
    /// </summary>
    [Serializable]
    public class GuildMemberRank
    {
        public int ranking_point;
        public GuildMember guild_member;

    }
}
