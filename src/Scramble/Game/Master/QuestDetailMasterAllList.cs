/*
 * Stores QuestDetailMasterAllData rows in the base class's key-to-row dictionary and answers
 * lookups over it. Search and SearchAll dispatch on an option string: "key" indexes the dictionary
 * directly, while "id" and "quest_id" scan the rows through each row's IsMatch. Sort rebuilds the
 * dictionary in id order, and GetQuestDetailData combines a quest_id SearchAll with a difficulty
 * filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	// クエスト詳細マスタ
	public class QuestDetailMasterAllList : AbstractList
	{
		// コンストラクタ
		public QuestDetailMasterAllList() { }
		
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
			// Every branch overwrites this instance, so an unknown option returns null rather than
			// an empty row.
			QuestDetailMasterAllData retData = new QuestDetailMasterAllData();
			switch(searchOption)
			{
				case "key":
					retData = GetDataAtKey( (int) searchObject);
					break;
				case "id":
				case "quest_id":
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
			QuestDetailMasterAllData[] retDatas;
			switch (searchOption)
			{
				case "id":
				case "quest_id":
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
			// The sort works on a copy built from the dictionary, then writes the order back.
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

		// クエストIdと難易度を指定してクエスト詳細のデータを取得する
		public QuestDetailMasterAllData GetQuestDetailData(int questId, int difficulty)
		{
			// Queries the list registered in the pool rather than this instance. Returns the first
			// row, in dictionary order, whose difficulty equals the argument, or null when none
			// does.
			QuestDetailMasterAllData[] datasByQuestId = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.QuestDetailMasterAllData).SearchAll("quest_id", questId) as QuestDetailMasterAllData[];
			foreach (QuestDetailMasterAllData questDetailItem in datasByQuestId)
			{
				// The null check covers the one-element array holding null that GetDatas returns
				// when no row matches.
				if (questDetailItem != null && questDetailItem.difficulty == difficulty)
				{
					return questDetailItem;  
				}
			}
			return null;
		}

		// マスタデータリストから指定したキー番目のデータを取得する
		private QuestDetailMasterAllData GetDataAtKey(int key)
		{
			// Looks up the entry whose dictionary key is the int's decimal text, so 105 becomes
			// "105"; the lookup goes by key, not by position.
			return dictionary[key.ToString()] as QuestDetailMasterAllData;
		}

		// 条件に一致するマスタデータを取得する
		private QuestDetailMasterAllData GetData(string searchOption, object searchObject)
		{
			QuestDetailMasterAllData retData = null;
			foreach(KeyValuePair<string, AbstractData> item in dictionary)
			{
				QuestDetailMasterAllData data = item.Value as QuestDetailMasterAllData;
				// Stops at the first match in dictionary enumeration order, so when several rows
				// match, the result depends on that order.
				if(data.IsMatch(searchOption, searchObject))
				{
					retData = data;
					break;
				}
			}
			return retData;
		}

		// 条件に一致するマスタデータ全件を取得する
		private QuestDetailMasterAllData[] GetDatas(string searchOption, object searchObject)
		{
			QuestDetailMasterAllData[] retDatas = new QuestDetailMasterAllData[1];
			int count = 0;
			foreach (KeyValuePair<string, AbstractData> item in dictionary)
			{
				if((item.Value as QuestDetailMasterAllData).IsMatch(searchOption, searchObject))
				{
					// Keeps the array exactly as long as the number of matches. With count 0 the
					// resize to length 1 changes nothing, and the second match grows the array to
					// 2. With no match, the initial one-element array comes back with a null slot.
					if(retDatas.Length <= count + 1)
					{
						System.Array.Resize(ref retDatas, count + 1);
					}
					retDatas[count] = item.Value as QuestDetailMasterAllData;
					++count;
				}
			}
			return retDatas;
		}

		// Id基準の降順ソート
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// Subtracting the ids makes a larger id sort first: for ids 3 and 7 this returns 4,
			// placing 7 before 3. The ascending comparer below swaps the operands.
			return (arg2.Value as QuestDetailMasterAllData).id - (arg1.Value as QuestDetailMasterAllData).id;
		}
		// Id基準の昇順ソート
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return (arg1.Value as QuestDetailMasterAllData).id - (arg2.Value as QuestDetailMasterAllData).id;
		}
	}
}
