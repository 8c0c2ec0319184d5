/*
 * Holds the result of finishing an event quest as a single record in ServerDataPool: treasure box
 * details, campaign ids and the missions completed. GetData reads index 0, and the fixed
 * PrimaryKey together with an always-true IsMatch means the record is found by position.
 */
using System ;
using UnityEngine ;
using Scramble.Lib.Api ;

namespace Scramble.Game.Master
{
	[Serializable]
	public class EventQuestFinishData : AbstractData {
		[SerializeField]
		public string event_quest_id;
		[SerializeField]
		public int treasure_box_id;
		[SerializeField]
		public int treasure_box_open_cost;
		[SerializeField]
		public bool is_campaign_box;		
		[SerializeField]
		public int[] campaign_ids;
		[SerializeField]
		public int[] completed_mission_ids;

		public override string PrimaryKey {
			get {
				return "0";
			}
		}

		/// <summary>
		/// Whether mission_id is among completed_mission_ids.
		/// </summary>
		public bool IsMissionClear( int mission_id ) {
			// A missing completed_mission_ids array counts as no mission cleared.
			if ( completed_mission_ids == null ) {
				return false ;
			}
			return completed_mission_ids.Contains( mission_id ) ;
		}

		public static EventQuestFinishData GetData( ) {
			ServerDataPool poolInstance = ServerDataPool.Instance ;
			EventQuestFinishData ret = poolInstance.GetList( ServerDataPool.eDataType.EventQuestFinishData ).GetAtIdx( 0 ) as EventQuestFinishData ;
			return ret ;
		}

		public override bool IsMatch( string searchObject , object obj ) {
			return true ;
		}
	}
}
