/*
 * Keyed collection of UnitMasterData that answers searches by key or by id and reorders itself by
 * id. Key search reads the inherited dictionary directly, while id search scans every entry and
 * filters with UnitMasterData.IsMatch("id", ...). Sort copies the entries out, sorts the copy, and
 * then rebuilds the dictionary from it.
 */
using System;
using System.Collections.Generic;
using Scramble.Lib.Api;


namespace Scramble.Game.Master
{
	/// <summary>ユニットのマスターデータリスト</summary>
	public class UnitMasterList : AbstractList
	{
		public UnitMasterList() : base()
		{

		}
		
		/// <summary>リストの初期化</summary>
		/// <param name="datas">データ配列</param>
		public override void SetData( AbstractData[] datas )
		{
			base.SetData (datas);
		}

		/// <summary>指定された検索キーワードで該当データを取得</summary>
		/// <param name="searchOption">キー検索用のキーワード</param>
		/// <param name="searchObject">検索対象オブジェクト</param>
		public override AbstractData Search(string searchOption, object searchObject)
		{
			// Every branch below overwrites this value, and an unknown option gives null.
			UnitMasterData result = new UnitMasterData();

			switch(searchOption)
			{
			case "key" :
				// Indexes the dictionary by the key's string form; searchObject must be a boxed
				// int or the cast throws.
				result = GetUnitMasterDataAtKey((int)searchObject);
				break;
			case "id" :
				// A linear scan that returns the first entry whose id matches, or null when none
				// does.
				result = GetUnitMasterDataAtId((int)searchObject);
				break;	
			default:
				result = null;
				break;
			}

			return result;
		}

		/// <summary>指定された検索キーワードで該当データ配列を取得</summary>
		/// <param name="searchOption">検索オプション</param>
		/// <param name="searchObject">検索対象オブジェクト</param>
		/// <returns>該当データ配列</returns>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			UnitMasterData[] result;
			
			switch(searchOption)
			{
			case "id" :
				// Passes the raw object through; IsMatch then casts it to int for each entry, so a
				// non-int throws on the first entry.
				result = GetUnitMasterDatasAtId(searchObject);
				break;
			default:
				result = null;
				break;
			}

			return result;
		}

		/// <summary>ユニットの並びをソートする</summary>
		/// <param name="sortType">ソートタイプ</param>
		/// <param name="sortOption">ソート項目</param>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			// Copies the entries out so they can be sorted and then put back in the new order.
			List<KeyValuePair<string, AbstractData>> list = new List<KeyValuePair<string, AbstractData>>(dictionary);

			// Any option other than "id" leaves the copy unsorted, so the entries are re-added in
			// their existing order.
			switch (sortOption)
			{
			case "id":
				if(sortType == ServerDataPool.eSortType.DescendingOrder)
				{
					list.Sort(IdDescCompare);
				}
				else 
				{
					list.Sort(IdAsceCompare);
				}
				break;
			}
			// Clears and re-adds every pair so the dictionary is rebuilt in the sorted sequence.
			dictionary.Clear();
			foreach (KeyValuePair<string, AbstractData> pair in list)
			{
				dictionary.Add(pair.Key, pair.Value);
			}
		}

		/// <summary>検索キーでユニットマスターデータを取得</summary>
		/// <param name="key">検索キー</param>
		/// <returns>ユニットマスターデータ</returns>
		private UnitMasterData GetUnitMasterDataAtKey(int key)
		{
			return (UnitMasterData)dictionary[key.ToString()];
		}

		/// <summary>ユニットIDでユニットマスターデータを取得</summary>
		/// <param name="id">ユニットID</param>
		/// <returns>ユニットマスターデータ</returns>
		private UnitMasterData GetUnitMasterDataAtId(int id)
		{
			UnitMasterData result = null;

			foreach (KeyValuePair<string, AbstractData> entry in dictionary)
			{
				UnitMasterData data = (UnitMasterData)entry.Value;

				if(data.IsMatch("id", id))
				{
					result = data;
					break;
				}
			}

			return result;
		}
		
		
		/// <summary>ユニットIDで該当ユニットマスターデータを取得</summary>
		/// <param name="id">ユニットID</param>
		/// <returns>ユニットマスターデータ配列</returns>
		private UnitMasterData[] GetUnitMasterDatasAtId(object id)
		{
			// Starts empty, so no match gives a zero-length array rather than null.
			UnitMasterData[] results = new UnitMasterData[0];

			int count = 0;


			foreach (KeyValuePair<string, AbstractData> entry in dictionary)
			{
				if(((UnitMasterData)entry.Value).IsMatch("id", id))
				{
					// Grows the array by one slot per match; for example the first match resizes
					// it from 0 to 1 and the second from 1 to 2.
					if(results.Length <= count + 1)
					{
						Array.Resize(ref results, count + 1);
					}
					
					results[count] = (UnitMasterData)entry.Value;
					count++;
				}
			}

			return results;
		}

		/// <summary>ユニットマスターデータを並び（降順）で比較</summary>
		/// <param name="arg1">Argument 1.</param>
		/// <param name="arg2">Argument 2.</param>
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			UnitMasterData data1 = (UnitMasterData)arg1.Value;
			UnitMasterData data2 = (UnitMasterData)arg2.Value;

			// A positive result puts arg1 after arg2, so larger ids come first.
			return data2.id - data1.id;
		}

		/// <summary>ユニットマスターデータを並び（昇順）で比較</summary>
		/// <param name="arg1">Argument 1.</param>
		/// <param name="arg2">Argument 2.</param>
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			UnitMasterData data1 = (UnitMasterData)arg1.Value;
			UnitMasterData data2 = (UnitMasterData)arg2.Value;
			
			// The ascending mirror of IdDescCompare.
			return data1.id - data2.id;
		}

	}	
}
