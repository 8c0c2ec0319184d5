/*
 * Holds one battle rule record, keyed by its id, that points at matching settings through three id
 * fields; IsMatch compares only "id" and needs obj to box an int.
 */
using UnityEngine;

namespace Scramble.Game.Master
{
	public class BattleRuleData : AbstractData
	{
		[SerializeField] public int id;
		[SerializeField] public int matching_id;
		[SerializeField] public int matching_rank_table_id;
		[SerializeField] public int matching_rank_balance_table_id;

		#region iprimarykey_interface

		/// <summary>
		/// プライマリーキーのドメイン
		/// </summary>
		public override string PrimaryKey
		{
			get
			{
				return id.ToString();
			}
		}

		#endregion

		/// <summary>
		/// マッチング判定、指定の項目と比較
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool result = false;

			switch (searchObject)
			{
				case "id":
					result = (((int)obj == id)) ? true : false;
					break;

			}

			return result;
		}
	}
}
