/*
 * Wraps the replay URL from the reply in a ReplayUrlData and stores it as the only pooled entry of
 * that type, clearing any earlier one.
 */
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class ViewReplayResponse : AbstractApiResponse
	{
		[SerializeField]
		public string replay_url;
		public override void Execute()
		{
			ReplayUrlData data = new ReplayUrlData();
			data.m_url = replay_url;
			ServerDataPool pool = ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.ReplayUrlData);
			pool.AddData( ServerDataPool.eDataType.ReplayUrlData, data );
		}
	}
}
