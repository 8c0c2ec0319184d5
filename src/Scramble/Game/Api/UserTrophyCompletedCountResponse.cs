/*
 * Copies the four count fields of the reply into a new TrophyCompletedCountData and stores it as
 * the only pooled entry of that type. The previous entry is cleared first, so readers of the pool
 * see just the latest counts.
 */
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class UserTrophyCompletedCountResponse : AbstractApiResponse
	{
		[SerializeField]
		public int bingo_count;
		[SerializeField]
		public int mission_count;
		[SerializeField]
		public int daily_trophy_id;
		[SerializeField]
		public int daily_user_trophy_count;
		public override void Execute()
		{
			TrophyCompletedCountData data = new TrophyCompletedCountData();
			data.bingo_count = bingo_count;
			data.mission_count = mission_count;
			data.daily_trophy_id = daily_trophy_id;
			data.daily_user_trophy_count = daily_user_trophy_count;
			ServerDataPool pool = ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.TrophyCompletedCountData);
			pool.AddData( ServerDataPool.eDataType.TrophyCompletedCountData, data );
		}
	}
}
