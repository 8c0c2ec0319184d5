/*
 * Keeps unit buff master records in the inherited dictionary and serves lookups and reordering
 * over them. Search accepts "key", a direct index by the int's decimal string, or "id", a scan
 * that returns the first record whose IsMatch agrees. SearchAll collects every "id" match into an
 * array sized to the match count. Sort copies the entries, orders them by id and reinserts them.
 * Unknown search options give null.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	public class UnitBuffMasterList : AbstractList
	{
		public UnitBuffMasterList()
			: base()
		{
		}

		public override void SetData( AbstractData[] datas )
		{
			base.SetData( datas );
		}

		public override AbstractData Search( string searchOption, object searchObject )
		{
			var res = new UnitBuffMasterData();

			switch( searchOption )
			{
				case "key":
					// Unboxing requires searchObject to be a boxed int, and any other type throws
					// InvalidCastException.
					res = GetDataAtKey( ( int )searchObject );
					break;
				case "id":
					res = GetData( searchOption, searchObject );
					break;
				default:
					res = null;
					break;
			}

			return res;
		}

		public override AbstractData[] SearchAll( string searchOption, object searchObject )
		{
			var res = new UnitBuffMasterData[] { };

			switch( searchOption )
			{
				case "id":
					res = GetDatas( searchOption, searchObject );
					break;
				default:
					res = null;
					break;
			}

			return res;
		}

		public override void Sort( ServerDataPool.eSortType sortType, string sortOption )
		{
			// Sorting works on a copied list, and the dictionary is rebuilt in that order.
			var listData = new List<KeyValuePair<string, AbstractData>>( dictionary );

			switch( sortOption )
			{
				case "id":
					if( sortType == ServerDataPool.eSortType.DescendingOrder )
						listData.Sort( new System.Comparison<KeyValuePair<string, AbstractData>>( IdDescCompare ) );
					else
						listData.Sort( new System.Comparison<KeyValuePair<string, AbstractData>>( IdAsceCompare ) );
					break;
				default:
					break;
			}
			// With a sortOption other than "id" nothing is sorted, and the entries are reinserted
			// in their copied order.
			dictionary.Clear();
			foreach( var pair in listData )
			{
				dictionary.Add( pair.Key, pair.Value );
			}
		}

		private UnitBuffMasterData GetDataAtKey( int key )
		{
			return ( UnitBuffMasterData )dictionary[key.ToString()];
		}

		private UnitBuffMasterData GetData( string searchOption, object searchObject )
		{
			var res = new UnitBuffMasterData();

			// The first match wins, and the method returns null when the scan ends without one.
			foreach( var d in dictionary )
			{
				res = ( UnitBuffMasterData )d.Value;

				if( res.IsMatch( searchOption, searchObject ) == true )
					return res;
			}

			return null;
		}

		/// <summary>
		/// Grows by one slot per match. With zero matches the result is an empty array.
		/// </summary>
		private UnitBuffMasterData[] GetDatas( string searchOption, object searchObject )
		{
			var res = new UnitBuffMasterData[0];
			var i = 0;

			foreach( var d in dictionary )
			{
				if( ( ( UnitBuffMasterData )d.Value ).IsMatch( searchOption, searchObject ) == true )
				{
					// Grows to i + 1 before each match is written.
					if( res.Length <= i + 1 )
						System.Array.Resize( ref res, i + 1 );

					// Each match first grows the array to i + 1 slots, so three matches pass
					// through lengths 1, 2 and 3 and leave no null slots.
					res[i] = ( UnitBuffMasterData )d.Value;
					i++;
				}
			}

			return res;
		}

		// Sortç”¨
		private int IdDescCompare( KeyValuePair<string, AbstractData> arg1,
									KeyValuePair<string, AbstractData> arg2 )
		{
			// For ids 2 and 9 this returns 9 - 2 = 7, a positive result, so 9 comes first.
			return ( ( UnitBuffMasterData )arg2.Value ).id - ( ( UnitBuffMasterData )arg1.Value ).id;
		}

		private int IdAsceCompare( KeyValuePair<string, AbstractData> arg1,
									KeyValuePair<string, AbstractData> arg2 )
		{
			// For ids 2 and 9 this returns 2 - 9 = -7, so 2 comes first.
			return ( ( UnitBuffMasterData )arg1.Value ).id - ( ( UnitBuffMasterData )arg2.Value ).id;
		}
	}
}
