/*
 * Describes one matching-range row held in ServerDataPool and decides whether another player's
 * point falls inside the allowed band around one's own. The static lookups fetch the whole array
 * from the pool on each call and filter it with LINQ, so a missing id gives null and an unknown
 * range id gives an empty array. IsMatch serves the pool's generic search, comparing "id" as a
 * string against PrimaryKey and "event_matching_range_id" as an int.
 */
using System;
using System.Linq;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[Serializable]
	public class EventMatchingRangeMasterData : AbstractData {
		[UnityEngine.SerializeField]
		public int id;
		[UnityEngine.SerializeField]
		public int event_matching_range_id;
		[UnityEngine.SerializeField]
		public int rank;
		[UnityEngine.SerializeField]
		public int phase;
		[UnityEngine.SerializeField]
		public int lower_offset;
		[UnityEngine.SerializeField]
		public int upper_offset;
		public override string PrimaryKey {
			get {
				return id.ToString();
			}
		}
		public override bool IsMatch( string searchObject , object obj ) {
			switch ( searchObject ) {
				case "id":
					return (string)obj == PrimaryKey ;
				case "event_matching_range_id":
					return ((int)obj) == this.event_matching_range_id ;
				default:
					return false ;
			}
		}

		public static EventMatchingRangeMasterData GetMaster( int id ) {
			var list = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.EventMatchingRangeMasterData ).GetDataAll<EventMatchingRangeMasterData>( ) ;
			return list.FirstOrDefault( x => x.id == id ) ;
		}

		public static EventMatchingRangeMasterData[] GetMasterForEventMatchingRangeId( int event_matching_range_id ) {
			var list = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.EventMatchingRangeMasterData ).GetDataAll<EventMatchingRangeMasterData>( ) ;
			return list.Where( x => x.event_matching_range_id == event_matching_range_id ).ToArray( ) ;
		}

		public static EventMatchingRangeMasterData[] GetMasterAll( ) {
			return ServerDataPool.Instance.GetList( ServerDataPool.eDataType.EventMatchingRangeMasterData ).GetDataAll<EventMatchingRangeMasterData>( ) ;
		}
		/// <summary>
		/// Example: myPoint 100 and targetPoint 80 give distance -20, which is inside only if
		/// lower_offset is at least 20; targetPoint 130 gives 30, which is checked against
		/// upper_offset.
		/// </summary>
		public bool IsInner( int myPoint, int targetPoint ) {
			return this.IsInner( targetPoint - myPoint ) ;
		}
		private bool IsInner( int distance ) {
			if ( distance < 0) {
				return -distance <= this.lower_offset ;
			} else {
				return distance <= this.upper_offset ;
			}
		}
	}
}
