/*
 * Keeps QuestMasterData rows in the base dictionary keyed by id text and answers lookups by "key",
 * "id" or "chapter_id". SearchAll returns every matching row, and Sort clears the dictionary and
 * re-adds the entries in id order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	// クエストマスタ
	public class QuestMasterList : AbstractList
	{
		// コンストラクタ
		public QuestMasterList() { }
		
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
			// The new instance never survives: every branch reassigns it, and the default branch
			// returns null.
			QuestMasterData retData = new QuestMasterData();
			switch(searchOption)
			{
				case "key":
					// Unboxes the search object as an int, so passing a string with "key" throws
					// InvalidCastException.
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
			QuestMasterData[] retDatas;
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
			// Only "id" sorts; with any other option, the copy keeps its original order before it
			// is written back.
			switch(sortOption)
			{
				case "id":
					if (sortType == ServerDataPool.eSortType.DescendingOrder)
					{
						list.Sort(IdDescCompare);
					}
					else
					{
						list.Sort(IdAsceCompare);
					}
					break;
				default:
					break;
			}
			dictionary.Clear();
			foreach (KeyValuePair<string, AbstractData> pair in list)
			{
				dictionary.Add(pair.Key, pair.Value);
			}
		}

		// マスタデータリストから指定したキー番目のデータを取得する
		private QuestMasterData GetDataAtKey(int key)
		{
			return dictionary[key.ToString()] as QuestMasterData;
		}

		// 条件に一致するマスタデータを取得する
		private QuestMasterData GetData(string searchOption, object searchObject)
		{
			QuestMasterData retData = new QuestMasterData();
			foreach(KeyValuePair<string, AbstractData> item in dictionary)
			{
				// Scans in dictionary order and returns the first match, or null once every row
				// has been checked.
				retData = item.Value as QuestMasterData;
				if(retData.IsMatch(searchOption, searchObject))
				{
					return retData;
				}
			}
			return null;
		}

		// 条件に一致するマスタデータ全件を取得する
		private QuestMasterData[] GetDatas(string searchOption, object searchObject)
		{
			QuestMasterData[] retDatas = new QuestMasterData[1];
			int count = 0;
			foreach (KeyValuePair<string, AbstractData> item in dictionary)
			{
				if((item.Value as QuestMasterData).IsMatch(searchOption, searchObject))
				{
					// For matches 1, 2 and 3 the array length becomes 1, 2 and 3; when nothing
					// matches, the caller gets a one-element array with a null slot.
					if(retDatas.Length <= count + 1)
					{
						System.Array.Resize(ref retDatas, count + 1);
					}
					retDatas[count] = item.Value as QuestMasterData;
					++count;
				}
			}
			return retDatas;
		}

		// Id基準の降順ソート
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// For ids 4 and 9 this returns 5, so 9 sorts ahead of 4; the ascending version returns
			// -5 and gives the reverse order.
			return (arg2.Value as QuestMasterData).id - (arg1.Value as QuestMasterData).id;
		}
		// Id基準の昇順ソート
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return (arg1.Value as QuestMasterData).id - (arg2.Value as QuestMasterData).id;
		}
	}
}
