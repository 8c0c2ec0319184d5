/*
 * Posts a battle_id to api/battles/get_ranking, and the reply is parsed as RankingResponse. Its
 * parameter class is named RequestParam, unlike the ReqParam used by the other jobs here.
 */
using System;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{

	[Serializable]
	public class RankingRequestJob : AbstractApiRequestJob<RankingResponse>
	{
		public RankingRequestJob(RequestParam param) : base(URL, eRequestType.JSON_POST, null, param)
		{
		}



		[Serializable]
		public class RequestParam : AbstractHttpJsonRequestParam
		{
			[SerializeField] private int 			battle_id;

			public RequestParam(int _battle_id)
			{
				battle_id 			= _battle_id;
			}
		}

		private static string 		URL { get { return ServerURL.CreateApiURL("api/battles/get_ranking"); } }
	}
}
//EOF
