/*
 * Sends a JSON POST with no parameters to the server config endpoint and reads the reply as a
 * GetConfigResponse.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;

	using Norberex.BaseSystem.Http;

	using Scramble.Lib.Api;

	[Serializable]
	public class GetConfigRequestJob: AbstractApiRequestJob<GetConfigResponse>
	{
		public GetConfigRequestJob()
			: base( URL, AbstractHttpJob.eRequestType.JSON_POST, null, null )
		{
			
		}

		static private string URL
		 {
			get { return  ServerURL.CreateApiURL("api/server_config/get_config"); }
		 }
	}
}
