/*
 * Fills one roll button for a gacha detail entry. Setup picks a ButtonGroup by the number of
 * visible buttons and binds both switch states to the same click callback. It computes the roll
 * count, cost, remaining count and time texts, fills either the on or the off Button, and switches
 * to that state.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.AB;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.Util;

namespace Scramble.Game.Gacha.Top
{
    public class GachaButtonParts : MonoBehaviour
    {
        [Serializable]
        private class Button
        {
            [SerializeField, Header("引く回数")]
            private string rollCountStr;
            [SerializeField]
            private UnityEngine.UI.Text rollCountText;

            [SerializeField, Header("消費数")]
            private UnityEngine.UI.Text costText;

            [SerializeField, Header("残り回数")]
            private UnityEngine.UI.Text limitText;

            [SerializeField, Header("期限")]
            private UnityEngine.UI.Text periodText;


            [SerializeField, Header("アイコン")]
            private GameObject stoneIcon;
            [SerializeField]
            private GameObject passportIcon;

            [SerializeField, Header("次に開く時間")]
            private string nextOpenTimeStr;

            [SerializeField]
            private UnityEngine.UI.Text nextOpenTimeText;

            public void Setup(int rollCount, int cost, int limit, string period, bool isStone, string nextOpenTime)
            {
                // rollCountStr is a format string whose {0} receives the roll count.
                rollCountText.text = string.Format(rollCountStr, rollCount);
                costText.text = cost.ToString();

                if (limitText != null)
                {
                    limitText.text = limit.ToString();
                }
                if (periodText != null)
                {
                    periodText.text = period;
                }

                if (stoneIcon != null)
                {
                    // True shows the stone icon and hides the passport icon; false does the
                    // reverse.
                    stoneIcon.SetActive(isStone);
                }
                if (passportIcon != null)
                {
                    passportIcon.SetActive(!isStone);
                }

                if (nextOpenTimeText != null)
                {
                    nextOpenTimeText.text = string.Format(nextOpenTimeStr, nextOpenTime);
                }
            }
        }

        [Serializable]
        private class ButtonGroup
        {
            [SerializeField]
            public MenuParts_ButtonSwitch buttonSwitch;
            [SerializeField, Header("オンのボタン")]
            public Button onButton;
            [SerializeField, Header("オフのボタン")]
            public Button offButton;
        }

        [SerializeField]
        private ButtonGroup[] m_buttonGroupList;

        public void Setup(int gachaId, GachaDetailData data, int buttonCount, bool isOpen, Action<int, int> onClickCB)
        {
            gameObject.SetActive(true);
            // buttonCount, the number of filtered details, indexes the group list, so every button
            // of one gacha uses the same layout entry.
            var group = m_buttonGroupList[buttonCount];

            group.buttonSwitch.gameObject.SetActive(true);
            group.buttonSwitch.SetOnListener(() =>
            {
                onClickCB(gachaId, data.id);
            });
            group.buttonSwitch.SetOffListener(() =>
            {
                onClickCB(gachaId, data.id);
            });

            var monthly = GachaMonthlyPassData.GetAllWithId(gachaId, data.id);

            // The monthly pass applies only to single rolls whose pass has a nonzero remaining
            // count and is available today; then the cost shows 1 and the passport icon replaces
            // the stone icon.
            var isMonthly = (data.roll_count == 1) && monthly != null && monthly.ramain_count != 0 && monthly.is_today_available;
            var rollCount = data.roll_count;
            var cost = isMonthly ? 1 : data.cost;
            var limit = data.remaining_count;


            var period = RealTimeManager.LeftTimeString(data.finished_at, false);
            var nextOpenTime = string.Empty;
            // A zero reset time leaves the next-open text empty.
            if (data.next_daily_limit_reset_at != 0)
            {
                nextOpenTime = RealTimeManager.LeftTimeString(data.next_daily_limit_reset_at, false);
            }

            var isOpenButton = data.isLimit;

            // The on state needs the gacha to be open and the entry not limited; only the chosen
            // Button's texts are filled.
            var on = isOpen && !isOpenButton;
            var button = on ? group.onButton : group.offButton;
            button.Setup(rollCount, cost, limit, period, !isMonthly, nextOpenTime);

            group.buttonSwitch.SwitchButton(on);
        }
    }
}
