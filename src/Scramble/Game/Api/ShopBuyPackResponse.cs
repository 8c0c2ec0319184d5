/*
 * Holds the reply to a pack purchase. Execute clears the pooled user data and pack shop list, then
 * adds the returned ones, so only this reply's values remain.
 */
using UnityEngine;

using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Api{
	[System.Serializable]
	public class ShopBuyPackResponse : AbstractApiResponse{
		[SerializeField] public UserData        user;
		[SerializeField] public ShopPackData[]  packs;

		public override void Execute() {
			var pool = ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.UserData);
			pool.Clear(ServerDataPool.eDataType.ShopPackData);
			pool.AddData(ServerDataPool.eDataType.UserData,     this.user);
			pool.AddData(ServerDataPool.eDataType.ShopPackData,  this.packs);
		}
	}
}
