/*
 * Posts to the user icon endpoint and reads the reply as a GetUserIconsResponse.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;

	using Norberex.BaseSystem.Http;

	using Scramble.Lib.Api;

	[Serializable]
	public class GetUserIconsRequestJob: AbstractApiRequestJob<GetUserIconsResponse>
	{
		public GetUserIconsRequestJob( ReqParam param )
			: base( URL, AbstractHttpJob.eRequestType.JSON_POST, null, param )
		{
			
		}

		static private string URL
		{
			get{ return ServerURL.CreateApiURL("api/user_icons/get_icon") ; }
		}

		/// <summary>
		/// ReqParam and GetUserIconsData declare no fields of their own, so the body has no values
		/// added here.
		/// </summary>
		[Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam{ public ReqParam( GetUserIconsData data ) {} }
		[Serializable]
		public class GetUserIconsData
		{
			public GetUserIconsData() {}
		}
	};
}
