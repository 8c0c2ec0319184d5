/*
 * Replaces the cached ordinary gifts and treasure-box gifts with the two lists inside user_gifts.
 */
namespace Scramble.Game.Api
{
	using UnityEngine;
	using Scramble.Game.Master;
	
	[System.Serializable]
	public class UserGiftGetGiftResponse : Scramble.Lib.Api.AbstractApiResponse
	{
		[SerializeField]
		public UserGiftData user_gifts;

		public override void Execute()
		{
			Scramble.Lib.Api.ServerDataPool pool = Scramble.Lib.Api.ServerDataPool.Instance;
			pool.Clear(Lib.Api.ServerDataPool.eDataType.UserGiftData);
			pool.Clear(Lib.Api.ServerDataPool.eDataType.UserTreasureGiftData);
			pool.AddData(Lib.Api.ServerDataPool.eDataType.UserGiftData, user_gifts.gifts);
			pool.AddData(Lib.Api.ServerDataPool.eDataType.UserTreasureGiftData, user_gifts.treasure_boxes);

			// Marks that the gift list has been fetched. UserInfoResponse sets this back to false.
			UserData.get_gift_list = true;
		}
	}
}
