/*
 * Replaces the cached items and the user record with the values returned after an item is used.
 */
namespace Scramble.Game.Api
{
	using UnityEngine;
	using Scramble.Game.Master;

	[System.Serializable]
	public class UserItemUseItemResponse : Scramble.Lib.Api.AbstractApiResponse
	{
		[SerializeField]
		public UserItemData[] user_items;

		[SerializeField]
		public UserData user;

		public override void Execute()
		{
			Scramble.Lib.Api.ServerDataPool pool = Scramble.Lib.Api.ServerDataPool.Instance;
			// Both types are cleared before their add, so the pool holds only the post-use state.
			pool.Clear(Lib.Api.ServerDataPool.eDataType.UserItemData);
			pool.AddData(Lib.Api.ServerDataPool.eDataType.UserItemData, user_items);
			pool.Clear(Lib.Api.ServerDataPool.eDataType.UserData);
			pool.AddData(Lib.Api.ServerDataPool.eDataType.UserData, user);
		}

	}
}
