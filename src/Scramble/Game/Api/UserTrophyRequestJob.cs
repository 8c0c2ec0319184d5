/*
 * Request job for the get_trophy endpoint that posts JSON with no parameters; its reply is handled
 * by UserTrophyResponse.
 */
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class UserTrophyRequestJob : AbstractApiRequestJob<UserTrophyResponse>
	{
		public UserTrophyRequestJob() : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, null)
		{
		}

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/user_trophies/get_trophy"); }
		}

	}
}
