/*
 * Stores a friend's guild reply in the ServerDataPool under FriendGuildData and
 * FriendGuildMemberData. Both are cleared before adding, so only the most recently requested guild
 * and its members remain.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    /// <summary>
    /// フレンド公会情報を取得
    /// </summary>
    [System.Serializable]
    public class FriendGuildResponse : AbstractApiResponse
	{
        [SerializeField]
        public GuildBase guild = default(GuildBase);
        [SerializeField]
        public GuildMember[] guild_members = default(GuildMember[]);

        //================================================================================
        // Execute.
        //================================================================================
        public FriendGuildResponse()
		{

		}

		public override void Execute()
		{
            ServerDataPool pool = ServerDataPool.Instance;

            pool.Clear(ServerDataPool.eDataType.FriendGuildData);
            pool.Clear(ServerDataPool.eDataType.FriendGuildMemberData);
            pool.AddData(ServerDataPool.eDataType.FriendGuildData, guild);
            pool.AddData(ServerDataPool.eDataType.FriendGuildMemberData, guild_members);
        }
    }
}
