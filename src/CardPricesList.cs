/*
 * Looks up card price rows in the inherited dictionary by scanning them and asking each row's
 * IsMatch whether a field equals the given value. Search returns one row for a single option. The
 * two SearchAll forms gather every hit, either for one option or for two options that must both
 * match, in dictionary enumeration order. Both collection forms return null rather than an empty
 * array when nothing matches, and Sort leaves the order untouched.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System;
using System.Collections.Generic;

public class CardPricesList : AbstractList
{
	/// <summary>
	/// Option names other than the four listed give null without scanning any rows.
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
		return this.GetDatas(searchOption, searchObject);
	}

	public AbstractData[] SearchAll(string searchOption1, object searchObject1, string searchOption2, object searchObject2)
	{
		return this.GetDatas(searchOption1, searchObject1, searchOption2, searchObject2);
	}

	/// <summary>
	/// Walks the dictionary in enumeration order and stops at the first row whose IsMatch is true.
	/// The instance created before the loop is overwritten on the first pass and is never returned.
	/// </summary>
	private CardPricesData GetData(string searchOption, object searchObject)
	{
		CardPricesData cardPricesData = new CardPricesData();
		foreach (KeyValuePair<string, AbstractData> current in this.dictionary)
		{
			cardPricesData = (current.Value as CardPricesData);
			if (cardPricesData.IsMatch(searchOption, searchObject))
			{
				return cardPricesData;
			}
		}
		return null;
	}

	/// <summary>
	/// A row is kept only when both IsMatch calls succeed, so the two options act as a logical AND.
	/// </summary>
	private CardPricesData[] GetDatas(string searchOption1, object searchObject1, string searchOption2, object searchObject2)
	{
		CardPricesData[] array = new CardPricesData[1];
		int count = 0;
		bool found = false;
		foreach (KeyValuePair<string, AbstractData> current in this.dictionary)
		{
			if ((current.Value as CardPricesData).IsMatch(searchOption1, searchObject1) && (current.Value as CardPricesData).IsMatch(searchOption2, searchObject2))
			{
				found = true;
				// The buffer starts with one slot and is grown to count + 1 before each write. The
				// first match writes slot 0 without growing, the second grows it to 2 and the
				// third to 3, so after any match the length equals the match count.
				if (array.Length <= count + 1)
				{
					Array.Resize<CardPricesData>(ref array, count + 1);
				}
				array[count] = (current.Value as CardPricesData);
				count++;
			}
		}
		CardPricesData[] result;
		// found stays false when nothing matched, and the caller then gets null instead of the
		// one-slot buffer.
		if (!found)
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
	/// This is the same scan as the two-option form, with a single IsMatch test per row.
	/// </summary>
	private CardPricesData[] GetDatas(string searchOption, object searchObject)
	{
		CardPricesData[] array = new CardPricesData[1];
		int count = 0;
		bool found = false;
		foreach (KeyValuePair<string, AbstractData> current in this.dictionary)
		{
			if ((current.Value as CardPricesData).IsMatch(searchOption, searchObject))
			{
				found = true;
				if (array.Length <= count + 1)
				{
					Array.Resize<CardPricesData>(ref array, count + 1);
				}
				array[count] = (current.Value as CardPricesData);
				count++;
			}
		}
		CardPricesData[] result;
		if (!found)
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
