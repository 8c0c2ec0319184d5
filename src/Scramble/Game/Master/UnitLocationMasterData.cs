/*
 * Stores one unit placement offset together with its id and set_id. The offset is exposed as an
 * F32Vector3 built fresh from the three float fields on every read, and GetMaster filters the
 * pooled UnitLocationMasterData entries down to one set_id group.
 */
using UnityEngine;
using System.Collections;
using PRIVAVO.Unity.FixedPoint;
using System.Collections.Generic;
using System.Linq;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class UnitLocationMasterData : AbstractData
	{
		[SerializeField]
		private int id;
		[SerializeField]
		private int set_id;

		[SerializeField]
		private float x_offset;
		[SerializeField]
		private float y_offset;
		[SerializeField]
		private float z_offset;

		public UnitLocationMasterData()
		{
		}

		public F32Vector3 offset {
			get{ return new F32Vector3( x_offset, y_offset, z_offset ); }
		}

		/// <summary>
		/// Where and Select run lazily, so the filter reads the pool again each time the result is
		/// enumerated.
		/// </summary>
		public static IEnumerable<UnitLocationMasterData> GetMaster( int groupKey )
		{
			return ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UnitLocationMasterData ).GetDataDictionaryRef()
				.Where( w => ( ( UnitLocationMasterData )w.Value ).set_id == groupKey )
				.Select( s => ( UnitLocationMasterData )s.Value );
		}

		public override string PrimaryKey{ get { return id.ToString(); } }

		/// <summary>
		/// This always returns false, so IsMatch-based searches never select these rows, and
		/// grouping goes through GetMaster instead.
		/// </summary>
		public override bool IsMatch( string searchObject, object obj ){ return false; }
	}
}
