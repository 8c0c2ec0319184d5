/*
 * Looks up and reorders the tips master entries held in the inherited dictionary, which maps
 * primary-key strings to data objects. Search finds one entry, either directly by key or as the
 * first entry whose IsMatch accepts the option. SearchAll gathers every accepted entry into an
 * array, and Sort rebuilds the dictionary from a sorted copy of its pairs. Options other than the
 * listed ones give null, not an error.
 */
using System;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
public class TipsMasterList: AbstractList
{
	public TipsMasterList()
		  : base()
	{
	}

	public override void SetData(AbstractData[] datas)
	{
		base.SetData(datas);
	}

	public override AbstractData Search(string searchOption, object searchObject)
	{
		TipsMasterData searchData = new TipsMasterData();
		switch (searchOption)
		{
		case "key":
			// The key option turns the int into its string form to index the dictionary directly,
			// so searchObject must be a boxed int here.
			searchData = GetDataAtKey((int)searchObject);
			break;
		case "id":
		case "display_target":
			// Returns the first entry in enumeration order whose IsMatch accepts the option, or
			// null when none does.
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
		TipsMasterData[] searchDatas;
		switch (searchOption)
		{
		case "id":
		case "display_target":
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
		// Pairs are copied out first because the dictionary is cleared and refilled below; an
		// unknown sortOption still refills it, in its original enumeration order.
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

	private TipsMasterData GetDataAtKey(int key)
	{
		return (TipsMasterData)dictionary[key.ToString()];
	}

	private TipsMasterData GetData(string searchOption, object searchObject)
	{
		TipsMasterData searchData = new TipsMasterData();
		foreach (var data in dictionary)
		{
			searchData = (TipsMasterData)data.Value;
			if (searchData.IsMatch(searchOption, searchObject))
				return searchData;
		}

		return null;
	}

	private TipsMasterData[] GetDatas(string searchOption, object searchObject)
	{
		// Starts at length one and grows by one for each match after the first, so the returned
		// length equals the match count; with no match the method returns null, not an empty
		// array.
		TipsMasterData[] searchDatas = new TipsMasterData[1];
		
		int cnt = 0;
		bool isFind = false;
		foreach (var data in dictionary)
		{
			if (((TipsMasterData)data.Value).IsMatch(searchOption, searchObject))
			{
				isFind = true;

				if (searchDatas.Length <= cnt+1)
				{
					Array.Resize(ref searchDatas, cnt + 1);
				}

				searchDatas[cnt] = (TipsMasterData)data.Value;
				cnt++;
			}
		}

		if (!isFind)
		{
			return null;
		}

		return searchDatas;
	}

	private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
	{
		// Subtracting ids orders by id: with ids 3 and 7 this gives 7 - 3 = 4, so the entry with
		// id 7 sorts first.
		return ((TipsMasterData)arg2.Value).id - ((TipsMasterData)arg1.Value).id;
	}
	private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
	{
		return ((TipsMasterData)arg1.Value).id - ((TipsMasterData)arg2.Value).id;
	}
	#endregion // private
}
}
