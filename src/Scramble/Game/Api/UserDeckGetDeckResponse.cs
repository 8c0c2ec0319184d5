/*
 * Caches the user's decks and tags every card inside each deck with that deck's number.
 */
namespace Scramble.Game.Api
{
	using UnityEngine;
	using Scramble.Game.Master;
	using Scramble.Lib.Api;
	
	[System.Serializable]
	public class UserDeckGetDeckResponse : AbstractApiResponse
	{
		[SerializeField]
		public UserMyDeckData[] decks;

		public override void Execute()
		{
			if (decks != null)
			{
				//カードプールにデータを追加
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserMyDeckData, decks);

				// マルチメリット対策で予め該当デッキに入っているカードにuserdeckidを設定しておくようにする
				foreach (UserMyDeckData userMyDeck in decks)
				{
					// Each card gets the deck_no of the deck that holds it. For example, a card in
					// deck 3 gets user_deck_id 3.
					foreach (UserDeckUserCardData cardInfo in userMyDeck.cards)
					{
						cardInfo.user_deck_id = userMyDeck.deck_no;
					}
				}
				// Drops this response's reference to the array once it has been handled.
				decks = null;
			}
		}
	}
}
