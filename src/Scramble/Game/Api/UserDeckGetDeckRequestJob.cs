/*
 * Sends a JSON POST with no parameters to fetch the user's own decks.
 */
namespace Scramble.Game.Api
{
	using Norberex.BaseSystem.Http;
	using Scramble.Lib.Api;

	public class UserDeckGetDeckRequestJob : AbstractApiRequestJob<UserDeckGetDeckResponse>
	{
		public UserDeckGetDeckRequestJob() : base(URL, eRequestType.JSON_POST, null, null) {}

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/user_decks/get_deck"); }
		}
	}
}
