/*
 * Splits the trophy reply into two pool entries: the last_trophy_category value wrapped in a new
 * TrophyReadData, and the user trophy array. Each type is cleared before adding, so the pool holds
 * only this reply's values.
 */
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class UserTrophyResponse : AbstractApiResponse
	{
		[SerializeField]
		public int last_trophy_category;
		[SerializeField]
		public TrophyUserData[] user_trophies;
		public override void Execute()
		{
			TrophyReadData trophydata = new TrophyReadData();
			trophydata.last_trophy_category = last_trophy_category;
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.TrophyReadData);
			ServerDataPool.Instance.AddData( ServerDataPool.eDataType.TrophyReadData, trophydata );
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.TrophyUserData);
			ServerDataPool.Instance.AddData( ServerDataPool.eDataType.TrophyUserData, user_trophies );
		}
	}
}
