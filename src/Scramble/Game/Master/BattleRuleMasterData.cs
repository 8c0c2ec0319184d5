/*
 * Holds one battle rule master record with the same fields as the rule data type, but its IsMatch
 * compares a string to the id's string form, so "12" matches id 12 while a boxed int throws
 * InvalidCastException.
 */
using System;
using UnityEngine;

namespace Scramble.Game.Master
{
	[Serializable]
	public class BattleRuleMasterData : AbstractData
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

		public override bool IsMatch(string searchObject, object obj)
		{
			switch (searchObject)
			{
				case "id":
					return ((string)obj) == PrimaryKey;
				default:
					break;
			}
			return false;
		}
	}
}
