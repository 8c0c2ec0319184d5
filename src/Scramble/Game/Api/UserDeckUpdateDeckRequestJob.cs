/*
 * Sends a JSON POST that saves the full set of the user's decks together with the deck number
 * chosen as active.
 */
namespace Scramble.Game.Api
{
	using Norberex.BaseSystem.Http;
	using UnityEngine;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;

	public class UserDeckUpdateDeckRequestJob : AbstractApiRequestJob<UserDeckUpdateDeckResponse>
	{
		public UserDeckUpdateDeckRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param) { }

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/user_decks/update_deck"); }
		}

		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField]
			private UserMyDeckData[] decks;

			/// <summary>
			/// The deck number to mark as active. The reply echoes it back, and
			/// UserDeckUpdateDeckResponse applies it to the cached deck list.
			/// </summary>
			[SerializeField]
			private int active_deck_no;

			public ReqParam(UserMyDeckData[] _decks, int _active_deck_no)
			{
				decks = _decks;
				active_deck_no = _active_deck_no;
			}
		}
	}
}
