/*
 * Displays one card offered in the shop and runs its purchase flow. Init reads the offer and finds
 * the card among the player's owned cards, or else in the card master. It then instantiates a
 * display-only CardView under m_parentObj and fills in the name, the remaining count and a price
 * taken from a per-purchase price table. The buy button first asks an optional check callback,
 * then opens a confirmation dialog that hands new offer data to UpdateCard, which re-renders the
 * same view. Sold-out state lives in m_isBuy and is set inside SetCardData, so SetPrice must run
 * after it; Destroy undoes the view, the grey-out and the button listener.
 */
using Scramble.Game.Common.Card;
using Scramble.Game.Common.Card.Parts;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップのカード用のノードクラス
/// </summary>
public class ShopCardNode : MonoBehaviour
{
    [SerializeField]
    private Button m_buyButton = null;

    [SerializeField]
    private CardView m_cardPrefab = null;
    [SerializeField]
    private Text m_nameText = null;
    [SerializeField]
    private Text m_priceText = null;
    [SerializeField]
    private GameObject m_saleObj = null;
    [SerializeField]
    private Text m_priceOffText = null;
    [SerializeField]
    private GameObject m_parentObj = null;
    [SerializeField]
    private Image m_materialIcon = null;
    [SerializeField]
    private Sprite[] m_iconList = null;
    [SerializeField]
    private Text m_countText = null;
    /// <summary>
    /// Read-only access to the serialized effect object; OnFinishEffect is the method here that
    /// hides it.
    /// </summary>
    public GameObject effectObj
    {
        get { return m_effectObj; }
    }
    [SerializeField]
    private GameObject m_effectObj = null;

    [SerializeField]
    protected GameObject m_soldoutIconObj = null;

    /// <summary>
    /// True while another purchase is allowed. Only SetCardData sets it false (when zero or fewer
    /// purchases remain) and only Init sets it back to true; BuyCard and SetPrice both branch on
    /// it.
    /// </summary>
    private bool m_isBuy = true;

    /// <summary>
    /// 素材の種類
    /// </summary>
    private enum MaterialKind
    {
        Stone = 1,
        Gold = 2,
    }

