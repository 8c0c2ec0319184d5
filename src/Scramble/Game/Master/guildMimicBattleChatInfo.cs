/*
 * Mock battle recruit records for guild chat, plus serializable shapes for card history. GuildBase
 * stores the main records and returns them through the ChatMimicBattleInfos list.
 */
using UnityEngine;
using System;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Master
{
	/// <summary>
	/// Takes its id key and id-only matching from IdMatchData.
	/// </summary>
	[Serializable]
	public class GuildMimicBattleChatInfo : IdMatchData
	{
        public long battle_start_at;
        public int chat_id;
        public int status;
        public int enemy_guild_member_id;
        public int enemy_level;
        public BattleHistoryData enemy_battle_history;
        public int guild_member_id;
        public int user_level;
        public BattleHistoryData user_battle_history;
        public int user_id;
        public string user_name;
        public int enemy_user_id;  //  （Optional）対戦可能な状態では nil になります。
        public string enemy_user_name;  //  （Optional）対戦可能な状態では nil になります。
    }
    /// <summary>
    /// The classes below do not derive from AbstractData, so they carry no key or match logic.
    /// </summary>
    [Serializable]
    public class GuildMimicBattleChatInfo_History_UserDeckDetail
    {
        public GuildMimicBattleChatInfo_History_UserCardData[] user_cards;
    }

    [Serializable]
    public class GuildMimicBattleChatInfo_History_UserCardData
    {
        public int card_id;
        public bool is_new;
        public int level;
        public int limit_break;
        public int limit_exp;
    }

    [Serializable]
    public class GuildMimicBattleChatInfo_History_Result
    {
        public int battleId;
    }
}
