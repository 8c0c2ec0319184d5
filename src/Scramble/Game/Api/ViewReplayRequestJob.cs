/*
 * Requests a battle replay by posting its id and a referer page string as JSON to the view_replay
 * endpoint; ViewReplayResponse then pools the returned replay URL.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
	public class ViewReplayRequestJob : AbstractApiRequestJob<ViewReplayResponse>
	{
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField]
			int battle_replay_id;
			[SerializeField]
			string referer_page;

			public ReqParam(int _id, string _referer_page) {
				battle_replay_id = _id;
				referer_page = _referer_page;
			}
		}
		public ViewReplayRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/battle_replays/view_replay"); }
		}
	}
}
