/*
 * Shows a confirmation dialog for buying a card's souls in a chosen quantity. Each unit is priced
 * from a per-purchase price table, and the total is checked against the player's stone or gold
 * balance. Open must run first: it stores the shop entry, builds a card preview whose power-up
 * gauge the count buttons drive, wires the buttons and starts the count at one. Every count change
 * ends in UpDateCardCount and SetConsumptionMaterial, which refresh the labels, the running cost
 * and the state of the plus and max buttons. Buying re-reads the balance and checks the soul
 * holding cap before handing off to a shared confirmation, whose completion closes this dialog and
 * reports the updated shop entry to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Common.Card;
using Scramble.Game.Common.Card.Parts;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Device;
using UnityEngine;
using UnityEngine.UI;

public class Dialog_ElementBuyConfirmation : DialogBase
{
    [SerializeField] private Button m_cancelButton;
    [SerializeField] private Button m_buyButton;
    [SerializeField] private Button m_plusButton;
    [SerializeField] private Button m_minusButton;
    [SerializeField] private Button m_maxButton;
    [SerializeField] private Button m_minButton;
    [SerializeField] private Text m_cardNameText;
    [SerializeField] private Text m_buyCountText;
    [SerializeField] private Text m_remainCountText;
    [SerializeField] private Text m_materialsNameText;
    [SerializeField] private Image m_materialIcon;
    [SerializeField] private Sprite[] m_iconList;
    [SerializeField] private Text m_consumptionMaterialsText;
    [SerializeField] private Text m_nextPriceText;
    [SerializeField] private GameObject m_parentObj;
    [SerializeField] private CardView m_cardPrefab;
    /// <summary>
    /// Preview cloned from m_cardPrefab under m_parentObj in SetCardData; it stays null when the
    /// card is found neither among owned cards nor in the master list.
    /// </summary>
    private CardView m_cardView;

    //画面上に乗っかっているもの
    string m_cardName = string.Empty;
    /// <summary>
    /// Shop entry being bought: buy_limit and bought_count bound the selectable count, and
    /// currency_type picks the balance, currency name and icon.
    /// </summary>
    private ShopCardData m_cardData;
    /// <summary>
    /// Price per purchase, indexed by how many units have already been bought, so the unit after
    /// bought_count purchases costs m_priceList[bought_count].
    /// </summary>
    private CardPricesData[] m_priceList;
    int m_buyCount = 0;//購入数
    int m_remainCount = 0;//あと何枚で上限を迎えるか
    int m_nowHaveMaterial = 0;//現在所持素材
    int m_consumptionMaterials = 0;//消費素材
    /// <summary>
    /// Indexed by currency_type - 1, so Stone (1) maps to index 0 and Gold (2) to index 1;
    /// m_iconList is read with the same index.
    /// </summary>
    string[] m_materialName = new[] {"皇石", "ゴールド"};
    Action<ShopCardData> m_buyCallBack = null;
    /// <summary>
    /// Computed in SetConsumptionMaterial from the balance read in Open, and recomputed in OnTapBuy
    /// against a freshly read balance before that method decides anything.
    /// </summary>
    bool isBuyPossible = false;
    /// <summary>
    /// Assigned in InitCardView; the count and max/min buttons drive it so the preview gauge
    /// follows the selected count.
    /// </summary>
    private PowerUpGauge m_powerGauge;

    /// <summary>
    /// Setting it also writes the value to the remaining-count label, so assigning through the
    /// property keeps the two in step.
    /// </summary>
    public int RemainCount
    {
        get { return m_remainCount; }
        set
        {
            m_remainCount = value;
            m_remainCountText.text = m_remainCount.ToString();
        }
    }

    /// <summary>
    /// Values match currency_type in the shop data; any other value leaves m_nowHaveMaterial
    /// unchanged, which is zero on a first open.
    /// </summary>
    private enum MaterialKind
    {
        Stone = 1,
        Gold = 2,
    }

    private void Start()
    {
    }

    /// <summary>
    /// Order matters here: SetCardData must run before the first OnTapCountButton call, because
    /// that call uses m_powerGauge, which InitCardView assigns.
    /// </summary>
    public void Open(ShopCardData data, string cardName, CardPricesData[] priceList, Action<ShopCardData> callback)
    {
        //先にセットアップ
        m_cardData = data;
        m_cardName = cardName;
        m_priceList = priceList;
        // Shows the card name in yellow rich text followed by the soul suffix.
        m_cardNameText.text = "<color=yellow>" + m_cardName + "</color>" + "のソウル";
        m_buyCallBack = callback;
        SetCardData();

        // Cancel only closes the dialog; the buy callback is not invoked on this path.
        m_cancelButton.onClick.AddListener(() => OnClose(m_cancelButton.gameObject));
        m_buyButton.onClick.AddListener(OnTapBuy);
        m_plusButton.onClick.AddListener(() => OnTapCountButton("Plus"));
        m_minusButton.onClick.AddListener(() => OnTapCountButton("Minus"));
        m_maxButton.onClick.AddListener(() => OnTapMaxOrMinButton("Max"));
        m_minButton.onClick.AddListener(() => OnTapMaxOrMinButton("Min"));

        //画面下のやつ
        var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
        if (data.currency_type == ((int) MaterialKind.Stone))
        {
            m_nowHaveMaterial = userData.vermillion_stone;
        }
        else if (data.currency_type == ((int) MaterialKind.Gold))
        {
            m_nowHaveMaterial = userData.gold;
        }

        // Swaps the 素材名 placeholder in the label's authored text for the currency name.
        m_materialsNameText.text = m_materialsNameText.text.Replace("素材名", m_materialName[data.currency_type - 1]);
        m_materialIcon.sprite = m_iconList[data.currency_type - 1];

        // Raises the count from zero to one, refreshing labels, cost and gauge so the dialog opens
        // with one unit selected.
        OnTapCountButton("Plus");

        // The count is now at its floor of one, so both decreasing buttons start disabled.
        m_minusButton.interactable = false;
        m_minButton.interactable = false;

        Init();
    }

    /// <summary>
    /// Builds the preview from the player's own copy of the card when one exists, otherwise from
    /// the master record; both paths clone under m_parentObj and activate the clone before Setup.
    /// </summary>
    private void SetCardData()
    {
        var cardMasterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData) as CardMasterList;
        var userCardData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserCardData) as UserCardList;
        var haveCardData = userCardData.GetData<UserCardData>((AbstractData obj) =>
        {
            var targetCard = obj as UserCardData;
            return m_cardData.card_id == targetCard.card_id;
        });
        if (haveCardData != null)
        {
            var card = Instantiate(m_cardPrefab, m_parentObj.transform, false);
            card.gameObject.SetActive(true);
            m_cardView = card;
            m_cardView.Setup(haveCardData, null, false);
        }
        else
        {
            var searchCard = (CardMasterData) cardMasterData.Search(m_cardData.card_id.ToString());
            if (searchCard != null)
            {
                var card = Instantiate(m_cardPrefab, m_parentObj.transform, false);
                card.gameObject.SetActive(true);
                m_cardView = card;
                m_cardView.Setup(searchCard);
            }
        }

        InitCardView();
    }

    /// <summary>
    /// Adapts the preview for this dialog: it keeps the power-up gauge for the count buttons, hides
    /// the limit-break gauge by zero alpha, hides the level and the name plate, and makes the card
    /// unclickable. If several parts are PowerUpGauge, the last one found is kept.
    /// </summary>
    private void InitCardView()
    {
        foreach (var item in m_cardView.cardParts)
        {
            if (item is PowerUpGauge)
            {
                m_powerGauge = item as PowerUpGauge;
            }
            if (item is LimitBreakGauge)
            {
                var limitBreakGauge = item as LimitBreakGauge;
                limitBreakGauge.alpha = 0f;
            }
            if (item is CardLevel)
            {
                var cardLevel = item as CardLevel;
                cardLevel.gameObject.SetActive(false);
            }
        }

        var button = m_cardView.gameObject.transform.GetComponent<Button>();
        button.interactable = false;
        var cardImage = m_cardView.gameObject.transform.GetComponentInChildren<CardImage>();
        if (cardImage != null)
        {
            var namePlate = cardImage.gameObject.transform.Find("Name").gameObject;
            if (namePlate != null)
            {
                namePlate.gameObject.SetActive(false);
            }
        }
    }


    //購入枚数の増減
    private void OnTapCountButton(string kind)
    {
        // Plus adds one and clamps to the remaining allowance buy_limit - bought_count; e.g. limit
        // 10, bought 7, count 2 becomes 3, reaches the allowance, and disables plus and max.
        if (kind == "Plus")
        {
            m_buyCount += 1;
            var on = m_buyCount >= m_cardData.buy_limit - m_cardData.bought_count;
            if (on)
            {
                m_buyCount = m_cardData.buy_limit - m_cardData.bought_count;
            }

            //枚数が上限にいったらソウル追加のボタンはおさへなくする
            m_plusButton.interactable = !on;
            m_maxButton.interactable = !on;
            //枚数の増加を引いたら必ず減らすボタンは押せるようにしておく
            m_minusButton.interactable = true;
            m_minButton.interactable = true;
            m_powerGauge.OnPowerUpUserCount(true);
        }
        else if (kind == "Minus")
        {
            // Minus floors the count at one; reaching one disables minus and min, while plus and
            // max are re-enabled here, though SetConsumptionMaterial may disable them again.
            m_buyCount -= 1;
            var on = m_buyCount <= 1;
            if (on)
            {
                m_buyCount = 1;
            }

            //枚数がいったら減らすボタンはおさへなくする
            m_minusButton.interactable = !on;
            m_minButton.interactable = !on;
            //枚数を減らしたら、必ず増やすボタンは押せる
            m_plusButton.interactable = true;
            m_maxButton.interactable = true;
            m_powerGauge.OnPowerUpUserCount(false);
        }

        // Both run after either branch, so any other kind string only refreshes the labels and
        // cost.
        UpDateCardCount();
        SetConsumptionMaterial();
    }

    /// <summary>
    /// Jumps straight to the remaining allowance or to one and gives the gauge the target count,
    /// instead of stepping one unit at a time.
    /// </summary>
    private void OnTapMaxOrMinButton(string kind)
    {
        if (kind == "Max")
        {
            m_buyCount = m_cardData.buy_limit - m_cardData.bought_count;
            m_powerGauge.OnPowerUpUserMax(true, (m_cardData.buy_limit - m_cardData.bought_count));
            UpDateCardCount();
            SetConsumptionMaterial();
            // Set after SetConsumptionMaterial, so these explicit states replace the ones it
            // computes.
            m_plusButton.interactable = false;
            m_maxButton.interactable = false;
            m_minusButton.interactable = true;
            m_minButton.interactable = true;
        }
        else if (kind == "Min")
        {
            m_buyCount = 1;
            m_powerGauge.OnPowerUpUserMax(false, 1);
            UpDateCardCount();
            SetConsumptionMaterial();
            m_minusButton.interactable = false;
            m_minButton.interactable = false;
            m_plusButton.interactable = true;
            m_maxButton.interactable = true;
        }
    }

    private IEnumerator MaxElement()
    {
        bool isBuy = true;
        m_cancelButton.interactable = false;
        while (isBuy)
        {
            OnTapCountButton("Plus");
            if (!m_plusButton.interactable && !m_maxButton.interactable)
            {
                isBuy = false;
            }
        }

        yield return null;
        m_cancelButton.interactable = true;
    }

    /// <summary>
    /// Remaining is the allowance left after this selection; e.g. limit 10, bought 7, count 2 gives
    /// 1.
    /// </summary>
    private void UpDateCardCount()
    {
        m_buyCountText.text = m_buyCount + "枚";
        RemainCount = m_cardData.buy_limit - m_cardData.bought_count - m_buyCount;
    }

    /// <summary>
    /// Sums the prices of units bought_count through bought_count + m_buyCount - 1; e.g. bought 2,
    /// count 3 adds m_priceList[2], [3] and [4]. The price label shows the last unit in that range,
    /// or "-" when its index lies past the table.
    /// </summary>
    private void SetConsumptionMaterial()
    {
        int consumptionMaterials = 0; // 消費素材

        int start = m_cardData.bought_count;
        int end = m_cardData.bought_count + m_buyCount;
        for (int i = start; i < end; i++)
        {
            consumptionMaterials += m_priceList[i].price;
        }

        if (end - 1 < m_priceList.Length)
        {
            m_nextPriceText.text = String.Format("{0:#,0}", m_priceList[end - 1].price);
        }
        else
        {
            m_nextPriceText.text = "-";
        }

        m_consumptionMaterials = consumptionMaterials;
        m_consumptionMaterialsText.text = String.Format("{0:#,0}", m_consumptionMaterials);

        // Affordability here uses the balance captured in Open; OnTapBuy recomputes it.
        isBuyPossible = m_nowHaveMaterial - m_consumptionMaterials >= 0;

        // 残り枚数が0ならPlus, Maxボタンを無効にする
        var switchOn = end < m_cardData.buy_limit;
        m_plusButton.interactable = switchOn;
        m_maxButton.interactable = switchOn;
    }

    //ソウルを購入する処理
    private void OnTapBuy()
    {
        // 所持素材を取得しなおす
        var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
        // The balance is read again from the data pool here, rather than reusing the value
        // captured in Open.
        if (m_cardData.currency_type == ((int) MaterialKind.Stone))
        {
            m_nowHaveMaterial = userData.vermillion_stone;
        }
        else if (m_cardData.currency_type == ((int) MaterialKind.Gold))
        {
            m_nowHaveMaterial = userData.gold;
        }

        isBuyPossible = m_nowHaveMaterial - m_consumptionMaterials >= 0;
        if (isBuyPossible)
        {
            var cm = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData) as ConstantMasterList;
            var ammountLimit = cm.Search("soul_max") as ConstantMasterData;
            // soul_max caps the souls held per card; the held quantity comes from the card's
            // PowerupMaterial entry, or zero when there is none. E.g. cap 999, holding 995 and
            // buying 5 totals 1000 and is refused.
            int limit = int.Parse(ammountLimit.value);
            // 所持数、所持上限数を取得
            var userMaterialData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMaterialData).GetDataAll<UserMaterialData>();
            var haveMaterial = userMaterialData.FirstOrDefault(item => item.card_id == m_cardData.card_id && item.type == UserMaterialData.eType.PowerupMaterial);
            int haveCount = haveMaterial==null?0:haveMaterial.quantity;

            if (m_buyCount + haveCount> limit)
            {
                ScrambleDialogUtil.ShowCommonDialog_Simple("購入確認", "所持上限を超えてしまうため、購入できません。", "ＯＫ", null);
                return;
            }

            // On completion the shared confirmation calls UpdateCard with a shop entry.
            ScrambleDialogUtil.ShowDialog_ItemBuyConfirmation(m_cardData, m_cardName + "ソウル", m_buyCount,
                m_materialName[m_cardData.currency_type - 1],
                m_consumptionMaterials, UpdateCard);
        }
        else
        {
            // Closing the shortage dialog also closes this one.
            ScrambleDialogUtil.ShowDialog_NotEnoughStone(m_cardName + "ソウル",
                m_materialName[m_cardData.currency_type - 1],
                m_nowHaveMaterial, () => OnClose(m_cancelButton.gameObject));
        }
    }

    /// <summary>
    /// Closes first and then forwards the entry, so the caller's callback runs after OnClose has
    /// been called.
    /// </summary>
    private void UpdateCard(ShopCardData cardData)
    {
		OnClose(m_buyButton.gameObject);
        if (m_buyCallBack != null)
            m_buyCallBack(cardData);
    }

    private IEnumerator BuyCard()
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_BuyCard(m_cardData.id, m_buyCount);
        Menu_NowLoading.Instance.Deactive_Connecting();

        Menu_Header.Instance.Reload(true);

        //とりあえず選択していたソウルの情報を更新して、購入結果をだす
        var shopCardList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopCardData).GetDataAll<ShopCardData>();
        ShopCardData cardData = null;
        foreach (var card in shopCardList)
        {
            if (m_cardData.card_id == card.card_id)
            {
                cardData = card;
                break;
            }
        }

        if (m_buyCallBack != null && cardData != null)
            m_buyCallBack(cardData);

        OnCloseCompleteCallback =
            () => ScrambleDialogUtil.ShowDialog_ItemBuyResult(m_cardName + "ソウル", m_buyCount, "枚");
        OnClose(m_buyButton.gameObject);
    }
}
