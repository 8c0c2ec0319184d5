/*
 * Builds the arena friend list as pages of a fixed size and shows one page at a time, with one
 * prefab instance per entry. Either Setup overload fills m_friendData in this order: the player
 * first when the shown rank equals the player's rank, then that rank's friends without the player,
 * then blank padding entries so a multi-page list fills whole pages. The two-argument Setup pages
 * with a single wrapping change button through ChangeFriends. The one-argument Setup pages with
 * next and previous buttons. Reload repeats whichever overload ran last, and every page change
 * destroys the current instances before creating the new page's instances.
 */
using System.Collections.Generic;
using UnityEngine;
using Scramble.Game.Master;
using UnityEngine.UI;
using Scramble.Lib.Util;
using Scramble.Lib;

namespace Scramble.Game.Home.ArenaView
{
    /// <summary>
    /// アリーナのフレンド要素の制御
    /// </summary>
    public class MenuParts_ArenaFriend : MonoBehaviour
    {
        #region Field References
        [SerializeField]
        private GameObject m_friendPrefab;

        [SerializeField]
        private GameObject m_changeBtnObj;
        [SerializeField]
        private Button m_changeBtn;

        [SerializeField]
        private Button m_nextButton;
        [SerializeField]
        private Button m_prevButton;
        #endregion

        #region Local variables
        /// <summary>
        /// Page size used by padding, button visibility and every page change. SetDummy takes a
        /// remainder by it, so it must stay above zero.
        /// </summary>
        [SerializeField]
        private int m_dispFriends = 8;

        /// <summary>
        /// Every entry in page order, including the player and any padding. An entry's position
        /// here decides which page it lands on.
        /// </summary>
        private List<FriendData> m_friendData;
        /// <summary>
        /// Holds the instances for the page on screen only; DestroyFriend empties it before each
        /// new page is built.
        /// </summary>
        private List<GameObject> m_friendObj;
        /// <summary>
        /// Index of the first entry of the page on screen. Setup starts it one page below zero so
        /// that the first advance lands on 0.
        /// </summary>
        private int m_nowDispIndex;

        private int m_rank;
        private int m_userRank;
        /// <summary>
        /// Records which Setup overload ran last, so Reload can repeat it with the stored ranks.
        /// </summary>
        private bool m_useNextPrev;
        #endregion

        #region Public methods
        /// <summary>
        /// フレンドをセットする
        /// </summary>
        /// <param name="rank">自分以外のフレンドをセットする為のランク</param>
        /// <param name="userRank">自分のフレンドをセットする為のランク</param>
        public void Setup(int rank,int userRank)
        {
            // Clears the instances of an earlier setup. On the very first call m_friendObj is
            // still null, so nothing happens.
            DestroyFriend();

            m_rank = rank;
            m_userRank = userRank;
            m_useNextPrev = false;

            m_friendData = new List<FriendData>();
            m_friendObj = new List<GameObject>();
            m_nowDispIndex = -m_dispFriends;

            SetUser();
            SetFriends(rank);
            SetDummy();

            SetChangeBtn();

            // This first call moves m_nowDispIndex from -m_dispFriends to 0 and shows the first
            // page.
            ChangeFriends();
        }

        /// <summary>
        /// フレンドをセットする
        /// </summary>
        /// <param name="rank">フレンドをセットする為のランク</param>
        public void Setup(int rank)
        {
            // The next and previous listeners are removed before being added again, so repeated
            // calls do not stack the handlers.
            DestroyFriend();

            m_rank = rank;
            // Both ranks are equal, so SetUser always puts the player first in this mode.
            m_userRank = rank;
            m_useNextPrev = true;

            m_friendData = new List<FriendData>();
            m_friendObj = new List<GameObject>();
            m_nowDispIndex = -m_dispFriends;

            SetUser();
            SetFriends(rank);
            SetDummy();

            SetNextOrPrevButton();

            ChangeFriends();
        }

