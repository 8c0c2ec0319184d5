/*
 * Posts a JSON body to the to_read endpoint carrying a last_trophy_category value and an array of
 * category ids; the reply is typed UserTrophyReadResponse.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class UserTrophyReadRequestJob : AbstractApiRequestJob<UserTrophyReadResponse>
	{
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField]
			int last_trophy_category;
			[SerializeField]
			int[] categories;

			/// <summary>
			/// The categories array is kept by reference, not copied.
			/// </summary>
			public ReqParam(int _last_trophy_category, int[] _categories) {
				last_trophy_category = _last_trophy_category;
				categories = _categories;				
			}		
		}
		public UserTrophyReadRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/user_trophies/to_read"); }
		}
	}
}
