/*
 * Request job for the completed-count endpoint; it posts JSON with no parameters and its reply is
 * parsed as UserTrophyCompletedCountResponse.
 */
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class UserTrophyCompletedCountRequestJob : AbstractApiRequestJob<UserTrophyCompletedCountResponse>
	{
		public UserTrophyCompletedCountRequestJob() : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, null)
		{
		}

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/user_trophies/completed_count"); }
		}

	}
}
