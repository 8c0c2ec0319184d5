/*
 * Shows a material or gold amount before and after a change. The after value is coloured by
 * whether it stays non-negative, and the signed change is shown in brackets.
 */
using CommonLib;
using Scramble.Game.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Servant.UI
{
    public class BeforeAfterParameterPlate : ExchangeParameterPlate
    {
        [SerializeField]
        Text m_afterValue;
        [SerializeField]
        Text m_resultValue;

        public void Setup(UserMaterialData material, int value)
        {
            base.Setup(material);

            int after = material.quantity + value;
            if (value == 0)
            {
                m_afterValue.color = Color.white;
            }
            else
            {
                m_afterValue.color = (0 <= after) ? exchangeUGUISettings.enoughColor : exchangeUGUISettings.noEnoughColor;
            }

            // The format shows negatives with a leading ▲ and no minus sign, and zero as 0. For
            // example, quantity 10 with value -15 gives -5, shown as ▲5 in the not-enough colour,
            // with (-15) beside it.
            m_afterValue.text = after.ToString("#;▲#;0");
            m_resultValue.color = (0 < value) ? exchangeUGUISettings.plusColor : exchangeUGUISettings.minusColor;
            // A zero change leaves the bracket text empty, so its colour has no visible effect.
            m_resultValue.text = (value == 0) ? string.Empty : value.ToString("(+#);(-#);");
        }

        public void GoldSetup(int before, int after)
        {
            // Gold takes before and after totals rather than a delta. The base plate is filled
            // with the before amount, then its icon is switched to the gold sprite and its rarity
            // mark is hidden.
            Setup("ゴールド", before);

            icon.sprite = exchangeUGUISettings.goldSprite;
            this.rarity.enabled = false;

            int result = after - before;
            if (result == 0)
            {
                m_afterValue.color = Color.white;
            }
            else
            {
                m_afterValue.color = (0 <= after) ? exchangeUGUISettings.enoughColor : exchangeUGUISettings.noEnoughColor;
            }

            m_afterValue.text = after.ToString("#;▲#;0");
            m_resultValue.color = (0 < result) ? exchangeUGUISettings.plusColor : exchangeUGUISettings.minusColor;
            m_resultValue.text = (result == 0) ? string.Empty : result.ToString("(+#);(-#);");
        }
    }
}
