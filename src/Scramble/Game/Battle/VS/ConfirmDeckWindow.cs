/*
 * Shows a deck in a DeckPlate for confirmation. It uses either a given static deck or, when none
 * is given, the user's active own deck.
 */
using UnityEngine;
using Scramble.Game.Common.OutGame.DeckView;
using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Battle.VS
{
	public class ConfirmDeckWindow : MonoBehaviour
	{
		private DeckPlate m_deckPlate;

		private GameObject 	m_cachedGameObject;
		private Transform 	m_cachedTransform;

		/// <summary>
		/// Returns the component's game object, caching it on first use if Awake has not run yet.
		/// </summary>
		public GameObject cachedGameObject
		{
			get
			{
				if (m_cachedGameObject == null) m_cachedGameObject = gameObject;
				return m_cachedGameObject;
			}
		}

		public Transform cachedTransform
		{
			get
			{
				if (m_cachedTransform == null) m_cachedTransform = transform;
				return m_cachedTransform;
			}
		}

		private void Awake()
		{
			this.m_cachedGameObject = this.gameObject;
			this.m_cachedTransform = this.transform;
		}

		private void Start()
		{

		}

		/// <summary>
		/// Stores the DeckPlate from an instantiated object; this must run before Setup, which uses
		/// m_deckPlate.
		/// </summary>
		public void OnInstanceDeckPlate(GameObject go)
		{
			m_deckPlate = go.GetComponent<DeckPlate>();
		}

		public void Open()
		{
		}

		public void Close()
		{
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		public void Setup(StaticDeckData selectedStaticDeck)
		{
			// Without a static deck, the user's active deck number is used both to find the deck
			// record for the lord and to get the card list.
			if (selectedStaticDeck == null)
			{
				var userMyDecks = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;

				var userMyDeck = (userMyDecks.Search("deck_no", userMyDecks.GetActiveDeckId())) as UserMyDeckData;

				m_deckPlate.Setup(userMyDecks.GetDeck(userMyDecks.GetActiveDeckId()).GetCardList(), userMyDeck.lord_id, userMyDeck.lord_level, false, true);
			}
			else
			{
				m_deckPlate.Setup(selectedStaticDeck.GetCardList(), selectedStaticDeck.lord_id, selectedStaticDeck.lord_level, false, true);
			}
		}
	}
}
