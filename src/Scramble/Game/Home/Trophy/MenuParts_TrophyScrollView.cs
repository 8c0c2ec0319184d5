/*
 * Adapts the infinity scroll view to trophies. Setup stores the data and callbacks, sets the item
 * count and header offset, and starts the base view. The base view calls Reload for each visible
 * row, which binds a MenuParts_Trophy to the data at that index. Two fixed header objects hold the
 * daily progress panel and the remaining time panel, at indexes 0 and 1 of list_skip_Object.
 * Button enablement is kept in a field so rows bound later match the current state.
 */
namespace Scramble.Game.Home.Trophy
{
    using CommonLib.UI.UGUILibrary;
    using Scramble.Game.Master;
    using System;
    using UnityEngine;

    public class MenuParts_TrophyScrollView : InfinityScrollView
    {
        private TrophyUserData[] m_dataList;
        private Action<int> m_receiveCB;
        private Action<int> m_treasureCB;
        private bool m_isEnableBtn = true;

        public void Setup(bool isDispRemainingTime, bool isDaily, TrophyUserData[] datas, Action<int> receiveCB, Action<int> treasureCB)
        {
            this.m_receiveCB = receiveCB;
            this.m_treasureCB = treasureCB;
            this.m_dataList = datas;
            // Null data yields an empty list rather than an error.
            this.totalNumberItem = (datas == null) ? 0 : datas.Length;
            this.SetHeaderSize(isDispRemainingTime, isDaily);
            // Runs after totalNumberItem and the header size are set, because the base view reads
            // them when it builds the rows.
            this.Setup(true);
        }

        public void SetEnableBtn(bool isEnable)
        {
            this.m_isEnableBtn = isEnable;
            foreach (UnityEngine.GameObject item in this.listItem)
            {
                item.GetComponent<MenuParts_Trophy>().isEnableBtn = isEnable;
            }
            // Index 0 of the skipped objects is the daily progress panel, so it is included in the
            // enable state along with the rows.
            this.list_skip_Object[0].GetComponent<MenuParts_TrophyDailyProgress>().isEnableBtn = isEnable;
        }

        private void SetHeaderSize(bool isDispRemainingTime, bool isDaily)
        {
            // Picks a negative header offset for each of the four combinations of remaining time
            // and daily display. For example, daily with remaining time gives -180.
            int headerSize = 0;
            if (isDispRemainingTime && isDaily)
            {
                headerSize = -180;
            }
            else if (isDispRemainingTime && !isDaily)
            {
                headerSize = -305;
            }
            else if (!isDispRemainingTime && isDaily)
            {
                headerSize = -175;
            }
            else
            {
                headerSize = -355;
            }
            this.listHeaderSize = headerSize;
        }

        public void SetRemainingTime(long closeAt)
        {
            // Index 1 of the skipped objects is the remaining time panel.
            this.list_skip_Object[1].GetComponent<MenuParts_TrophyRemainingTime>().Setup(closeAt);
        }

        public void SetDailyProgress(bool isActive)
        {
            MenuParts_TrophyDailyProgress component = this.list_skip_Object[0].GetComponent<MenuParts_TrophyDailyProgress>();
            component.SetActive(isActive);
            if (isActive)
            {
                TrophyUserData data = TrophyUserData.GetStationaryDailyData();
                // With no stationary daily data the panel stays active but is not refreshed.
                if (data != null)
                {
                    component.Setup(data);
                    component.SetReceiveBtnCallback(this.m_receiveCB);
                }
            }
        }

        /// <summary>
        /// Reloads a recycled row for index indexReload. It reapplies the data, both callbacks and
        /// the current button state, so the row matches the latest SetEnableBtn.
        /// </summary>
        protected override void Reload(UnityEngine.GameObject obj, int indexReload)
        {
            base.Reload(obj, indexReload);
            if ((this.m_dataList != null) && (this.m_dataList[indexReload] != null))
            {
                MenuParts_Trophy component = obj.GetComponent<MenuParts_Trophy>();
                component.Setup(this.m_dataList[indexReload]);
                component.SetReceiveBtnCallback(this.m_receiveCB);
                component.SetTreasureDetailBtnCallback(this.m_treasureCB);
                component.isEnableBtn = this.m_isEnableBtn;
            }
        }
    }
}
