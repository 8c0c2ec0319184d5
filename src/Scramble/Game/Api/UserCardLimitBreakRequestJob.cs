/*
 * Sends a JSON POST to the card limit-break endpoint with the id of one user card, and names
 * UserCardLimitBreakResponse as the reply type.
 */
namespace Scramble.Game.Api
{
	using Norberex.BaseSystem.Http;
	using UnityEngine;
	using Scramble.Lib.Api;


	public class UserCardLimitBreakRequestJob : AbstractApiRequestJob<UserCardLimitBreakResponse>
	{
		public UserCardLimitBreakRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param) {}

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/user_cards/limit_break"); }
		}

		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField]
			private int target_user_card_id;

			public ReqParam(int _target_user_card_id)
			{
				target_user_card_id = _target_user_card_id;
			}
		}
	}
}
