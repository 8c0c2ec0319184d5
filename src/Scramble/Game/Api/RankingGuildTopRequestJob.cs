/*
 * Posts an event_id to api/rankings/get_guild_ranking, and the reply is parsed as
 * RankingGuildTopResponse.
 */
using System;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{

    [Serializable]
    public class RankingGuildTopRequestJob : AbstractApiRequestJob<RankingGuildTopResponse>
    {
        public RankingGuildTopRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param)
        {
        }

        [Serializable] public class ReqParam : AbstractHttpJsonRequestParam
        {
			[SerializeField] private int event_id;
            /// <summary>
            /// Calling with no id sends event_id 0.
            /// </summary>
            public ReqParam(int id = 0)
			{
				event_id = id;
			}
		}

        private static string URL { get { return ServerURL.CreateApiURL("api/rankings/get_guild_ranking"); } }
    }
}
//EOF
