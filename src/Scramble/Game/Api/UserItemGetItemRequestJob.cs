/*
 * Sends a JSON POST with no parameters to fetch the user's items.
 */
namespace Scramble.Game.Api
{
	using Norberex.BaseSystem.Http;
	using Scramble.Lib.Api;

	public class UserItemGetItemRequestJob : AbstractApiRequestJob<UserItemGetItemResponse>
	{
		public UserItemGetItemRequestJob() : base(URL, eRequestType.JSON_POST, null, null) { }

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/user_items/get_item"); }
		}
	}
}
