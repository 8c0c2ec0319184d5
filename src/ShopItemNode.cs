/*
 * Fills a shop node for an item offer: its text, an icon from the item master, the price, sale and
 * limit state in inherited members, the new-badge category, and an optional campaign marker with a
 * help button. Items whose currency_type is 26 switch to a real-money price and product id and
 * never count as on sale. UpdateView refreshes the remaining-period text only when that period is
 * shown, and can mark a sale item unbuyable.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System;
using UnityEngine.UI;

/// <summary>
/// ショップのアイテム用ノードクラス
/// </summary>
public class ShopItemNode : ShopBaseNode
{
    [UnityEngine.SerializeField]
    private MenuParts_ItemIcon m_itemIcon = null;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_campaignObj = null;
    [UnityEngine.SerializeField]
    private Button m_helpButton = null;

    public void Init(ShopItemData data, Action<ShopItemData, ShopItemNode> buycallback)
    {
        m_materialType = data.currency_type;

        m_compensationObj.SetActive(isCompensationStone);

        m_nameText.text = data.name;

        price = data.stone_price;

        m_descriptionText.text = data.description;
        m_descriptionText.text = m_descriptionText.text.Replace("\\n", "\n");

        var assetManager = Norberex.BaseSystem.AB.AssetManager.Instance;
        var itemEntity = (ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ItemMasterData)
            .Search(data.item_id.ToString()) as ItemMasterData);
        if(itemEntity != null)
        {
            // Without a matching master record the icon is not set up, but the two flags below are
            // still applied.
            m_itemIcon.SetupIconWithItemId(itemEntity.id, data.item_count);
        }
        m_itemIcon.QuantityRender = false;
        m_itemIcon.ButtonPushSummary = false;

        //暫定対応のガチャパス以下は従来通りにしたい対応
        if (m_materialType == 26)
        {
            isMoney = true;
            price = data.product_price;
            productId = data.product_Id;
            CheckNewBadge(data.id, BadgeList.Premium);
        }
        else
        {
            CheckNewBadge(data.id, BadgeList.Item);
        }

        // Evaluated after isMoney is set, so a real-money item never counts as on sale even when
        // is_sale is true.
        isSale = data.is_sale && !isMoney;

        m_saleObj.SetActive(isSale);

        m_priceText.color = isSale ? UnityEngine.Color.yellow : UnityEngine.Color.white;
        m_circleText.color = isSale ? UnityEngine.Color.yellow : UnityEngine.Color.white;

        if (isSale || isMoney)
        {
            saleRemainCount = data.buy_limit;
            
            // A remaining count of -1 skips the grey-out even when the item is not buyable.
            if (!isBuy && saleRemainCount != -1)
            {
                SoldOutColor();
            }
        }

        m_buyButton.onClick.AddListener(() =>
        {
            buycallback(data, this);
        });

        //商品棚に表示する残り日数
        limitTime = data.finished_at;
        var span = RealTimeManager.LeftTimeSpan((ulong)data.finished_at);
        // A period of 365 days or more hides the remaining-days object, e.g. an end 400 days away,
        // and UpdateView then returns early for this node.
        if(span.Days >= 365)
        {
            m_isShowLimitDay = false;
        }
        else
        {
            m_isShowLimitDay = true;
        }
        m_saleRemainDayObj.SetActive(m_isShowLimitDay);
        // The remaining-count object shows only for a buy_limit of 1 or more.
        if( data.buy_limit >= 1 )
        {
            m_isShowLimitCount = true;
        }
        else
        {
            m_isShowLimitCount = false;
        }
        m_saleRemainCountObj.SetActive(m_isShowLimitCount);
        if (m_isShowLimitCount)
        {
            saleRemainCount = data.buy_limit;
        }

        //キャンペーン情報
        var cap = CampaignData.GetDataAll();
        if(cap != null && cap.Length > 0)
        {
            foreach(var campaign in cap)
            {
                // Only type-3 campaigns are checked, and only for the four listed item ids; the
                // first match shows the campaign object, adds a listener that opens that
                // campaign's help, and ends the loop.
                if(campaign.campaign_type == 3)
                {
                    if(data.item_id == 1001
                        || data.item_id == 1002
                        || data.item_id == 1003
                        || data.item_id == 1004)
                    {
                        m_campaignObj.SetActive(true);
                        m_helpButton.onClick.AddListener(() =>
                        {
                            ScrambleDialogUtil.ShowDialog_CampaignHelp(new[] { campaign.id }, null);
                        });
                        break;
                    }
                }
            }
        }
        m_isInit = true;
    }

    public override void UpdateView(object viewData = null)
    {
        if (!m_isInit || !m_isShowLimitDay)
        {
            return;
        }

        m_saleRemainDayText.text = "残り期間：" + RealTimeManager.LeftTimeString((ulong)limitTime, false);

        if (RealTimeManager.LeftTimeBool((ulong)limitTime))
        {
            if (isSale == true)
            {
                isBuy = false;
            }
        }
    }
}
