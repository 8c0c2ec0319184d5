/*
 * Drives the two-tab switcher at the top of the gift box, with one tab for gifts and one for
 * treasure. It records the selected tab and turns on each tab's highlight object. It also shows
 * each tab's badge count, capped at 99. The buttons wired in Awake route clicks into OnClickTab,
 * which runs the stored callback after every change. Setup selects the Gift tab without running
 * the callback, and only then stores the callback.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Home.Gift
{
    public class MenuParts_GiftTab : MonoBehaviour
    {
        [Serializable]
        public enum eTab
        {
            Gift,
            Treasure,
        }

        [SerializeField]
        private Button m_giftBtn;
        [SerializeField]
        private GameObject m_giftOnObj;

        [SerializeField]
        private GameObject m_giftCountObj;
        [SerializeField]
        private Text m_giftQuantityText;

        [SerializeField]
        private Button m_treasureBtn;
        [SerializeField]
        private GameObject m_treasureOnObj;

        [SerializeField]
        private GameObject m_treasureCountObj;
        [SerializeField]
        private Text m_treasureQuantityText;

        private System.Action m_callback;

        /// <summary>
        /// Read by the owning menu to pick which data set to page through and which receive type to
        /// use.
        /// </summary>
        private eTab m_nowTab;
        public int giftQuantity
        {
            set
            {
                // The badge is hidden only for exactly zero, so negative values still show it.
                m_giftCountObj.SetActive(value != 0);

                // The display is clamped to two digits: 150 shows "99" and 7 shows "7".
                m_giftQuantityText.text = 99 < value ? 99.ToString() : value.ToString();
            }
        }

        public int treasureQuantity
        {
            set
            {
                m_treasureCountObj.SetActive(value != 0);

                m_treasureQuantityText.text = 99 < value ? 99.ToString() : value.ToString();
            }
        }

        public eTab nowTab
        {
            get
            {
                return m_nowTab;
            }
        }

        public void Setup(System.Action callback)
        {
            // Clearing the callback first keeps the forced switch to Gift below from calling the
            // caller's reload. Only later changes fire it.
            m_callback = null;

            OnClickTab(eTab.Gift);

            m_callback = callback;
        }

        public void OnClickTab(eTab tab)
        {
            m_nowTab = tab;

            m_giftOnObj.SetActive(tab == eTab.Gift);
            m_treasureOnObj.SetActive(tab == eTab.Treasure);

            // The callback stays null until Setup stores it, so button clicks before that only
            // change the tab state.
            if (m_callback != null)
            {
                m_callback();
            }
        }

        private void Awake()
        {
            m_giftBtn.onClick.AddListener(
                () =>
                {
                    OnClickTab(eTab.Gift);
                }
            );

            m_treasureBtn.onClick.AddListener(
                () =>
                {
                    OnClickTab(eTab.Treasure);
                }
            );
        }
    }
}
