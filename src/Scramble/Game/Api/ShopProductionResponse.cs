/*
 * Replaces the pooled ShopProductionData with the products of a get_product reply; the slot is
 * cleared first, so it holds only the latest list.
 */
using UnityEngine;

using Scramble.Game.Master;
using Scramble.Lib;
using Scramble.Lib.Api;

using Boo.Lang;

namespace Scramble.Game.Api{
	[System.Serializable]
	public class ShopProductionResponse : AbstractApiResponse{
		[SerializeField] public ShopProductionData[] products;

		public override void Execute() {
			Scramble.Lib.Api.ServerDataPool pool = Scramble.Lib.Api.ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.ShopProductionData);
			pool.AddData(ServerDataPool.eDataType.ShopProductionData, this.products);
		}
	}
}
