/*
 * Fills one fort campaign reward row from a reward id and its position in the list.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;

namespace Scramble.Game.World.Common.Detail
{
    public class MenuParts_QuestDetailFort : MonoBehaviour
    {
        [SerializeField] Text m_titleText;
        [SerializeField] string[] m_titleStr;

        [SerializeField] MenuParts_ItemIcon m_itemIcon;
        [SerializeField] Text m_rewardText;
        
        [SerializeField] Text m_detailText;
        [SerializeField] string[] m_detailStr;

        [SerializeField] GameObject m_fortObj;
        [SerializeField] GameObject m_campObj;

        /// <summary>
        /// index picks the title and detail strings, so both arrays need an entry for every index
        /// passed. Index 2 shows the camp object instead of the fort object, so three ids give two
        /// fort rows and one camp row. Unlike the crown rows, the text uses the reward record's own
        /// name.
        /// </summary>
        public void Setup(int rewardId,int index)
        {
            m_titleText.text = m_titleStr[index];
            m_detailText.text = m_detailStr[index];
            
            RewardMasterData data = RewardMasterData.GetMaster(rewardId);
            m_itemIcon.SetupIconWithRewardMasterData(data);
            m_rewardText.text = data.name + "×" + string.Format("{0:#,0}",data.quantity);
            
            m_fortObj.SetActive(index != 2);
            m_campObj.SetActive(index == 2);
        }
    }
}
