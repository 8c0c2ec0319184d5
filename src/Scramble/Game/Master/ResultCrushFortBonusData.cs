/*
 * Holds crush-fort bonus results with a key taken from the inherited Index. GetData returns the
 * first entry of its pool list, and IsMatch accepts everything.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class ResultCrushFortBonusData : AbstractData
	{
		[SerializeField]
		public bool	is_crush_fort_campaign;
		[SerializeField]
		public CrushFortBonusData[] crush_fort_bonuses;
		/// <summary>
		/// Builds a new array on each read by appending each bonus's rewards in bonus order.
		/// Bonuses with 2 and 3 rewards, for example, give 5 entries.
		/// </summary>
		public TreasureBoxData[] rewards				{ get { var list = new List<TreasureBoxData>();
															foreach (var data in crush_fort_bonuses)
															{
																list.AddRange(data.rewards);
															}
															return list.ToArray(); } }
		//================================================================================

		public static ResultCrushFortBonusData GetData()
		{
			var data = ServerDataPool.Instance;
			var result = data.GetList(ServerDataPool.eDataType.ResultCrushFortBonusData).GetAtIdx(0) as ResultCrushFortBonusData;
			return result;
		}

		//================================================================================

		public override string PrimaryKey{get{ return Index.ToString();}}

		public override bool		IsMatch(string searchObject, System.Object obj)
		{
			bool ret = true;

			return ret;
		}
	}
}
