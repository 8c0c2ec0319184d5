/*
 * Builds and runs one player's card deck. The factory methods fill m_deckData from user data,
 * tutorial settings or wave master data, then append the lord spell card, number each card's
 * deckIndex and call SetupHand. SetupHand deals from a talon queue into four hand slots plus a
 * next card. A used card goes to the back of the talon, and UpdateDeck later refills its slot from
 * the next card, so cards cycle in order of use.
 */
using System.Collections.Generic;

namespace Scramble.InGame.Model
{
	using Scramble.Game.Master;
	using Scramble.InGame.Controller;
	using Scramble.InGame.View;
	using Scramble.Stub.MasterAccessor;

	using PRIVAVO.Unity.FixedPoint;

	[Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.NullChecks, false)]
	public class Deck
	{
		public DeckView deckView { get { return m_deckView; } }

		private DeckView m_deckView;

		/// <summary>
		/// Every card in deck order. When a lord spell card is present it sits after the first
		/// m_deckCardNumberMax entries, so SetupHand never puts it into the talon.
		/// </summary>
		private List<Card> m_deckData = new List<Card>();
		private Queue<Card> m_talonQueue = new Queue<Card>();
		/// <summary>
		/// Hand slots emptied by UseCardProcedure, refilled one per replace interval in the order
		/// they were emptied.
		/// </summary>
		private Queue<int> m_placementWait = new Queue<int>();
		private Card[] m_handCard = new Card[4];
		private Card m_nextCard;
		private LSCard m_lordSpellCard;
		private int m_deckCardNumberMax;
		private FFloat32 m_replaceIntervalTime = new FFloat32(2f);
		private FFloat32 m_replaceWaitTime = 0;
		private FFloat32 m_replaceRemainingTime = 0;

		/// <summary>
		/// The deck view parts are skipped when deckView is null, but the lord spell card view is
		/// always initialized and shares the deck view's mana cost gauge.
		/// </summary>
		public void SetupView(ViewManager viewManager, DeckView deckView, LSCardView lsCardView)
		{
			m_deckView = deckView;

			if (m_deckView != null) {
				m_deckView.Initialize(this, viewManager);
			}

			m_lordSpellCard.InitializeView(lsCardView);
			if (deckView != null) {
				lsCardView.manaCostGaugeView = deckView.manaCostGaugeView;
			}
		}

		public LSCard lordSpellCard { get { return m_lordSpellCard; } }

		public List<Card> GetDeckCardAll()
		{
			return m_deckData;
		}

		public Card GetDeckCard(int idx)
		{
			return m_deckData[idx];
		}

		public Card GetHandCard(int idx)
		{
			return m_handCard[idx];
		}

		public Card GetNextCard()
		{
			return m_nextCard;
		}

		public FFloat32 replaceRemainingTime { get { return m_replaceRemainingTime; } }

		private void AddCard(Card card)
		{
			m_deckData.Add(card);
		}

		private void DeleteMagicCard()
		{
			// Walks backwards so RemoveAt never shifts an entry that has not been checked yet.
			for (int i = m_deckData.Count - 1; i >= 0; --i) {
				int cardId = m_deckData[i].GetID();
				CardRecord master = MasterDataAccessor.GetCardRecord(cardId);

				if (master.IsMagicCard()) {
					m_deckData.RemoveAt(i);
				}
			}

			m_deckCardNumberMax = m_deckData.Count;
		}

		/// <summary>
		/// While the wait is positive this only counts down. Once it reaches zero, the next card
		/// mask opens and SetHandCard fills one pending slot and restarts the wait, so at most one
		/// slot is refilled per interval.
		/// </summary>
		public void UpdateDeck(InGameController controller, Player player)
		{
			if (m_replaceWaitTime <= 0) {

				if (m_deckView != null) {
					m_deckView.OpenNextCardMask();
				}
				if (m_placementWait.Count != 0) {
					// UI表示順の変更待ち中
					SetHandCard();
				}
			}
			else {
				// The tick is in milliseconds and the wait is in seconds, hence the division by
				// 1000.
				m_replaceWaitTime -= (TimeManager.RESOLUTION_MSEC / new FFloat32(1000f));
			}

			if (player.usRecastCount > 0)
				player.usRecastCount -= TimeManager.RESOLUTION_MSEC;
		}


		/// <summary>
		/// Sets each card's deckIndex to its position in m_deckData; DeckIndexToHandIndex matches
		/// against these values.
		/// </summary>
		private void RefleshCardIndex()
		{
			int idx = 0;
			foreach (Card card in m_deckData) {
				card.deckIndex = idx;
				++idx;
			}
		}

		// デッキから山札へ移し、手札4枚を引く
		public void SetupHand()
		{
			// Needs at least five talon cards, four for the hand and one for the next card, or
			// Dequeue throws InvalidOperationException.
			for (int i = 0; i < m_deckCardNumberMax; ++i) {
				m_talonQueue.Enqueue(m_deckData[i]);
			}

			for (int i = 0; i < m_handCard.Length; ++i) {
				m_handCard[i] = m_talonQueue.Dequeue();
				m_handCard[i].handIndex = i;
			}

			SetNextCard();
		}

		/// <summary>
		/// The used card goes straight to the back of the talon, and its slot stays null until
		/// SetHandCard fills it.
		/// </summary>
		public void UseCardProcedure(int handIdx)
		{
			m_placementWait.Enqueue(handIdx);
			m_talonQueue.Enqueue(m_handCard[handIdx]);
			m_handCard[handIdx] = null;
		}

		/// <summary>
		/// Returns the hand slot holding the card with that deckIndex, or -1 when none of the four
		/// holds it.
		/// </summary>
		public int DeckIndexToHandIndex(int deckIdx)
		{
			for (int handIdx = 0; handIdx < 4; ++handIdx) {
				if (m_handCard[handIdx].deckIndex == deckIdx) {
					return handIdx;
				}
			}
			return -1;
		}

		/// <summary>
		/// Fills the oldest pending slot with the next card, draws a new next card and restarts the
		/// wait. It may only run while m_placementWait is not empty.
		/// </summary>
		public void SetHandCard()
		{
			int handIdx = m_placementWait.Dequeue();
			m_handCard[handIdx] = m_nextCard;
			m_handCard[handIdx].handIndex = handIdx;

			if (m_deckView != null) {
				m_deckView.SetHandCard(handIdx);
			}

			SetNextCard();

			if (m_deckView != null) {
				m_deckView.SetNextCard(m_nextCard);
			}

			if (InGameDebug.Instance.unlimitedMana) {
				// With the debug unlimitedMana flag the wait is a quarter of the interval: 0.5
				// seconds for the default 2.
				m_replaceWaitTime = m_replaceIntervalTime / 4;
			}
			else {
				m_replaceWaitTime = m_replaceIntervalTime;
			}
		}

		private void SetNextCard()
		{
			m_nextCard = m_talonQueue.Dequeue();
		}

		/// <summary>
		/// Builds a deck from the user's cards. A null userData yields an empty deck with no hand
		/// dealt.
		/// </summary>
		public static Deck GetUserDeck(Game.Master.BattleUserData userData)
		{
			Deck deck = new Deck();

			if (userData != null) {
				Game.Master.UserCardData[] cards = null;
				// The shuffled order is preferred, and deckCards is used when no shuffle was
				// given.
				cards = userData.shuffleCards;
				if (cards == null) {
					cards = userData.deckCards;
				}

				// デッキ生成
				deck.m_deckCardNumberMax = cards.Length;
				for (int i = 0; i < cards.Length; ++i) {
					Card card = new Card();
					card.InitializeCard(cards[i]);
					deck.AddCard(card);
				}
				int lordSpellId = userData.deck.lordMaster.ultimate_spell_id;
				UltimateSpellMasterData lordSpellData = UltimateSpellMasterData.GetMaster(lordSpellId);
				int cardId = lordSpellData.card_id;
				string lordId = userData.deck.lordMaster.lord_spell_asset;
				int level = userData.deck.lordLevel;

				LSCard lsCard = new LSCard();
				// The lord spell card's deckIndex is the normal card count, which is the position
				// it takes when appended next.
				lsCard.InitializeLS(cardId, level, lordId, deck.m_deckCardNumberMax);

				deck.m_lordSpellCard = lsCard;

				deck.AddCard(deck.m_lordSpellCard);
				
				deck.RefleshCardIndex();

				// デッキ→山札→手札
				deck.SetupHand();
			}

			return deck;
		}

		/// <summary>
		/// Starts from the units in the tutorial or beginner quest setting asset named after
		/// battleNo, then tops up from the user's shuffled cards.
		/// </summary>
		public static Deck GetTutorialDeck(Game.Master.BattleUserData userData, int battleNo, bool isBeginnerQuest)
		{
			Deck deck = new Deck();

			if (userData != null) {
				string settingFileName = "BeginnerQuestDeck1"; //なければ初心者クエストで使用するので、ここに入れておく

				if (!isBeginnerQuest) { //チュートリアルの場合
					settingFileName = "TutorialDeck" + battleNo;
				} else {
					settingFileName = "BeginnerQuestDeck" + battleNo;
				}

				var tutorialDeckSettings = Norberex.BaseSystem.AB.AssetManager.Instance.GetAsset("multiassets/" + settingFileName, typeof(UnityEngine.ScriptableObject)) as TutorialDeckSettings;

				TutorialDeckSetting deckSetData = tutorialDeckSettings.m_deckData;

				// ユニットデッキ生成
				TutorialUnitSetting[] units = deckSetData.m_unitData;
				for (int i = 0; i < units.Length; ++i) {
					Card card = new Card();
					card.InitializeCard(units[i].m_id, units[i].m_lv, 0, 0);
					deck.AddCard(card);
				}

				deck.m_deckCardNumberMax = userData.shuffleCards.Length;

				// Only IDs not yet in the deck are added, up to the shuffle length. For example,
				// with 3 setting units and 8 shuffle cards, 2 of which repeat those units, the
				// first 5 new IDs are added.
				if (deck.m_deckData.Count < deck.m_deckCardNumberMax) {
					Game.Master.UserCardData[] cards = userData.shuffleCards;
					for (int i = 0; i < cards.Length; i++) {
						if (!deck.Contains(cards[i].card_id) ) {
							Card card = new Card();
							card.InitializeCard(cards[i].card_id, cards[i].level, 0, cards[i].skin_id);
							deck.AddCard(card);

							if (deck.m_deckData.Count >= deck.m_deckCardNumberMax) {
								break;
							}
						}
					}
				}

				// Removing magic cards lowers m_deckCardNumberMax before the lord spell card takes
				// that count as its deckIndex.
				if (deckSetData.m_disableMagicCard) {
					deck.DeleteMagicCard();
				}

				// 利用された UserData は Pool に returnされるので、ここにあらためて scriptableObject は保存しない
				units = null;
				tutorialDeckSettings = null;

				LSCard lsCard = new LSCard();
				UltimateSpellMasterData spellData = UltimateSpellMasterData.GetMaster(userData.deck.lordSpellId);
				int cardId = spellData.card_id;
				lsCard.InitializeLS(cardId, 1, userData.deck.lordMaster.lord_spell_asset, deck.m_deckCardNumberMax);

				deck.m_lordSpellCard = lsCard;

				deck.AddCard(deck.m_lordSpellCard);
				
				deck.RefleshCardIndex();

				// デッキ→山札→手札
				deck.SetupHand();
				
			}

			return deck;
		}

		/// <summary>
		/// AI waves take eight cards and an optional lord spell card from the enemy deck master.
		/// Other waves get eight copies of one fixed card.
		/// </summary>
		public static Deck GetMasterDataDeck(WavesRecord wave)
		{
			Deck deck = new Deck();

			if (wave.IsAI()) {
				// クエストNPC
				int aiDeckSetID = wave.GetAIDeckSetID();
				var master = EnemyDecksMasterData.GetMasterFromSetID(aiDeckSetID);

				// デッキ 8枚生成
				deck.m_deckCardNumberMax = 8;
				for (int i = 0; i < 8; ++i) {
					Card card = new Card();
					card.InitializeCard(master.GetCardID(i), master.GetCardLevel(i), 0, 0);
					deck.AddCard(card);
				}

				//設定されてたら生成する
				if (master.GetLSCardID() > 0)
				{
					// The lord spell card is made only when the master sets an ID, and it gets an
					// empty lord asset and level 1.
					int cardId = master.GetLSCardID();
					string lordId = "";
					int level = 1;

					LSCard lsCard = new LSCard();
					lsCard.InitializeLS(cardId, level, lordId, deck.m_deckCardNumberMax);

					deck.m_lordSpellCard = lsCard;

					deck.AddCard(deck.m_lordSpellCard);
				}
			}
			else {
				// デッキ 8枚生成
				deck.m_deckCardNumberMax = 8;
				for (int i = 0; i < 8; ++i) {
					Card card = new Card();
					card.InitializeCard(10160, 3, 0, 0);
					deck.AddCard(card);
				}
			}

			deck.RefleshCardIndex();

			// デッキ→山札→手札
			deck.SetupHand();

			return deck;
		}

		public void SetUltimateSpell(LSCardView view)
		{
			AddCard(m_lordSpellCard);
		}

		public void TutorialDeckInit1()
		{
			SwapCardIndex(3029, 0);
			SwapCardIndex(1029, 1);
			SwapCardIndex(1033, 2);
			SwapCardIndex(4030, 3);
			SwapCardIndex(1013, 4);

			SwapCardIndex(3022, 5);
			RefleshCardIndex();
		}
		public void TutorialDeckInit2()
		{
			SwapCardIndex(4020, 0);
			SwapCardIndex(1013, 1);
			SwapCardIndex(1033, 2);
			SwapCardIndex(1029, 3);
			SwapCardIndex(3022, 4);

			SwapCardIndex(3016, 6);
			RefleshCardIndex();
		}

		/// <summary>
		/// Swaps the first card with that ID into swapIndex. If no card matches, the list is left
		/// unchanged.
		/// </summary>
		private void SwapCardIndex(int cardId, int swapIndex)
		{
			Card swapCard = null;
			int index = 0;
			foreach(Card card in m_deckData)
			{
				if(card.master.GetID() == cardId)
				{
					swapCard = card;
					Card temp = m_deckData[index];
					m_deckData[index] = m_deckData[swapIndex];
					m_deckData[swapIndex] = temp;
					break;
				}
				++index;
			}
			return;
		}

		private bool Contains ( int cardID)
		{
			for(int i = 0 ; i < m_deckData.Count ; i ++ )
			{
				if(m_deckData[i].master.GetID() == cardID)
				{
					return true;
				}
			}
			
			return false;

		}

		public void ForceUseCard(int characterId)
		{
		}

		public void ResetForceUseCard()
		{
			foreach (Card card in m_deckData) {
				card.Enable();
			}
		}
	}
}
