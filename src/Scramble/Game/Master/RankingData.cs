/*
 * Holds one ranking row keyed by name, so rows that share a name share a key. IsMatch accepts
 * every option and value.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class RankingData : AbstractData
	{
		[SerializeField]
		public string		name;
		[SerializeField]
		public int			rank;
		[SerializeField]
		public int			ranking_point;
		//================================================================================

		public RankingData():base()
		{
		}
		
		//================================================================================

		public override string		PrimaryKey		{	get { return name; }}

		public override bool		IsMatch(string searchObject, System.Object obj)
		{
			return true;
		}
	}
}
