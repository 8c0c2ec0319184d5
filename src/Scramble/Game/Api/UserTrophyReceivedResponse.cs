/*
 * Stores the treasure box rewards from the reply in the pool, clearing the earlier
 * ReceivedTrophyData so only this reply's rewards remain.
 */
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class UserTrophyReceivedResponse : AbstractApiResponse
	{
		[SerializeField]
		public TreasureBoxData[] trophy_rewards;
		
		public override void Execute()
		{
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ReceivedTrophyData);
			ServerDataPool.Instance.AddData( ServerDataPool.eDataType.ReceivedTrophyData, trophy_rewards );
		}
	}
}
