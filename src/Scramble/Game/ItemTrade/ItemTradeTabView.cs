/*
 * A tab button that reports its own index. Both the on and the off listener pass the index to the
 * callback, so clicking the tab in either state selects it. The width overload also resizes the
 * label and the tab rect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Norberex.BaseSystem.Scene;

namespace Scramble.Game.ItemTrade
{
    public class ItemTradeTabView : MonoBehaviour
    {
        [SerializeField]
        private Text m_tabName;
        [SerializeField]
        private Text m_offTabName;
        [SerializeField]
        private MenuParts_ButtonSwitch m_button;
        [SerializeField]
        private RectTransform m_tabTransform;

        /// <summary>
        /// Captured by both listeners, so it holds the index given to the latest Setup.
        /// </summary>
        private int m_index;

        public void Setup(int index, bool isActive, Action<int> onClickedButton)
        {
            m_index = index;

            m_button.SetOnListener(() =>
            {
                onClickedButton(m_index);
            });

            m_button.SetOffListener(() =>
            {
                onClickedButton(m_index);
            });

            SetTabActive(isActive);
        }

        public void Setup(int index, bool isActive, float width, Action<int> onClickedButton)
        {
            Setup(index, isActive, onClickedButton);
            // Only the width changes; each rect keeps its height.
            RectTransform tabRect = m_tabName.gameObject.GetComponent<RectTransform>();
            tabRect.sizeDelta = new Vector2(width, tabRect.sizeDelta.y);
            m_tabTransform.sizeDelta = new Vector2(width, m_tabTransform.sizeDelta.y);
        }

        public void SetTabActive(bool isActive)
        {
            m_button.SwitchButton(isActive);
        }
    }
}
