/*
 * Fills a shop node for a gacha passport and wires its buy button. Both Init overloads copy the
 * offer into inherited members: currency, price, bought state, sale flag, remaining count and
 * expiry. They then pick an item icon by pass type and set m_isInit last, so UpdateView does
 * nothing until a node is initialised. The first overload switches to a real-money price when the
 * data carries a product id. The second takes the money price from a separate ShopStoneData and
 * the remaining count from the matching monthly pass record.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System;
using UnityEngine.UI;

/// <summary>
/// ショップのガチャパスポート用ノードクラス
/// </summary>
public class ShopGachaPassportNode : ShopBaseNode
{
    [UnityEngine.SerializeField]
    private ScrambleImage m_itemIcon = null;

    /// <summary>
    /// In this overload, expiry is copied only for a passport the user has already bought, and the
    /// remaining-count object appears only when user_limit_count is positive.
    /// </summary>
    public void Init(ShopGachaPassportData data, Action<ShopGachaPassportData, ShopGachaPassportNode> callback = null)
    {
        m_materialType = data.currency_type;

        m_compensationObj.SetActive(isCompensationStone);

        m_nameText.text = data.name;

        m_descriptionText.text = data.description;
        // Turns literal backslash-n sequences in server text into real line breaks.
        m_descriptionText.text = m_descriptionText.text.Replace("\\n", "\n");

        // The stone price is the default; a non-empty productId replaces it with the yen price.
        price = data.stone_price;

        isBuy = !data.user_is_bought;
        if (!string.IsNullOrEmpty(data.productId))
        {
            isMoney = true;
            price = data.yen;
            productId = data.productId;
        }
        isSale = data.is_sale;
        m_saleObj.SetActive(isSale);
        m_saleRemainCountObj.SetActive(false);
        m_saleRemainDayObj.SetActive(false);

        CheckNewBadge(data.id, BadgeList.Premium);

        m_priceText.color = isSale ? UnityEngine.Color.yellow : UnityEngine.Color.white;
        m_circleText.color = isSale ? UnityEngine.Color.yellow : UnityEngine.Color.white;

        if (data.user_limit_count > 0)
        {
            saleRemainCount = data.user_limit_count;
            m_saleRemainCountObj.SetActive(true);
        }

        if (!isBuy)
        {
            limitTime = data.user_expire;
        }

        // The lambda captures data and this, so the callback receives this node and its offer;
        // with a null callback, clicks do nothing.
        m_buyButton.onClick.AddListener(() => 
        {
            if (callback != null)
            {
                callback(data, this);
            }
        });

        // Only pass types 1 and 2 set a sprite; any other value leaves the icon as it was.
        switch (data.pass.pass_type)
        {
            case 1:
                m_itemIcon.sprite = Norberex.BaseSystem.AB.AssetManager.Instance.GetAsset("singleassets/icon_item_card_0006", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
                break;
            case 2:
                m_itemIcon.sprite = Norberex.BaseSystem.AB.AssetManager.Instance.GetAsset("singleassets/icon_item_card_0007", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
                break;
        }

        m_isInit = true;
    }

    public void Init(ShopGachaPassportData data, ShopStoneData stone, Action<ShopGachaPassportData, ShopGachaPassportNode> callback = null)
    {
        m_materialType = data.currency_type;

        m_compensationObj.SetActive(isCompensationStone);

        var gachaMounthlyPassDataArray = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GachaMonthlyPassData).GetDataAll<GachaMonthlyPassData>();
        GachaMonthlyPassData gachaMonthlyPass = null;
        // Takes the first monthly pass record with a matching monthly_pass_id; without a match,
        // the pass's own limit_count is used below.
        if (gachaMounthlyPassDataArray != null && gachaMounthlyPassDataArray.Length > 0)
        {
            foreach (var element in gachaMounthlyPassDataArray)
            {
                if (data.monthly_pass_id == element.monthly_pass_id)
                {
                    gachaMonthlyPass = element;
                    break;
                }
            }
        }

        m_nameText.text = data.name;

        price = data.stone_price;

        m_descriptionText.text = data.description;
        m_descriptionText.text = m_descriptionText.text.Replace("\\n", "\n");

        isBuy = !data.user_is_bought;

        if (gachaMonthlyPass != null)
        {
            saleRemainCount = gachaMonthlyPass.ramain_count;
        }
        else
        {
            saleRemainCount = data.pass.limit_count;
        }
        // Unlike the first overload, expiry is copied whether or not the passport was bought.
        limitTime = data.user_expire;

        if (stone != null)
        {
            isMoney = true;
            price = stone.yen;
            productId = stone.product_id;
        }

        isSale = data.is_sale;

        // The sale, remaining-count and remaining-period objects show when the pass is on sale or
        // already bought.
        m_saleObj.SetActive(isSale || !isBuy);
        m_saleRemainCountObj.SetActive(isSale || !isBuy);
        m_saleRemainDayObj.SetActive(isSale || !isBuy);

        m_priceText.color = isSale ? UnityEngine.Color.yellow : UnityEngine.Color.white;
        m_circleText.color = isSale ? UnityEngine.Color.yellow : UnityEngine.Color.white;

        m_buyButton.onClick.AddListener(() =>
        {
            if (callback != null)
            {
                callback(data, this);
            }
        });

        switch (data.pass.pass_type)
        {
            case 1:
                m_itemIcon.sprite = Norberex.BaseSystem.AB.AssetManager.Instance.GetAsset("singleassets/icon_item_card_2001", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
                break;
            case 2:
                m_itemIcon.sprite = Norberex.BaseSystem.AB.AssetManager.Instance.GetAsset("singleassets/icon_item_card_0007", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
                break;
        }

        m_isInit = true;
    }

    /// <summary>
    /// Rebuilds the remaining-period text from limitTime on every call once either Init has run.
    /// </summary>
    public override void UpdateView(object viewData = null)
    {
        if (!m_isInit)
        {
            return;
        }

        m_saleRemainDayText.text = "残り期間：" + RealTimeManager.LeftTimeString((ulong)limitTime, false);
    }
}
