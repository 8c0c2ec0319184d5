/*
 * Record of one bridge transaction, identified only by bridge_trans_id, which also serves as its
 * PrimaryKey.
 */
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class BridgeTransactionData : AbstractData
	{
		/// <summary>
		/// ID
		/// </summary>
		[SerializeField]
		public int bridge_trans_id;

		/// <summary>
		/// プライマリーキー
		/// </summary>
		public override string PrimaryKey {
			get {
				return this.bridge_trans_id.ToString();
			}
		}

		/// <summary>
		/// マッチング
		/// </summary>
		public override bool IsMatch (string searchObject, object obj)
		{
			bool ret = false;
			
			switch(searchObject) {
			case "bridge_trans_id":
				// Only "bridge_trans_id" can match, and obj must be a boxed int; other options
				// return false.
				ret = ((int)obj == this.bridge_trans_id) ? true : false;
				break;
			default:
				break;
			}
			
			return ret;
		}
	}	
}
