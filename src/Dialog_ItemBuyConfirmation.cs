/*
 * Shows a purchase confirmation dialog for five kinds of shop entries (gold, items, packs, cards
 * and daily offers) and, when the buy button is pressed, runs the matching purchase request. Each
 * Open overload fills the placeholder texts, the current and after-purchase balances and either an
 * item icon or a card view. It then adds listeners to the buy and cancel buttons and calls Init.
 * The buy listener starts a coroutine that shows the connecting overlay, calls the server API,
 * refreshes cached data where needed, invokes the caller's callback and closes the dialog. The
 * result display is stored in OnCloseCompleteCallback rather than run directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using DG.Tweening;
using Scramble.Game.Common.Card;
using Scramble.Game.Common.Card.Parts;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Norberex.BaseSystem.AB;

/// <summary>
/// 商品の購入確認ダイアログの制御クラス.
/// </summary>
public class Dialog_ItemBuyConfirmation : DialogBase {

	/// <summary>
	/// 素材一覧.
	/// </summary>
	private enum materialList {
		/// <summary>
		/// Free is 0, so it has no slot in the name and sprite arrays. Code indexes those arrays
		/// with the enum value minus one: Stone gives 0, Gold gives 1, Item gives 2.
		/// </summary>
		Free,
		Stone,
		Gold,
		Item
	}

	/// <summary>
	/// 商品一覧.
	/// </summary>
	private enum productList {
		Gold,
		ArcanaOne,
		ArcanaAll,
	}

	/// <summary>素材未所有時のテキスト.</summary>
	[SerializeField] private string m_getStr = "入手";

	/// <summary>材料購入時のテキスト.</summary>
	[SerializeField] private string m_buyStr = "購入";

	/// <summary>ダイアログ.</summary>
	[SerializeField] private Text m_titleText;
	[SerializeField] private Button m_cancelButton;
	[SerializeField] private Button m_buyButton;
	[SerializeField] private Text m_buyButtonText;
	[SerializeField] private RectTransform m_dialogTrans;
	[SerializeField] private Text m_messageText;

	/// <summary>素材.</summary>
	[SerializeField] private GameObject m_materialObj;
	[SerializeField] private Text m_haveMaterialNameText;
	/// <summary>
	/// Indexed by materialList value minus one, so element 0 is the Stone name.
	/// </summary>
	[SerializeField] private string[] m_materialNameList;
	[SerializeField] private Text m_nowMaterialText;
	[SerializeField] private Text m_nextMaterialText;
	[SerializeField] private Image m_haveMaterialIcon;
	/// <summary>
	/// Uses the same index rule as m_materialNameList, for example (int)materialList.Gold - 1 = 1.
	/// The daily overload also indexes it with its own material type minus one.
	/// </summary>
	[SerializeField] private Sprite[] m_materialSpriteList;

	/// <summary>日課商品用.材料の背景を日課の物と揃える.</summary>
	[SerializeField] private GameObject m_compensationObj;

	/// <summary>パック画像.</summary>
	[SerializeField] private ScrambleImage m_packImage;

	/// <summary>商品.</summary>
	[SerializeField] private MenuParts_ItemIcon m_productMainIcon;
	[SerializeField] private RectTransform m_productMainTrans;
	[SerializeField] private Text m_productNameText;
	[SerializeField] private GameObject m_productObj;
	[SerializeField] private Text m_haveProductNameText;
	[SerializeField] private Image m_haveProductIcon;
	[SerializeField] private Text m_nowProductText;
	[SerializeField] private Text m_nextProductText;

	/// <summary>カード.</summary>
	[SerializeField] private CardView m_cardPrefab;
	/// <summary>
	/// Set by SetCardData, and InitCardView then reads it to hide parts of the card.
	/// </summary>
	private CardView m_cardView;


	/// <summary> 通常用）商品表示がないときのcanvasの高さ.</summary>
	[SerializeField] private float m_notProductObjHeight = 740f;
	/// <summary> 日課用）商品表示がないときのcanvasの高さ.</summary>
	[SerializeField] private float m_notObjHeight = 640f;

	/// <summary>素材、アイテム,カードの表示サイズ（文字を含む）.</summary>
	[SerializeField] private float m_defaultIconSize = 1.5f;
	/// <summary>
	/// Applied to m_productMainTrans in place of m_defaultIconSize whenever a card view is shown
	/// there.
	/// </summary>
	[SerializeField] private float m_cardIconSize = 1.3f;
	/// <summary> カードの位置のY座標の調整値.</summary>
	[SerializeField] private float m_cardAdjustmentHeight = -190f;

	/// <summary>
	/// 開始処理.
	/// </summary>
	private void Start() {

	}

	/// <summary>
	/// 開く（購入商品リストから）.
	/// </summary>
	/// <param name="data">購入商品のデータ</param>
	/// <param name="haveStone">所持皇石</param>
	/// <param name="haveGold">所持ゴールド</param>
	public void Open(ShopGoldData data, int haveStone, int haveGold, Action callback = null) {
		// Replace works on the text as it currently stands, so the placeholder "素材名" in the
		// message template is consumed here. Example: a price of 1200 gives "皇石1,200個".
		m_messageText.text = m_messageText.text.Replace("素材名", "皇石" + string.Format("{0:#,0}", data.stone_price) + "個");
		m_haveMaterialNameText.text = m_haveMaterialNameText.text.Replace("素材名", m_materialNameList[(int)materialList.Stone - 1]);
		m_nowMaterialText.text = string.Format("{0:#,0}", haveStone) + "個";
		// The balance after purchase is not clamped, so a price above the holding shows a negative
		// number.
		m_nextMaterialText.text = string.Format("{0:#,0}", haveStone - data.stone_price) + "個";
		m_haveMaterialIcon.sprite = m_materialSpriteList[(int)materialList.Stone - 1];
		m_productNameText.text = data.name;
		// The holdings label uses its own template, so "素材名" there is replaced with the currency
		// name.
		m_haveProductNameText.text = m_haveProductNameText.text.Replace("素材名", "ゴールド");
		// The icon is instantiated as a child of m_productMainTrans, and the scale set on that
		// parent below enlarges it along with its text.
		MenuParts_ItemIcon mainIcon = Instantiate<MenuParts_ItemIcon>(m_productMainIcon, m_productMainTrans, false);
		mainIcon.SetupIconGold(0);
		mainIcon.QuantityRender = false;
		mainIcon.ButtonPushSummary = false;
		m_productMainTrans.localScale = new Vector2(m_defaultIconSize, m_defaultIconSize);
		m_nowProductText.text = string.Format("{0:#,0}", haveGold) + "枚";

		// The cap comes from the server constant "gold_max", stored as a string and parsed with
		// int.Parse.
		ConstantMasterData constMater = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("gold_max") as ConstantMasterData;
		int nextGold = haveGold + data.golds + data.extra_golds;
		int maxGold = int.Parse(constMater.value);
		// The displayed gold after purchase is capped at the limit. Example: holding 9,990,000,
		// buying 20,000 with a cap of 9,999,999 shows 9,999,999.
		if (nextGold >= maxGold) {
			nextGold = maxGold;
		}

		m_nextProductText.text = string.Format("{0:#,0}", nextGold) + "枚";
		m_haveProductIcon.sprite = AssetManager.Instance.GetAsset("spritepackingassets/icon_item_0001", typeof(Sprite)) as Sprite;
		// The data and callback are captured by the lambda, so the coroutine always buys the entry
		// this dialog was opened with.
		m_buyButton.onClick.AddListener(() => StartCoroutine(BuyGoldAPI(data, callback)));
		m_cancelButton.onClick.AddListener(() => OnClose(m_cancelButton.gameObject));

		Init();
	}

	/// <summary>
	/// 開く（アイテム）.
	/// </summary>
	/// <param name="data">購入アイテムのデータ</param>
	/// <param name="haveStone">所持皇石</param>
	/// <param name="haveitem">所持アイテム</param>
	public void Open(ShopItemData data, int haveStone, int haveitem, Action buyCallBack = null) {
		// Currency type 24 switches both labels to "有償皇石" and shows the compensation background.
		// Every other value uses the Stone name from m_materialNameList.
		if (data.currency_type == 24) {
			m_compensationObj.SetActive(true);
			m_messageText.text = m_messageText.text.Replace("素材名", "有償皇石" + string.Format("{0:#,0}", data.stone_price) + "個");
			m_haveMaterialNameText.text = m_haveMaterialNameText.text.Replace("素材名", "有償皇石");
		} else {
			m_messageText.text = m_messageText.text.Replace("素材名", "皇石" + string.Format("{0:#,0}", data.stone_price) + "個");
			m_haveMaterialNameText.text = m_haveMaterialNameText.text.Replace("素材名", m_materialNameList[(int)materialList.Stone - 1]);
		}
		m_nowMaterialText.text = string.Format("{0:#,0}", haveStone) + "個";
		m_nextMaterialText.text = string.Format("{0:#,0}", haveStone - data.stone_price) + "個";
		m_haveMaterialIcon.sprite = m_materialSpriteList[(int)materialList.Stone - 1];
		m_productNameText.text = data.name;
		m_haveProductNameText.text = m_haveProductNameText.text.Replace("素材名", "アイテム");
		MenuParts_ItemIcon mainIcon = Instantiate<MenuParts_ItemIcon>(m_productMainIcon, m_productMainTrans, false);
		mainIcon.SetupIconWithItemId(data.item_id, 0);
		mainIcon.QuantityRender = false;
		mainIcon.ButtonPushSummary = false;
		m_productMainTrans.localScale = new Vector2(m_defaultIconSize, m_defaultIconSize);
		m_nowProductText.text = string.Format("{0:#,0}", haveitem) + "個";

		int nextItem = haveitem + data.item_count;
		// Used as the stack limit when the item has no master entry.
		int maxItem = 99;
		ItemMasterData itemData = ItemMasterData.GetMaster(data.item_id);
		if (itemData != null) {
			maxItem = itemData.max_stack;
		}
		// Example: holding 95, buying 10, with max_stack 99 shows 99 rather than 105.
		if (nextItem >= maxItem) {
			nextItem = maxItem;
		}
		m_nextProductText.text = nextItem + "個";
		m_haveProductIcon.sprite = AssetManager.Instance.GetAsset("spritepackingassets/icon_item_" + data.item_id, typeof(Sprite)) as Sprite;
		m_buyButton.onClick.AddListener(() => StartCoroutine(BuyItemAPI(data, buyCallBack)));
		m_cancelButton.onClick.AddListener(() => OnClose(m_cancelButton.gameObject));

		Init();
	}

	/// <summary>
	/// 開く（パック）.
	/// </summary>
	/// <param name="data">購入パックのデータ</param>
	/// <param name="limitCount">限定パック購入回数</param>
	/// <param name="haveStone">所持皇石</param>
	public void Open(ShopPackData data, int limitCount, int haveStone , bool isLimitOver, Action callback = null) {
		if (data.currency_type == 24) {
			m_messageText.text = m_messageText.text.Replace("素材名", "有償皇石" + string.Format("{0:#,0}", data.stone_price) + "個");
			m_haveMaterialNameText.text = m_haveMaterialNameText.text.Replace("素材名", "有償皇石");
		} else {
			m_messageText.text = m_messageText.text.Replace("素材名", "皇石" + string.Format("{0:#,0}", data.stone_price) + "個");
			m_haveMaterialNameText.text = m_haveMaterialNameText.text.Replace("素材名", m_materialNameList[(int)materialList.Stone - 1]);
		}
		// Done as a separate step here, so a non-24 pack explicitly hides the compensation
		// background, whereas the item overload only ever turns it on.
		m_compensationObj.SetActive(data.currency_type == 24);
		m_packImage.gameObject.SetActive(true);
		m_packImage.sprite = AssetManager.Instance.GetAsset("singleassets/" + data.image_path, typeof(Sprite)) as Sprite;
		m_nowMaterialText.text = string.Format("{0:#,0}", haveStone) + "個";
		m_nextMaterialText.text = string.Format("{0:#,0}", haveStone - data.stone_price);
		m_productNameText.text = data.name;

		// A limitCount of -1 or lower means there is no purchase limit. The product row is then
		// hidden and the dialog shrinks to m_notProductObjHeight.
		if (limitCount > -1) {
			m_haveProductIcon.sprite = AssetManager.Instance.GetAsset("spritepackingassets/icon_item_0007", typeof(Sprite)) as Sprite;
			m_haveProductNameText.text = "限定パック購入回数";
			m_nowProductText.text = limitCount + "回";
			// Shows the remaining count after this purchase. Example: 3 left shows "3回" now and
			// "2回" next.
			m_nextProductText.text = limitCount - 1 + "回";
		} else {
			m_productObj.SetActive(false);
			m_dialogTrans.sizeDelta = new Vector2(m_dialogTrans.GetWidth(), m_notProductObjHeight);
		}
		m_buyButton.onClick.AddListener(() => StartCoroutine(BuyPackAPI(data, isLimitOver ,callback)));
		m_cancelButton.onClick.AddListener(() => OnClose(m_cancelButton.gameObject));

		Init();
	}

	/// <summary>
	/// 開く(カードショップ)
	/// </summary>
	public void Open(ShopCardData data, string cardName, int cardCount, string materialName, int materialCount, Action<ShopCardData> callback = null) {
		// These defaults stay in effect when materialName matches neither branch: zero held, the
		// Gold sprite and no unit suffix.
		int haveMaterial = 0;
		materialList matCurrencyType = materialList.Gold;
		string currencyUnit = string.Empty;
		UserData userData = UserData.GetData();

		//材料の名前で分ける
		if (materialName == "ゴールド") {
			//ゴールド（購入表示形式：枚）
			haveMaterial = userData.gold;
			matCurrencyType = materialList.Gold;
			currencyUnit = "枚";
		} else if (materialName == "皇石") {
			//皇石（購入表示形式:個）
			haveMaterial = userData.vermillion_stone;
			matCurrencyType = materialList.Stone;
			currencyUnit = "個";
		}
		// Gold maps to sprite index 1 and Stone to index 0.
		m_haveMaterialIcon.sprite = m_materialSpriteList[((int)matCurrencyType) - 1];
		m_haveMaterialNameText.text = m_haveMaterialNameText.text.Replace("素材名", materialName);
		m_nowMaterialText.text = string.Format("{0:#,0}", haveMaterial) + currencyUnit;
		m_nextMaterialText.text = string.Format("{0:#,0}", haveMaterial - materialCount) + currencyUnit;
		m_messageText.text = m_messageText.text.Replace("素材名", materialName + string.Format("{0:#,0}", materialCount) + currencyUnit);

		m_productNameText.text = cardName;
		// The card is placed in the product area. SetCardData already hides the product row and
		// resizes the dialog; the next two lines repeat that.
		SetCardData(data.card_id);
		m_productObj.SetActive(false);
		m_dialogTrans.sizeDelta = new Vector2(m_dialogTrans.GetWidth(), m_notProductObjHeight);

		// cardCount is passed to the API as the purchase quantity and to the result dialog.
		m_buyButton.onClick.AddListener(() => StartCoroutine(BuyCardAPI(data, cardCount, cardName, callback)));
		m_cancelButton.onClick.AddListener(() => OnClose(m_cancelButton.gameObject));

		Init();
	}

	/// <summary>
	/// 開く（日替わり）.
	/// </summary>
	/// <param name="data">購入日替わりデータ</param>
	public void Open(ShopDailyData data, DailyShopNode.DailyDetailData detailData, Action<ShopDailyData> buyCallBack = null) {
		// Material type 0 means a free offer. The type also selects the icon: 3 loads an item
		// sprite by path, and any other value indexes m_materialSpriteList by type minus one.
		var isFree = (detailData.m_materialType == 0);
		if (!isFree) {
			if (detailData.m_materialType == 3) {
				m_haveMaterialIcon.sprite = AssetManager.Instance.GetAsset("spritepackingassets/" + detailData.m_itemIconPathName, typeof(Sprite)) as Sprite;
			} else {
				m_haveMaterialIcon.sprite = m_materialSpriteList[detailData.m_materialType - 1];
			}
			m_haveMaterialNameText.text = m_haveMaterialNameText.text.Replace("素材名", detailData.m_materialName);
			m_nowMaterialText.text = string.Format("{0:#,0}", detailData.m_materialHave) + detailData.m_materialUnit;
			m_nextMaterialText.text = string.Format("{0:#,0}", detailData.m_materialHave - detailData.m_materialPrice) + detailData.m_materialUnit;
			// The placeholder is replaced with the material name, price and unit, for example name
			// + "500" + unit.
			m_messageText.text = m_messageText.text.Replace("素材名", detailData.m_materialName + string.Format("{0:#,0}", detailData.m_materialPrice) + detailData.m_materialUnit);
			m_compensationObj.SetActive(detailData.m_isCompensationStone);
			m_haveProductNameText.text = m_haveProductNameText.text.Replace("素材名", detailData.m_productName);
			m_nowProductText.text = string.Format("{0:#,0}", detailData.m_productHave) + detailData.m_productUnit;
			m_nextProductText.text = string.Format("{0:#,0}", detailData.m_productHave + detailData.m_productQuantity) + detailData.m_productUnit;
		} else {
			// In the free path the material row is reused to show the product holdings. The buy
			// wording (m_buyStr) in the title, button and message is swapped for the get wording
			// (m_getStr). This runs after "素材名" is replaced with "無料", so it only changes the
			// remaining template text.
			m_messageText.text = m_messageText.text.Replace("素材名", "無料");
			m_productObj.SetActive(false);
			m_dialogTrans.sizeDelta = new Vector2(m_dialogTrans.GetWidth(), m_notProductObjHeight);
			m_haveMaterialNameText.text = m_haveMaterialNameText.text.Replace("素材名", detailData.m_productName);
			m_nowMaterialText.text = string.Format("{0:#,0}", detailData.m_productHave) + detailData.m_productUnit;
			m_nextMaterialText.text = string.Format("{0:#,0}", detailData.m_productHave + detailData.m_productQuantity) + detailData.m_productUnit;
			m_titleText.text = m_titleText.text.Replace(m_buyStr, m_getStr);
			m_buyButtonText.text = m_buyButtonText.text.Replace(m_buyStr, m_getStr);
			m_messageText.text = m_messageText.text.Replace(m_buyStr, m_getStr);
		}

		// Built only to describe the reward for the item icon and to carry master_id into
		// SetCardData. It is not stored in any pool.
		RewardMasterData rewMasterData = new RewardMasterData();
		rewMasterData.master_id = data.master_id;
		rewMasterData.type = data.product_type;
		rewMasterData.quantity = data.quantity;

		// Chooses the icon beside the product holdings. Material shows a card instead, and hides
		// the product row. TreasureBox and the two power-up materials also hide the product row.
		// For free offers of those kinds, the material row is hidden too, and the dialog shrinks
		// further to m_notObjHeight.
		switch (data.reward_type) {
			case RewardMasterData.eRewardType.RedStone:
				m_haveProductIcon.sprite = AssetManager.Instance.GetAsset("spritepackingassets/icon_item_0002", typeof(Sprite)) as Sprite;
				break;
			case RewardMasterData.eRewardType.Gold:
				m_haveProductIcon.sprite = AssetManager.Instance.GetAsset("spritepackingassets/icon_item_0001", typeof(Sprite)) as Sprite;
				break;
			case RewardMasterData.eRewardType.ETHER:
				m_haveProductIcon.sprite = AssetManager.Instance.GetAsset("spritepackingassets/icon_item_0003", typeof(Sprite)) as Sprite;
				break;
			case RewardMasterData.eRewardType.Item:
				m_haveProductIcon.sprite = AssetManager.Instance.GetAsset("spritepackingassets/icon_item_" + data.master_id, typeof(Sprite)) as Sprite;
				break;
			case RewardMasterData.eRewardType.Material:
				SetCardData(rewMasterData.master_id);
				m_productObj.SetActive(false);
				m_dialogTrans.sizeDelta = new Vector2(m_dialogTrans.GetWidth(), m_notProductObjHeight);
				if (isFree) {
					m_materialObj.SetActive(false);
					m_dialogTrans.sizeDelta = new Vector2(m_dialogTrans.GetWidth(), m_notObjHeight);
				}
				break;
			case RewardMasterData.eRewardType.TreasureBox:
			case RewardMasterData.eRewardType.AbilityPowerUpMaterial:
			case RewardMasterData.eRewardType.LordPowerUpMaterial:
				m_productObj.SetActive(false);
				m_dialogTrans.sizeDelta = new Vector2(m_dialogTrans.GetWidth(), m_notProductObjHeight);
				if (isFree) {
					m_materialObj.SetActive(false);
					m_dialogTrans.sizeDelta = new Vector2(m_dialogTrans.GetWidth(), m_notObjHeight);
				}
				break;
		}

		// Material is skipped because SetCardData has already placed a card view under
		// m_productMainTrans and scaled it for cards.
		if (data.reward_type != RewardMasterData.eRewardType.Material) {
			MenuParts_ItemIcon mainIcon = Instantiate<MenuParts_ItemIcon>(m_productMainIcon, m_productMainTrans, false);
			mainIcon.SetupIconWithRewardMasterData(rewMasterData);
			mainIcon.QuantityRender = false;
			mainIcon.ButtonPushSummary = false;
			m_productMainTrans.localScale = new Vector2(m_defaultIconSize, m_defaultIconSize);
		}

		m_productNameText.text = detailData.m_productName;
		// A quantity above one is appended to the name. Example: name "X", quantity 3, unit "個"
		// gives "X3個".
		if (data.quantity > 1) {
			m_productNameText.text = detailData.m_productName + data.quantity + detailData.m_productUnit;
		}

		// The product quantity from detailData, not data.quantity, is passed on as the count for
		// the result display.
		m_buyButton.onClick.AddListener(() => StartCoroutine(BuyDailyAPI(data, detailData.m_productName, detailData.m_productQuantity, isFree, buyCallBack)));
		m_cancelButton.onClick.AddListener(() => OnClose(m_cancelButton.gameObject));
		Init();
	}

	/// <summary>
	/// Places a card view for cardId in the product area. It prefers the user's own card record, so
	/// owned state is shown. Otherwise it falls back to the card master entry, looked up by the id
	/// as a string.
	/// </summary>
	private void SetCardData(int cardId) {
		CardMasterList cardMasterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData) as CardMasterList;
		UserCardList userCardList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserCardData) as UserCardList;
		UserCardData userCardData = userCardList.GetData<UserCardData>(delegate (AbstractData obj) {
			UserCardData data = obj as UserCardData;
			return cardId == data.card_id;
		});

		if (userCardData != null) {
			CardView cardView = Instantiate(m_cardPrefab, m_productMainTrans, false);
			cardView.gameObject.SetActive(true);
			RectTransform rectTransform = cardView.gameObject.GetComponent<RectTransform>();
			// Only Y is changed, to m_cardAdjustmentHeight, so the card sits lower inside the
			// scaled product area.
			rectTransform.localPosition = new Vector2(rectTransform.localPosition.x, m_cardAdjustmentHeight);
			m_cardView = cardView;
			m_cardView.Setup(userCardData, null, false);
		} else {
			// ない場合カードマスターデータをつくるしかない
			CardMasterData cardMaster = cardMasterList.Search(cardId.ToString()) as CardMasterData;
			if (cardMaster != null) {
				CardView cardView = Instantiate(m_cardPrefab, m_productMainTrans, false);
				cardView.gameObject.SetActive(true);
				RectTransform rectTransform = cardView.gameObject.GetComponent<RectTransform>();
				rectTransform.localPosition = new Vector2(rectTransform.localPosition.x, m_cardAdjustmentHeight);
				m_cardView = cardView;
				m_cardView.Setup(cardMaster, null);
			}
		}

		// Runs whichever branch produced the card, replacing the item icon scale with the card
		// scale.
		m_productMainTrans.localScale = new Vector2(m_cardIconSize, m_cardIconSize);
		InitCardView();
		m_productObj.SetActive(false);
		m_dialogTrans.sizeDelta = new Vector2(m_dialogTrans.GetWidth(), m_notProductObjHeight);
	}

	/// <summary>
	/// Strips the card view down for display only. The limit break gauge becomes invisible, the
	/// level is hidden, the card's button is disabled so it cannot be pressed, and the "Name" child
	/// under CardImage is hidden.
	/// </summary>
	private void InitCardView() {
		foreach (AbstractCardParts obj in m_cardView.cardParts) {
			if (obj is LimitBreakGauge) {
				LimitBreakGauge gauge = obj as LimitBreakGauge;
				gauge.alpha = 0.0f;
			}
			if (obj is CardLevel) {
				CardLevel level = obj as CardLevel;
				level.gameObject.SetActive(false);
			}
		}

		Button cardButton = m_cardView.gameObject.transform.GetComponent<Button>();
		cardButton.interactable = false;

		CardImage cardImage = m_cardView.gameObject.transform.GetComponentInChildren<CardImage>();
		if (cardImage != null) {
			//名前を表示させない
			GameObject name = cardImage.gameObject.transform.Find("Name").gameObject;
			if (name != null) {
				name.gameObject.SetActive(false);
			}
		}
	}


	/// <summary>
	/// ゴールドAPI処理PATH01
	/// </summary>
	/// <param name="data">データ</param>
	private IEnumerator BuyGoldAPI(ShopGoldData data, Action callback = null) {

		// Stored on the dialog rather than run here. It reloads the header and plays the gold
		// effect with golds plus extra_golds, the same total used for the preview.
		OnCloseCompleteCallback = () => {
			//右上メニュー最新化
			Menu_Header.Instance.Reload(true);
			Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.GOLD, Vector2.zero, data.golds + data.extra_golds);
		};

		Menu_NowLoading.Instance.Setup_Connecting();
		// The coroutine waits for the request before hiding the overlay, so the callback and close
		// come after the server response.
		yield return Apis.Api_BuyGold(data.id);
		Menu_NowLoading.Instance.Deactive_Connecting(true);

		if (callback != null) {
			callback.Invoke();
		}
		OnClose(m_buyButton.gameObject);
	}

	/// <summary>
	/// アイテムAPI処理		商品名（購入数）
	/// </summary>
	/// <param name="data">データ</param>
	private IEnumerator BuyItemAPI(ShopItemData data, Action buyCallBack = null) {
		// Stored for later. It shows a result dialog with the item name and count instead of the
		// header effect used for gold.
		OnCloseCompleteCallback = () => {
			//エフェクトを控えめにして通常ダイアログ演出
			ScrambleDialogUtil.ShowDialog_ItemBuyResult(data.name, data.item_count);
		};

		Menu_NowLoading.Instance.Setup_Connecting();
		yield return Apis.Api_BuyItem(data.id);
		// Refetches the item list after buying, so cached holdings match the server before the
		// header reload and the callback.
		yield return Apis.Api_GetItem();
		Menu_NowLoading.Instance.Deactive_Connecting(true);
		Menu_Header.Instance.Reload(true);

		if (buyCallBack != null) {
			buyCallBack.Invoke();
		}
		OnClose(m_buyButton.gameObject);
	}

	/// <summary>
	/// パックAPI処理		商品名（購入回数）
	/// </summary>
	/// <param name="data">データ</param>
	private IEnumerator BuyPackAPI(ShopPackData data, bool isLimitOver , Action callback = null) {

		OnCloseCompleteCallback = () => {
			// Passes isLimitOver from Open through to the result dialog.
			ScrambleDialogUtil.ShowDialog_ItemBuyResult(data.name, isLimitOver);
		};

		Menu_NowLoading.Instance.Setup_Connecting();
		yield return Apis.Api_BuyLimit(data.id);
		Menu_NowLoading.Instance.Deactive_Connecting(true);
		Menu_Header.Instance.Reload(true);

		if (callback != null) {
			callback.Invoke();
		}
		// Sends an analytics event named "pack_id" plus the pack id, with the stone price as its
		// value, after the callback has run.
		MetapsAnalyticsScript.TrackEvent("pack_id" + data.id, data.stone_price.ToString());
		OnClose(m_buyButton.gameObject);
	}

	/// <summary>
	/// カードAPI処理		商品名（購入数）
	/// </summary>
	/// <param name="data">データ</param>
	private IEnumerator BuyCardAPI(ShopCardData data, int buyCount, string cardName, Action<ShopCardData> callback) {

		// The result uses "枚" as the unit for the cards bought.
		OnCloseCompleteCallback = () => {
			ScrambleDialogUtil.ShowDialog_ItemBuyResult(cardName, buyCount, "枚");
		};

		Menu_NowLoading.Instance.Setup_Connecting();
		// A fixed one-second wait is made after the overlay appears and before the purchase
		// request.
		yield return new WaitForSeconds(1.0f);

		yield return Apis.Api_BuyCard(data.id, buyCount);
		// Card purchases refresh the materials data instead of items.
		yield return Apis.Api_GetMaterials();
		Menu_NowLoading.Instance.Deactive_Connecting(true);
		Menu_Header.Instance.Reload(true);

		// Finds the refreshed shop entry for the same card_id in the pool. The callback gets that
		// updated entry, and is skipped entirely when none matches.
		ShopCardData[] shopCardList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopCardData).GetDataAll<ShopCardData>();
		ShopCardData cardData = null;
		foreach (ShopCardData d in shopCardList) {
			if (d.card_id == data.card_id) {
				cardData = d;
				break;
			}
		}
		if (callback != null && cardData != null) {
			callback.Invoke(cardData);
		}
		OnClose(m_cancelButton.gameObject);
	}

	/// <summary>
	/// 日替わりAPI処理		商品名（購入数）
	/// </summary>
	/// <param name="data">データ</param>
	private IEnumerator BuyDailyAPI(ShopDailyData data, string productName, int productCount, bool isFree, Action<ShopDailyData> buyCallBack) {
		// The result display depends on the reward type. Stone and Gold play the header point
		// effect with the bought quantity, while ETHER, Item and the materials show a result
		// dialog. TreasureBox falls to default and shows nothing.
		OnCloseCompleteCallback = () => {
			switch (data.reward_type) {
				case RewardMasterData.eRewardType.RedStone:
					Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.STONE, Vector2.zero, productCount);
					break;
				case RewardMasterData.eRewardType.Gold:
					Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.GOLD, Vector2.zero, productCount);
					break;
				case RewardMasterData.eRewardType.ETHER:
					ScrambleDialogUtil.ShowDialog_ItemBuyResult(productName, productCount, "個");
					break;
				case RewardMasterData.eRewardType.Item:
					ScrambleDialogUtil.ShowDialog_ItemBuyResult(productName, productCount);
					break;
				case RewardMasterData.eRewardType.Material:
					ScrambleDialogUtil.ShowDialog_ItemBuyResult(productName, productCount, "枚", isFree);
					break;
				case RewardMasterData.eRewardType.AbilityPowerUpMaterial:
				case RewardMasterData.eRewardType.LordPowerUpMaterial:
					ScrambleDialogUtil.ShowDialog_ItemBuyResult(productName, productCount, "個", isFree);
					break;
				default:
					break;
			}
		};

		Menu_NowLoading.Instance.Setup_Connecting();
		yield return Apis.Api_BuyDaily(data.id);
		// Materials are refetched only for Material rewards. Items are refetched for every reward
		// type.
		if (data.reward_type == RewardMasterData.eRewardType.Material) {
			//カード(物質)なら
			yield return Apis.Api_GetMaterials();
		}
		yield return Apis.Api_GetItem();
		Menu_Header.Instance.Reload(true);
		Menu_NowLoading.Instance.Deactive_Connecting(true);

		// Looks up the refreshed entry by id. Unlike the card flow, the callback is still invoked
		// with null when there is no match or the list is empty.
		ShopDailyData[] shopDailyList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopDailyData).GetDataAll<ShopDailyData>();
		ShopDailyData newData = null;
		if (shopDailyList != null && shopDailyList.Length > 0) {
			foreach (ShopDailyData d in shopDailyList) {
				if (data.id == d.id) {
					newData = d;
					break;
				}
			}
		}

		if (buyCallBack != null) {
			buyCallBack.Invoke(newData);
		}
		OnClose(m_cancelButton.gameObject);
	}
}
