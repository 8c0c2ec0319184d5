/*
 * Manages the on-screen hand of four footer card views and the preview of the next card, built
 * from a Deck model. Initialize must run first: it stores the ViewManager whose object pool
 * SetNextCard uses, fills the four hand slots under the talon and creates the first next-card
 * preview. DealHandCard then animates the hand into its target slots. When a card is played,
 * SetHandCard moves the preview into a slot and SetNextCard builds a fresh preview. The per-slot
 * disable flags outlive the card views, so a slot keeps its drag lock when its card is replaced.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Scramble.InGame.View
{
    public class DeckView : MonoBehaviour
    {
        [SerializeField]
        private Transform m_canvasTransform = null;

        [SerializeField]
        private GameObject m_cardPrefab = null;
        private FooterCardViewBase m_nextCardObject = null;

        [SerializeField]
        private ManaCostGaugeView m_manaCostGaugeView = null;

        [SerializeField]
        private ScrambleImage m_nextCardImage = null;

        [SerializeField]
        private YTweenScale m_nextCardTween = null;

        [SerializeField]
        private Text m_nextCardMana = null;

        [SerializeField]
        private YTweenScale m_lsCardTween = null;

        // 手札カードを表示する場所
        [SerializeField]
        private Transform m_talon = null;

        // カードが手札にくる場所
        [SerializeField]
        private List<Transform> m_handTargetTrans = null;

        private ViewManager m_viewManager = null;

        /// <summary>
        /// 現在ハンドにあるカードを保存しておくための配列
        /// </summary>
        private FooterCardViewBase[] m_handCardView = new CardView[4];

        /// <summary>
        /// True means the slot's card may not be dragged. The flag is kept per slot, not per card,
        /// and is reapplied whenever a new card view enters the slot.
        /// </summary>
        private bool[] m_handCardDisable = new bool[4];

        public ManaCostGaugeView manaCostGaugeView { get { return m_manaCostGaugeView; } }

        public string cardPrefabName
        {
            get { return m_cardPrefab.name; }
        }

        public void Initialize(Scramble.InGame.Model.Deck deck, ViewManager viewManager)
        {
            m_viewManager = viewManager;
            Scramble.Lib.Util.ObjectPoolManager pool = m_viewManager.objectPool;

            for (int i = 0; i < 4; i++)
            {
                FooterCardViewBase card = null;
                {
                    // Each hand card is pooled, parented to the talon at its origin with unit
                    // scale, then given the canvas, gauge and model card before SetCardStatus
                    // reads them.
                    card = pool.InstantiatePrefab(m_cardPrefab).GetComponent<FooterCardViewBase>();
                    card.transform.SetParent(m_talon);
                    card.transform.localPosition = Vector3.zero;
                    card.transform.localScale = Vector3.one;
                    card.canvasTransform = m_canvasTransform;
                    card.manaCostGaugeView = m_manaCostGaugeView;
                    card.card = deck.GetHandCard(i);
                    card.SetCardStatus();
                    m_handCardView[i] = card;
                    // Applies any lock set through SetCardEnable before Initialize ran.
                    if (m_handCardDisable[i])
                    {
                        var cardView = m_handCardView[i] as CardView;
                        cardView.SetCanDrag(false);
                    }
                }
            }

            SetNextCard(deck.GetNextCard());
        }

        /// <summary>
        /// 最初の手札配布演出処理
        /// </summary>
        public void DealHandCard()
        {
            for(int i = 0; i < m_handCardView.Length; i++)
            {
                RectTransform rectTarget = m_handTargetTrans[i] as RectTransform;
                // Staggers the deal so cards leave one after another: slot 0 gets 0.2, slot 1 gets
                // 0.3, slot 3 gets 0.5.
                float setIntervalTime = 0.2f + i * 0.1f;
                m_handCardView[i].SetCardTalonToHand(rectTarget, setIntervalTime);
            }
            m_lsCardTween.gameObject.SetActive(true);
            m_lsCardTween.ResetTween();
        }

        /// <summary>
        /// デッキ内手札などのゲージ状況等をマナ量から更新する
        /// </summary>
        /// <param name="deck">表示するデッキモデル</param>
        public void UpdateDeckView(Scramble.InGame.Model.Deck deck, PRIVAVO.Unity.FixedPoint.FFloat32 manaValue, Scramble.InGame.Model.Player player)
        {
            // Empty slots are skipped, so this can run while the hand is only partly filled.
            foreach (var card in m_handCardView)
            {
                if (card == null)
                {
                    continue;
                }
                card.UpdateCardView(manaValue.FloatValue);
            }
            // For example, a recast count of 3 out of a recast time of 10 gives a ratio of 0.3 for
            // the mask.
            float ratio = (float)player.usRecastCount/(float)player.usRecastTime;
            deck.lordSpellCard.usView.UpdateMask(manaValue.FloatValue,ratio,player);
			// The lord spell card stays disabled for as long as the recast count is above zero.
			if (player.usRecastCount>0)
			{
				deck.lordSpellCard.Disable();
			}
			else
			{
				deck.lordSpellCard.Enable();
			}
        }

        public void SetHandCard( int index )
        {
            // The preview object itself becomes the hand card; m_nextCardObject still refers to it
            // until SetNextCard replaces the preview.
            m_nextCardObject.SetCardTalonToHand( m_handTargetTrans[index] as RectTransform, 0f );
            m_handCardView[ index ] = m_nextCardObject;
            var cardView = m_handCardView[ index ] as CardView;
            cardView.SetCanDrag( !m_handCardDisable[ index ] );
        }

        public void OpenNextCardMask()
        {
            m_nextCardObject.UpdateNextCardView();
        }

        public void SetNextCard(Scramble.InGame.Model.Card card)
        {
            // Dropping the reference here does not return the old object to the pool; it now lives
            // on as a hand card.
            m_nextCardObject = null;

            m_nextCardObject = m_viewManager.objectPool.InstantiatePrefab(m_cardPrefab).GetComponent<CardView>();
            m_nextCardObject.transform.SetParent(m_talon);
            m_nextCardObject.transform.localPosition = Vector3.zero;
            m_nextCardObject.transform.localScale = Vector3.one;
            m_nextCardObject.transform.localRotation = Quaternion.identity;
            m_nextCardObject.canvasTransform = m_canvasTransform;
            m_nextCardObject.manaCostGaugeView = m_manaCostGaugeView;
            m_nextCardObject.card = card;
            m_nextCardObject.SetCardStatus();

            m_nextCardImage.sprite = card.thumbnail;
            m_nextCardMana.text = card.GetCost().ToString();
            m_nextCardTween.ResetTween();
        }

        public void SetCardEnable( int index, bool sw )
        {
            // Indexes are checked against the number of target slots, not against the four-element
            // arrays.
            if (index < 0 || index >= m_handTargetTrans.Count)
            {
                return;
            }

            if (m_handCardView != null && m_handCardView[ index ] != null)
            {
                var cardView = m_handCardView[index] as CardView;
                cardView.SetCanDrag( sw );
            }
            // The flag is stored even when the slot has no view yet, so Initialize or SetHandCard
            // applies it later.
            m_handCardDisable[ index ] = !sw;
        }

        public void SetCardVisible( int index, bool sw )
        {
            if (index < 0 || index >= m_handTargetTrans.Count)
            {
                return;
            }

            m_handCardView[ index ].gameObject.SetActive( sw );
        }

        public void DeselectCard()
        {
            // Unlike UpdateDeckView there is no null check, so every slot must already hold a
            // view.
            foreach (var card in m_handCardView)
            {
                card.Deselect();
            }
        }

        /// <summary>
        /// Matches on the model card's deckIndex rather than the hand slot, after clearing any
        /// earlier selection.
        /// </summary>
        public void SelectCard( int deckIndex )
        {
            DeselectCard();
            for (int i = 0; i < 4; i++)
            {
                if (m_handCardView[ i ].card.deckIndex == deckIndex)
                {
                    m_handCardView[ i ].Select();
                }
            }
        }

        public CardView GetHandCard( int handIndex )
        {
            // Returns null if the slot's view is not a CardView; an index outside 0 to 3 throws.
            return m_handCardView[ handIndex ] as CardView;
        }
    }
}
