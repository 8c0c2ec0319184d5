/*
 * Applies a deck-save reply. It adds the returned decks to the pool, records the active deck
 * number on the cached list, and tags each card with its deck number.
 */
namespace Scramble.Game.Api
{
	using UnityEngine;
	using Scramble.Game.Master;
	using Scramble.Lib.Api;
	
	[System.Serializable]
	public class UserDeckUpdateDeckResponse : AbstractApiResponse
	{
		[SerializeField]
		public UserMyDeckData[] decks;

		[SerializeField]
		public int active_deck_no;

		public override void Execute()
		{
			if (decks != null)
			{
				//カードプールにデータを追加
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserMyDeckData, decks);

				// The pool's list for this type is cast to UserMyDeckList, which keeps the active
				// deck. This runs only when decks is non-null, so active_deck_no is ignored if no
				// decks came back.
				UserMyDeckList userMyDeckList= ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;
				userMyDeckList.SetActiveDeckId(active_deck_no);

				// マルチメリット対策で予め該当デッキに入っているカードにuserdeckidを設定しておくようにする
				foreach (UserMyDeckData userMyDeck in decks)
				{
					foreach (UserDeckUserCardData cardInfo in userMyDeck.cards)
					{
						// For example, every card in deck 2 gets user_deck_id 2.
						cardInfo.user_deck_id = userMyDeck.deck_no;
					}
				}
				decks = null;
			}
		}
	}
}
