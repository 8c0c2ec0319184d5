/*
 * Sends a JSON POST asking for another user's data, identified by a user id. The reply is read as
 * UserDataGetUserResponse.
 */
namespace Scramble.Game.Api
{
	using Norberex.BaseSystem.Http;
	using UnityEngine;
	using Scramble.Lib.Api;

	public class UserDataGetUserRequestJob : AbstractApiRequestJob<UserDataGetUserResponse>
	{
		public UserDataGetUserRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param) { }

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/users/get_user"); }
		}

		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField]
			public int user_id;

			public ReqParam(int pUser_id)
			{
				user_id = pUser_id;
			}
		}
	}
}
