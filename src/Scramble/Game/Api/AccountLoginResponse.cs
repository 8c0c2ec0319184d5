/*
 * Deserialized login result that, when executed, registers the user, each card and each deck in
 * ServerDataPool. It then marks the deck numbered by the user's active_deck_no as active in the
 * pooled deck list.
 */
using System;
using Scramble.Game.Api;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
	// api/accounts/login 
	[System.Serializable]
	public class AccountLoginResponse : AbstractApiResponse {
		
		
		[SerializeField] public UserData user;

		[SerializeField] public UserCardData[] user_cards;

		[SerializeField] public UserMyDeckData[] decks;


		public AccountLoginResponse()
		{
		}

		public override void Execute()
		{
			// UserData登録
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserData, user);

			// Both arrays are iterated directly, so they must be present in the response.
			foreach (var card in user_cards)
			{
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserCardData, card);
			}

			foreach (var deck in decks)
			{
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserMyDeckData, deck);
			}

			// deckのカレント設定
			(ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList).
				SetActiveDeckId(user.active_deck_no);
		}
	}
}
