/*
 * Fills one arena friend slot with a name, an icon and a marker for the player's own entry. A
 * padding entry, whose icon id and user id are both 0, instead makes the slot invisible and
 * unclickable.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;

namespace Scramble.Game.Home.ArenaView
{
    /// <summary>
    /// アリーナのフレンド要素の制御
    /// </summary>
    public class MenuParts_ArenaFriendParts : MonoBehaviour
    {
        #region Button references
        [SerializeField]
        private Button m_btn;
        #endregion

        #region  Field references
        [SerializeField]
        private UserIcon m_icon;

        // 名前を保持するテキスト
        [SerializeField]
        private Text m_nameText;

        // 自分を示すエフェクトオブジェクト
        [SerializeField]
        private GameObject m_userEffect;

        // ダミーの時に消える
        [SerializeField]
        private CanvasGroup m_canvasGroup;
        #endregion

        #region Local variables

        // 名前の最大長を示す変数
        [SerializeField]
        private int m_maxNameLength = 6;

        // 名前が長い時に追加される文字列
        [SerializeField]
        private string m_overNameStr = "…";
        #endregion

        #region Public methods
        /// <summary>
        /// UIデータ処理
        /// </summary>
        /// <param name="name">フレンドの名前</param>
        /// <param name="iconId">アイコンのID</param>
        /// <param name="userId">フレンドのユーザID</param>
        /// <param name="isUser">自分か判定する</param>
        public void Setup(string name, int iconId, int userId, bool isUser = false)
        {
            // A padding entry only turns invisible and unclickable; the name text, icon and marker
            // keep whatever they held before.
            if(iconId == 0 && userId == 0)
            {
                SetDummy();
                return;
            }

            SetName(name);
            m_icon.Setup(iconId, userId);
            m_userEffect.SetActive(isUser);
        }
        #endregion

        #region Name control
        /// <summary>
        /// 名前をセットします
        /// </summary>
        /// <param name="name">名前を保持するテキスト</param>
        private void SetName(string name)
        {
            // A name longer than the limit keeps its first m_maxNameLength - 1 characters plus the
            // suffix. With a limit of 6 and a one-character suffix, "ABCDEFGH" becomes "ABCDE…",
            // which is six characters.
            if(m_maxNameLength < name.Length)
            {
                name = name.Substring(0, m_maxNameLength - 1) + m_overNameStr;
            }

            m_nameText.text = name;
        }
        #endregion

        #region Dummy control
        /// <summary>
        /// ダミーキャラクターは消す
        /// </summary>
        public void SetDummy()
        {
            // Alpha 0 hides the slot but keeps its place in the layout, and disabling the Button
            // stops it from reacting to clicks.
            m_canvasGroup.alpha = 0;
            m_btn.enabled = false;
        }
        #endregion
    }
}
