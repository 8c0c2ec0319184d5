/*
 * Holds one guild's ranking row keyed by guild_id as decimal text, so 17 gives "17". IsMatch
 * returns true for any option, so a first-match search returns whichever row comes first.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class RankingGuildData : AbstractData
	{
		[SerializeField]
		public int			rank;
		[SerializeField]
		public int			rank_point;
		[SerializeField]
		public int			guild_id;
		[SerializeField]
		public string		guild_name;
		[SerializeField]
		public int			member_count;
		[SerializeField]
		public int			max_member_count;
		[SerializeField]
		public int			emblem_id;

		//================================================================================

		public RankingGuildData():base()
		{
		}
		
		//================================================================================

		public override string		PrimaryKey		{	get { return string.Empty + guild_id; }}

		public override bool		IsMatch(string searchObject, System.Object obj)
		{
			return true;
		}
	}
}
