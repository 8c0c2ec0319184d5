/*
 * A Unity UI Button that, in Start, collects every AbstractCustomButtonOption on its own
 * GameObject and gives them the button's targetGraphic. Each pointer event then goes through the
 * base Button handling first and is passed on to the options. Press and release also call optional
 * callbacks and set isPressing. While isPressing is true, Update calls the pressing callback once
 * per frame. Options are gathered only once, so options added after Start are not driven.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace Norberex.UI.Button
{
    /// <summary>
    /// ボタンクラス.
    /// Buttonクラスに拡張性を持たせたボタンクラス.
    /// カスタムボタンオプションを親子関係ではない同じGameObject内に実装することで、基本的な処理の上に別の動作を付け加えることもできます.
    /// (デフォルトユニティ標準のButton.OptionButton.ScaleButton.SoundButtonなどを一つのゲームオブジェクトに追加しても重複する)
    /// </summary>
    public class CustomButton : UnityEngine.UI.Button
    {
        /// <summary>
        /// ボタンが押されたときのコールバック.
        /// </summary>
        public Action<PointerEventData> callBack_OnPointerDown;
        /// <summary>
        /// ボタンが離されたときのコールバック.
        /// </summary>
        public Action<PointerEventData> callBack_OnPointerUp;

        /// <summary>
        /// ボタンが押し続けられている状態のコールバック.
        /// 一つのボタンに一つのオプションにしか付けられないので、少々使いにくい.
        /// </summary>
        public Action callBack_OnPointerPressing;
        public bool isPressing { get; private set; }

        /// <summary>
        /// このボタンに付属のあるオプション.
        /// </summary>
        private AbstractCustomButtonOption[] m_options;

        /// <summary>
        /// base.Start runs first, and each option gets targetGraphic before its StartButtonObject,
        /// so option startup can already use it.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            m_options = gameObject.GetComponents<AbstractCustomButtonOption>();
            for (int i = 0; i < m_options.Length; ++i)
            {
                m_options[i].targetGraphic = this.targetGraphic;
                m_options[i].StartButtonObject();
            }
        }

        void Update()
        {
            for (int i = 0; i < m_options.Length; ++i)
            {
                m_options[i].UpdateButtonObject();
            }

            // Runs after the options' updates in every frame from press to release, so the number
            // of calls follows the frame rate.
            if (isPressing && callBack_OnPointerPressing != null) callBack_OnPointerPressing();
        }

        /// <summary>
        /// Order matters: base handling, then options in component order, then the callback.
        /// isPressing becomes true only after all of them, so none of them sees it set during this
        /// call.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            for (int i = 0; i < m_options.Length; ++i)
            {
                m_options[i].OnPointerDown(eventData);
            }

            if (callBack_OnPointerDown != null)
            {
                callBack_OnPointerDown(eventData);
            }
            isPressing = true;
        }

        /// <summary>
        /// isPressing is cleared last, so callBack_OnPointerUp still reads it as true.
        /// </summary>
        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            for (int i = 0; i < m_options.Length; ++i)
            {
                m_options[i].OnPointerUp(eventData);
            }

            if (callBack_OnPointerUp != null)
            {
                callBack_OnPointerUp(eventData);
            }
            isPressing = false;
        }

        /// <summary>
        /// Enter, exit and click reach only the options; no callbacks are defined for them.
        /// </summary>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            for (int i = 0; i < m_options.Length; ++i)
            {
                m_options[i].OnPointerEnter(eventData);
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            for (int i = 0; i < m_options.Length; ++i)
            {
                m_options[i].OnPointerExit(eventData);
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            for (int i = 0; i < m_options.Length; ++i)
            {
                m_options[i].OnPointerClick(eventData);
            }
        }
    }
}
