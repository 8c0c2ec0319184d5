/*
 * Shows the all-missions reward part that sits after the crowns. The caller first marks each crown
 * slot with SetClear; Setup then turns on the clear marks only if every crown object is active,
 * and fills the reward icon and text.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;
using Scramble.Lib.Util;

namespace Scramble.Game.World.Common.Detail
{
    public class MenuParts_QuestDetailCrownComplete : MonoBehaviour
    {
        [SerializeField] Text m_rewardText;
        [SerializeField] GameObject[] m_crown;
        [SerializeField] GameObject[] m_clearObjs;
        [SerializeField] MenuParts_ItemIcon m_itemIcon;
        [SerializeField] GameObject m_gaugeObj;
        [SerializeField] Image m_gaugeImage;
        [SerializeField] Text m_gaugeText;

        /// <summary>
        /// If m_crown is empty, the loop never runs and the part counts as cleared. A null reward
        /// still updates the clear marks but leaves the icon, text and gauge as they were.
        /// </summary>
        public void Setup(RewardMasterData data)
        {
            bool isClear = true;
            for (int i = 0; i < m_crown.Length; i++)
            {
                if (!m_crown[i].GetActive())
                {
                    isClear = false;
                    break;
                }
            }
            SetActiveClearObjs(isClear);

            if (data == null)
            {
                return;
            }
            SetItemIcon(data);
            SetGauge();

        }

        /// <summary>
        /// index must lie within m_crown; the dialog passes 0 to 2.
        /// </summary>
        public void SetClear(int index,bool isClear)
        {
            m_crown[index].SetActive(isClear);
        }

        void SetActiveClearObjs(bool isActive)
        {
            for (int i = 0; i < m_clearObjs.Length; i++)
            {
                m_clearObjs[i].SetActive(isActive);
            }
        }

        void SetItemIcon(RewardMasterData data)
        {
            m_itemIcon.SetupIconWithRewardMasterData(data);
            m_rewardText.text = m_itemIcon.ItemName + "×" + string.Format("{0:#,0}",data.quantity);
        }

        /// <summary>
        /// Resets the gauge to empty with the fixed text 0/30 when the prefab has one.
        /// </summary>
        void SetGauge()
        {
            if (m_gaugeObj == null) return;

            m_gaugeImage.fillAmount = 0f;
            m_gaugeText.text        = "0/30";
        }
    }
}
