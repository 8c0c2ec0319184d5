/*
 * Connects the close and all-receive buttons of the gift and trophy popups to one callback. Each
 * click is reported as an eButton value. The allReceiveBtn setter turns the underlying "on" Button
 * component on or off, while SetActiveAllReceiveBtn changes the switch's displayed state.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Common;

namespace Scramble.Game.Home
{
    public class MenuParts_GiftTrophy_Button : MonoBehaviour
    {
        [Serializable]
        public enum eButton
        {
            Close,
            AllReceive,
            MAX,
        }

        [SerializeField]
        private Button m_closeBtn;
        [SerializeField]
        private MenuParts_ButtonSwitch m_allReceiveBtn;

        [SerializeField]
        private Button m_allReceiveOnBtn;

        public bool allReceiveBtn
        {
            set
            {
                // This sets the component's enabled flag, not Button.interactable.
                m_allReceiveOnBtn.enabled = value;
            }
        }

        /// <summary>
        /// Listeners are added on every call, so calling Setup twice fires the callback twice per
        /// click.
        /// </summary>
        public void Setup(Action<eButton> onClickBtn)
        {
            // Null checks let prefabs without one of these buttons still set up.
            if (m_closeBtn != null)
            {
                m_closeBtn.onClick.AddListener(() => { onClickBtn(eButton.Close); });
            }

            if (m_allReceiveBtn != null)
            {
                m_allReceiveBtn.SetOnListener(() =>
                {
                    onClickBtn(eButton.AllReceive);
                });
            }
        }
        public void SetActiveAllReceiveBtn(bool isActive)
        {
            m_allReceiveBtn.SwitchButton(isActive);
        }
    }
}
