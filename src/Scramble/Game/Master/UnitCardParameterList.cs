/*
 * Stores unit card parameter rows and serves two lookups. Search by "id" returns the first row
 * with that id after a linear scan, and SearchAll by "unit_detail_table_id" returns every row of
 * one detail table. Other options return null, and Sort leaves the stored order as it is.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	public class UnitCardParameterList : AbstractList
	{
		public UnitCardParameterList()
			: base()
		{
		}

		public override void SetData( AbstractData[] datas )
		{
			base.SetData( datas );
		}

		public override AbstractData Search( string searchOption, object searchObject )
		{
			var res = new UnitCardParameterData();

			switch( searchOption )
			{
				case "id":
					// searchObject is unboxed to int, so a non-int argument throws
					// InvalidCastException.
					res = GetUnitCardParameterDataAtId( ( int )searchObject );
					break;
				default:
					res = null;
					break;
			}

			return res;
		}

		public override AbstractData[] SearchAll( string searchOption, object searchObject )
		{
			var res = new UnitCardParameterData[] { };

			switch( searchOption )
			{
				case "unit_detail_table_id":
					res = GetUnitCardParameterDataTableAtTableId( searchObject );
					break;
				default:
					res = null;
					break;
			}

			return res;
		}

		public override void Sort( ServerDataPool.eSortType sortType, string sortOption )
		{
		}

		private UnitCardParameterData GetUnitCardParameterDataAtId( int id )
		{
			var res = new UnitCardParameterData();

			foreach( var d in dictionary )
			{
				res = ( UnitCardParameterData )d.Value;

				if( res.IsMatch( "id", id ) == true )
					return res;
			}

			return null;
		}

		private UnitCardParameterData[] GetUnitCardParameterDataTableAtTableId( object tableId )
		{
			// Because the array starts with one slot, no match returns a single null element
			// rather than an empty array. One match keeps length 1, and each later match grows it
			// by one, so three matches give length 3.
			var res = new UnitCardParameterData[1];
			var i = 0;

			foreach( var d in dictionary )
			{
				if( ( ( UnitCardParameterData )d.Value ).IsMatch( "unit_detail_table_id", tableId ) == true )
				{
					if( res.Length <= i + 1 )
						System.Array.Resize( ref res, i + 1 );

					res[i] = ( UnitCardParameterData )d.Value;
					i++;
				}
			}

			return res;
		}
	}
}
