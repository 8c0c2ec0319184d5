/*
 * Sends a JSON POST with no parameters to fetch the user's icons.
 */
namespace Scramble.Game.Api
{
	using Norberex.BaseSystem.Http;
	using UnityEngine;
	using Scramble.Lib.Api;

	[System.Serializable]
	public class UserIconRequestJob : AbstractApiRequestJob<UserIconResponse>
	{
		public UserIconRequestJob() : base(URL, eRequestType.JSON_POST, null, null) {}

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/user_icons/get_icon"); }
		}
	}
}
