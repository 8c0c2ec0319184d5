/*
 * Shows the page indicator for the gift and trophy lists. It writes the current and total page
 * numbers, colors the current page text, and enables the prev and next arrows based on position.
 * Arrow clicks report false for prev and true for next.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Common;

namespace Scramble.Game.Home
{
    public class MenuParts_GiftTrophy_Page : MonoBehaviour
    {
        [SerializeField]
        private MenuParts_ButtonSwitch m_prevBtn;
        [SerializeField]
        private MenuParts_ButtonSwitch m_nextBtn;
        [SerializeField]
        private Text m_nowPage;
        [SerializeField]
        private Text m_maxPage;
        [SerializeField]
        private Color[] m_color;

        /// <summary>
        /// DEFAULT and RECEIVE index m_color, so the array needs at least two entries.
        /// </summary>
        private const int DEFAULT = 0;
        private const int RECEIVE = 1;

        private const int MIN_PAGE = 1;

        /// <summary>
        /// Each call adds more listeners, in the same way as the button part.
        /// </summary>
        public void Setup(Action<bool> onClickArrowCB)
        {
            m_prevBtn.SetOnListener(() =>
            {
                onClickArrowCB(false);
            });

            m_nextBtn.SetOnListener(() =>
            {
                onClickArrowCB(true);
            });
        }

        public void SetPage(int now, int max, bool isEnableReceive = false)
        {
            // テキスト更新
            SetText(now, max, isEnableReceive);

            // ボタン更新
            SetBtn(now, max);
        }

        private void SetText(int now, int max, bool isEnableReceive)
        {
            m_nowPage.text = now.ToString();
            m_maxPage.text = max.ToString();

            if (isEnableReceive)
            {
                m_nowPage.color = m_color[RECEIVE];
            }
            else
            {
                m_nowPage.color = m_color[DEFAULT];
            }
        }

        private void SetBtn(int now, int max)
        {
            // Both arrows are enabled first and then the edges are disabled. With now 1 and max 1
            // both are off, and with now 2 and max 3 both are on.
            m_prevBtn.SwitchButton(true);
            m_nextBtn.SwitchButton(true);

            if (now == MIN_PAGE)
            {
                m_prevBtn.SwitchButton(false);
            }

            // This uses exact equality, so a current page beyond max leaves next enabled.
            if (now == max)
            {
                m_nextBtn.SwitchButton(false);
            }
        }
    }
}
