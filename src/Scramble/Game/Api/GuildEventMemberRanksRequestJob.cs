/*
 * Sends a JSON POST to the guild event member ranks endpoint and reads the reply as a
 * GuildEventMemberRanksResponse.
 */
namespace Scramble.Game.Api
{
    using System;
    using UnityEngine;
    using Scramble.Lib.Api;
    using Norberex.BaseSystem.Http;

    /// <summary>
    /// イベントメンバーランク取得のHTTP通信リクエストジョブクラス.
    /// </summary>
    [Serializable]
    public class GuildEventMemberRanksRequestJob: AbstractApiRequestJob<GuildEventMemberRanksResponse>
    {
        /// <summary>
        /// ReqParam has only an empty constructor and no fields of its own, so the request carries
        /// no values added here.
        /// </summary>
        [Serializable]
        public class ReqParam: AbstractHttpJsonRequestParam
        {
            public ReqParam() {}
        }

        public GuildEventMemberRanksRequestJob( ReqParam param )
            : base( URL, AbstractHttpJob.eRequestType.JSON_POST, null, param )
        {
            
        }

        static private string URL
        {
            get
            { 
                return  ServerURL.CreateApiURL("api/guilds/get_event_member_ranks");
            }
        }
    }
}
