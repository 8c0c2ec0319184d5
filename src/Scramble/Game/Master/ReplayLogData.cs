/*
 * Holds one replay log entry keyed by id as text. IsMatch accepts every option, so searches cannot
 * filter on these fields.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class ReplayLogData : AbstractData
	{
		[SerializeField]
		public int use_time;
		[SerializeField]
		public int user_id;
		[SerializeField]
		public int card_id;
		[SerializeField]
		public int x;
		[SerializeField]
		public int y;
		[SerializeField]
		public int[] data;
		[SerializeField]
		public int id;

		//================================================================================

		public override string		PrimaryKey		{	get { return id.ToString(); }}

		public override bool		IsMatch(string searchObject, System.Object obj)
		{
			return true;
		}
	}
}
