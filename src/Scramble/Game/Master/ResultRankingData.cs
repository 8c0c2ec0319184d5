/*
 * Holds a ranking result under the constant key "0", with IsMatch always true. ranking_point, its
 * base and its rate are all stored as received; nothing here derives one from the others.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class ResultRankingData : AbstractData
	{
		[SerializeField]
		public string		name;
		[SerializeField]
		public int			current_rank;
		[SerializeField]
		public int			previous_rank;
		[SerializeField]
		public int			ranking_point_base;
		[SerializeField]
		public float		ranking_point_rate;
		[SerializeField]
		public int			ranking_point;
		[SerializeField]
		public int			current_ranking_point;
		
		//================================================================================

		public override string		PrimaryKey		{	get { return "0"; }}

		public override bool		IsMatch(string searchObject, System.Object obj)
		{
			return true;
		}
	}
}
