/*
 * Drives one product row of the daily shop: Init remaps the server product code, builds a
 * DailyDetailData snapshot, fills the quantity text, spawns an item icon or card view, and styles
 * the price area for the payment currency. A tap on the buy button runs OnTapBuy, and CheckBuy
 * refreshes balances through UpdateMaterial before it tests stock, sale period, holding limit and
 * funds. Only when every check passes does the confirmation dialog open, and it reports back
 * through onBuyFinish to the callback given to Init. OnReset undoes what Init changed, so the same
 * node can be set up again with other data.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Common.Card;
using Scramble.Game.Common;
using Scramble.Game.Common.Card.Parts;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Game.Sound;
using Norberex.BaseSystem.Sound;
using Norberex.BaseSystem.AB;
using System.Collections.Generic;
using System.Linq;
using CommonLib.UI.UGUILibrary;


/// <summary>
/// デイリーショップの商品ノードコンポーネント
/// </summary>
public class DailyShopNode : ShopBaseNode
{
	[SerializeField]
	private ScrambleImage m_frameImage = null;
	/// <summary>
	/// Holds the frame sprite as it was before SetMaterial's free case replaced it, so OnReset can
	/// put it back.
	/// </summary>
	private Sprite m_frameDefaultSprite = null;
	[SerializeField]
	private Sprite[] m_frameSpriteList = null;
	[SerializeField]
	private Sprite[] m_materialSpriteList = null;
	[SerializeField]
	private MenuParts_ItemIcon m_itemIconPrefab = null;
	/// <summary>
	/// Holds the instance spawned by CreateItemIcon, so OnReset can destroy it.
	/// </summary>
	private MenuParts_ItemIcon m_itemIcon = null;
	[SerializeField]
	private Transform m_itemIconTrans = null;
	[SerializeField]
	private Button m_treasureBoxHelpButton = null;
	[SerializeField]
	private CardView m_cardPrefab = null;
	[SerializeField]
	private Transform m_cardTrans = null;
	/// <summary>
	/// Holds the instance spawned by SetCardData, so OnReset can destroy it and UpdateProduct can
	/// set it up again.
	/// </summary>
	private CardView m_cardView = null;
	[SerializeField]
	private Text m_cardCountText = null;
	[SerializeField]
	private Text m_itemCountText = null;
  [SerializeField]
  private GameObject[] m_defaultLineObjList = null;
  [SerializeField]
	private GameObject[] m_freeLineObjList = null;
	[SerializeField]
	private GameObject m_effectObj = null;


	private ItemMasterData m_masterItemData = null;
	[SerializeField]
	private string m_HaveLimitMessage = "の所持数が\n上限に達しております。";
	[SerializeField]
	private string m_HaveNotMessage = "の所持数が不足しております。";
	[SerializeField]
	private string m_PurchasedMessage = "既に購入済みです。";
	[SerializeField]
	private string m_GotMessage = "既に入手済みです。";

	private System.Action<int, ShopDailyData> m_buyCallBack = null;
	public ShopDailyData serverData { get { return m_serverData; } }

	/// <summary>
	/// Copies of the count text templates taken in Init, before the "n" placeholder is filled in;
	/// OnReset restores them so a later Init finds the placeholder again.
	/// </summary>
	private string m_initcardCountStr = string.Empty;
	private string m_inititemCountStr = string.Empty;
	private ShopDailyData m_serverData = null;

	private bool m_isDayOver = false;
	private bool m_isProductOver = false;
	private bool m_isNotEnough = false;

	/// <summary>
	/// Shared by the checks in CheckBuy and the purchase dialogs; the setup methods fill its
	/// product and material fields.
	/// </summary>
	private DailyDetailData m_detailData = null;

	/// <summary>
	/// The remap must come before DailyDetailData is built, because its constructor copies
	/// product_type and m_productRewardType casts that copy; it also changes the caller's data
	/// object.
	/// </summary>
	public void Init(ShopDailyData data, System.Action<int, ShopDailyData> buyCallBack)
	{
		if (data.product_type == 20)
		{
			data.product_type = 1;
		}
		else if (data.product_type == 14)
		{
			data.product_type = 2;
		}
		else if(data.product_type ==27 || data.product_type ==27)
		{
			data.product_type = 3;
		}

		m_materialType = data.currency_type;
		m_serverData = data;

		// When currency_type matches none of the branches below, the constructor's raw
		// currency_type is kept; SetMaterial's switch only acts on the values 0 to 3.
		m_detailData = new DailyDetailData(data,isCompensationStone);
		if (ShopCommonData.IsStone(m_materialType))
		{
			m_detailData.m_materialType = (int)MaterialList.Stone;
		}
		else if (m_materialType == 2)
		{
			m_detailData.m_materialType = (int)MaterialList.Gold;
		}
		else if (m_materialType == 22)
		{
			m_detailData.m_materialType = (int)MaterialList.Item;
		}
		m_inititemCountStr = m_itemCountText.text;
		// Every "n" in the template becomes the quantity, so a template of "×n" with quantity 3
		// gives "×3"; SetProductIcon then appends a unit.
		m_itemCountText.text = m_itemCountText.text.Replace("n", data.quantity.ToString());
		m_initcardCountStr = m_cardCountText.text;
		m_cardCountText.text = m_cardCountText.text.Replace("n", data.quantity.ToString());
		// SetProductIcon runs before SetMaterial because it appends units to the count text and
		// fills the product side of m_detailData.
		SetProductIcon(data);
		SetMaterial();
		m_buyCallBack = buyCallBack;

		// A listener is added only when the inspector wired none, and the lambda captures this
		// call's data; listeners from an earlier Init are removed first, so one tap runs OnTapBuy
		// once with the current data.
		if (m_buyButton.onClick.GetPersistentEventCount() == 0)
		{
			m_buyButton.onClick.RemoveAllListeners();
			m_buyButton.onClick.AddListener(() =>
			{
				OnTapBuy(data);
			});
		}
	}

	/// <summary>
	/// The Free, Stone and Gold values are also used as sprite indexes: Free picks
	/// m_frameSpriteList[0], and SetMaterial uses material sprites 0 and 1 for Stone and Gold.
	/// </summary>
	public enum MaterialList
	{
		Free,
		Stone,
		Gold,
		Item,
	}



	/// <summary>
	/// Chooses the display from the remapped reward type, either an item icon or, for Material, a
	/// card view. It also records the held amount, cap and unit that CheckBuy uses for its holding
	/// limit test. Types that set no held amount keep the default of -1, which makes CheckBuy skip
	/// that test.
	/// </summary>
	private void SetProductIcon(ShopDailyData data)
	{
		MenuParts_ItemIcon itemIcon = null;
		UserData userData = UserData.GetData();
		// 目当ての商品がアイテムかカードか

		RewardMasterData rewardMasterData = new RewardMasterData();
		rewardMasterData.master_id = data.master_id;
		// The type is the remapped product type, not the raw server code.
		rewardMasterData.type = m_detailData.m_productType;
		rewardMasterData.quantity = data.quantity;


		switch (m_detailData.m_productRewardType)
		{
			case RewardMasterData.eRewardType.RedStone:
			case RewardMasterData.eRewardType.Gold:
				itemIcon = CreateItemIcon(rewardMasterData);

				if (data.reward_type == RewardMasterData.eRewardType.RedStone)
				{
					m_detailData.m_productMax = ConstantMasterData.GetInt("vermillion_stone_max");
					m_detailData.m_productHave = userData.vermillion_stone;
					m_detailData.m_productUnit = "個";

					m_itemCountText.text += m_detailData.m_productUnit;
				}
				else
				{
					m_detailData.m_productMax = ConstantMasterData.GetInt("gold_max");
					m_detailData.m_productHave = userData.gold;
					m_detailData.m_productUnit = "枚";

					m_itemCountText.text += m_detailData.m_productUnit;
				}

		
				break;
			case RewardMasterData.eRewardType.Item:
				itemIcon = CreateItemIcon(rewardMasterData);
				SetItemCount(m_serverData.master_id);
				m_itemCountText.text += m_detailData.m_productUnit;
				break;
			case RewardMasterData.eRewardType.Material:
				SetCardData(rewardMasterData.master_id);
				m_itemIconTrans.gameObject.SetActive(false);
				m_cardTrans.gameObject.SetActive(true);
				m_detailData.m_productMax = ConstantMasterData.GetInt("soul_max");
				// The held soul count is the quantity of the PowerupMaterial entry for this card
				// id, or 0 if the user has none.
				UserMaterialData[] userMaterialList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMaterialData).GetDataAll<UserMaterialData>();
				UserMaterialData userMaterialData = userMaterialList.FirstOrDefault(item =>
				{
					return item.card_id == rewardMasterData.master_id &&  item.type == UserMaterialData.eType.PowerupMaterial;
				});
				m_detailData.m_productHave = (userMaterialData != null) ? userMaterialData.quantity : 0;
				m_detailData.m_productUnit = "枚";

				m_itemCountText.text += m_detailData.m_productUnit;
				break;
			case RewardMasterData.eRewardType.TreasureBox:
				itemIcon = CreateItemIcon(rewardMasterData);
				m_treasureBoxHelpButton.gameObject.SetActive(true);
				// Listeners are cleared on each setup so they do not pile up on a reused node;
				// when the box is sold out none is added and the help button stays inert.
				m_treasureBoxHelpButton.onClick.RemoveAllListeners();
				if (!m_serverData.is_sold_out)
				{
					m_treasureBoxHelpButton.onClick.AddListener(() =>
					{
						ScrambleDialogUtil.ShowDialog_ShopTreasureBoxDetail(rewardMasterData.master_id);
					});
				}
				m_detailData.m_productUnit = "個";
				m_itemCountText.text += m_detailData.m_productUnit;
				break;
			case RewardMasterData.eRewardType.AbilityPowerUpMaterial:
			case RewardMasterData.eRewardType.LordPowerUpMaterial:
				itemIcon = CreateItemIcon(rewardMasterData);
				m_detailData.m_productUnit = "個";
				m_itemCountText.text += m_detailData.m_productUnit;
			break;
			case RewardMasterData.eRewardType.ETHER:
				m_detailData.m_productMax = ConstantMasterData.GetInt("ether_max");
				m_detailData.m_productHave = userData.ether;
				itemIcon = CreateItemIcon(rewardMasterData);
				m_detailData.m_productUnit = "個";
				m_itemCountText.text += m_detailData.m_productUnit;
				break;
		}

		// Moving the icon to the first sibling draws it beneath the node's later siblings, and its
		// y position is fixed at 2.
		if (itemIcon != null)
		{
			RectTransform rectTransform = itemIcon.GetComponent<RectTransform>();

			if (rectTransform != null)
			{
				rectTransform.SetAsFirstSibling();
				rectTransform.localPosition = new Vector2(rectTransform.localPosition.x, 2);
			}
		}
	}


	/// <summary>
	/// Besides spawning the icon, it shows the icon holder, hides the card holder, and copies the
	/// item's display name into the name text.
	/// </summary>
	private MenuParts_ItemIcon CreateItemIcon(RewardMasterData data)
	{
		// The result is stored in m_itemIcon, so OnReset's destroy of m_itemIcon removes icons
		// made here.
		MenuParts_ItemIcon itemIcon = Instantiate(m_itemIconPrefab, m_itemIconTrans, false);
		m_itemIcon = itemIcon;
		if (itemIcon != null)
		{
			itemIcon.SetupIconWithRewardMasterData(data);
			itemIcon.QuantityRender = false;
			itemIcon.ButtonPushSummary = false;
			m_nameText.text = itemIcon.ItemName;
			m_itemIconTrans.gameObject.SetActive(true);
			m_cardTrans.gameObject.SetActive(false);
		}

		return itemIcon;
	}


	/// <summary>
	/// Uses the user's own card data when the card is owned, so the view shows that card's current
	/// state; otherwise it falls back to master data looked up by id.
	/// </summary>
	private void SetCardData(int cardId)
	{
		CardMasterList masterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData) as CardMasterList;
		UserCardList cardList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserCardData) as UserCardList;
		UserCardData userCardData = cardList.GetData<UserCardData>(obj =>
		{
			UserCardData ret = obj as UserCardData;
			return (cardId == ret.card_id);
		});

		bool isUserData = (userCardData != null);
		if (isUserData)
		{
			CardView cardView = Instantiate(m_cardPrefab, m_cardTrans, false);
			cardView.gameObject.SetActive(true);
			m_cardView = cardView;
			m_cardView.Setup(userCardData);
			m_nameText.text = userCardData.GetCardMaster().name;
		}
		else
		{
			CardMasterData master = masterList.Search(cardId.ToString()) as CardMasterData;

			if (master != null)
			{
				CardView cardView = Instantiate(m_cardPrefab, m_cardTrans, false);
				cardView.gameObject.SetActive(true);
				m_cardView = cardView;
				m_cardView.Setup(master);
				m_nameText.text = master.name;
			}
		}

		// Makes the card display-only: the power-up gauge stays visible and moves to y -40, the
		// limit-break gauge goes transparent, and the level is hidden. Raycasts and the button are
		// turned off so the card cannot catch taps meant for the node.
		foreach(var item in m_cardView.cardParts)
		{
			if(item is PowerUpGauge)
			{  
				PowerUpGauge powerUpGauge = item as PowerUpGauge;
				this.AllObjRayCastOff(powerUpGauge.gameObject);
				powerUpGauge.alpha = 1f;
				RectTransform rectTransform = powerUpGauge.GetComponent<RectTransform>();
				if(rectTransform != null)
				{
					rectTransform.localPosition = new Vector2(rectTransform.localPosition.x, -40);
				}
			}
            
			if(item is LimitBreakGauge)
			{
				LimitBreakGauge limitGauge = item as LimitBreakGauge;
				this.AllObjRayCastOff(limitGauge.gameObject);
				limitGauge.alpha = 0;
			}
			if(item is CardLevel)
			{
				CardLevel cardLevel = item as CardLevel;
				this.AllObjRayCastOff(cardLevel.gameObject);
				cardLevel.gameObject.SetActive(false);
			}

			Button button = m_cardView.GetComponent<Button>();
			button.interactable = false;
			Image image = m_cardView.GetComponent<Image>();
			image.raycastTarget = false;

			CardImage cardImage = m_cardView.gameObject.transform.GetComponentInChildren<CardImage>();
			if(cardImage != null)
			{
				cardImage.frameImage.raycastTarget = false;
				cardImage.image.raycastTarget = false;
				GameObject nameObj = cardImage.gameObject.transform.Find("Name").gameObject;
				if(nameObj != null)
				{
					nameObj.gameObject.SetActive(false);
				}
			}
			RectTransform rectTransformCard = m_cardView.gameObject.GetComponent<RectTransform>();
			rectTransformCard.SetAsFirstSibling();
		}
		
	}

	/// <summary>
	/// Collects descendants through the base class's GetAllObj. A Text component is only checked on
	/// objects that have no ScrambleImage.
	/// </summary>
	private void AllObjRayCastOff(GameObject parentObj)
	{
		// 子要素を取得
		var children = new List<GameObject>();	// 子要素を格納する配列
		GetAllObj(parentObj, ref children);	// 子要素を取得
		foreach (GameObject CardPartsObj in children)
		{
			ScrambleImage cfi = CardPartsObj.GetComponent<ScrambleImage>();
			if(cfi != null)
			{
				cfi.raycastTarget = false;
			}
			else
			{
				Text cText = CardPartsObj.GetComponent<Text>();
				if(cText != null)
				{
					cText.raycastTarget = false;
				}
			}   
		}
	}

  /// <summary>
  /// Puts the price into the base class's price field. It sets up the currency icon, name, held
  /// amount and unit for the payment type, and switches between the normal and free price lines.
  /// Finally it marks the node sold out when the server says so.
  /// </summary>
  private void SetMaterial()
  {
   
    price = m_serverData.price;

    m_frameDefaultSprite = m_frameImage.sprite;
    bool isFree = false;
    UserData userData = UserData.GetData();
    switch (m_detailData.m_materialType)
    {
      case (int)MaterialList.Free:
        m_frameImage.sprite = m_frameSpriteList[(int)MaterialList.Free];
        m_priceText.text = "無料!";
        isFree = true;
        break;
      case (int)MaterialList.Stone:
        m_materialIcon.sprite = m_materialSpriteList[0];
        m_detailData.m_materialName = "皇石";
        m_detailData.m_materialHave = userData.vermillion_stone;
        // With compensation stones, only the paid stone balance counts toward the price, and the
        // compensation marker is shown.
        if (isCompensationStone)
        {
          m_compensationObj.SetActive(true);
          m_detailData.m_materialName = "有償皇石";
          m_detailData.m_materialHave = userData.pay_vermillion_stone;
        }
        m_detailData.m_materialUnit = "個";

        break;
      case (int)MaterialList.Gold:
        m_materialIcon.sprite = m_materialSpriteList[1];
        m_detailData.m_materialName = "ゴールド";
        m_detailData.m_materialHave = userData.gold;
        m_detailData.m_materialUnit = "枚";
        break;
      case (int)MaterialList.Item:
        MultiDataList itemList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ItemMasterData) as MultiDataList;
        m_masterItemData = itemList.Search(m_serverData.currency_item_id.ToString()) as ItemMasterData;
        // The icon path is the item image path with "_card" removed, loaded from the sprite
        // packing asset path.
        m_detailData.m_itemIconPathName = m_masterItemData.image_path.Replace("_card", string.Empty);
        m_materialIcon.sprite = AssetManager.Instance.GetAsset("spritepackingassets/" + m_detailData.m_itemIconPathName, typeof(Sprite)) as Sprite;
        m_detailData.m_materialName = m_masterItemData.name;
        // The held amount stays 0 and the unit stays empty when the user owns none of the currency
        // item, because both are set only on a match.
        m_detailData.m_materialHave = 0;
        UserItemData[] list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();
        foreach (UserItemData item in list)
        {
          if (m_serverData.currency_item_id == item.item_id)
          {
            m_detailData.m_materialHave = item.quantity;
            if (m_serverData.currency_item_id == 5100)
            {
              m_detailData.m_materialUnit = "枚";
            }
            else
            {
              m_detailData.m_materialUnit = "個";
            }
            break;
          }
        }
        break;
    }

    m_materialIcon.gameObject.SetActive(!isFree);

    foreach (GameObject obj in m_defaultLineObjList)
    {
      obj.SetActive(!isFree);
    }
    foreach (GameObject obj in m_freeLineObjList)
    {
      obj.SetActive(isFree);
    }

    // isBuy is the flag that CheckBuy tests first.
    isBuy = !m_serverData.is_sold_out;
    if (m_serverData.is_sold_out)
    {
      SoldOutColor();
    }
	}

	/// <summary>
	/// Shows the effect object and plays the shop soul sound effect; nothing here calls it, so the
	/// owner decides when.
	/// </summary>
	public void PlayEffect()
	{
		m_effectObj.SetActive(true);
		SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.SHOP_SOUL_EFFECT));
	}

	private void OnTapBuy(ShopDailyData data)
	{
		// The name is taken from the name text at tap time; soul products get "のソウル" appended for
		// the dialogs.
		m_detailData.m_productName = m_nameText.text;
		if (data.reward_type == RewardMasterData.eRewardType.Material)
		{
			m_detailData.m_productName += "のソウル";
		}

		if (CheckBuy())
		{
			ScrambleDialogUtil.ShowDialog_ItemBuyConfirmation(data, m_detailData, onBuyFinish);
		}
	}

	/// <summary>
	/// Stops at the first failed check and shows that check's message. The order is stock, then
	/// sale period, then holding limit, then funds. UpdateMaterial runs first so the funds check
	/// uses current balances.
	/// </summary>
	private bool CheckBuy()
	{
		UpdateMaterial();

		// 販売数チェック
		if (!isBuy)
		{
			// Currency type 0 gets the "already obtained" message, and every other currency gets
			// "already purchased".
			if (m_serverData.currency_type == 0)
			{
				AlertMessage.Instance.PlayAlert(m_GotMessage);
			}
			else
			{
				AlertMessage.Instance.PlayAlert(m_PurchasedMessage);
			}

			return false;
		}

	  // 期間外チェック
	  bool overDate = RealTimeManager.LeftTimeBool((ulong)m_serverData.finished_at);
	  if (overDate)
	  {
	    AlertMessage.Instance.PlayAlert(m_buyDayLimitOverMessage);
	    return false;
	  }

	  // 購入数限界チェック
	  bool result = ((m_detailData.m_productHave + m_detailData.m_productQuantity) > m_detailData.m_productMax);
		if (m_detailData.m_productHave != -1 && result)
		{
			ScrambleDialogUtil.ShowDialog_ItemBuyFailed(m_detailData.m_productName + m_HaveLimitMessage);
			return false;
		}

		// 価格チェック
		bool isNotEr = (m_detailData.m_materialHave < m_detailData.m_materialPrice);
		if (isNotEr)
		{
			if (m_detailData.m_materialType == (int)MaterialList.Item)
			{
				ScrambleDialogUtil.ShowDialog_NotEnoughStone(m_detailData, null);
			}
			else if (m_detailData.m_materialType == (int)MaterialList.Stone)
			{
				ScrambleDialogUtil.ShowDialog_NotEnoughStone(m_detailData.m_productName,m_detailData.m_materialName, m_detailData.m_materialHave, null);
			}
			else if (m_detailData.m_materialType == (int)MaterialList.Gold)
			{
				DialogCommon dialog = ScrambleDialogUtil.ShowCommonDialog_Simple("購入確認", m_detailData.m_productName + "を購入するための\nゴールドが不足しています。", "閉じる",null,400);
				dialog.SetMessageAnchor(TextAnchor.MiddleCenter);
			}
			
			return false;
		}

		return true;
	}
	/// <summary>
	/// Passes this node's server master_id along with the data that the confirmation dialog
	/// returns.
	/// </summary>
	private void onBuyFinish(ShopDailyData data)
	{
		if (m_buyCallBack != null)
		{
			m_buyCallBack.Invoke(m_serverData.master_id, data);
		}
	}

	/// <summary>
	/// The cap starts at 99 and is replaced by max_stack when the item master exists. Held is 0
	/// unless the user owns the item. The unit becomes "枚" when the item name contains "チケット".
	/// </summary>
	private void SetItemCount(int itemId)
	{
		m_detailData.m_productUnit = "個";
		m_detailData.m_productMax = 99;
    ItemMasterData itemMaster = ItemMasterData.GetMaster(itemId);
    if (itemMaster != null)
		{
			m_detailData.m_productMax = itemMaster.max_stack;
		}

		m_detailData.m_productHave = 0;
		UserItemData[] userItemList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();
		for (int i = 0; i < userItemList.Length; i++)
		{
			if (itemId == userItemList[i].item_id)
			{
				m_detailData.m_productHave = userItemList[i].quantity;
				break;
			}
		}

		if(itemMaster != null)
		{
			if (itemMaster.name.IndexOf("チケット") != -1)
			{
				m_detailData.m_productUnit = "枚";
			}
		}
		
		
	}


	/// <summary>
	/// Returns the node to its pre-Init state for reuse. Init must have run first, or the count
	/// texts are restored to empty templates; m_detailData is left as it is until the next Init
	/// replaces it.
	/// </summary>
	public void OnReset()
	{
		m_frameImage.sprite = m_frameDefaultSprite;
		m_itemCountText.text = m_inititemCountStr;
		m_cardCountText.text = m_initcardCountStr;
		m_masterItemData = null;
		if (m_itemIcon != null)
		{
			Destroy(m_itemIcon.gameObject);
			m_itemIcon = null;
		}
		if (m_cardView != null)
		{
			Destroy(m_cardView.gameObject);
			m_cardView = null;
		}

		m_serverData = null;

		m_buyCallBack = null;
	}

  /// <summary>
  /// The base class's GetAllObj collects every descendant. Images are turned grey, and text without
  /// an image is coloured grey. The yellow rich-text tags are then stripped from the count texts,
  /// because they would otherwise keep that text yellow.
  /// </summary>
  protected override void SoldOutColor()
  {
    ScrambleImage image = this.gameObject.GetComponent<ScrambleImage>();
    if (image != null)
    {
      image.grayscaleMode = true;
    }


    List<GameObject> children = new List<GameObject>();	// 子要素を格納する配列
    GameObject icon = m_materialIcon.gameObject;
    icon.SetActive(false);
    if (m_detailData.m_isCompensationStone)
    {
      m_compensationObj.SetActive(false);
    }
    m_priceText.text = "SOLD OUT";
    GetAllObj(this.gameObject, ref children);	// 子要素を取得

    foreach (GameObject child in children)
    {
      ScrambleImage cfi = child.GetComponent<ScrambleImage>();
      if(cfi != null)
      {
        cfi.grayscaleMode = true;
      }
      else
      {
        Text text = child.GetComponent<Text>();
        if (text != null)
        {
          text.color = Color.gray;
        }
      }
    }

	  m_soldoutIconObj.SetActive(true);
	  
	  m_itemCountText.text = m_itemCountText.text.Replace("<color=yellow>",string.Empty);
	  m_itemCountText.text = m_itemCountText.text.Replace("</color>", string.Empty);

	  m_cardCountText.text = m_cardCountText.text.Replace("<color=yellow>", string.Empty);
	  m_cardCountText.text = m_cardCountText.text.Replace("</color>", string.Empty);
  }

  /// <summary>
  /// Refreshes the held amount after a purchase so the next CheckBuy uses the new count. For
  /// Material it only sets the card view up again with the owned card and leaves m_productHave
  /// unchanged.
  /// </summary>
  public void UpdateProduct()
	{
		UserData userData = UserData.GetData();
		switch (m_serverData.reward_type)
		{
			case RewardMasterData.eRewardType.RedStone:
				m_detailData.m_productHave = userData.vermillion_stone;
				if(isCompensationStone)
				{
					m_detailData.m_productHave = userData.pay_vermillion_stone;
				}
				break;
			case RewardMasterData.eRewardType.Gold:
				m_detailData.m_productHave = userData.gold;
				break;
			case RewardMasterData.eRewardType.Item:
				SetItemCount(m_serverData.master_id);
				break;
            case RewardMasterData.eRewardType.ETHER:
				m_detailData.m_productHave = userData.ether;
				break;
			case RewardMasterData.eRewardType.Material:
        UserCardList cardList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserCardData) as UserCardList;
        UserCardData userCardData = cardList.GetData<UserCardData>(obj =>
        {
          UserCardData ret = obj as UserCardData;
          return (m_serverData.master_id == ret.card_id);
        });
        if (userCardData != null)
        {
          m_cardView.Setup(userCardData);
        }
        break;
		}
	}

	/// <summary>
	/// Reads the same balances as SetMaterial but touches no visuals; an item currency the user no
	/// longer owns counts as 0.
	/// </summary>
	public void UpdateMaterial()
	{
		UserData userData = UserData.GetData();
		switch (m_detailData.m_materialType)
		{
			case (int)MaterialList.Stone:
				m_detailData.m_materialHave = userData.vermillion_stone;
				if (isCompensationStone)
				{
					m_detailData.m_materialHave = userData.pay_vermillion_stone;
				}
				break;
			case (int)MaterialList.Gold:
				m_detailData.m_materialHave = userData.gold;
				break;
			case (int)MaterialList.Item:
				m_detailData.m_materialHave = 0;
				UserItemData[] list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();
				foreach (UserItemData item in list)
				{
					if (m_serverData.currency_item_id == item.item_id)
					{
						m_detailData.m_materialHave = item.quantity;
						break;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Left empty; this node is driven through Init, UpdateProduct and UpdateMaterial instead.
	/// </summary>
	public override void UpdateView(object viewData = null)
  {
   
  }

  /// <summary>
  /// A snapshot of one product and its price, shared with the purchase dialogs. m_productHave
  /// starts at -1 so that types without a tracked held amount skip the holding limit test.
  /// </summary>
  public class DailyDetailData
	{
		public int m_materialType = 0;
		public int m_materialPrice = 0;
		public int m_materialHave = 0;
		public int m_materialItemId = 0;
		public string m_materialName = string.Empty;
		public string m_materialUnit = string.Empty;
		public int m_productType = 0;
		public string m_productName = string.Empty;
		public bool m_isCompensationStone = false;
		public int m_productHave = -1;
		public int m_productQuantity = 0;
		public int m_productMax = 0;
		public string m_productUnit = string.Empty;
		public string m_itemIconPathName = string.Empty;

		public DailyDetailData(ShopDailyData data,bool isCompensationStone)
		{
			m_materialItemId = data.currency_item_id;
			m_materialType = data.currency_type;
			m_isCompensationStone = isCompensationStone;

			m_productType = data.product_type;
			m_productQuantity = data.quantity;
			
			m_materialPrice = data.price;
	
		}

		/// <summary>
		/// Casts the stored product type, which Init has already remapped, to the reward type enum.
		/// </summary>
		public RewardMasterData.eRewardType m_productRewardType
		{ 
			get
			{
				return (RewardMasterData.eRewardType)m_productType; 
			}
		}
	}
}
