/*
 * Holds the room-match panel and exposes the create and join popups' events and selected rule as
 * pass-through properties, so outside code subscribes to the popups without referencing them. The
 * button handlers open the matching popup, and the back handler hides the panel.
 */
using Scramble.Game.Battle.Matching;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Game.Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Scramble.Game.Battle.Top
{
    using Norberex.BaseSystem.Sound;

    /// <summary>
    /// 部屋マッチング処理
    /// </summary>
    public class RoomMatchPlate : MonoBehaviour
    {
        #region 遷移関連
        [SerializeField]
        private Button m_backBtn;

        /// <summary>
        /// 戻るボタンを押したとき
        /// </summary>
        public void OnClickBackButton()
        {
            // Only this panel is deactivated; the popups' own state is not touched.
            this.gameObject.SetActive(false);
        }

        #endregion

        [SerializeField]
        private Button m_createRoomButton;

        [SerializeField]
        private Button m_joinRoomButton;

        [SerializeField]
        private RoomSelectPopup m_makePopup;

        [SerializeField]
        private InputRoomIdPopup m_enterPopup;

        /// <summary>ルーム作成 OK</summary>
        public UnityEvent onClickCreateRoom { get { return m_makePopup.OnDecide; } }

        /// <summary>ルーム参加 文字変更</summary>
        public InputField.OnChangeEvent onChangeRoomId { get { return m_enterPopup.OnChangeText; } }

        /// <summary>ルーム参加 OK</summary>
        public UnityEvent onClickJoinRoom { get { return m_enterPopup.OnDecide; } }

        /// <summary>ルールの設定</summary>
        public MatchingManager.eRule rule { get { return m_makePopup.rule; } }

        /// <summary>
        /// ルーム作成に入ったとき
        /// </summary>
        public void OnClickCreateRoomButton()
        {
            // The create popup rebuilds its level text on every Open, so reopening shows the
            // current master values.
            m_makePopup.Open();
        }

        /// <summary>
        /// ルーム参加に入ったとき
        /// </summary>
        public void OnClickJoinRoomButton()
        {
            m_enterPopup.Open();
        }

        /// <summary>
        /// UI配置
        /// </summary>
        public void Setup()
        {
        }

        /// <summary>
        /// ポップアップの閉じ処理
        /// </summary>
        void DeactivePopup()
        {
            // Hides both popups by deactivating their objects directly rather than through their
            // Close methods.
            m_makePopup.gameObject.SetActive(false);
            m_enterPopup.gameObject.SetActive(false);
        }

    }//RoomMacthPlate
}//namespace
