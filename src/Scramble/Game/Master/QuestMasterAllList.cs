/*
 * Stores QuestMasterAllData rows in the base dictionary and searches them by "key", "id" or
 * "chapter_id". A single lookup returns either the entry under a direct key or the first row
 * IsMatch accepts. SearchAll gathers every row with a given id or chapter, and Sort re-adds the
 * entries in id order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	// クエストマスタ
	public class QuestMasterAllList : AbstractList
	{
		// コンストラクタ
		public QuestMasterAllList() { }
		
		// データを登録する
		public override void SetData(AbstractData[] datas)
		{
			base.SetData(datas);
		}

		// クラスが持つ検索関数の返し値は全て、他クラスリストの Search 結果でキャストして返す
		// 例：基本的には、dictionaryデータリストを返すか、NewClassListGetData(searchOption, searchObject)が返すデータクラスで
		//     ダウンキャストして結果を返すようにする

		// 指定のマスタデータを取得する
		public override AbstractData Search(string searchOption, object searchObject)
		{
			// Every branch replaces this instance, so an unsupported option yields null.
			QuestMasterAllData retData = new QuestMasterAllData();
			switch(searchOption)
			{
				case "key":
					retData = GetDataAtKey( (int) searchObject);
					break;
				case "id":
				case "chapter_id":
					retData = GetData(searchOption, searchObject);
					break;
				default:
					retData = null;
					break;
			}
			return retData;
		}

		// 指定の条件に一致するマスタ全件取得処理
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			QuestMasterAllData[] retDatas;
			switch (searchOption)
			{
				case "id":
				case "chapter_id":
					retDatas = GetDatas(searchOption, searchObject);
					break;
				default:
					retDatas = null;
					break;
			}
			return retDatas;
		}

		// 指定の条件でマスタデータをソートする
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			// The sort works on a copy of the dictionary entries, then writes the order back.
			List<KeyValuePair<string, AbstractData>> list = new List<KeyValuePair<string, AbstractData>>(dictionary);
			switch(sortOption)
			{
				case "id":
					if (sortType == ServerDataPool.eSortType.DescendingOrder)
					{
						list.Sort(IdDescCompare);
					}
					else
					{
						// Ascending order is also used for any sort type other than
						// DescendingOrder.
						list.Sort(IdAsceCompare);
					}
					break;
				default:
					break;
			}
			// Re-adds the entries in the list's order; with an option other than "id", the list is
			// unsorted and the dictionary gets its own entries back.
			dictionary.Clear();
			foreach (KeyValuePair<string, AbstractData> pair in list)
			{
				dictionary.Add(pair.Key, pair.Value);
			}
		}

		// マスタデータリストから指定したキー番目のデータを取得する
		private QuestMasterAllData GetDataAtKey(int key)
		{
			// Indexes by key text, so 12 becomes "12"; the lookup does not go by position in the
			// dictionary.
			return dictionary[key.ToString()] as QuestMasterAllData;
		}

		// 条件に一致するマスタデータを取得する
		private QuestMasterAllData GetData(string searchOption, object searchObject)
		{
			QuestMasterAllData retData = new QuestMasterAllData();
			foreach(KeyValuePair<string, AbstractData> item in dictionary)
			{
				// Returns the first matching row in enumeration order, so when several rows share
				// a chapter, the one returned depends on that order.
				retData = item.Value as QuestMasterAllData;
				if(retData.IsMatch(searchOption, searchObject))
				{
					return retData;
				}
			}
			return null;
		}

		// 条件に一致するマスタデータ全件を取得する
		private QuestMasterAllData[] GetDatas(string searchOption, object searchObject)
		{
			QuestMasterAllData[] retDatas = new QuestMasterAllData[1];
			int count = 0;
			foreach (KeyValuePair<string, AbstractData> item in dictionary)
			{
				if((item.Value as QuestMasterAllData).IsMatch(searchOption, searchObject))
				{
					// After the first match, the array length tracks the match count. With no
					// match, the result is a one-element array holding null, not an empty array.
					if(retDatas.Length <= count + 1)
					{
						System.Array.Resize(ref retDatas, count + 1);
					}
					retDatas[count] = item.Value as QuestMasterAllData;
					++count;
				}
			}
			return retDatas;
		}

		// Id基準の降順ソート
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return (arg2.Value as QuestMasterAllData).id - (arg1.Value as QuestMasterAllData).id;
		}
		// Id基準の昇順ソート
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return (arg1.Value as QuestMasterAllData).id - (arg2.Value as QuestMasterAllData).id;
		}
	}
}
