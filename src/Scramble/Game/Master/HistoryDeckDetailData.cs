/*
 * Holds a battle history deck: the lord id and level plus a card list in reduced form. GetCardList
 * turns each HistoryUserCardData into a new UserCardData, copying its six fields, for code that
 * works with UserCardData. The key is a constant and IsMatch always returns true.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	/// <summary>
	///  戦歴編成情報
	/// </summary>
	[Serializable]
	public class HistoryDeckDetailData : AbstractData
	{
		public int lord_id;
		public int lord_level;
		public HistoryUserCardData[] user_cards;

		public override string PrimaryKey
		{
			get
			{
				return string.Empty;
			}
		}
        
		public override bool IsMatch(string searchObject, object obj)
		{
			return true;
		}

		/// <summary>
		/// 持ていUserDataを返す
		/// </summary>
		/// <returns></returns>
		public UserCardData[] GetCardList()
		{
			// user_cards must not be null; the result has the same length and order as user_cards,
			// with one new object per card.
			UserCardData[] userCardDataArray = new UserCardData[user_cards.Length];
            
			for(int i = 0; i < userCardDataArray.Length; ++i)
			{
				userCardDataArray[i] = new UserCardData();
				userCardDataArray[i].card_id = user_cards[i].card_id;
				userCardDataArray[i].level = user_cards[i].level;
				userCardDataArray[i].limit_break = user_cards[i].limit_break;
				userCardDataArray[i].limit_exp = user_cards[i].limit_exp;
				userCardDataArray[i].is_new = user_cards[i].is_new;
				userCardDataArray[i].skin_id = user_cards[i].skin_id;
			}

			return userCardDataArray;
		}

		[Serializable]
		public class HistoryUserCardData
		{
			[SerializeField]
			public int card_id; // カードID
			[SerializeField]
			public bool is_new; // New
			[SerializeField]
			public int level;   // レベル
			[SerializeField]
			public int limit_break; // 限界突破
			[SerializeField]
			public int limit_exp; // 前の限界突破時の経験値
			[SerializeField]
			public int skin_id;  //ユーザのスキンID
		}
	}
}
