/*
 * Holds the reply to a gold purchase. Execute clears the pooled user data and gold shop list, then
 * adds the returned ones, so only this reply's values remain.
 */
using UnityEngine;

using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Api{
	[System.Serializable]
	public class ShopBuyGoldResponse : AbstractApiResponse{
		[SerializeField] public UserData        user;
		[SerializeField] public ShopGoldData[]  golds;

		public override void Execute() {
			var pool = ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.UserData);
			pool.Clear(ServerDataPool.eDataType.ShopGoldData);
			pool.AddData(ServerDataPool.eDataType.UserData,     this.user);
			pool.AddData(ServerDataPool.eDataType.ShopGoldData,  this.golds);
		}
	}
}
