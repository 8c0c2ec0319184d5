/*
 * Gives lookup and id ordering over treasure master entries, each tied to a treasure box by
 * treasure_box_id. Search finds one entry, either by direct key or as the first IsMatch hit.
 * SearchAll collects every hit, and Sort rebuilds the inherited dictionary from a sorted copy.
 * Unknown options give null.
 */
using System;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
public class TreasureMasterList: AbstractList
{
	public TreasureMasterList()
		: base()
	{
	}

	public override void SetData(AbstractData[] datas)
	{
		base.SetData(datas);
	}

	public override AbstractData Search(string searchOption, object searchObject)
	{
		TreasureMasterData searchData = new TreasureMasterData();
		switch (searchOption)
		{
		case "key":
			searchData = GetDataAtKey((int)searchObject);
			break;
		case "id":
		// TreasureMasterData.IsMatch compares id as a string against the primary key but
		// treasure_box_id as an int, so the boxed type of searchObject must suit the option.
		case "treasure_box_id":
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
		TreasureMasterData[] searchDatas;
		switch (searchOption)
		{
		case "id":
		case "treasure_box_id":
			// With treasure_box_id this gathers all treasure rows that belong to one box.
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
		// An unknown sortOption still refills the dictionary, in its original enumeration order.
		dictionary.Clear();
		foreach (KeyValuePair<string, AbstractData> pair in sortMap)
		{
			dictionary.Add(pair.Key, pair.Value);
		}
	}

	#region private

	private TreasureMasterData GetDataAtKey(int key)
	{
		return (TreasureMasterData)dictionary[key.ToString()];
	}

	private TreasureMasterData GetData(string searchOption, object searchObject)
	{
		TreasureMasterData searchData = new TreasureMasterData();
		// The flag tells a real match apart from the last entry scanned, so when nothing matches
		// null is returned and not that last entry.
		bool result = false;
		foreach (var data in dictionary)
		{
			searchData = (TreasureMasterData)data.Value;
			if (searchData.IsMatch(searchOption, searchObject))
			{
				result = true;
				break;
			}
		}

		if (!result)
		{
			searchData = null;
		}

		return searchData;
	}

	private TreasureMasterData[] GetDatas(string searchOption, object searchObject)
	{
		// Grows by one per match, so three matching rows give an array of length three and no
		// match gives an empty array.
		TreasureMasterData[] searchDatas = new TreasureMasterData[0];
		
		int cnt = 0;
		foreach (var data in dictionary)
		{
			if (((TreasureMasterData)data.Value).IsMatch(searchOption, searchObject))
			{
				if (searchDatas.Length <= cnt+1)
				{
					Array.Resize(ref searchDatas, cnt + 1);
				}

				searchDatas[cnt] = (TreasureMasterData)data.Value;
				cnt++;
			}
		}

		return searchDatas;
	}

	private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
	{
		return ((TreasureMasterData)arg2.Value).id - ((TreasureMasterData)arg1.Value).id;
	}
	private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
	{
		return ((TreasureMasterData)arg1.Value).id - ((TreasureMasterData)arg2.Value).id;
	}
	#endregion // private
}
}
