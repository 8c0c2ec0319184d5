/*
 * Models fixed decks built from StaticDeckCardData entries and lists them by deck number starting
 * at 1. StaticDeckData turns its entries into UserCardData that carry only card_id and level, and
 * caches them on first use. Static helpers remember, in memory and per caller-chosen key, which
 * fixed deck id was last selected.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Scramble.Lib.Api;

using Scramble.Game.Master;
using UnityEngine;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class StaticDeckCardData : AbstractData
	{
		public int order;
		public int card_id;
		public int level;

		/// <summary>
		/// Entries are keyed by their order value.
		/// </summary>
		public override string PrimaryKey { get { return order.ToString(); } }

		public override bool IsMatch(string searchObject, object obj)
		{
			switch (searchObject)
			{
				case "order":
					// obj must be a boxed int; any other type throws InvalidCastException.
					return (int)obj == order;
			}
			return false;
		}
	}

	[System.Serializable]
	public class StaticDeckData : AbstractUserDeckData
	{
		public StaticDeckCardData[] cards;

		public override string PrimaryKey { get { return static_deck_id.ToString(); } }

		/// <summary>
		/// The built list is cached in deckCardProperties, so later changes to cards do not show, and callers
		/// share one array. The cards in it carry only card_id and level.
		/// </summary>
		public override UserCardData[] GetCardList()
		{
			if (this.deckCardProperties != null)
			{
				return this.deckCardProperties;
			}

			UserCardData[] cardlist = new UserCardData[this.cards.Length];
			// The built list keeps the order of the cards array.
			for (int i = 0, imax = this.cards.Length; i < imax; ++i)
            {
				var c = new UserCardData();
				c.card_id = this.cards[i].card_id;
				c.level = this.cards[i].level;
				cardlist[i] = c;
			}
			this.deckCardProperties = cardlist;
			return cardlist;
		}


		/// <summary>
		/// Tournament rules get the same cached list, unchanged.
		/// </summary>
		public override UserCardData[] GetTournamentRuleCardList()
		{
			return GetCardList();
		}


		/// <summary>
		/// Process-wide map from caller key to selected deck id, created on first use; nothing here
		/// persists it.
		/// </summary>
		static Dictionary<string, int> selectedStaticDeckIds;
		/// <summary>
		/// 選択したStaticデッキの保存
		/// </summary>
		public static void SaveSelectedStaticDeckId(string key, int staticDeckId)
		{
			if(StaticDeckData.selectedStaticDeckIds == null)
			{
				StaticDeckData.selectedStaticDeckIds = new Dictionary<string, int>();
			}

			// Saving the same key again replaces the earlier id.
			if(StaticDeckData.selectedStaticDeckIds.ContainsKey(key))
            {
				StaticDeckData.selectedStaticDeckIds[key] = staticDeckId;
			}
			else
            {
				StaticDeckData.selectedStaticDeckIds.Add(key, staticDeckId);
			}
		}

		/// <summary>
		/// 選択したStaticデッキの取得
		/// </summary>
		public static int GetSelectedStaticDeckId(string key)
		{
			if (StaticDeckData.selectedStaticDeckIds == null)
			{
				StaticDeckData.selectedStaticDeckIds = new Dictionary<string, int>();
			}

			if (StaticDeckData.selectedStaticDeckIds.ContainsKey(key))
			{
				return StaticDeckData.selectedStaticDeckIds[key];
			}
			// -1 means nothing was saved for the key.
			return -1;
		}

	}


	public class StaticDeckList : AbstractUserDeckList
	{
		public override AbstractUserDeckData[] GetUserDeckAll()
		{
			return this.dictionary.Values.Cast<AbstractUserDeckData>().ToArray();
		}


		/// <summary>
		/// deckNo counts from 1 over the dictionary's values in enumeration order; 0, negatives and
		/// numbers past the count give null.
		/// </summary>
		public override AbstractUserDeckData GetDeck(int deckNo)
		{
			int index = deckNo - 1;
			if (index < 0 || this.dictionary.Count <= index)
			{
				return null;
			}

			return this.dictionary.Values.Cast<AbstractUserDeckData>().ElementAt<AbstractUserDeckData>(index);
		}

	}
}
