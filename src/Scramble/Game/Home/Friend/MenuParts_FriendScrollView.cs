/*
 * Feeds an array of FriendData into the recycling scroll list. Setup stores the array and the menu
 * callback, sets the item count to the array length and starts the base list, and Reload fills
 * each reused row for its index.
 */
using UnityEngine;

using Scramble.Game.Master;
using CommonLib.UI.UGUILibrary;

namespace Scramble.Game.Home.Friend
{
    public class MenuParts_FriendScrollView : InfinityScrollView {
        #region Private Fields

        private System.Action<FriendData, Vector3> m_menuCB;
        private FriendData[] m_dataList;

        #endregion Private Fields

        #region Public Methods

        public void Setup(FriendData[] datas, System.Action<FriendData, Vector3> menuCB) {
            m_menuCB = menuCB;
            m_dataList = datas;
            totalNumberItem = datas.Length;
            Setup(true);
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void Reload(GameObject obj, int indexReload) {
            base.Reload(obj, indexReload);

            // A row whose entry is null, or any row reloaded before Setup stored an array, keeps
            // only the base reload and gets no data or callback.
            if (m_dataList == null || m_dataList[indexReload] == null) return;

            MenuParts_Friend friend = obj.GetComponent<MenuParts_Friend>();
            friend.Setup(m_dataList[indexReload]);
            friend.SetMenuBtnCallback(m_menuCB);
        }

        #endregion Protected Methods
    }
}
