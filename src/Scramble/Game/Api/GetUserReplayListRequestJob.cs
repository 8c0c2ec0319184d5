/*
 * Sends a parameterless JSON POST to the user replay list endpoint and reads the reply as a
 * GetUserReplayListResponse.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;

	using Norberex.BaseSystem.Http;

	using Scramble.Lib.Api;

	[Serializable]
	public class GetUserReplayListRequestJob: AbstractApiRequestJob<GetUserReplayListResponse>
	{
		public GetUserReplayListRequestJob()
			: base( URL, AbstractHttpJob.eRequestType.JSON_POST, null, null )
		{
			
		}

		static private string URL
		{
			get{ return ServerURL.CreateApiURL("api/battle_replays/get_user_replay_list")  ; }
		}
	}
}
