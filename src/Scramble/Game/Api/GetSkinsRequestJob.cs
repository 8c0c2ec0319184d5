/*
 * Sends a parameterless JSON POST to the user skin endpoint and reads the reply as a
 * GetSkinsResponse.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;

	using Norberex.BaseSystem.Http;

	using Scramble.Lib.Api;

	[Serializable]
	public class GetSkinsRequestJob: AbstractApiRequestJob<GetSkinsResponse>
	{
		public GetSkinsRequestJob()
			: base( URL, AbstractHttpJob.eRequestType.JSON_POST, null, null )
		{
			
		}

		static private string URL
		{
			get{ return ServerURL.CreateApiURL("api/user_skins/get_skin") ; }
		}
	}
}
