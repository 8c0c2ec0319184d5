/*
 * Replay records attached to guild chat posts. The current type extends UserReplayData and is
 * keyed by chat post; the older flat record is keyed by replay id.
 */
using UnityEngine;
using System;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Master
{
    [Serializable]
    public class GuildBoardReplayData : UserReplayData
    {
        public int chat_id;

        /// <summary>
        /// Replaces the inherited key with chat_id, so chat_id 42 gives "42".
        /// </summary>
        public override string PrimaryKey
        {
            get{ return this.chat_id.ToString(); }
        }
    }

    //  古い方
    [Serializable]
    public class GuildBoardReplayDataOld : AbstractData
    {
        public int chat_id;
        public int replay_id;
        public string path;
        public string app_version;
        public int battle_type;
        public int rand_seed;
        public int battle_id; 
        public int user_level;
        public int user_guild_id;
        public string user_guild_name;
        public int user_guild_emblem_id;
        public int enemy_level;
        public int enemy_guild_id;
        public string enemy_guild_name;
        public int enemy_guild_emblem_id;
        public BattleHistoryData user_battle_history;
        public BattleHistoryData enemy_battle_history;
        public long battle_start_at;
        public int view_count;

        /// <summary>
        /// Keyed by replay_id rather than chat_id.
        /// </summary>
        public override string PrimaryKey
        {
            get
            {
                return replay_id.ToString();
            }
        }

        /// <summary>
        /// Reports a match for every search key and value.
        /// </summary>
        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }
}
