/*
 * Fills a shop node for a gold offer: name, formatted stone price, description and sale state. The
 * sale's purchase limit and end time are copied into inherited members only when the offer is on
 * sale, and UpdateView then refreshes the remaining-period text.
 */
using Scramble.Game.Master;
using System;
using UnityEngine.UI;

/// <summary>
/// ショップのゴールド用ノードクラス
/// </summary>
public class ShopGoldNode : ShopBaseNode
{
    [UnityEngine.SerializeField]
    private Image m_itemIcon = null;

    [UnityEngine.SerializeField]
    private Text m_sellCountText = null;

    public void Init(ShopGoldData data, Action<ShopGoldData, ShopGoldNode> callback)
    {
        m_materialType = data.currency_type;

        m_compensationObj.SetActive(isCompensationStone);

        m_nameText.text = data.name;

        // Writes the text directly with group separators, instead of assigning price as the item
        // and passport nodes do.
        m_priceText.text = string.Format("{0:#,0}", data.stone_price);

        m_descriptionText.text = data.description;
        m_descriptionText.text = m_descriptionText.text.Replace("\\n", "\n");

        isSale = data.is_sale;
        m_saleObj.SetActive(isSale);
        m_saleRemainCountObj.SetActive(isSale);
        m_saleRemainDayObj.SetActive(isSale);

        m_priceText.color = UnityEngine.Color.white;
        if (isSale)
        {
            m_priceText.color = UnityEngine.Color.yellow;

            saleRemainCount = data.buy_limit;

            if(!isBuy)
            {
                SoldOutColor();
            }

            limitTime = data.finished_at;
        }

        CheckNewBadge(data.id, BadgeList.Gold);

        m_buyButton.onClick.AddListener(() =>
        {
            callback(data, this);
        });

        m_isInit = true;
    }

    public override void UpdateView(object viewData = null)
    {
        if (!m_isInit)
        {
            return;
        }

        m_saleRemainDayText.text = "残り期間：" + RealTimeManager.LeftTimeString((ulong)limitTime, false);

        //制限時間を過ぎていればsoldoutにする
        if (isBuy && saleRemainCount > 0 && RealTimeManager.LeftTimeBool((ulong)limitTime))
        {
            // Applies only to a node that is still buyable and has a positive remaining count,
            // once LeftTimeBool reports true; nothing here sets it back to true.
            isBuy = false;
        }
    }
}
