/*
 * Request job that asks for a friend's guild by posting guild_id as JSON to
 * api/guilds/get_friend_guild. FriendGuildResponse then stores the returned guild and its members.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
    /// <summary>
    /// フレンド公会情報を取得
    /// 
    /// 
    /// </summary>
    public class FriendGuildRequestJob : AbstractApiRequestJob<FriendGuildResponse>
    {
        //================================================================================
        // Request
        //================================================================================
        [Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            /// <summary>
            /// Unlike the other request parameters here, guild_id is public, so callers can read or
            /// change it after construction.
            /// </summary>
            [SerializeField]
            public int guild_id;
            public ReqParam(int _guild_id)
            {
                guild_id = _guild_id;
            }
        }

        //================================================================================
        // Constructors.
        //================================================================================
        public FriendGuildRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST,null, param)
        {
        }

        //================================================================================
        // URL
        //================================================================================
        private static String URL { get { return ServerURL.CreateApiURL("api/guilds/get_friend_guild"); } }

    }
}
