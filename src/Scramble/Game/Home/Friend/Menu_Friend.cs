/*
 * Opens the friend list. Setup takes every friend record except the user's own, sorts them by
 * arena points, hands them to the scroll view with a handler that opens the per-friend menu, and
 * scrolls to the top. The back key plays the cancel sound and runs the close callback given to
 * Setup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

using Norberex.BaseSystem.Sound;

using Scramble.Game.Home.Friend;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using Scramble.Lib.Util;

namespace Scramble.Game.Home.Friend {
    public class Menu_Friend : MonoBehaviour {
        #region SerializeFields

        [SerializeField]
        private Menu_FriendMenu m_friendMenu;
        [SerializeField]
        private MenuParts_FriendScrollView m_scrollView;

        /// <summary>
        /// オープン時に一番上にスクロールするために使う
        /// </summary>
        [SerializeField]
        private ScrollRect m_scrollRect;

        #endregion SerializeFields

        #region Private Fields

        private System.Action m_closeCB;

        #endregion Private Fields

        #region Public Methods

        public void Setup(System.Action closeCB) {
            m_closeCB = closeCB;

            var sortedData = GetSortFriendData();
            m_scrollView.Setup(sortedData, OpenMenuPopup);

            // 1 is the top position of a vertical ScrollRect.
            m_scrollRect.verticalNormalizedPosition = 1;
        }

        #endregion// Public Methods

        #region Private Methods

        private FriendData[] GetSortFriendData() {
            FriendData[] allData = FriendData.GetDataAll();
            UserData user = UserData.GetData();

            List<FriendData> otherDataList = new List<FriendData>();
            otherDataList.AddRange(allData);
            // FirstOrDefault returns the first record whose id matches the user's, and only that
            // one instance is removed from the copy.
            var ownData = allData.FirstOrDefault(item => item.id == user.id);
            otherDataList.Remove(ownData);

            // Highest points come first, e.g. 900, 1200, 300 come out as 1200, 900, 300.
            return otherDataList.OrderByDescending(item => item.arena_point).ToArray();
        }

        private void OpenMenuPopup(FriendData data, Vector3 listPos) {
            m_friendMenu.Setup(data, listPos);
        }

        public void OnClickBackKey() {
            // With no callback the key does nothing, not even the sound.
            if (m_closeCB != null) {

                var sound = SoundNameList.GetResource(SoundNameList.SE.CANCEL);
                Norberex.BaseSystem.Sound.SoundSystem.instance.Play(sound);
                m_closeCB();
            }
        }

        #endregion Private Methods
    }
}
