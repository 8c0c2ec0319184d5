/*
 * A yes/no confirmation popup for opening or skipping the chest. Setup shows it with either the
 * open texts or the skip texts and stores the two callbacks. Each button runs its callback, then
 * plays the close animation and deactivates the object. The back key acts as No only after the
 * open animation has finished.
 */
using System;
using CommonLib.UI.UGUILibrary;

using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Common;

namespace Scramble.Game.Result
{
    /// <summary>
    /// 宝箱開封時のポップアップ
    /// </summary>
    public class ResultTreasureChestPopup : MonoBehaviour
    {
        /// <summary>ポップアップアニメ</summary>
        [SerializeField]
        private PopupAnim m_popupAnim;

        /// <summary>Yesボタン</summary>
        [SerializeField]
        private MenuParts_ButtonSwitch m_yesButton;

        /// <summary>Noボタン</summary>
        [SerializeField]
        private MenuParts_ButtonSwitch m_noButton;

        /// <summary>タイトル文言</summary>
        [SerializeField]
        private Text m_titleText;

        /// <summary>詳細文言</summary>
        [SerializeField]
        private Text m_detailText;

        /// <summary>Yesが押されたときのコールバック</summary>
        private Action m_yesCB;

        /// <summary>Noが押されたときのコールバック</summary>
        private Action m_noCB;

        /// <summary>開いたかどうか</summary>
        private bool   m_isOpen = false;

        /// <summary>宝箱を開ける開開封確認のタイトル</summary>
        [SerializeField] private string m_openTitleStr   = "開放確認";

        /// <summary>宝箱を開ける確認の文言</summary>
        [SerializeField] private string m_openStr        = "宝箱を開けますか？";

        /// <summary>宝箱を開けない開封確認のタイトル</summary>
        [SerializeField] private string m_notOpenTitleStr = "終了確認";

        /// <summary>宝箱を開けない確認の文言</summary>
        [SerializeField] private string m_notOpenStr      = "本当に開けなくていいですか？";

        /// <summary>
        /// ポップアップを開く
        /// </summary>
        public void Setup(bool isOpenCheck, Action yesCB, Action noCB)
        {
            gameObject.SetActive(true);
            m_yesCB = yesCB;
            m_noCB = noCB;
            // This becomes true only when the open animation completes, so a back key press during
            // the animation is ignored.
            m_isOpen = false;
            m_popupAnim.Open
            (
                ()=> m_isOpen = true
            );
            // isOpenCheck true selects the open texts; false selects the skip texts.
            m_titleText.text  = isOpenCheck ? m_openTitleStr : m_notOpenTitleStr;
            m_detailText.text = isOpenCheck ? m_openStr      : m_notOpenStr;
        }

        /// <summary>
        /// Yesが押されたときの処理
        /// </summary>
        private void OnClickYesButton()
        {
            // The callback runs before the close animation. A parent coroutine polling for the
            // answer can therefore continue on its next frame while the popup is still closing.
            if (m_yesCB != null) m_yesCB();
            m_isOpen = false;
            m_popupAnim.Close(() => gameObject.SetActive(false));
        }

        /// <summary>
        /// Noが押されたときの処理
        /// </summary>
        private void OnClickNoButton()
        {
            if (m_noCB != null) m_noCB();
            m_isOpen = false;
            m_popupAnim.Close(() => gameObject.SetActive(false));
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Awake()
        {
            // Listeners are bound once in Awake. Setup only swaps the callbacks they invoke.
            m_yesButton.SetOnListener(OnClickYesButton);

            m_noButton.SetOnListener(OnClickNoButton);
        }

        /// <summary>
        /// 戻るボタン
        /// </summary>
        public void OnClickBackKey()
        {
            // Back acts as No, which in the chest flow enables the chest buttons again.
            if (m_isOpen)
            {
                OnClickNoButton();
            }
        }
    }
}
