/*
 * Pops up the action menu for one friend next to the row that was tapped. Setup stores the friend,
 * places the window above or below the row, shows the guild and delete buttons according to guild
 * membership and activates the menu. Awake wires the buttons; the guild button runs a coroutine
 * that fetches the friend's guild and then reads it back from ServerDataPool to show the guild
 * dialog.
 */
using UnityEngine;
using System.Collections;

using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Home.Friend
{
    public class Menu_FriendMenu : MonoBehaviour {
        #region Properties

        /// <summary>
        /// Changes only the y of the window's anchored position and keeps x as set in the scene.
        /// </summary>
        private float windowPosY {
            set {
                var position = m_windowTr.anchoredPosition;
                position.y = value;
                m_windowTr.anchoredPosition = position;
            }
        }

        /// <summary>
        /// Zero counts as not loaded, so for a user without a guild UserData is read again on every
        /// access.
        /// </summary>
        private int userGuildId {
            get {
                // 開発用ユーザ対応
                if (m_userGuildId == 0) m_userGuildId = UserData.GetData().guild_id;
                return m_userGuildId;
            }
        }

        #endregion Properties

        #region SerializeFields

        [SerializeField]
        private MenuParts_ButtonSwitch m_profileBtn;
        [SerializeField]
        private MenuParts_ButtonSwitch m_guildBtn;
        [SerializeField]
        private MenuParts_ButtonSwitch m_deleteFriendBtn;

        [SerializeField]
        private UnityEngine.UI.Button m_closeBtn;

        [SerializeField]
        private GameObject m_upperBg;
        [SerializeField]
        private GameObject m_lowerBg;

        [SerializeField]
        private Camera m_camera;
        [SerializeField]
        private RectTransform m_windowTr;

        #endregion SerializeFields

        #region Private Fields

        private int m_userGuildId;
        private FriendData m_friendData;
        #endregion Private Fields

        #region Public Methods

        public void Setup(FriendData data, Vector3 listPos) {
            m_friendData = data;

            SetPosition(listPos);
            SetActiveBtn(data.guild_id);

            gameObject.SetActive(true);
        }

        #endregion Public Methods

        #region Private Methods

        private void SetPosition(Vector3 listPos) {
            Vector3 posV = UnityEngine.Camera.main.WorldToViewportPoint(listPos);

            // Rows at 40% of the viewport height or higher use the upper background and put the
            // window 20 units below the row; lower rows use the lower background and put it 110
            // units above.
            bool isUpper = 0.4f <= posV.y;
            m_upperBg.SetActive(isUpper);
            m_lowerBg.SetActive(!isUpper);

            Vector3 screenPoint = UnityEngine.Camera.main.ViewportToScreenPoint(posV);
            Vector2 pos = Vector2.zero;
            // The world position goes through Camera.main to a screen point, then through m_camera
            // into this object's local space, which gives the window's y.
            UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), screenPoint, m_camera, out pos);
            pos.y += isUpper ? -20 : 110;
            windowPosY = pos.y;
        }

        private void SetActiveBtn(int friendGuildId) {
            bool isSameGuild = (userGuildId == friendGuildId);
            bool isUserNotGuild = (userGuildId == 0);
            bool isFriendNotGuild = (friendGuildId == 0);

            m_guildBtn.gameObject.SetActive(!isFriendNotGuild);
            // && binds before ||, so the delete button shows when the guilds differ or when
            // neither side has a guild; e.g. user 5 with friend 5 hides it, user 0 with friend 0
            // shows it, user 0 with friend 7 shows it.
            m_deleteFriendBtn.gameObject.SetActive(!isSameGuild || isUserNotGuild && isFriendNotGuild);
        }

        // フレンドのプロフィールを開く
        private void ProfileOpen() {
            RootUIManager.Instance.ShowUserPlayerProfile(m_friendData.id);
            gameObject.SetActive(false);
        }

        // フレンドの対象ギルドを開く
        private IEnumerator GuildOpen() {
            // The fetch must finish before the pool is read; the dialog uses the first
            // FriendGuildData entry and all FriendGuildMember entries.
            yield return Apis.Api_Users_GetGuild(m_friendData.guild_id);
            gameObject.SetActive(false);

            var sPool = ServerDataPool.Instance;
            var guildData = sPool.GetList(ServerDataPool.eDataType.FriendGuildData).GetAtIdx(0) as GuildBase;
            var memberDatas = sPool.GetList(ServerDataPool.eDataType.FriendGuildMemberData).GetDataAll<GuildMember>();

            ScrambleDialogUtil.ShowDialog_GuildInformationBase(guildData, memberDatas, null);
        }

        // フレンドを削除する
        private void DeleteFriend() {
            gameObject.SetActive(false);
        }

        private void Awake() {
            m_profileBtn.SetOnListener(ProfileOpen);
            m_guildBtn.SetOnListener(()=>StartCoroutine(GuildOpen()));
            m_deleteFriendBtn.SetOnListener(DeleteFriend);
            m_closeBtn.onClick.AddListener(() => gameObject.SetActive(false));
        }

        #endregion Private Methods
    }
}
