/*
 * One row of the event reward list. It shows the reward linked through the trophy's first reward
 * id, with its icon, name and quantity, plus the trophy's description and its required count
 * followed by "pt".
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Event
{
    public class EventRewardParts : InfinityBaseItem
    {
        [SerializeField]
        private MenuParts_ItemIcon m_itemIcon;

        [SerializeField]
        private Text m_itemText;

        [SerializeField]
        private Text m_quantityText;

        [SerializeField]
        private Text m_detailText;

        [SerializeField]
        private Text m_pointText;

        public void Setup(TrophyMasterData data)
        {
            var rewardData = RewardMasterData.GetMaster(data.reward_id1);

            this.m_itemIcon.SetupIconWithRewardMasterData(rewardData);
            this.m_itemText.text = rewardData.name;
            this.m_quantityText.text = rewardData.quantity.ToString();
            this.m_detailText.text = data.description_multiline;
            this.m_pointText.text = data.required_count.ToString() + "pt";
        }
    }
}
