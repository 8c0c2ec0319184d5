/*
 * Bundles another user's profile, lord, cards and deck into one GuildMemberViewData entry. The
 * entry replaces whatever view entry the pool held before.
 */
namespace Scramble.Game.Api
{
	using UnityEngine;
	using Scramble.Game.Master;
	using Scramble.Lib.Api;
	
	[System.Serializable]
	public class UserDataGetUserResponse : AbstractApiResponse
	{
		[SerializeField]
		public UserData user;
		[SerializeField]
		public LordSetData user_lord;
		[SerializeField]
		public UserCardData[] user_cards;
		[SerializeField]
		public UserOtherDeckData deck;

		public override void Execute()
		{
			// All four parts must be present. If any one is null, nothing is cleared or added, and
			// the earlier cached view stays as it was.
			if (user != null && user_cards != null && deck != null && user_lord != null)
			{
				// Clearing first means the pool holds a single member view, the one built here.
				ServerDataPool.Instance.Clear(ServerDataPool.eDataType.GuildMemberViewUserData);
				GuildMemberViewData guildMemberViewUserData = new GuildMemberViewData();
				guildMemberViewUserData.user = user;
				guildMemberViewUserData.user_cards = user_cards;
				guildMemberViewUserData.deck = deck;
				guildMemberViewUserData.user_lord = user_lord;
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GuildMemberViewUserData, guildMemberViewUserData);
			}
		}
	}
}
