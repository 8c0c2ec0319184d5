/*
 * Sends a JSON POST with no parameters to fetch the user's titles. The reply type is
 * UserTitleResponse.
 */
namespace Scramble.Game.Api
{
	using Norberex.BaseSystem.Http;
	using UnityEngine;
	using Scramble.Lib.Api;

	[System.Serializable]
	public class UserTitleRequestJob : AbstractApiRequestJob<UserTitleResponse>
	{
		public UserTitleRequestJob() : base(URL, eRequestType.JSON_POST, null, null) {}
		
		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/user_titles/get_title"); }
		}
	}
}
