/*
 * Sends a JSON POST with no parameters to fetch the user's gift box.
 */
namespace Scramble.Game.Api
{
	using UnityEngine;
	using Norberex.BaseSystem.Http;
	using Scramble.Game.Master;
	using Scramble.Lib.Api;
	
	[System.Serializable]
	public class UserGiftGetRequestJob : AbstractApiRequestJob<UserGiftGetGiftResponse>
	{
		/// <summary>
		/// The reply type is UserGiftGetGiftResponse.
		/// </summary>
		public UserGiftGetRequestJob() : base(URL, eRequestType.JSON_POST, null, null) {}

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/user_gifts/get_gift"); }
		}
	}
}
