/*
 * Requests the guild-event ranking for the player's own guild, sending only an event_id in the
 * JSON body.
 */
using System;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{

    [Serializable]
    public class RankingGuildEventMyRequestJob : AbstractApiRequestJob<RankingGuildEventMyResponse>
    {
        /// <summary>
        /// Posts to get_guild_event_my_guild_ranking; the response fills RankingGuildEventMyData.
        /// </summary>
        public RankingGuildEventMyRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param)
        {
        }

        [Serializable] public class ReqParam : AbstractHttpJsonRequestParam
        {
			[SerializeField] private int event_id;
            /// <summary>
            /// Omitting the argument sends event_id 0.
            /// </summary>
            public ReqParam(int id = 0)
			{
				event_id = id;
			}
		}

        private static string URL { get { return ServerURL.CreateApiURL("api/rankings/get_guild_event_my_guild_ranking"); } }
    }
}
//EOF
