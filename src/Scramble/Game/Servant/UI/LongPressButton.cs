/*
 * Turns a held button into repeated numeric steps. Setup wires the button's down, pressing and up
 * callbacks. A press fires once with a step of 1, and holding repeats the callback with a step
 * that grows with hold time. Releasing or disabling resets the step and the timer.
 */
using System;
using DG.Tweening;
using Norberex.BaseSystem.Sound;
using Norberex.UI.Button;
using Scramble.Game.Sound;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scramble.Game.Servant.UI
{
    public class LongPressButton : MonoBehaviour
    {
        [SerializeField]
        private CustomButton m_button;

        private Action<int> m_onPressed;
        private int m_countUp;
        private float m_pressTime;

        public bool interactable
        {
            get { return m_button.interactable; }
            set { m_button.interactable = value; }
        }

        private void OnDisable()
        {
            Reset();
        }
        public void Setup(Action<int> onPressed)
        {
            m_onPressed = onPressed;

            m_button.callBack_OnPointerDown = OnButtonDown;
            m_button.callBack_OnPointerPressing = OnButtonPress;
            m_button.callBack_OnPointerUp = OnButtonUp;

            Reset();
        }

        /// <summary>
        /// Sets the step back to 1 and the timer to zero; this runs on down, up, Setup and disable.
        /// </summary>
        public void Reset()
        {
            m_countUp = 1;
            m_pressTime = 0f;
        }

        private void OnPressed()
        {
            SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.RANGE_NUMBER_CHANGE));
            m_onPressed(m_countUp);
        }

        #region ButtonEvent
        private void OnButtonDown(PointerEventData data)
        {
            if(!m_button.IsInteractable())
            {
                return;
            }
            Reset();
            // The first step of a press is immediate, uses step 1, and plays the change sound.
            OnPressed();
        }

        private void OnButtonPress()
        {
            if (!m_button.IsInteractable())
            {
                return;
            }
            m_pressTime += Time.deltaTime;

            // After half a second the callback fires on every pressing call, not at a fixed rate.
            if (m_pressTime >= 0.5f)
            {
                OnPressed();
            }

            // The step is raised after firing, so a new tier applies from the next call: a 2 s
            // hold gives 6, 3.5 s gives 11, and 5 s or more gives 111.
            if (m_pressTime >= 5f)
            {
                m_countUp = 111;
            }
            else if (m_pressTime >= 3f)
            {
                m_countUp = 11;
            }
            else if (m_pressTime >= 1.5f)
            {
                m_countUp = 6;
            }
        }

        private void OnButtonUp(PointerEventData data)
        {
            Reset();
        }
        #endregion
    }
}
