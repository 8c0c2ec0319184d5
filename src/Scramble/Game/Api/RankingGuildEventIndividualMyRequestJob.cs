/*
 * Posts an event_id to api/rankings/get_guild_event_my_user_ranking, and the reply is parsed as
 * RankingGuildEventIndividualMyResponse.
 */
using System;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{

    [Serializable]
    public class RankingGuildEventIndividualMyRequestJob : AbstractApiRequestJob<RankingGuildEventIndividualMyResponse>
    {
        public RankingGuildEventIndividualMyRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param)
        {
        }

        [Serializable] public class ReqParam : AbstractHttpJsonRequestParam
        {
            [SerializeField] private int event_id;
            /// <summary>
            /// The id defaults to 0, so new ReqParam() still sends an event_id, with value 0.
            /// </summary>
            public ReqParam(int id = 0)
            {
                event_id = id;
            }
        }

        private static string URL { get { return ServerURL.CreateApiURL("api/rankings/get_guild_event_my_user_ranking"); } }
    }
}
//EOF
