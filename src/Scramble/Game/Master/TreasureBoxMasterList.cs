/*
 * Gives lookup and id ordering over treasure box master entries stored in the inherited
 * key-to-data dictionary. Search returns one entry, either by direct key or as the first entry
 * whose IsMatch accepts the id option. SearchAll collects all matching entries, and Sort refills
 * the dictionary from a copy sorted by id. Unlisted options return null.
 */
using System;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
public class TreasureBoxMasterList: AbstractList
{
	public TreasureBoxMasterList()
		: base()
	{
	}

	public override void SetData(AbstractData[] datas)
	{
		base.SetData(datas);
	}

	public override AbstractData Search(string searchOption, object searchObject)
	{
		TreasureBoxMasterData searchData = new TreasureBoxMasterData();
		switch (searchOption)
		{
		case "key":
			// The key option indexes by the string form of the int; the id option passes the same
			// object to IsMatch, which also unboxes an int.
			searchData = GetDataAtKey((int)searchObject);
			break;
		case "id":
			searchData = GetData(searchOption, searchObject);
			break;
		default:
			searchData = null;
			break;
		}

		return searchData;
	}

	public override AbstractData[] SearchAll(string searchOption, object searchObject)
	{
		TreasureBoxMasterData[] searchDatas;
		switch (searchOption)
		{
		case "id":
			searchDatas = GetDatas(searchOption, searchObject);
			break;
		default:
			searchDatas = null;
			break;
		}

		return searchDatas;
	}

	public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
	{
		// The copy is needed because the dictionary is cleared and refilled below; an unknown
		// sortOption refills it in its original enumeration order.
		List<KeyValuePair<string,AbstractData>> sortMap = new List<KeyValuePair<string,AbstractData>>(dictionary);

		switch (sortOption)
		{
		case "id":
			if (sortType == ServerDataPool.eSortType.DescendingOrder)
				sortMap.Sort(IdDescCompare);
			else
				sortMap.Sort(IdAsceCompare);
			break;
		default:
			break;
		}
		dictionary.Clear();
		foreach (KeyValuePair<string, AbstractData> pair in sortMap)
		{
			dictionary.Add(pair.Key, pair.Value);
		}
	}

	#region private

	private TreasureBoxMasterData GetDataAtKey(int key)
	{
		return (TreasureBoxMasterData)dictionary[key.ToString()];
	}

	private TreasureBoxMasterData GetData(string searchOption, object searchObject)
	{
		TreasureBoxMasterData searchData = new TreasureBoxMasterData();
		foreach (var data in dictionary)
		{
			searchData = (TreasureBoxMasterData)data.Value;
			if (searchData.IsMatch(searchOption, searchObject))
				return searchData;
		}

		return null;
	}

	private TreasureBoxMasterData[] GetDatas(string searchOption, object searchObject)
	{
		// Starts empty and grows by one per match, so no match gives an empty array, while an
		// unknown option in SearchAll gives null.
		TreasureBoxMasterData[] searchDatas = new TreasureBoxMasterData[0];
		
		int cnt = 0;
		foreach (var data in dictionary)
		{
			if (((TreasureBoxMasterData)data.Value).IsMatch(searchOption, searchObject))
			{
				if (searchDatas.Length <= cnt+1)
				{
					Array.Resize(ref searchDatas, cnt + 1);
				}

				searchDatas[cnt] = (TreasureBoxMasterData)data.Value;
				cnt++;
			}
		}

		return searchDatas;
	}

	private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
	{
		// With ids 3 and 7 this gives 7 - 3 = 4, so the entry with id 7 comes first in descending
		// order.
		return ((TreasureBoxMasterData)arg2.Value).id - ((TreasureBoxMasterData)arg1.Value).id;
	}
	private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
	{
		return ((TreasureBoxMasterData)arg1.Value).id - ((TreasureBoxMasterData)arg2.Value).id;
	}
	#endregion // private
}
}
