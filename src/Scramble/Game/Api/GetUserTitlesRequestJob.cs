/*
 * Posts to the get_title endpoint and reads the reply as a GetUserTitlesResponse.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;

	using Norberex.BaseSystem.Http;

	using Scramble.Lib.Api;

	[Serializable]
	public class GetUserTitlesRequestJob: AbstractApiRequestJob<GetUserTitlesResponse>
	{
		public GetUserTitlesRequestJob( ReqParam param )
			: base( URL, AbstractHttpJob.eRequestType.JSON_POST, null, param )
		{
			
		}

		static private string URL
		{
			get{ return ServerURL.CreateApiURL("api/user_icons/get_title") ; }
		}
		
		/// <summary>
		/// ReqParam and GetUserTitlesData declare no fields of their own, so the body has no values
		/// added here.
		/// </summary>
		[Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam{ public ReqParam( GetUserTitlesData data ) {} }
		[Serializable]
		public class GetUserTitlesData
		{
			public GetUserTitlesData() {}
		}
	};
}
