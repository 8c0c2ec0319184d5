/*
 * Links an event and a quest cluster level to a required point total and a reward, which is
 * fetched through RewardMasterData.GetMaster on each read of reward.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class EventFragmentRewardData : AbstractData
	{
		[SerializeField]
		public int id;
		[SerializeField]
		public int event_id;
		[SerializeField]
		public int event_quest_cluster_id;
		[SerializeField]
		public int level;
		[SerializeField]
		public int need_event_point;
		[SerializeField]
		public int reward_id;

		public RewardMasterData reward { get { return RewardMasterData.GetMaster(this.reward_id); } }

		#region implement
		public override string PrimaryKey {
			get {
				return this.id.ToString();
			}
		}
		public override bool IsMatch (string searchObject, object obj)
		{
			switch ( searchObject ) {
			case "id":
				// The match is against the string key, so id 12 needs "12"; a boxed int fails the
				// cast.
				return ((string)obj == this.PrimaryKey) ? true : false;	
			default:
				return false;	
			}
		}
		#endregion
	}
}
