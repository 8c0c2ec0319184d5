/*
 * Passes the received guild member ranks to the guild event info obtained from GuildBase.
 */
namespace Scramble.Game.Api
{
    using System;
    using UnityEngine;
    using Scramble.Lib.Api;
    using Scramble.Game.Master;

    /// <summary>
    /// イベントメンバーランク取得のHTTP通信の返却データクラス.
    /// </summary>
    [Serializable]
    public class GuildEventMemberRanksResponse : AbstractApiResponse
    {
        [SerializeField]
        public GuildMemberRank[] guild_member_ranks;
        
        /// <summary>
        /// レスポンスの情報を使ったコールバック処理.
        /// </summary>
        public override void Execute()
        {
            // A missing or empty array, or no guild event info, leaves the existing ranks
            // untouched. Set_GuildMemberRanksAll runs only when there is at least one rank.
            if (guild_member_ranks != null && guild_member_ranks.Length > 0)
            {
                var guildEventInfo = GuildBase.GetGuildEventInfo();
                if (guildEventInfo != null)
                {
                    guildEventInfo.Set_GuildMemberRanksAll(guild_member_ranks);
                }
            }
        }
    }
}
