/*
 * Infinite scroll view over trophy master data. Setup stores the array and sets the item count
 * before building the view, and Reload fills each recycled row with the entry at its index.
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using UnityEngine;

namespace Scramble.Game.Event
{
    public class EventRewardScrollView : InfinityScrollView
    {
        private TrophyMasterData[] m_eventMissionList;

        public void Setup(TrophyMasterData[] eventMissionList)
        {
            this.m_eventMissionList = eventMissionList;
            this.totalNumberItem = eventMissionList.Length;
            this.Setup(true);
        }

        protected override void Reload(GameObject obj, int indexReload)
        {
            base.Reload(obj, indexReload);

            // A null entry leaves the recycled row with its earlier contents.
            if (this.m_eventMissionList == null
                || this.m_eventMissionList[indexReload] == null)
            {
                return;
            }

            var parts = obj.GetComponent<EventRewardParts>();
            parts.Setup(this.m_eventMissionList[indexReload]);
        }
    }
}
