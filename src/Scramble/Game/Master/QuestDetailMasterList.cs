/*
 * Keeps QuestDetailMasterData rows in the base dictionary keyed by text and serves the lookups
 * that the row class and its callers use. Search sends "key" to a direct dictionary index and "id"
 * or "quest_id" to a first-match scan, while SearchAll collects every match. Sort re-adds the
 * entries in id order, and GetQuestDetailData picks a quest's row for one difficulty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	// クエスト詳細マスタ
	public class QuestDetailMasterList : AbstractList
	{
		// コンストラクタ
		public QuestDetailMasterList() { }
		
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
			QuestDetailMasterData retData = new QuestDetailMasterData();
			switch(searchOption)
			{
				case "key":
					// Unboxes the search object as an int; GetDataAtKey then indexes the
					// dictionary by its decimal text, so 2001 becomes "2001".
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
			QuestDetailMasterData[] retDatas;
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
		public QuestDetailMasterData GetQuestDetailData(int questId, int difficulty)
		{
			// Goes through the pool's registered list rather than this instance. Returns the first
			// row of that quest whose difficulty matches, or null.
			QuestDetailMasterData[] datasByQuestId = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.QuestDetailMasterData).SearchAll("quest_id", questId) as QuestDetailMasterData[];
			foreach (QuestDetailMasterData questDetailItem in datasByQuestId)
			{
				// Skips the null slot that SearchAll leaves when it finds no row for the quest.
				if (questDetailItem != null && questDetailItem.difficulty == difficulty)
				{
					return questDetailItem;  
				}
			}
			return null;
		}

		// マスタデータリストから指定したキー番目のデータを取得する
		private QuestDetailMasterData GetDataAtKey(int key)
		{
			return dictionary[key.ToString()] as QuestDetailMasterData;
		}

		// 条件に一致するマスタデータを取得する
		private QuestDetailMasterData GetData(string searchOption, object searchObject)
		{
			QuestDetailMasterData retData = new QuestDetailMasterData();
			foreach(KeyValuePair<string, AbstractData> item in dictionary)
			{
				// Casts and tests each row in turn, returning the first one IsMatch accepts; if
				// the loop ends with no match, the method returns null.
				retData = item.Value as QuestDetailMasterData;
				if(retData.IsMatch(searchOption, searchObject))
				{
					return retData;
				}
			}
			return null;
		}

		// 条件に一致するマスタデータ全件を取得する
		private QuestDetailMasterData[] GetDatas(string searchOption, object searchObject)
		{
			QuestDetailMasterData[] retDatas = new QuestDetailMasterData[1];
			int count = 0;
			foreach (KeyValuePair<string, AbstractData> item in dictionary)
			{
				if((item.Value as QuestDetailMasterData).IsMatch(searchOption, searchObject))
				{
					// Grows the array by one slot for each match after the first, so three matches
					// give length 3. Zero matches leave length 1 with a null entry.
					if(retDatas.Length <= count + 1)
					{
						System.Array.Resize(ref retDatas, count + 1);
					}
					retDatas[count] = item.Value as QuestDetailMasterData;
					++count;
				}
			}
			return retDatas;
		}

		// Id基準の降順ソート
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// Sorts by descending id: for ids 10 and 20 this returns 10, putting 20 first.
			// IdAsceCompare swaps the operands.
			return (arg2.Value as QuestDetailMasterData).id - (arg1.Value as QuestDetailMasterData).id;
		}
		// Id基準の昇順ソート
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return (arg1.Value as QuestDetailMasterData).id - (arg2.Value as QuestDetailMasterData).id;
		}
	}
}
