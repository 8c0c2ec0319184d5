/*
 * Posts an event_id and parses the reply as RankingGuildEventIndividualTopResponse, which fills
 * RankingGuildEventIndividualTopData.
 */
using System;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{

    [Serializable]
    public class RankingGuildEventIndividualTopRequestJob : AbstractApiRequestJob<RankingGuildEventIndividualTopResponse>
    {
        /// <summary>
        /// Posts to get_guild_event_user_ranking.
        /// </summary>
        public RankingGuildEventIndividualTopRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param)
        {
        }

        [Serializable] public class ReqParam : AbstractHttpJsonRequestParam
        {
			[SerializeField] private int event_id;
            /// <summary>
            /// With no argument, the request carries event_id 0, because the parameter defaults to
            /// 0.
            /// </summary>
            public ReqParam(int id = 0)
			{
				event_id = id;
			}
		}

        private static string URL { get { return ServerURL.CreateApiURL("api/rankings/get_guild_event_user_ranking"); } }
    }
}
//EOF
