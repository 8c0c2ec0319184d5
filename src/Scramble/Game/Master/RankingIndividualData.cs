/*
 * Holds one player's ranking row keyed by user_id as decimal text, so user 305 gives "305".
 * IsMatch returns true for every option and value, so it filters nothing.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class RankingIndividualData : AbstractData
	{
		[SerializeField]
		public int			rank;
		[SerializeField]
		public int			rank_point;
		[SerializeField]
		public int			user_id;
		[SerializeField]
		public string		user_name;
		[SerializeField]
		public int			arena_rank;
		[SerializeField]
		public int			title_id;
		[SerializeField]
		public int			lord_id;
		[SerializeField]
		public int			icon_id;

		//================================================================================

		public RankingIndividualData():base()
		{
		}
		
		//================================================================================

		public override string		PrimaryKey		{	get { return string.Empty + user_id; }}

		public override bool		IsMatch(string searchObject, System.Object obj)
		{
			return true;
		}
	}
}
