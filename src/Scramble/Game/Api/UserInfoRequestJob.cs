/*
 * Sends a JSON POST with no parameters to the home user-info endpoint.
 */
namespace Scramble.Game.Api
{
	using Norberex.BaseSystem.Http;
	using Scramble.Game.Master;
	using Scramble.Lib.Api;
	using UnityEngine;

	[System.Serializable]
	public class UserInfoRequestJob : AbstractApiRequestJob<UserInfoResponse>
	{
		public UserInfoRequestJob() : base(URL, eRequestType.JSON_POST, null, null) {}

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/home/user_info"); }
		}

		/// <summary>
		/// UserInfoData and ReqParam carry no fields, and the job's constructor passes null, so the
		/// body carries nothing from the caller.
		/// </summary>
		[System.Serializable]
		public class UserInfoData
		{
		}

		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			public ReqParam(UserInfoData data)
			{
			}
		}
	}
}
