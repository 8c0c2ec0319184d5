/*
 * Displays one exchange banner: its image, a deadline label, and a button that reports the
 * banner's index to a caller-supplied callback. ItemTradeContantsContainer calls Setup on each
 * refresh and reuses the same instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Norberex.UI.Button;
using Norberex.BaseSystem.AB;

namespace Scramble.Game.ItemTrade
{
    public class ItemTradeBannerView : MonoBehaviour
    {
        [SerializeField]
        private Image m_bannerImage;
        
        [SerializeField]
        private CustomButton m_button;

        [SerializeField]
        private Text m_tradeTermText;

        [SerializeField]
        private RectTransform m_rect;

        private int m_index;

        /// <summary>
        /// Label template; {0} receives either the remaining time or the fixed text used when there
        /// is no deadline.
        /// </summary>
        private const string TradeTermString = "交換期限 : <color=#FFFF00FF>{0}</color>";

        /// <summary>
        /// Row height that the tab container multiplies by the banner count to size its banner
        /// list.
        /// </summary>
        public float height { get { return m_rect.sizeDelta.y; } }

        public void Setup(string bannerImage, long tradeTerm, int index, Action<int> onClickedBanner)
        {
            // A term of 0 means no deadline; any other value is cast to ulong and formatted as
            // remaining time.
            if (tradeTerm != 0)
            {
                m_tradeTermText.text = string.Format(TradeTermString, RealTimeManager.LeftTimeString((ulong)tradeTerm, false));
            }
            else
            {
                m_tradeTermText.text = string.Format(TradeTermString, "期限なし");
            }

            m_index = index;

            // Banner images load from the singleassets path; the as-cast gives null if the asset
            // is not a Sprite.
            var sprite = AssetManager.Instance.GetAsset("singleassets/" + bannerImage, typeof(Sprite)) as Sprite;
            m_bannerImage.sprite = sprite;

            // The stored index is captured here; each Setup call replaces the previous listener on the
            // button.
            m_button.onClick.RemoveAllListeners();
            m_button.onClick.AddListener(() =>
            {
                onClickedBanner(m_index);
            });
        }
    }
}
