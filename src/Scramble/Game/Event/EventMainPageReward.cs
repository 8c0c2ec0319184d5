/*
 * Shows event point progress on the event page: the point item's name and icon, the player's
 * current count, and the next reward still to be reached. The count comes from the user's record
 * of the first point trophy id. The full id list is turned into trophy master data, which both
 * picks the next reward and feeds the reward list dialog opened by the button. When no reward is
 * left, the clear-state objects are switched instead.
 */
using Scramble.Game.Common;
using Scramble.Game.Master;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;

namespace Scramble.Game.Event
{
    public class EventMainPageReward : MonoBehaviour
    {
        [SerializeField]
        private Text m_pointNameText;

        [SerializeField]
        private ScrambleImage m_pointImage;

        [SerializeField]
        private Text m_nowPointText;

        [SerializeField]
        private Text m_nextPointText;

        [SerializeField]
        private MenuParts_ItemIcon m_itemIcon;

        [SerializeField]
        private Text m_rewardNameText;

        [SerializeField]
        private Text m_rewardQuantityText;

        [SerializeField]
        private Button m_eventRewardButton;

        [SerializeField]
        private GameObject[] m_activeOnClearObjs;

        [SerializeField]
        private GameObject[] m_deactiveOnClearObjs;

        public void Setup(EventPageData data)
        {
            var item = ItemMasterData.GetMaster(data.event_point_item_id);
            var eventTrophyIdData = data.event_point_trophy_ids;

            var hasData = eventTrophyIdData != null && eventTrophyIdData.Length != 0;
            // With no ids the lookup is skipped and the count falls back to 0.
            var hasTrophy = hasData ? TrophyUserData.GetWithTrophyId(eventTrophyIdData[0]) : null;

            // 検索出来たが、対象のトロフィーじゃない場合はnullに
            if (hasTrophy != null && hasTrophy.trophy_id != eventTrophyIdData[0])
            {
                hasTrophy = null;
            }

            int count = (hasTrophy != null) ? hasTrophy.count : 0;

            var trophyDatas = this.GetMissionDatas(eventTrophyIdData);

            var nextMission = this.GetNextMission(trophyDatas, count);

            if (item != null)
            {
                this.m_pointNameText.text = item.name;

                // The icon path drops every "_card" from the item's image path and looks the
                // result up under the sprite-packing bundle prefix.
                var path = "spritepackingassets/" + item.image_path.Replace("_card", string.Empty);
                Sprite image = AssetManager.Instance.GetAsset(path, typeof(Sprite)) as Sprite;
                this.m_pointImage.SetSprite(image);
            }

            this.m_nowPointText.text = count.ToString();

            if (nextMission != null)
            {
                // 報酬内容を更新
                var rewardData = RewardMasterData.GetMaster(nextMission.reward_id1);
                this.m_nextPointText.text = nextMission.required_count.ToString();
                this.m_itemIcon.SetupIconWithRewardMasterData(rewardData);
                // The quantity is shown in its own text instead of on the icon.
                this.m_itemIcon.QuantityRender = false;
                this.m_rewardNameText.text = rewardData.name;
                this.m_rewardQuantityText.text = rewardData.quantity.ToString();
            }
            else
            {
                this.SetClearObj();
            }

            this.m_eventRewardButton.onClick.AddListener(() => ScrambleDialogUtil.ShowDialog_EventReward(trophyDatas));
        }

        private TrophyMasterData[] GetMissionDatas(int[] missionIds)
        {
            if (missionIds == null)
            {
                return null;
            }

            // Master data is collected in the same order as the given ids, so the next-reward
            // search follows that order.
            var missionDatas = new System.Collections.Generic.List<TrophyMasterData>();

            foreach (var id in missionIds)
            {
                var missionData = TrophyMasterData.GetMaster(id);
                missionDatas.Add(missionData);
            }

            return missionDatas.ToArray();
        }

        private TrophyMasterData GetNextMission(TrophyMasterData[] missionDatas, int haveItemQuantity)
        {
            if (missionDatas == null)
            {
                return null;
            }

            // Example: required counts 100, 300 and 500 with a count of 250 leave 300 and 500, and
            // 300 is returned because it comes first in the array. A count of 500 leaves nothing
            // and gives null.
            var data = missionDatas
                .Where(item => haveItemQuantity < item.required_count)
                .ToArray();

            if (data == null || data.Length == 0)
            {
                return null;
            }

            return data[0];
        }

        /// <summary>
        /// Clear state: each object in the first array is shown and each object in the second is
        /// hidden.
        /// </summary>
        private void SetClearObj()
        {
            foreach (var obj in this.m_activeOnClearObjs)
            {
                obj.SetActive(true);
            }

            foreach (var obj in this.m_deactiveOnClearObjs)
            {
                obj.SetActive(false);
            }
        }
    }
}
