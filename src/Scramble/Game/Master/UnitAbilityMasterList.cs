/*
 * Keeps unit ability master records in the inherited dictionary and answers lookups and reordering
 * over them. Search takes "key", which indexes the dictionary directly by the int's decimal
 * string, or "id", which scans for the first record whose IsMatch accepts the option. SearchAll
 * gathers every "id" match into an array. Sort copies the entries, orders them by id and refills
 * the dictionary. Any other option makes either search return null.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	public class UnitAbilityMasterList : AbstractList
	{
		public UnitAbilityMasterList()
			: base()
		{
		}

		public override void SetData( AbstractData[] datas )
		{
			base.SetData( datas );
		}

		public override AbstractData Search( string searchOption, object searchObject )
		{
			var res = new UnitAbilityMasterData();

			switch( searchOption )
			{
				case "key":
					// searchObject must be a boxed int here, because any other type makes the
					// unboxing cast throw InvalidCastException.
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
			var res = new UnitAbilityMasterData[]{};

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
			// The dictionary is copied into a list, sorted, and rebuilt in that order.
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
			// When sortOption is not "id", the copied list is never sorted, so the entries are
			// re-added in their copied order.
			dictionary.Clear();
			foreach( var pair in listData )
			{
				dictionary.Add( pair.Key, pair.Value );
			}
		}

		private UnitAbilityMasterData GetDataAtKey( int key )
		{
			// The lookup uses the decimal string of key, so key 12 reads the entry stored under
			// "12".
			return ( UnitAbilityMasterData )dictionary[key.ToString()];
		}

		private UnitAbilityMasterData GetData( string searchOption, object searchObject )
		{
			var res = new UnitAbilityMasterData();

			// This is a linear scan that returns the first record, in dictionary enumeration
			// order, whose IsMatch accepts the option, or null once the scan finds none.
			foreach( var d in dictionary )
			{
				res = ( UnitAbilityMasterData )d.Value;

				if( res.IsMatch( searchOption, searchObject ) == true )
					return res;
			}

			return null;
		}

		/// <summary>
		/// The array starts empty and grows by one on each match. With no match it is
		/// returned empty.
		/// </summary>
		private UnitAbilityMasterData[] GetDatas( string searchOption, object searchObject )
		{
			var res = new UnitAbilityMasterData[0];
			var i = 0;

			foreach( var d in dictionary )
			{
				if( ( ( UnitAbilityMasterData )d.Value ).IsMatch( searchOption, searchObject ) == true )
				{
					// Grows to i + 1 before each match is written.
					if( res.Length <= i + 1 )
						System.Array.Resize( ref res, i + 1 );

					// The array is resized from i to i + 1 slots just before each write, so two
					// matches take it from 0 to 1 to 2 slots and the returned length equals the
					// match count.
					res[i] = ( UnitAbilityMasterData )d.Value;
					i++;
				}
			}

			return res;
		}

		// Sortç”¨
		private int IdDescCompare( KeyValuePair<string, AbstractData> arg1,
									KeyValuePair<string, AbstractData> arg2 )
		{
			// Subtracting the ids gives List.Sort the sign it needs. For ids 3 and 7 this returns
			// 7 - 3 = 4, so 7 sorts before 3.
			return ( ( UnitAbilityMasterData )arg2.Value ).id - ( ( UnitAbilityMasterData )arg1.Value ).id;
		}

		private int IdAsceCompare( KeyValuePair<string, AbstractData> arg1,
									KeyValuePair<string, AbstractData> arg2 )
		{
			// This mirrors the descending comparison: ids 3 and 7 give 3 - 7 = -4, which places 3
			// first.
			return ( ( UnitAbilityMasterData )arg1.Value ).id - ( ( UnitAbilityMasterData )arg2.Value ).id;
		}
	}
}
