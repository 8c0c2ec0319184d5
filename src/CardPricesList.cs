using Scramble.Game.Master;
using Scramble.Lib.Api;
using System;
using System.Collections.Generic;

/// <summary>
/// Table of card price rows. Lookups scan every row and match through CardPricesData.IsMatch.
/// </summary>
public class CardPricesList : AbstractList
{
	/// <summary>
	/// "key" leaves a new empty CardPricesData in place, and an unknown option returns null.
	/// Callers must handle both results.
	/// </summary>
	public override AbstractData Search(string searchOption, object searchObject)
	{
		CardPricesData cardPricesData = new CardPricesData();
		switch (searchOption)
		{
		case "key":
			break;
		case "currency_type":
		case "id":
		case "price_table_id":
			// Returns the first row that matches. If no row matches, it returns null.
			cardPricesData = this.GetData(searchOption, searchObject);
			break;
		default:
			cardPricesData = null;
			break;
		}
		return cardPricesData;
	}

	/// <summary>
	/// Price rows are only looked up, never listed in order, so sorting does nothing.
	/// </summary>
	public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
	{
	}

	public override AbstractData[] SearchAll(string searchOption, object searchObject)
	{
		CardPricesData[] datas = this.GetDatas(searchOption, searchObject);
		return datas;
	}

	public AbstractData[] SearchAll(string searchOption1, object searchObject1, string searchOption2, object searchObject2)
	{
		CardPricesData[] datas = this.GetDatas(searchOption1, searchObject1, searchOption2, searchObject2);
		return datas;
	}

	private CardPricesData GetData(string searchOption, object searchObject)
	{
		CardPricesData cardPricesData = new CardPricesData();
		foreach (KeyValuePair<string, AbstractData> current in (System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, AbstractData>>)this.dictionary)
		{
			cardPricesData = (current.Value as CardPricesData);
			bool flag = cardPricesData.IsMatch(searchOption, searchObject);
			if (flag)
			{
				return cardPricesData;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the rows that match both criteria, or null when none match. The array grows one slot
	/// per match after the first, so two matches give length 2.
	/// </summary>
	private CardPricesData[] GetDatas(string searchOption1, object searchObject1, string searchOption2, object searchObject2)
	{
		CardPricesData[] array = new CardPricesData[1];
		int num = 0;
		bool flag = false;
		foreach (KeyValuePair<string, AbstractData> current in (System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, AbstractData>>)this.dictionary)
		{
			bool flag2 = (current.Value as CardPricesData).IsMatch(searchOption1, searchObject1) && (current.Value as CardPricesData).IsMatch(searchOption2, searchObject2);
			bool flag3 = flag2;
			if (flag3)
			{
				flag = true;
				bool flag4 = array.Length <= num + 1;
				bool flag5 = flag4;
				if (flag5)
				{
					Array.Resize<CardPricesData>(ref array, num + 1);
				}
				array[num] = (current.Value as CardPricesData);
				num++;
			}
		}
		bool flag6 = !flag;
		CardPricesData[] result;
		if (flag6)
		{
			result = null;
		}
		else
		{
			result = array;
		}
		return result;
	}

	/// <summary>
	/// Returns null when nothing matches. Otherwise it returns the array of matches, sized to the
	/// match count.
	/// </summary>
	private CardPricesData[] GetDatas(string searchOption, object searchObject)
	{
		CardPricesData[] array = new CardPricesData[1];
		int num = 0;
		bool flag = false;
		foreach (KeyValuePair<string, AbstractData> current in (System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, AbstractData>>)this.dictionary)
		{
			bool flag2 = (current.Value as CardPricesData).IsMatch(searchOption, searchObject);
			bool flag3 = flag2;
			if (flag3)
			{
				flag = true;
				bool flag4 = array.Length <= num + 1;
				bool flag5 = flag4;
				if (flag5)
				{
					Array.Resize<CardPricesData>(ref array, num + 1);
				}
				array[num] = (current.Value as CardPricesData);
				num++;
			}
		}
		bool flag6 = !flag;
		CardPricesData[] result;
		if (flag6)
		{
			result = null;
		}
		else
		{
			result = array;
		}
		return result;
	}
}
