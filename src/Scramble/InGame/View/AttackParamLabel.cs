/*
 * Shows an attack value on an in-game label, treating the integer as tenths: every digit but the
 * last is drawn at normal size, followed by the last digit in a smaller size-15 rich-text tag.
 * Both SetParam overloads format the value the same way; the second reads the power from the
 * unit's attack component. Hide turns the label off.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;

namespace Scramble.InGame.View
{
    /// <summary>
    /// インゲーム上に表示する攻撃力のラベルビュー
    /// </summary>
    public class AttackParamLabel : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_rootObject;
        [SerializeField]
        private Text m_valueText;

        public void SetParam(int value)
        {
            m_rootObject.SetActive(true);

            // Formatting example: 123 becomes "12" followed by a small "3".
            int power = value;
            // 1桁目を切り捨てする
            int wholePart = power / 10;

            // 1桁目を決める
            string hight = string.Empty;
            // A value below 10 has no leading part, so 7 shows only a small "7" and 0 shows only a
            // small "0".
            if (wholePart > 0)
            {
                hight = wholePart.ToString();
            }

            // 2桁目を決める（小数点1桁目）
            int tenthsDigit = power % 10;
            string low = tenthsDigit.ToString();

            // 最終パラメータ格納
            m_valueText.text = hight + string.Format("<size=15>{0}</size>", low);
        }

        public void SetParam(Unit unit, InGameController igc)
        {
            m_rootObject.SetActive(true);

            // The power is read from the unit at call time, so the label shows the value as of
            // this call.
            int power = unit.unitAttack.GetAttackPower(unit);

            // 1桁目を切り捨てする
            int wholePart = power / 10;

            // 1桁目を決める
            string hight = string.Empty;
            if (wholePart > 0)
            {
                hight = wholePart.ToString();
            }

            // 2桁目を決める（小数点1桁目）
            int tenthsDigit = power % 10;
            string low = tenthsDigit.ToString();

            // 最終パラメータ格納
            m_valueText.text = hight + string.Format("<size=15>{0}</size>", low);
        }

        public void Hide()
        {
            m_rootObject.SetActive(false);
            m_valueText.text = "000";
        }
    }
}
