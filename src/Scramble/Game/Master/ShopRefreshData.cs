/*
 * Holds the soul shop refresh currency type, price and limit as one pooled record that any key or
 * search matches, so callers need no id to find it.
 */
using UnityEngine;

namespace Scramble.Game.Master{
	[System.Serializable]
	public class ShopRefreshData : AbstractData{
		[SerializeField] public int soul_shop_refresh_currency_type;
		[SerializeField] public int soul_shop_refresh_price;
		[SerializeField] public int soul_shop_refresh_limit;

		public override string PrimaryKey { get {
			return string.Empty; //データ対象は一つなのでキー項目はなし
		}}

		public override bool IsMatch(string searchObject, object obj){
			return true; //データ対象は一つなので常にtrueを返す
		}
	}
}
