/*
 * Posts an array of trophy ids to the receive_reward endpoint as a JSON body; the reply is parsed
 * as UserTrophyReceivedResponse, which pools the returned rewards.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class UserTrophyReceivedRequestJob : AbstractApiRequestJob<UserTrophyReceivedResponse>
	{
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField]
			int[] trophy_ids;

			public ReqParam(int[] _trophy_ids) {
				trophy_ids = _trophy_ids;				
			}		
		}
		public UserTrophyReceivedRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/user_trophies/receive_reward"); }
		}

	}
}
