/*
 * Replaces the cached user items with the list from the reply.
 */
namespace Scramble.Game.Api
{
	using UnityEngine;
	using Scramble.Game.Master;

	[System.Serializable]
	public class UserItemGetItemResponse : Scramble.Lib.Api.AbstractApiResponse
	{
		[SerializeField]
		public UserItemData[] user_items;

		public override void Execute()
		{
			Scramble.Lib.Api.ServerDataPool pool = Scramble.Lib.Api.ServerDataPool.Instance;
			// The clear comes first, so items from an earlier reply are not kept.
			pool.Clear(Lib.Api.ServerDataPool.eDataType.UserItemData);
			pool.AddData(Lib.Api.ServerDataPool.eDataType.UserItemData, user_items);
		}

	}
}
