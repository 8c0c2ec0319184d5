/*
 * Holds one exchange product: the reward it gives (type, master id, quantity), need_point,
 * exchange limit, display order, and per-user status flags that arrive as ints. The Is methods
 * turn those ints into bools, and GetTradeNum derives the remaining exchange count from the limit
 * and bought_count. The static GetData and GetDataAll read the ShopExchangeProductData list from
 * ServerDataPool.
 */
using System;
using UnityEngine;
using Scramble.Lib.Util;
using System.Linq;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[Serializable]
	public class ShopExchangeProductData : AbstractData
	{
		[SerializeField] public int id;
		[SerializeField] public string title;
		[SerializeField] public string description;
		[SerializeField] public int type;
		[SerializeField] public int master_id;
		[SerializeField] public int quantity;
		[SerializeField] public int exchange_limit;
		[SerializeField] public int need_point;
		[SerializeField] public int order;
		
		[SerializeField] public int bought_count;
		[SerializeField] public int is_sold_out;
		[SerializeField] public int is_user_owend;
		[SerializeField] public int is_user_stack_max;
		[SerializeField] public int is_feature;

		public ShopExchangeProductData(){}

		// プロパティ.
		public RewardMasterData.eRewardType type_enum{get{ return (RewardMasterData.eRewardType)this.type; }}
		public override string PrimaryKey
		{
			get{ return this.id.ToString(); }
		}
		public override bool IsMatch(string searchObject, object obj)
		{
			switch (searchObject)
			{
			case "id":
				// obj must be a string compared with id.ToString(), so "7" matches id 7 but "07"
				// does not.
				return this.PrimaryKey == (string)obj ? true : false;
			}
			return false;
		}

		public bool IsSoldOutItem() {
			// Any non-zero value counts as true, not just 1; the other Is methods below follow the
			// same rule.
			return (is_sold_out == 0) ? false : true;
		}

		public bool IsUserOwnedItem() {
			return (is_user_owend == 0) ? false : true;
		}

		public bool IsUserStackMax() {
			return (is_user_stack_max == 0) ? false : true;
		}

		public bool IsFeatureItem() {
			return (is_feature == 0) ? false : true;
		}

		public int GetTradeNum() {

			// A zero limit returns -1 instead of a count, so callers must tell it apart from a
			// real remaining count. A limit of 5 with 2 bought returns 3.
			if (exchange_limit == 0) {
				return -1;
			}

			return exchange_limit - bought_count;
		}

		#region static method.
		public static ShopExchangeProductData GetData(int id)
		{
			ShopExchangeProductData[] shopExchangeData = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.ShopExchangeProductData ).GetDataAll<ShopExchangeProductData>();
			// Scans all products linearly; FirstOrDefault gives null when none has the id.
			return shopExchangeData.FirstOrDefault(x => x.id == id);
		}
		public static ShopExchangeProductData[] GetDataAll()
		{
			return ServerDataPool.Instance.GetList( ServerDataPool.eDataType.ShopExchangeProductData ).GetDataAll<ShopExchangeProductData>();
		}
		#endregion
	}

}
