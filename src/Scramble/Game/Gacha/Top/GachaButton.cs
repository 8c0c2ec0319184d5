/*
 * Builds the roll buttons for one gacha. It sets the rich-text detail line and shows a lock notice
 * when the user is below the arena rank. It then destroys the previous button groups and
 * instantiates one GachaButtonGroup per visible detail entry. Each group forwards clicks to the
 * roll callback with the gacha id and the detail id.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Scramble.Game.Master;
using Scramble.Lib.Util;
using System;


namespace Scramble.Game.Gacha.Top
{
    public class GachaButton : MonoBehaviour
    {
        [SerializeField]
        private Transform m_anchor;
        [SerializeField]
        private GameObject m_buttonPrefab;
        [SerializeField]
        private string m_unlockStr = "レート{0}以上でアンロック";

        [SerializeField]
        private UnityEngine.UI.Text m_detailText;
        [SerializeField]
        private GameObject m_unlockObj;
        [SerializeField]
        private UnityEngine.UI.Text m_unlockText;

        private Action<int, int> m_onRollCB;

        private List<GachaButtonGroup> m_buttonList;

        public void Setup(GachaMasterData data, Action<int, int> onRollCB)
        {
            m_onRollCB = onRollCB;

            // Null or empty color and text fall back to white and a default caption, wrapped in a
            // Unity rich-text color tag.
            var color = data.text_color != null && data.text_color != string.Empty ? data.text_color : "#FFFFFFFF";
            var text = data.text != null && data.text != string.Empty ? data.text : "1ガチャ8枚セット\u3000Silver Rare以上1枚確定!";
            m_detailText.text = "<color=" + color + ">" + text + "</color>";
            SetUnlock(data.open_battle_rank);

            ResetButton();

            if (data.card_gacha_details == null ||
                data.card_gacha_details.Length == 0)
            {
                return;
            }

            // The template is turned on only while cloning, so the clones start active, then off
            // again so the template itself stays hidden.
            m_buttonPrefab.SetActive(true);

            // Drops item-currency entries, limited entries without a reset time, hidden entries
            // whose single daily roll is used up, and finished entries, then sorts by button_num.
            var detailDatas = data.card_gacha_details
                                    .Where((item) => item.currency_type_enum != GachaDetailData.eCurrencyType.Item)
                                    .Where((item) => item.isLimit == false || item.next_daily_limit_reset_at != 0)
                                    .Where((item) => item.is_button_hide == false || item.daily_limit_count != 1 || 0 < item.daily_remaining_count)
                                    .Where((item) => item.isFinished == false)
                                    .OrderBy((item) => item.button_num)
                                    .ToArray();

            foreach (var item in detailDatas)
            {
                var obj = Instantiate(m_buttonPrefab);
                var group = obj.GetComponent<GachaButtonGroup>();
                // The filtered count, not the raw count, is passed as buttonCount;
                // GachaButtonParts uses it to pick a layout.
                group.Setup(data.id, item, detailDatas.Length, data.is_open, OnClickRollButton);

                UGUIUtil.BindTransform(m_anchor, obj.transform);
                m_buttonList.Add(group);
            }

            m_buttonPrefab.SetActive(false);
        }

        private void ResetButton()
        {
            if (m_buttonList != null)
            {
                foreach (var item in m_buttonList)
                {
                    DestroyImmediate(item.gameObject);
                }
            }
            m_buttonList = new List<GachaButtonGroup>();
        }

        private void SetUnlock(int unlockRank)
        {
            // Rank 0 means no lock.
            if (unlockRank == 0)
            {
                m_unlockObj.SetActive(false);
                return;
            }

            var user = UserData.GetData();
            var arenaData = ArenaRankData.GetWithRank(unlockRank);

            // Shown while the user's best arena point is below the rank's required point; the text
            // is filled either way.
            m_unlockObj.SetActive(user.max_arena_point < arenaData.required_point);
            m_unlockText.text = string.Format(m_unlockStr, arenaData.required_point);
        }

        private void OnClickRollButton(int gachaId, int detailId)
        {
            m_onRollCB(gachaId, detailId);
        }
    }
}
