/*
 * Sends a JSON POST with no request parameters to the get-current-user endpoint.
 */
namespace Scramble.Game.Api
{
	using Norberex.BaseSystem.Http;
	using Scramble.Lib.Api;

	public class UserDataGetCurrentUserRequestJob : AbstractApiRequestJob<UserDataGetCurrentUserResponse>
	{
		/// <summary>
		/// Null is passed for the parameter, so nothing the caller supplies goes into the body.
		/// </summary>
		public UserDataGetCurrentUserRequestJob() : base(URL, eRequestType.JSON_POST, null, null) {}

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/users/get_current_user"); }
		}
	}
}