        /// <summary>
        /// フレンドを再生成する
        /// </summary>
        public void Reload()
        {
            // Calls the same overload that was used by the last Setup call.
            if (m_useNextPrev)
            {
                Setup(m_rank);
                return;
            }
            // Before any Setup the fields hold their defaults, so this calls Setup(0, 0).
            Setup(m_rank, m_userRank);
        }
        #endregion

        #region Friend control
        /// <summary>
        /// ユーザを取り扱う
        /// </summary>
        void SetUser()
        {
            // The player is listed only when the rank being shown is the player's own rank.
            if (m_rank != m_userRank) return;
            UserData user;
            user = UserData.GetData();
            
            FriendData d = new FriendData();
            d.name = user.name;
            d.icon_id = user.icon_id;
            d.id = user.id;
            m_friendData.Add(d);
        }

        /// <summary>
        /// フレンドをセットする
        /// </summary>
        void SetFriends(int rank)
        {
            UserData user;
            user = UserData.GetData();

            FriendData[] data = FriendData.GetWithArenaRank(rank);

            // A null or empty result, or a null first element, leaves the list holding at most the
            // player entry.
            if (data == null || data.Length == 0 || data[0] == null)
            {
                return;
            }

            for (int i = 0; i < data.Length; i++)
            {
                // Skips the player's own record, so the player appears at most once, and not at
                // all when SetUser returned early.
                if (user.id == data[i].id) continue;
                m_friendData.Add(data[i]);
            }
        }

        /// <summary>
        /// ダミーをセットする　（必ず表示する数とあうようにする）
        /// </summary>
        void SetDummy()
        {
            // A list that fits on one page gets no padding, so that single page may be partly
            // empty.
            if (m_friendData.Count <= m_dispFriends) return;
            // Counts the entries needed to reach the next multiple of the page size; the outer
            // modulo turns an already full last page into zero. With 8 per page and 11 entries: 11
            // % 8 = 3, 8 - 3 = 5, 5 % 8 = 5, giving 16 entries. With 16 entries the result is 0.
            int dummyNum = (m_dispFriends - m_friendData.Count % m_dispFriends) % m_dispFriends;
            for (int i = 0; i < dummyNum; i++)
            {
                FriendData d = new FriendData();
                d.name = "dummy" + i;
                // icon_id and id both 0 make MenuParts_ArenaFriendParts.Setup hide the entry
                // instead of drawing it.
                d.icon_id = 0;
                d.id = 0;
                m_friendData.Add(d);
            }
        }

        /// <summary>
        /// 表示する人数が多すぎる場合にボタンの有効を行う。
        /// </summary>
        void SetChangeBtn()
        {
            // The change button and its container appear only when the entries take more than one
            // page.
            m_changeBtnObj.SetActive(m_dispFriends < m_friendData.Count);
            m_changeBtn.gameObject.SetActive(m_dispFriends < m_friendData.Count);
        }

        /// <summary>
        /// フレンドが多い場合のボタンを設定
        /// </summary>
        void SetNextOrPrevButton()
        {
            // Paging starts on the first page, so previous is hidden and next appears only when a
            // second page exists.
            m_nextButton.gameObject.SetActive(m_dispFriends < m_friendData.Count);
            m_prevButton.gameObject.SetActive(false);

            m_nextButton.onClick.RemoveListener(NextFriend);
            m_prevButton.onClick.RemoveListener(PrevFriend);
            m_nextButton.onClick.AddListener(NextFriend);
            m_prevButton.onClick.AddListener(PrevFriend);
        }

