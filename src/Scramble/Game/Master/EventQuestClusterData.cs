/*
 * Describes an event quest cluster from ServerDataPool with its schedule and a rewards array of
 * point thresholds. is_finished asks RealTimeManager how long remains until closed_at. The point
 * helpers walk rewards in array order to find the thresholds around a given point, so they rely on
 * need_event_point rising along the array.
 */
using System ;
using UnityEngine ;
using Scramble.Lib.Api ;

namespace Scramble.Game.Master
{
	[Serializable]
	public class EventQuestClusterData : AbstractData {
		[SerializeField]
		public int id;
		[SerializeField]
		public int event_id;
		[SerializeField]
		public int event_type;
		[SerializeField]
		public string name;
		[SerializeField]
		public string sub_name;
		[SerializeField]
		public int display_index;
		[SerializeField]
		public string banner_image_url;
		[SerializeField]
		public string header_image_url;
		[SerializeField]
		public int wday;
		[SerializeField]
		public int user_group;
		[SerializeField]
		public string opened_time;
		[SerializeField]
		public string closed_time;
		[SerializeField]
		public int opened_at;
		[SerializeField]
		public int closed_at;
		[SerializeField]
		public string webview_url;
		[SerializeField]
		public int event_point;
		[SerializeField]
		public EventFragmentRewardData[] rewards;

		public enum EventType
		{
			Normal = 1,
			DayOfTheWeek = 2,
			Guerrilla = 3,
			Fragment = 4,
			SubQuest = 5,
			Mimic = 6,
			Collaboration = 7,
			Advent = 8,
		}

		public EventQuestClusterData.EventType event_type_enum
		{
			get
			{
				return (EventType)this.event_type ;
			}
		}

		public bool is_finished
		{
			get
			{
				// Finished once the remaining span is zero seconds or less; closed_at is widened
				// to ulong for the call.
				TimeSpan timeSpan = RealTimeManager.LeftTimeSpan( (ulong)closed_at ) ;
				return ( 0 < timeSpan.TotalSeconds ) ? false : true ;
			}
		}

		/// <summary>
		/// 指定されたクエストクラスターのを取得
		/// </summary>
		/// @param	id クエストクラスターID
		/// @return	指定したクラスター
		public static EventQuestClusterData GetWithId( int id ) {
			ServerDataPool poolInstance = ServerDataPool.Instance ;
			EventQuestClusterData ret = poolInstance.GetList( ServerDataPool.eDataType.EventQuestClusterData ).Search( id.ToString( ) ) as EventQuestClusterData ;

			return ret ;
		}

		public override string PrimaryKey {
			get {
				return id.ToString();
			}
		}
		public override bool IsMatch( string searchObject , object obj ) {
			switch( searchObject ) {
			case "id":
				return (string)obj == PrimaryKey;
			default:
				return false ;
			}
		}
		/// <summary>
		/// With thresholds 100, 200, 300: point 150 returns 200, and point 300 or more returns the
		/// last one, 300. A null rewards array or a negative point gives 0.
		/// </summary>
		public int GetMaxPoint( int point ) {
			if ( this.rewards == null ) {
				return 0 ;
			}
			if ( point < 0 ) {
				return 0 ;
			}
			
			foreach( var item in this.rewards ) {
				if ( point < item.need_event_point ) {
					return item.need_event_point ;
				}
			}
			return 	rewards[rewards.Length - 1].need_event_point;
		}
		/// <summary>
		/// Keeps the last threshold reached before the first one above point: with 100, 200, 300,
		/// point 150 gives 100 and point 50 gives 0. At or past the last threshold it switches to
		/// the second-to-last, so point 300 gives 200.
		/// </summary>
		public int GetMinPoint( int point ) {
			if ( this.rewards == null ) {
				return 0 ;
			}
			if ( point < 0 ) {
				return 0 ;
			}

			int ret = 0 ;
			foreach( var item in this.rewards ) {
				if ( point < item.need_event_point ) {
					break ;
				}
				ret = item.need_event_point ;
			}
			var lastPoint = this.GetLastPoint( );
			if (lastPoint <= point) {
				ret = rewards[rewards.Length -2].need_event_point;
			}
			return ret ;
		}
		public int GetLastPoint( ) {
			if ( this.rewards == null ) {
				return 0 ;
			}
			return 	rewards[rewards.Length-1].need_event_point;
		}
		
		/// <summary>
		/// Same scan as GetMaxPoint, but returns the reward entry itself, falling back to the last
		/// entry once every threshold is reached.
		/// </summary>
		public EventFragmentRewardData GetNextData( int point ) {
			if ( this.rewards == null ) {
				return null ;
			}
			if ( point < 0 ) {
				return null ;
			}
			
			foreach( var item in this.rewards ) {
				if ( point < item.need_event_point ) {
					return item ;
				}
			}
			return 	rewards[rewards.Length -1];
		}
	}
}
