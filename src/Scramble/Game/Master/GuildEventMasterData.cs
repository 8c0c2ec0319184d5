/*
 * Plain serializable rows for guild event rewards: guild ranking bands, member phase treasure
 * boxes, per-rank member rewards, and reward tables of up to five reward ids. None of them has
 * logic; each inherits from IdMatchData.
 */
using UnityEngine;
using System;

namespace Scramble.Game.Master
{
    /// <summary>
    /// ランキング報酬M
    /// </summary>
    [Serializable]
    public class GuildEventRankingReward : IdMatchData
    {
        public int event_reward_id;
        /// <summary>
        /// rank_from and rank_to bound the band of ranks a row applies to.
        /// </summary>
        public int rank_from;
        public int rank_to;
        /// <summary>
        /// Same field name as in GuildEventRewardTable, which lists reward_id1 to reward_id5.
        /// </summary>
        public int guild_event_reward_table_id;
    }

    /// <summary>
    /// ギルド宝箱のデータ
    /// </summary>
    [Serializable]
    public class GuildEventMemberAchievementReward : IdMatchData
    {
        public int event_reward_id;
        //フェーズ番号
        public int phase;
        public string description;
        /// <summary>
        /// lower_point and upper_point give the point range of this phase.
        /// </summary>
        public int lower_point;
        public int upper_point;
        public int treasure_box_id;
    };

    /// <summary>
    /// ランキング報酬M
    /// </summary>
    [Serializable]
    public class GuildEventMemberRankingReward : IdMatchData
    {
        public int event_reward_id;
        public int rank;
        public int guild_event_reward_table_id;
    }

    /// <summary>
    /// 配布報酬テーブルM
    /// </summary>
    [Serializable]
    public class GuildEventRewardTable : IdMatchData
    {
        public int guild_event_reward_table_id;
        public int reward_id1;
        public int reward_id2;
        public int reward_id3;
        public int reward_id4;
        public int reward_id5;
    }
}
