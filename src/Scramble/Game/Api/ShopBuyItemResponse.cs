/*
 * Holds the reply to an item purchase. Execute clears the pooled user data and item shop list,
 * then adds the returned ones, so only this reply's values remain.
 */
using UnityEngine;

using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Api{
	[System.Serializable]
	public class ShopBuyItemResponse : AbstractApiResponse{
		[SerializeField] public UserData        user;
		[SerializeField] public ShopItemData[]  items;

		public override void Execute() {
			var pool = ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.UserData);
			pool.Clear(ServerDataPool.eDataType.ShopItemData);
			pool.AddData(ServerDataPool.eDataType.UserData,     this.user);
			pool.AddData(ServerDataPool.eDataType.ShopItemData,  this.items);
		}
	}
}
