/*
 * Sends a JSON POST that claims one or more gifts, identified by their user gift ids.
 */
namespace Scramble.Game.Api
{
	using Norberex.BaseSystem.Http;
	using UnityEngine;
	using Scramble.Lib.Api;

	[System.Serializable]
	public class UserGiftReceivedRequestJob : AbstractApiRequestJob<UserGiftReceivedResponse>
	{
		public UserGiftReceivedRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param) { }
		
		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/user_gifts/receive"); }
		}

		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField]
			private int[] user_gift_ids;

			/// <summary>
			/// The array is stored as given, so it can hold many ids at once.
			/// </summary>
			public ReqParam(int[] _user_gift_ids)
			{
				user_gift_ids = _user_gift_ids;
			}
		}
	}
}
