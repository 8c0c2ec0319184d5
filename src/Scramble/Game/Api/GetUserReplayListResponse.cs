/*
 * Replaces all pooled user replay data with the replays array from the response. Clearing first
 * drops replays stored by an earlier response.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;

	using Scramble.Lib.Util;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;

	[Serializable]
	public class GetUserReplayListResponse : AbstractApiResponse
	{
		[SerializeField]
		public UserReplayData[] replays;
		
		public override void Execute()
		{
			ServerDataPool sd = ServerDataPool.Instance;
			sd.Clear(ServerDataPool.eDataType.UserReplayData);
			sd.AddData(ServerDataPool.eDataType.UserReplayData, replays);
		}
	}
}
