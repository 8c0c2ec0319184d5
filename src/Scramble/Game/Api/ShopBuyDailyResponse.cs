/*
 * Holds the reply to a daily shop purchase. Execute clears the user data, the daily shop list and
 * the stamina box slot, then fills each from this reply.
 */
using UnityEngine;

using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Api{
	[System.Serializable]
	public class ShopBuyDailyResponse : AbstractApiResponse{
		[SerializeField] public UserData                user;
		[SerializeField] public ShopDailyData[]         daily_shop;
		[SerializeField] public TreasureBoxData[]       treasures;

		public override void Execute() {
			var pool = ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.UserData);
			pool.Clear(ServerDataPool.eDataType.ShopDailyData);
			// The returned treasures go into the RewardStaminaBoxOpenData slot, which is emptied
			// first and so holds only this purchase's boxes.
			pool.Clear(ServerDataPool.eDataType.RewardStaminaBoxOpenData);
			
			pool.AddData(ServerDataPool.eDataType.UserData,     this.user);
			pool.AddData(ServerDataPool.eDataType.ShopDailyData, this.daily_shop);
			pool.AddData(ServerDataPool.eDataType.RewardStaminaBoxOpenData, this.treasures);
		}
	}
}
