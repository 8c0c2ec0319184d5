/*
 * Footer hand card. SetCardTalonToHand moves the card under its hand slot and tweens it into
 * place. SetCardStatus passes the card's master record to the subviews that take card data and
 * sets up the standard card display with its skin. UpdateCardView passes the current mana to the
 * cost mask. Select and Deselect call the base behavior and then toggle the select light. Turning
 * dragging off also forces the cost mask on, so the card looks unusable while it cannot be
 * dragged.
 */
using Scramble.Game.Sound;
using Scramble.InGame.Model;
using Scramble.Lib.CRIWrapper;
using Scramble.Lib.File;
using Scramble.Lib.Util;
using PRIVAVO.Unity.FixedPoint;
using System.Collections.Generic;
using UnityEngine;
using PRIVAVO;
using Scramble.Game.Master;
using CommonLib.UI.UGUILibrary;

namespace Scramble.InGame.View
{
    /// <summary>
    /// カード表示ビュー
    /// </summary>
    public class CardView : FooterCardViewBase
    {
        [SerializeField] private YTweenPosition m_tweenPos = null;
        [SerializeField] private YTweenRotation m_tweenRot = null;
        [SerializeField] private YTweenScale m_tweenScl = null;
        [SerializeField] private YTweenGroup m_tweenGroup = null;

        [SerializeField] private CardStandardData m_cardStandardData = null;
        [SerializeField] private CardCostMask m_cardCosthMask = null;
        [SerializeField] private CardSelectLight m_cardSelectLight = null;

        /// <summary>
        /// Read by CanDrag and changed only through SetCanDrag.
        /// </summary>
        private bool m_canDrag = true;
        /// <summary>
        /// SetCardStatus appends to this list on each call.
        /// </summary>
        private List<ICardData> m_cardDataViewList = new List<ICardData>();

        #region ICard を一部アレンジした形でここに実装

        public override bool IsCard()
        {
            return true;
        }

        public override bool IsUS()
        {
            return false;
        }

        public override bool CanDrag(Controller.InGameController igc)
        {
            return m_canDrag;
        }

        public void SetCanDrag(bool canDrag)
        {
            m_canDrag = canDrag;

            // The mask is forced on exactly when dragging is disabled.
            m_cardCosthMask.SetForceMask(!canDrag);
        }

        #endregion

        public int deckIndex
        {
            get
            {
                return m_card.deckIndex;
            }
        }

        /// <summary>
        /// 山札→引く
        /// </summary>
        /// <param name="target">引いた後のTransform</param>
        /// <param name="setIntervalTime">間隔</param>
        public override void SetCardTalonToHand(RectTransform target, float setIntervalTime = 0f)
        {
            // SetParent without a second argument keeps the world position. The card's
            // localPosition therefore becomes its offset inside the new parent, which the tween
            // then animates to zero.
            transform.SetParent(target);

            transform.localScale = Vector3.one;

            m_tweenPos.From = transform.localPosition;
            m_tweenPos.To = Vector3.zero;

            // The delay lets several drawn cards start one after another.
            m_tweenGroup.SetDelay(setIntervalTime);

            m_tweenGroup.TweenPlaySelect(0);

            // Stores the target slot's own local position and scale, not the card's.
            m_originPos = target.localPosition;
            m_originScale = target.localScale;

            m_cardCosthMask.SetHand();
        }

        /// <summary>
        /// カードステータス作成
        /// </summary>
        public override void SetCardStatus()
        {
            // Only the cost mask and the select light receive data through ICardData. The standard
            // data is filled separately below from the card master and skin.
            m_cardDataViewList.Add(m_cardCosthMask);
            m_cardDataViewList.Add(m_cardSelectLight);

            foreach(ICardData cardData in m_cardDataViewList)
            {
                cardData.SetData(card.master);
            }

            SkinMasterData skinMasterData = SkinMasterData.GetMaster(card.skinId);
            m_cardStandardData.Setup(card.master.master, skinMasterData);
        }

        /// <summary>
        /// カードステータスの更新
        /// </summary>
        /// <param name="manaValue">現在のマナ値</param>
        public override void UpdateCardView(float manaValue)
        {
            // Negative mana is clamped to 0.
            if (manaValue < 0f)
            {
                manaValue = 0f;
            }

            // A card that is not enabled is given 0 mana, so its mask shows it as unaffordable
            // whatever the real mana is.
            if (!m_card.IsEnable())
            {
                manaValue = 0f;
            }

            m_cardCosthMask.Updatemask(manaValue);
        }

        public override void UpdateNextCardView()
        {
            m_cardCosthMask.OpenNextCardMask();
        }

        /// <summary>
        /// セレクトライト点灯 
        /// </summary>
        public override void Select()
        {
            base.Select();

            m_cardSelectLight.SetActiveLight(true);
        }

        /// <summary>
        /// セレクトライト消灯
        /// </summary>
        public override void Deselect()
        {
            base.Deselect();

            m_cardSelectLight.SetActiveLight(false);
        }

        /// <summary>
        /// カードを削除する
        /// </summary>
        /// <param name="pool">オブジェクトプール</param>
        public void DeleteCard(ObjectPoolManager pool)
        {
            // The card is handed back to the pool, not destroyed directly.
            pool.DestroyObject(gameObject);
        }
    }
}
