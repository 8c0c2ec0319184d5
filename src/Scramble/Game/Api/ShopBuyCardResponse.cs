/*
 * Holds the reply to a card shop purchase. Execute clears the pooled user data and card shop list,
 * then adds the returned ones, so the pool keeps only this reply's values.
 */
using UnityEngine;

using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Api{
	[System.Serializable]
	public class ShopBuyCardResponse : AbstractApiResponse{
		[SerializeField] public UserData        user;
		[SerializeField] public ShopCardData[]  card_shop;

		public override void Execute() {
			var pool = ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.UserData);
			pool.Clear(ServerDataPool.eDataType.ShopCardData);
			pool.AddData(ServerDataPool.eDataType.UserData,     this.user);
			pool.AddData(ServerDataPool.eDataType.ShopCardData,  this.card_shop);
		}
	}
}
