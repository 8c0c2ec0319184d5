/*
 * Holds a guild member's profile data: user, cards, deck and lord set. PrimaryKey is always "0"
 * and IsMatch returns true for any search option.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	/// <summary>
	/// ギルメン情報
	/// </summary>
	[Serializable]
	public class GuildMemberViewData : AbstractData
	{
		[SerializeField]
		public UserData user;
		[SerializeField]
		public UserCardData[] user_cards;
		[SerializeField]
		public UserOtherDeckData deck;
		[SerializeField]
		public LordSetData user_lord;

		public override string PrimaryKey
		{
			get
			{
				return "0";
			}
		}

		public override bool IsMatch(string searchObject, object obj)
		{
			return true;
		}
	}
}
