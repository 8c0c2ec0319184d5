/*
 * Draws a card's HP and attack values using digit sprites. SetData(cardRecord, card) skips magic
 * cards and a null card, shows HP from status table entry 1, and, when the unit has an attack
 * kind, shows attack from entry 2 or 3 and tints it. SetHp and SetPower both divide the value by
 * ten, split it into digits, hide leading zeros, and then move the number root according to how
 * many digits are shown, using SetHpPos or SetPowerPos. The single-argument SetData does nothing.
 */
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using Scramble.Stub.MasterAccessor;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.InGame.View
{
    /// <summary>
    /// カードステータスデータ
    /// </summary>
    public class CardStatusData : MonoBehaviour, ICardData
    {
        /// <summary>
        /// Indexed by digit value, so it needs sprites for 0 through 9 in that order.
        /// </summary>
        [SerializeField] private Sprite[] m_fontSpeites = null;
        [SerializeField] private GameObject m_hpGauge  = null;
        [SerializeField] private RectTransform m_hpNumberRoot = null;
        /// <summary>
        /// Entry 0 is the ones digit and entry 3 is the thousands digit, so four images are needed.
        /// m_powerNumber needs three, for ones through hundreds.
        /// </summary>
        [SerializeField] private Image[] m_hpNumber = null;
        [SerializeField] private RectTransform m_powerNumberRoot = null;
        [SerializeField] private Image[] m_powerNumber = null;

        #region

        /// <summary>
        /// 紋章データ登録
        /// </summary>
        /// <param name="cardRecord">カード情報</param>
        public void SetData(CardRecord cardRecord)
        {

        }

        #endregion

        #region

        /// <summary>
        /// カードデータ登録
        /// </summary>
        /// <param name="cardRecord">カード情報</param>
        public void SetData(CardRecord cardRecord, Card card)
        {
            // ユニット情報取得
            UnitRecord unitRecord = cardRecord.GetUnitRecord();

            // 魔法ショット、魔法カードのステータスは表示しない
            if (unitRecord.GetUnitType() == UnitMasterData.UnitType.MAGIC || unitRecord.GetUnitType() == UnitMasterData.UnitType.MAGIC_SHOT)
            {
                // Magic and magic-shot cards keep their status display untouched.
                return;
            }

            // カード情報がnull
            if (card == null)
            {
                // The null check comes after the unit-type check, so cardRecord must be non-null
                // even when card is null.
                return;
            }

            // HP登録
            SetHp(card.viewParam.m_statusTable[1].IntValue);

            // 攻撃力を表示しない紋章はここで終了
            if (unitRecord.GetAttackType() == UnitMasterData.AttackKind.NONE)
            {
                // With no attack kind, HP is shown but the attack digits are left as they were.
                return;
            }

            // 攻撃力登録
            int power = 0;
            // Units whose attack priority is ATTACK_TOWER show table entry 3; all others show
            // entry 2.
            if (unitRecord.GetAttackServantPriority() != UnitMasterData.AttackServantPriortyType.ATTACK_TOWER)
            {
                power = card.viewParam.m_statusTable[2].IntValue;
            }
            else
            {
                power = card.viewParam.m_statusTable[3].IntValue;
            }
            SetPower(power);

            // 攻撃力テキストカラー登録
            Color color;
            // The sortie-count rule is checked first, so a count of 2 or more gives light blue
            // (120, 199, 255) even for area attackers. Area attackers get green (120, 255, 166),
            // and all other units get red (255, 120, 120).
            if (cardRecord.GetSortiCount() >= 2)
            {
                color = new Color((120f / 255f), (199f / 255f), (1f));
            }
            else if (unitRecord.GetUnitAttackTargetPuttern() == UnitMasterData.UnitAttackTargetPuttern.AREA)
            {
                color = new Color((120f / 255f), (1f), (166f / 255f));
            }
            else
            {
                color = new Color((1f), (120f / 255f), (120f / 255f));
            }
            foreach(Image powerImage in m_powerNumber)
            {
                powerImage.color = color;
            }
        }

        /// <summary>
        /// HP登録
        /// </summary>
        /// <param name="hp">HP</param>
        private void SetHp(int hp)
        {
            m_hpGauge.SetActive(true);

            // HP1-9は表記しない
            // 10の位で計算する
            if (hp > 0 && hp < 10)
            {
                // HP of 1 to 9 is forced to 1 so that small positive HP never shows as 0. For
                // example, 5 shows 1, 25 shows 2, and 0 stays 0.
                hp = 1;
            }
            else
            {
                hp = hp / 10;
            }

            // Counts the digits shown. It starts at 1 because the ones digit is always shown.
            int digit = 1;

            // 千の位
            int thousands = hp / 1000;
            // Example: HP 12345 becomes 1234, giving the digits 1, 2, 3 and 4 with digit = 4. HP
            // 305 becomes 30: thousands and hundreds are hidden, tens shows 3, ones shows 0, and
            // digit = 2.
            if (thousands == 0)
            {
                m_hpNumber[3].gameObject.SetActive(false);
            }
            else
            {
                digit++;
                m_hpNumber[3].gameObject.SetActive(true);
                m_hpNumber[3].sprite = m_fontSpeites[thousands];
            }

            hp -= thousands * 1000;

            // 百の位
            int hundred = hp / 100;
            // A zero in the hundreds place stays visible when a thousands digit is shown, so 1034
            // keeps its 0.
            if (thousands == 0 && hundred == 0)
            {
                m_hpNumber[2].gameObject.SetActive(false);
            }
            else
            {
                digit++;
                m_hpNumber[2].gameObject.SetActive(true);
                m_hpNumber[2].sprite = m_fontSpeites[hundred];
            }

            hp -= hundred * 100;

            // 十の位
            int tens = hp / 10;
            // The tens place is hidden only when every higher digit is also zero.
            if (thousands == 0 && hundred == 0 && tens == 0)
            {
                m_hpNumber[1].gameObject.SetActive(false);
            }
            else
            {
                digit++;
                m_hpNumber[1].gameObject.SetActive(true);
                m_hpNumber[1].sprite = m_fontSpeites[tens];
            }

            hp -= tens * 10;

            // 0の位
            m_hpNumber[0].gameObject.SetActive(true);
            // After the subtractions, what is left is the ones digit.
            m_hpNumber[0].sprite = m_fontSpeites[hp];

            SetHpPos(digit);
        }

        /// <summary>
        /// 攻撃力登録
        /// </summary>
        /// <param name="power">攻撃力</param>
        private void SetPower(int power)
        {
            // 攻撃力が1-9は1で計算する
            // 10の位で計算する
            if (power > 0 && power < 10)
            {
                // Same scheme as HP, but with three places. For example, power 1250 becomes 125
                // and shows three digits.
                power = 1;
            }
            else
            {
                power = power / 10;
            }

            int digit = 1;

            // 百の位
            int hundred = power / 100;
            if (hundred == 0)
            {
                m_powerNumber[2].gameObject.SetActive(false);
            }
            else
            {
                digit++;
                m_powerNumber[2].gameObject.SetActive(true);
                m_powerNumber[2].sprite = m_fontSpeites[hundred];
            }

            power -= hundred * 100;

            // 十の位
            int tens = power / 10;
            if (hundred == 0 && tens == 0)
            {
                m_powerNumber[1].gameObject.SetActive(false);
            }
            else
            {
                digit++;
                m_powerNumber[1].gameObject.SetActive(true);
                m_powerNumber[1].sprite = m_fontSpeites[tens];
            }

            power -= tens * 10;

            // 0の位
            m_powerNumber[0].gameObject.SetActive(true);
            m_powerNumber[0].sprite = m_fontSpeites[power];

            SetPowerPos(digit);
        }

        /// <summary>
        /// HP座標計算
        /// </summary>
        /// <param name="digit">桁数</param>
        private void SetHpPos(int digit)
        {
            // Fewer digits move the root further left, from x = -10 for four digits to x = -27 for
            // one. A digit count without a case leaves the position unchanged.
            float y = 3.3f;

            switch(digit)
            {
                case 4:
                    m_hpNumberRoot.localPosition = new Vector3(-10f, y, 0f);
                    break;

                case 3:
                    m_hpNumberRoot.localPosition = new Vector3(-15f, y, 0f);
                    break;

                case 2:
                    m_hpNumberRoot.localPosition = new Vector3(-20.5f, y, 0f);
                    break;

                case 1:
                    m_hpNumberRoot.localPosition = new Vector3(-27f, y, 0f);
                    break;
            }
        }

        /// <summary>
        /// 攻撃力座標計算
        /// </summary>
        /// <param name="digit">桁数</param>
        private void SetPowerPos(int digit)
        {
            // Fewer digits move the root left, from x = 50.8 for three digits to x = 37 for one,
            // always at y = 77.
            float y = 77f;

            switch (digit)
            {
                case 3:
                    m_powerNumberRoot.localPosition = new Vector3(50.8f, y, 0f);
                    break;

                case 2:
                    m_powerNumberRoot.localPosition = new Vector3(43f, y, 0f);
                    break;

                case 1:
                    m_powerNumberRoot.localPosition = new Vector3(37f, y, 0f);
                    break;
            }
        }

        #endregion
    }
}
