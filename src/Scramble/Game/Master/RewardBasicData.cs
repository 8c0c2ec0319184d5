/*
 * Holds the basic reward amounts under the constant key "0". GetData returns the first entry of
 * the pool's RewardBasicData list, and IsMatch is true for any option.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class RewardBasicData : AbstractData
	{
		/// <summary>
		/// Each reward kind comes as a final value, a base and a float rate, all stored as
		/// received; this class computes none of them from the others. arena_point_bonus has no
		/// base or rate of its own.
		/// </summary>
		[SerializeField]
		public int			gold			;
		[SerializeField]
		public int			gold_base		;
		[SerializeField]
		public float		gold_rate		;
		[SerializeField]
		public int			battle_point	;
		[SerializeField]
		public int			battle_point_base;
		[SerializeField]
		public float		battle_point_rate;
		[SerializeField]
		public int			arena_point	;
		[SerializeField]
		public int			arena_point_base	;
		[SerializeField]
		public float		arena_point_rate	;
		[SerializeField]
		public int			arena_point_bonus;
		[SerializeField]
		public int			event_point	;
		[SerializeField]
		public int			event_point_base	;
		[SerializeField]
		public float		event_point_rate	;
		[SerializeField]
		public int			exp			;
		[SerializeField]
		public int			exp_base	;
		[SerializeField]
		public float		exp_rate	;
		
		//================================================================================

		public static RewardBasicData GetData()
		{
			var data = ServerDataPool.Instance;
			var result = data.GetList(ServerDataPool.eDataType.RewardBasicData).GetAtIdx(0) as RewardBasicData;
			return result;
		}
		//================================================================================

		public override string PrimaryKey{get{ return "0";}}

		public override bool		IsMatch(string searchObject, System.Object obj)
		{
			return true;
		}
	}
}