        /// <summary>
        /// ボタンがクリックされた時の処理
        /// </summary>
        public void ChangeFriends()
        {
            // With no entries the method returns at once, and the index does not move.
            if (m_friendData.Count == 0) return;

            DestroyFriend();

            int userId = UserData.GetData().id;

            // Moves forward one page and wraps to the first page once past the end. With 8 per
            // page and 16 entries the index goes -8, 0, 8, then 16; 16 is not below 16, so it
            // returns to 0.
            m_nowDispIndex += m_dispFriends;
            if(m_friendData.Count <= m_nowDispIndex)
            {
                m_nowDispIndex = 0;
            }
            int dispIndex = m_nowDispIndex + m_dispFriends;
            
            for (int i = 0; i < m_friendObj.Count; i++)
            {
                m_friendObj[i].SetActive(m_nowDispIndex <= i && i < dispIndex);
            }

            for (int i = m_nowDispIndex; i < dispIndex; i++)
            {
                // Skips indices past the end. This happens only on a single unpadded page.
                if (m_friendData.Count <= i) continue;
                FriendData friend = m_friendData[i];
                var obj = GameObject.Instantiate(m_friendPrefab.gameObject);
                var parts = obj.GetComponent<MenuParts_ArenaFriendParts>();
                // The last argument marks the entry whose id matches the player's id.
                parts.Setup(friend.name, friend.icon_id, friend.id, userId == friend.id);
                m_friendObj.Add(obj);

                UGUIUtil.BindTransform(transform, obj.transform);
            }
        }

        /// <summary>
        /// ボタンが押されたときの処理 次のフレンドを表示
        /// </summary>
        void NextFriend()
        {
            if (m_friendData.Count == 0) return;

            DestroyFriend();

            int userId = UserData.GetData().id;

            // No wrap or clamp happens here. The index stays in range only because the next button
            // is hidden on the last page.
            m_nowDispIndex += m_dispFriends;

            // Next stays visible only if another page follows. With 24 entries and 8 per page,
            // moving to index 8 keeps it (24 > 16), and moving to 16 hides it (24 > 24 is false).
            m_nextButton.gameObject.SetActive(m_friendData.Count > m_nowDispIndex + m_dispFriends);
            m_prevButton.gameObject.SetActive(true);

            int dispIndex = m_nowDispIndex + m_dispFriends;

            for (int i = 0; i < m_friendObj.Count; i++)
            {
                m_friendObj[i].SetActive(m_nowDispIndex <= i && i < dispIndex);
            }            

            for (int i = m_nowDispIndex; i < dispIndex; i++)
            {
                if (m_friendData.Count <= i) continue;
                FriendData friend = m_friendData[i];
                var obj = GameObject.Instantiate(m_friendPrefab.gameObject);
                var parts = obj.GetComponent<MenuParts_ArenaFriendParts>();
                parts.Setup(friend.name, friend.icon_id, friend.id, userId == friend.id);
                m_friendObj.Add(obj);


                UGUIUtil.BindTransform(transform, obj.transform);
            }
        }

        /// <summary>
        /// ボタンが押されたときの処理 前のフレンドを表示
        /// </summary>
        void PrevFriend()
        {
            if (m_friendData.Count == 0) return;

            DestroyFriend();

            int userId = UserData.GetData().id;

            m_nowDispIndex -= m_dispFriends;

            // Previous hides once index 0 is reached, and next is shown because a later page
            // always exists after moving back.
            m_prevButton.gameObject.SetActive(m_nowDispIndex > 0);
            m_nextButton.gameObject.SetActive(true);

            int dispIndex = m_nowDispIndex + m_dispFriends;

            for (int i = 0; i < m_friendObj.Count; i++)
            {
                m_friendObj[i].SetActive(m_nowDispIndex <= i && i < dispIndex);
            }

            for (int i = m_nowDispIndex; i < dispIndex; i++)
            {
                if (m_friendData.Count <= i) continue;
                FriendData friend = m_friendData[i];
                var obj = GameObject.Instantiate(m_friendPrefab.gameObject);
                var parts = obj.GetComponent<MenuParts_ArenaFriendParts>();
                parts.Setup(friend.name, friend.icon_id, friend.id, userId == friend.id);
                m_friendObj.Add(obj);

                UGUIUtil.BindTransform(transform, obj.transform);
            }
        }

        /// <summary>
        /// フレンドを破壊する
        /// </summary>
        void DestroyFriend()
        {
            if (m_friendObj == null) return;
            for (int i = 0; i < m_friendObj.Count; i++)
            {
                // DestroyImmediate removes each instance at once rather than at the end of the
                // frame, before the next page's instances are created.
                DestroyImmediate(m_friendObj[i]);
            }

            m_friendObj = new List<GameObject>();
        }
        #endregion
    }
}
