/*
 * Fills one row of a reward detail list with the item name and its quantity. For a card that
 * converted into soul, it also fills the soul's name and amount.
 */
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Master;

namespace Scramble.Game.Home
{
    public class MenuParts_GiftTrophy_RewardDetailList : MonoBehaviour
    {
        [SerializeField]
        private Text m_itemNametext;
        [SerializeField]
        private Text m_itemQuantityText;

        [SerializeField]
        private Text m_soulNameText;
        [SerializeField]
        private Text m_soulQuantityText;

        public void Setup(TreasureBoxData data)
        {
            m_itemNametext.text = data.name;
            // The "#,0" format adds thousands separators, so 12345 shows as 12,345 after the
            // prefix, and 0 shows as "0".
            m_itemQuantityText.text = "ｘ" + string.Format("{0:#,0}", data.quantity);

            // Without soul, the method returns before touching the soul texts, so they keep
            // whatever they held before.
            if (data.card_overlap_result.soul == 0)
            {
                return;
            }

            // A temporary reward entry with the card's master id and the Material type is built
            // only to read the soul's display name.
            RewardMasterData soulData = new RewardMasterData();
            soulData.master_id = data.master_id;
            soulData.type = (int)RewardMasterData.eRewardType.Material;

            // ソウルの名前を取得
            m_soulNameText.text = soulData.name;

            m_soulQuantityText.text = "ｘ" + string.Format("{0:#,0}", data.card_overlap_result.soul);
        }

        /// <summary>
        /// Sets only the name. The quantity and soul texts are left unchanged.
        /// </summary>
        public void Setup(string itemName)
        {
            m_itemNametext.text = itemName;
        }
    }
}