    private ShopCardData m_cardData = null;
    private CardView m_cardView = null;
    /// <summary>
    /// Price rows for this offer's price table and currency; SetPrice indexes them by bought_count,
    /// so row 0 is the first purchase's price, row 1 the second's, and so on.
    /// </summary>
    private CardPricesData[] m_priceList = null;
    /// <summary>
    /// Keeps the count label's text as first seen, with its "n" placeholder still in it; Init and
    /// UpdateCard restore it before substituting, because after one Replace the placeholder is
    /// gone.
    /// </summary>
    private string m_initCountText = string.Empty;
    private string m_initPriceOffText = string.Empty;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data"></param>
    public void Init(ShopCardData data, Func<bool> callback)
    {
        // Reset because an earlier Init may have left the node marked sold out; SetCardData below
        // sets it false again if nothing remains.
        m_isBuy = true;
        // The first call caches the label's authored text as the template; later calls restore it
        // so the placeholder is present again.
        if (!string.IsNullOrEmpty(m_initCountText))
        {
            m_countText.text = m_initCountText;
        }
        else
        {
            m_initCountText = m_countText.text;
        }
        // Every letter "n" in the template is replaced by the remaining purchases, e.g. buy_limit
        // 3 and bought_count 1 give "2".
        m_countText.text = m_countText.text.Replace("n", (data.buy_limit - data.bought_count).ToString());
        // Must be assigned before SetCardData is called below, because SetCardData reads the limit
        // and bought count from this field rather than from its argument.
        m_cardData = data;

        // currency_type is 1-based while the sprite array is 0-based, so type 1 uses m_iconList[0]
        // and type 2 uses m_iconList[1].
        m_materialIcon.sprite = m_iconList[data.currency_type - 1];

        var cardMaster = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData) as CardMasterList;//カードマスター
        var userCard = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserCardData) as UserCardList;//ユーザーカード
        // Looks for the player's owned copy of this card by matching card_id.
        var hasCard = userCard.GetData<UserCardData>(
            (obj) =>
            {
                var userCardData = obj as UserCardData;
                return data.card_id == userCardData.card_id;
            });
        if (hasCard != null)
        {
            //パッシブスキルの整合性を取る為に所持カードから持ってくる
            var card = Instantiate<CardView>(m_cardPrefab, m_parentObj.transform, false);

            card.gameObject.SetActive(true);
            m_cardView = card;
            SetCardData(hasCard);
        }
        else
        {
            // Falls back to master data when the player does not own the card.
            var card = cardMaster.Search(data.card_id.ToString()) as CardMasterData;
            if (card != null)
            {
                var cardView = Instantiate<CardView>(m_cardPrefab, m_parentObj.transform, false);
                cardView.gameObject.SetActive(true);
                m_cardView = cardView;
                SetCardData(card);
            }
        }
        // Runs after the view is created in either branch and turns it into a display-only
        // element.
        InitCardView();

        //名前
        var nameData = cardMaster.Search(data.card_id.ToString()) as CardMasterData;
        if (nameData != null)
        {
            m_nameText.text = nameData.name;
        }

        var priceEntity = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardPricesMasterData) as CardPricesList;
        // Keeps only price rows whose price_table_id and currency_type both match the offer.
        m_priceList = priceEntity.SearchAll("price_table_id", data.price_table_id.ToString(), "currency_type", data.currency_type.ToString()) as CardPricesData[];

        // Runs after SetCardData, so a card already flagged through m_isBuy shows "SOLD OUT"
        // instead of a price.
        SetPrice(data);

        // The lambda reads m_cardData when clicked, not the data given to Init, so after
        // UpdateCard the newest offer is used.
        m_buyButton.onClick.AddListener(() =>
        {
            BuyCard(m_cardData);
        });

        // BuyCard treats a null callback as permission to proceed.
        m_checkCallBack = callback;
    }

    private void InitCardView()
    {
        // Only gauge and level parts are changed: the power-up gauge stays visible (alpha 1), the
        // limit-break gauge is hidden (alpha 0) and the level object is deactivated, each with
        // raycasts turned off.
        foreach (var child in m_cardView.cardParts)
        {
            if (child is PowerUpGauge)
            {
                var powerGauge = child as PowerUpGauge;
                AllObjRayCastOff(powerGauge.gameObject);
                powerGauge.alpha = 1;
            }
            if (child is LimitBreakGauge)
            {
                var limitGauge = child as LimitBreakGauge;
                AllObjRayCastOff(limitGauge.gameObject);
                limitGauge.alpha = 0;
            }
            if (child is CardLevel)
            {
                var level = child as CardLevel;
                AllObjRayCastOff(level.gameObject);
                level.gameObject.SetActive(false);
            }
        }
        // With the button disabled and raycasts cleared on the root, frame and art, taps on the
        // card are not caught by it.
        m_cardView.GetComponent<Button>().interactable = false;//操作無効
        m_cardView.GetComponent<Image>().raycastTarget = false;//タップ判定を無効
        var cardImage = m_cardView.gameObject.transform.GetComponentInChildren<CardImage>();
        if(cardImage != null)
        {
            cardImage.frameImage.raycastTarget = false;
            cardImage.image.raycastTarget = false;
            // Hides the card's own "Name" plate; the offer's name is shown in m_nameText instead.
            var namePlate = cardImage.gameObject.transform.Find("Name").gameObject;//名前プレートは消す
            if(namePlate != null)
            {
                namePlate.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// カードを購入
    /// </summary>
    private void BuyCard(ShopCardData data)
    {
        // The check callback can veto the purchase by returning false, in which case nothing is
        // shown.
        if (m_checkCallBack != null && !m_checkCallBack())
        {
            return;
        }

        var materialType = new string[]
        {
            "皇石",
            "ゴールド"
        };

        if (m_isBuy)
        {
            // UpdateCard is handed to the dialog as a callback that takes ShopCardData.
            ScrambleDialogUtil.ShowDialog_ElementBuyConfirmation(data, m_nameText.text, m_priceList, UpdateCard);
        }
        else
        {
            // Reached only after SetCardData has found no remaining purchases.
            var message = "購入回数の制限を\nオーバーしています。";
            AlertMessage.Instance.PlayAlert(message);
        }
    }

    /// <summary>
    /// Re-renders the existing view from new offer data; unlike Init it instantiates nothing and
    /// adds no listener.
    /// </summary>
    private void UpdateCard(ShopCardData data)
    {
        m_cardData = data;
        // Restores the template so the new remaining count can replace "n" again.
        m_countText.text = m_initCountText;
        m_countText.text = m_countText.text.Replace("n", (data.buy_limit - data.bought_count).ToString());

        var cardMaster = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData) as CardMasterList;//カードマスター
        var userCard = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserCardData) as UserCardList;//ユーザーカード
        var hasCard = userCard.GetData<UserCardData>(
            (obj) =>
            {
                var userCardData = obj as UserCardData;
                return data.card_id == userCardData.card_id;
            });
        if (hasCard != null)
        {
            SetCardData(hasCard);
        }
        else
        {
            var card = cardMaster.Search(data.card_id.ToString()) as CardMasterData;
            if (card != null)
            {
                SetCardData(card);
            }
        }

        // If the new data leaves zero purchases, SetCardData has just cleared m_isBuy, so this
        // shows "SOLD OUT".
        SetPrice(data);
    }

    /// <summary>
    /// Both overloads set up the view and then apply the sold-out state when buy_limit minus
    /// bought_count is zero or less, e.g. limit 1 and bought 1.
    /// </summary>
    private void SetCardData(CardMasterData masterCardData)
    {
        m_cardView.Setup(masterCardData, null);

        if (m_cardData.buy_limit - m_cardData.bought_count <= 0)
        {
            m_isBuy = false;
            SoldOutColor();
        }
    }
    private void SetCardData(UserCardData userCardData)
    {
        m_cardView.Setup(userCardData, null, false);

        if (m_cardData.buy_limit - m_cardData.bought_count <= 0)
        {
            m_isBuy = false;
            SoldOutColor();
        }
    }


    /// <summary>
    /// 価格設定
    /// </summary>
    private void SetPrice(ShopCardData data)
    {
        if (m_isBuy)
        {
            // Shows the next purchase's price, so bought_count 2 reads the third row; "{0:#,0}"
            // adds group separators, e.g. 12500 becomes "12,500" in a culture that uses commas.
            m_priceText.text = string.Format("{0:#,0}", m_priceList[m_cardData.bought_count].price);

            bool isSale = data.is_sale;
            m_saleObj.SetActive(isSale);
            if (isSale)
            {
                // The label's first text is cached as the template, so each call replaces "n"
                // in the template rather than in an already-filled percentage.
                if (string.IsNullOrEmpty(m_initPriceOffText))
                {
                    m_initPriceOffText = m_priceOffText.text;
                }
                m_priceOffText.text = m_initPriceOffText.Replace("n", data.bargain_percent.ToString());
            }
            m_priceText.color = isSale ? Color.yellow : Color.white;
            m_materialIcon.gameObject.SetActive(true);
        }
        else
        {
            // The sold-out branch also centres the text and hides the currency icon.
            m_priceText.text = "SOLD OUT";
            m_priceText.alignment = TextAnchor.MiddleCenter;
            m_materialIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Greys out the node and all its descendants: a ScrambleImage switches to grayscale, otherwise
    /// a Text turns gray. Passing false turns grayscale off and sets text to white.
    /// </summary>
    private void SoldOutColor(bool isSoldOut = true)
    {
        ScrambleImage scrambleImage = gameObject.GetComponent<ScrambleImage>();
        if (scrambleImage != null)
        {
            scrambleImage.grayscaleMode = isSoldOut;
        }

        var allObjList = new List<GameObject>();
        GetAllObj(gameObject, ref allObjList);
        foreach (var obj in allObjList)
        {
            ScrambleImage childImage = obj.GetComponent<ScrambleImage>();
            if (childImage != null)
            {
                childImage.grayscaleMode = isSoldOut;
            }
            else
            {
                Text childText = obj.GetComponent<Text>();
                if (childText != null)
                {
                    if (isSoldOut)
                    {
                        childText.color = Color.gray;
                    }
                    else
                    {
                        childText.color = Color.white;
                    }
                }
            }
        }
        if (isSoldOut)
        {
            // Strips the yellow rich-text tags so gray covers the whole count label; Init and
            // UpdateCard later restore the tagged text from the template.
            m_countText.text = m_countText.text.Replace("<color=yellow>", string.Empty);
            m_countText.text = m_countText.text.Replace("</color>", string.Empty);
        }

        m_soldoutIconObj.SetActive(isSoldOut);
    }

    /// <summary>
    /// Collects descendants depth-first, each parent before its children, leaving out obj itself;
    /// GetComponentInChildren&lt;Transform&gt; returns obj's own Transform, and enumerating a
    /// Transform yields its direct children.
    /// </summary>
    private void GetAllObj(GameObject obj, ref List<GameObject> allChildren)
    {
        var transArray = obj.GetComponentInChildren<Transform>();
        if (transArray.childCount == 0)
            return;
        foreach (Transform trans in transArray)
        {
            allChildren.Add(trans.gameObject);
            GetAllObj(trans.gameObject, ref allChildren);
        }
    }
    /// <summary>
    /// A ScrambleImage takes precedence, so a Text on the same object keeps its raycast setting.
    /// </summary>
    private void AllObjRayCastOff(GameObject parentObj)
    {
        var allChildren = new List<GameObject>();
        GetAllObj(parentObj, ref allChildren);
        foreach (var obj in allChildren)
        {
            ScrambleImage childImage = obj.GetComponent<ScrambleImage>();
            if (childImage != null)
            {
                childImage.raycastTarget = false;
            }
            else
            {
                Text childText = obj.GetComponent<Text>();
                if (childText != null)
                {
                    childText.raycastTarget = false;
                }
            }
        }
    }

    public void OnFinishEffect()
    {
        m_effectObj.SetActive(false);
    }
    /// <summary>
    /// The one-argument Destroy call inside resolves to UnityEngine.Object.Destroy, not to this
    /// method; afterwards grey-out and the sold-out icon are undone and every buy-button listener,
    /// including Init's, is removed.
    /// </summary>
    public void Destroy()
    {
        if(m_cardView != null)
        {
            Destroy(m_cardView.gameObject);
        }
        SoldOutColor(false);
        m_buyButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 購入できるかチェックするCBs
    /// </summary>
    private Func<bool> m_checkCallBack = null;
}
