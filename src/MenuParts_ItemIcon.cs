/*
 * Shows one reward or item as an icon with a quantity badge and, when tapped, pops an alert with
 * that reward's summary title and description. Each public Setup method first calls Init to reset
 * visibility, then stores a summary id and calls a private Set*Icon helper. The helpers read
 * m_SummaryId to pull the name and summary texts from ItemSummariesMasterData, so the id must be
 * set before the helper runs. Reward records, whether looked up by id, passed as master data or
 * copied from treasure-box data, are routed by reward type through SetupSwitchIcon, with the
 * numeric type doubling as the summary id. Sprites load by path under "singleassets/".
 */
using Scramble.Game.Common.Card;
using Scramble.Game.Master;
using UnityEngine;
using UnityEngine.UI;

/// <summary>報酬アイコンパーツ</summary>
public class MenuParts_ItemIcon : MonoBehaviour {
	/// <summary>
	/// Shown instead of the plain icon for cards and skins; Init hides it again on every setup.
	/// </summary>
	[Space, SerializeField] private CardView m_CardView;
	[SerializeField] private Image m_IconImage;
	/// <summary>
	/// Optional overlay used only by Icon rewards; if it is left unassigned, SetIconIcon creates
	/// one by cloning m_IconImage.
	/// </summary>
	[SerializeField] private Image m_PlayerIconImage;
	[Space, SerializeField] private GameObject m_QuantityObject;
	[SerializeField] private Text m_QuantityText;

	/// <summary>
	/// Plain name without the quantity; each Set*Icon helper writes it, and Setup calls that reach
	/// no helper leave it unchanged.
	/// </summary>
	private string m_ItemName;
	private Button m_Button;
	private bool m_ButtonPushSummary = true;
	/// <summary>
	/// Write-only switch for the badge. Single-unit rewards (cards, skins, titles, icons, treasure
	/// boxes) turn it off, and Init turns it back on.
	/// </summary>
	public bool QuantityRender { set { m_QuantityObject.SetActive(value); } }
	public string ItemName { get { return m_ItemName; } }
	/// <summary>
	/// Built from the badge text rather than a stored number: a name of Gold with the text "500"
	/// gives "Gold×500", and single-unit rewards give "name×1" even though their badge is hidden.
	/// </summary>
	public string ItemNameWithQuantity { get { return m_ItemName + "×" + m_QuantityText.text; } }

	/// <summary>
	/// Key into ItemSummariesMasterData for the name and summary templates. Setup methods write it
	/// before calling a helper, and several reward paths use the reward type number as this key.
	/// </summary>
	private int m_SummaryId = 1;
	private string m_SummaryTitle = string.Empty;
	private string m_SummaryMessage = string.Empty;

	/// <summary>
	/// Besides storing the flag, it sets raycastTarget on m_IconImage, so when the flag is off the
	/// image stops catching pointer hits for the button.
	/// </summary>
	public bool ButtonPushSummary {
		get { return m_ButtonPushSummary; }
		set {
			m_ButtonPushSummary = value;
			m_IconImage.raycastTarget = value;
		}
	}

	private void Start() {
		// Reuses a Button already on the object or adds one, then wires every click to OnPushIcon.
		m_Button = GetComponent<Button>() ?? gameObject.AddComponent<Button>();
		m_Button.onClick.AddListener(() => {
			OnPushIcon();
		});
		// Both branches push the current flag back through the setter, so raycastTarget matches
		// any value assigned before Start ran.
		if (ButtonPushSummary) {
			ButtonPushSummary = true;
		} else {
			ButtonPushSummary = false;
		}
	}

	/// <summary>
	/// Public, so it can also be called directly. It does nothing while ButtonPushSummary is false
	/// and otherwise shows the title and message on separate lines.
	/// </summary>
	public void OnPushIcon() {
		if (ButtonPushSummary) {
			AlertMessage.Instance.PlayAlert(m_SummaryTitle + "\n" + m_SummaryMessage);
		}
	}

	/// <summary>
	/// Resets shared visibility before every setup: card view off, plain icon on, player overlay
	/// off, badge on. Helpers then switch off what they don't need, so a reused component starts
	/// each new reward from this state.
	/// </summary>
	private void Init() {
		m_CardView.gameObject.SetActive(false);
		m_IconImage.gameObject.SetActive(true);

		if (m_PlayerIconImage != null) {
			m_PlayerIconImage.gameObject.SetActive(false);
		}

		QuantityRender = true;
	}

	/// <summary>
	/// Fixed summary ids per currency: 1 for stone, 2 for gold, 4 for EP and 3 for ether. The
	/// matching helper reads its name and texts under that id.
	/// </summary>
	public void SetupIconStone(int quantity = 0) {
		Init();
		m_SummaryId = 1;
		SetStoneIcon(quantity);
	}

	public void SetupIconGold(int quantity = 0) {
		Init();
		m_SummaryId = 2;
		SetGoldIcon(quantity);
	}
	/// <summary>EPはアリーナのポイントです。</summary>
	public void SetupIconEP(int quantity = 0) {
		Init();
		m_SummaryId = 4;
		SetEPIcon(quantity);
	}

	/// <summary>
	/// Card view path; the badge is hidden, so this setup takes no quantity.
	/// </summary>
	public void SetupIconWithCardMasterId(int cardMasterId) {
		Init();
		m_SummaryId = 6;
		SetCardIcon(cardMasterId);
	}

	public void SetupIconWithItemId(int itemId, int quantity = 0) {
		Init();
		m_SummaryId = 8;
		SetItemIcon(itemId, quantity);
	}

	/// <summary>
	/// SetMaterialIcon sets the summary id to 11 itself, so that id holds however this path is
	/// reached.
	/// </summary>
	public void SetupMaterialIconWithCardMasterId(int cardMasterId, int quantity = 0, int parameter = 0) {
		Init();
		m_SummaryId = 11;
		SetMaterialIcon(cardMasterId, quantity);
	}

	public void SetupIconEther(int quantity = 0) {
		Init();
		m_SummaryId = 3;
		SetEtherIcon(quantity);
	}

	/// <summary>
	/// The rarity is the lookup key into SingleAbilityMaterialsMasterData; the summary id is 17.
	/// </summary>
	public void SetupIconOrb(int rarity, int quantity = 0) {
		Init();
		m_SummaryId = 17;
		SetSingleAbilityMaterialIcon(rarity, quantity);
	}

	public void SetupIconLordPowerUp(int lordId, int quantity = 0) {
		Init();
		// Translates a lord id into its power-up material id through the master lookup, then
		// follows the same steps as the material-id setup below.
		int lordPowerUpMaterialId = LordPowerUpMaterialsMasterData.GetMasterWithLordID(lordId).id;
		m_SummaryId = 19;
		SetLordPowerUpIcon(lordPowerUpMaterialId, quantity);
	}

	public void SetupIconLordPowerUpWithLordMaterialID(int lordMaterialId, int quantity = 0) {
		Init();
		m_SummaryId = 19;
		SetLordPowerUpIcon(lordMaterialId, quantity);
	}

	public void SetupIconWithTreasureBoxId(int treasureBoxId) {
		Init();
		m_SummaryId = 16;
		SetTreasureBoxIcon(treasureBoxId);
	}

	public void SetupIconWithSkinMasterId(int skinMasterId) {
		Init();
		m_SummaryId = 23;
		SetSkinIcon(skinMasterId);
	}

	/// <summary>
	/// Copies the treasure-box reward fields into a new RewardMasterData so they go through the
	/// common reward path. A null argument returns after Init, leaving only the reset visibility.
	/// </summary>
	public void SetupIconWithTreasureBoxData(TreasureBoxData rewardData) {
		Init();
		if (rewardData == null) { return; }
		m_SummaryId = 1;
		RewardMasterData masterData = new RewardMasterData {
			master_id = rewardData.master_id,
			type = rewardData.type,
			quantity = rewardData.quantity,
			parameter1 = rewardData.parameter1,
			parameter2 = rewardData.parameter2,
		};
		m_SummaryId = rewardData.type;
		SetupIconWithRewardMasterData(masterData);
	}

	/// <summary>
	/// The same conversion as above, for skip-treasure records.
	/// </summary>
	public void SetupIconWithSkipTreasureBoxData(SkipTreasuresData rewardData) {
		Init();
		if (rewardData == null) { return; }
		m_SummaryId = 1;
		RewardMasterData masterData = new RewardMasterData {
			master_id = rewardData.master_id,
			type = rewardData.type,
			quantity = rewardData.quantity,
			parameter1 = rewardData.parameter1,
			parameter2 = rewardData.parameter2,
		};
		m_SummaryId = rewardData.type;
		SetupIconWithRewardMasterData(masterData);
	}

	/// <summary>
	/// Looks up the reward record; an unknown id returns with only Init applied.
	/// </summary>
	public void SetupIconWithRewardId(int rewardId) {
		Init();
		RewardMasterData masterData = RewardMasterData.GetMaster(rewardId);
		if (masterData == null) { return; }
		m_SummaryId = masterData.type;
		SetupIconWithRewardMasterData(masterData);
	}

	/// <summary>
	/// Central reward path. The numeric reward type becomes the summary id, and parameter2 is
	/// forwarded as the random-soul rarity.
	/// </summary>
	public void SetupIconWithRewardMasterData(RewardMasterData rewardData) {
		Init();
		if (rewardData == null) { return; }
		m_SummaryId = rewardData.type;
		SetupSwitchIcon(rewardData.type_enum, rewardData.master_id, rewardData.quantity, rewardData.parameter2);
	}

	/// <summary>
	/// Builds an icon from a type and a master id without a reward record. The cast makes the enum
	/// value the summary id, and the random-soul rarity falls back to 0.
	/// </summary>
	public void SetupWithRewardType(RewardMasterData.eRewardType rewardType, int master_id, int quantity = 1) {
		Init();
		m_SummaryId = (int)rewardType;
		SetupSwitchIcon(rewardType, master_id, quantity);
	}

	/// <summary>
	/// Gold and BuyGold share the gold icon, and ETHER and Product_Ether share the ether icon. EXP,
	/// Equip and any type without a case leave sprite, text and name as they were, with only Init's
	/// reset applied. AbilityPowerUpMaterial and LordPowerUpMaterial go through the public setups,
	/// which run Init again and replace the summary id with 17 or 19; for the former, master_id is
	/// passed as the rarity.
	/// </summary>
	private void SetupSwitchIcon(RewardMasterData.eRewardType rewardType, int master_id, int quantity, int randamSoulParam = 0) {
		switch (rewardType) {
		case RewardMasterData.eRewardType.RedStone:
			SetStoneIcon(quantity);
			break;
		case RewardMasterData.eRewardType.Gold:
		case RewardMasterData.eRewardType.BuyGold:
			SetGoldIcon(quantity);
			break;
		case RewardMasterData.eRewardType.ETHER:
		case RewardMasterData.eRewardType.Product_Ether:
			SetEtherIcon(quantity);
			break;
		case RewardMasterData.eRewardType.EP:
			SetEPIcon(quantity);
			break;
		case RewardMasterData.eRewardType.EXP:
			break;
		case RewardMasterData.eRewardType.Card:
			SetCardIcon(master_id);
			break;
		case RewardMasterData.eRewardType.Equip:
			break;
		case RewardMasterData.eRewardType.Item:
			SetItemIcon(master_id, quantity);
			break;
		case RewardMasterData.eRewardType.Title:
			SetTitleIcon(master_id);
			break;
		case RewardMasterData.eRewardType.Icon:
			SetIconIcon(master_id);
			break;
		case RewardMasterData.eRewardType.Material:
			SetMaterialIcon(master_id, quantity);
			break;
		case RewardMasterData.eRewardType.RandomSoul:
			SetRandomSoulIcon(randamSoulParam, quantity);
			break;
		case RewardMasterData.eRewardType.TreasureBox:
			SetTreasureBoxIcon(master_id);
			break;
		case RewardMasterData.eRewardType.AbilityPowerUpMaterial:
			SetupIconOrb(master_id, quantity);
			break;
		case RewardMasterData.eRewardType.LordPowerUpMaterial:
			SetupIconLordPowerUpWithLordMaterialID(master_id, quantity);
			break;
		case RewardMasterData.eRewardType.Skin:
			SetSkinIcon(master_id);
			break;
		}
	}

	/// <summary>
	/// Fixed sprite; name, title and description all come from the summary record for m_SummaryId,
	/// which is record 1 when reached through SetupIconStone.
	/// </summary>
	private void SetStoneIcon(int quantity) {
		m_IconImage.sprite = GetIconAsset("icon_item_card_0002");
		m_QuantityText.text = quantity.ToString();
		m_ItemName = ItemSummariesMasterData.GetMaster(m_SummaryId).name;
		m_SummaryTitle = ItemSummariesMasterData.GetMaster(m_SummaryId).summary_title;
		m_SummaryMessage = ItemSummariesMasterData.GetMaster(m_SummaryId).description;
	}

	private void SetGoldIcon(int quantity) {
		m_IconImage.sprite = GetIconAsset("icon_item_card_0001");
		m_QuantityText.text = quantity.ToString();
		m_ItemName = ItemSummariesMasterData.GetMaster(m_SummaryId).name;
		m_SummaryTitle = ItemSummariesMasterData.GetMaster(m_SummaryId).summary_title;
		m_SummaryMessage = ItemSummariesMasterData.GetMaster(m_SummaryId).description;

	}

	private void SetEPIcon(int quantity) {
		m_IconImage.sprite = GetIconAsset("icon_item_card_0004");
		m_QuantityText.text = quantity.ToString();
		m_ItemName = ItemSummariesMasterData.GetMaster(m_SummaryId).name;
		m_SummaryTitle = ItemSummariesMasterData.GetMaster(m_SummaryId).summary_title;
		m_SummaryMessage = ItemSummariesMasterData.GetMaster(m_SummaryId).description;
	}

	private void SetEtherIcon(int quantity) {
		m_IconImage.sprite = GetIconAsset("icon_item_card_0003");
		m_QuantityText.text = quantity.ToString();
		m_ItemName = ItemSummariesMasterData.GetMaster(m_SummaryId).name;
		m_SummaryTitle = ItemSummariesMasterData.GetMaster(m_SummaryId).summary_title;
		m_SummaryMessage = ItemSummariesMasterData.GetMaster(m_SummaryId).description;
	}

	/// <summary>
	/// Hides the plain icon and shows the card view. The summary title and description are
	/// templates filled with the card name as their first argument.
	/// </summary>
	private void SetCardIcon(int cardMasterId) {
		m_IconImage.gameObject.SetActive(false);
		m_CardView.gameObject.SetActive(true);

		var card = CardMasterData.GetMaster(cardMasterId);
		m_CardView.Setup(card, null);
		m_ItemName = card.name;
		m_QuantityText.text = "1";
		QuantityRender = false;
		m_SummaryTitle = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).summary_title, card.name);
		m_SummaryMessage = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).description, card.name);
	}

	/// <summary>
	/// The sprite path comes from the item's image_path, and the message is the item's own
	/// description rather than the summary record's.
	/// </summary>
	private void SetItemIcon(int itemMasterId, int quantity) {
		var data = ItemMasterData.GetMaster(itemMasterId);
		var image = data.image_path;
		m_IconImage.sprite = GetIconAsset(image);
		m_QuantityText.text = quantity.ToString();
		m_ItemName = data.name;
		m_SummaryTitle = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).summary_title, data.name);
		m_SummaryMessage = data.description;
	}

	/// <summary>
	/// Unlike the currency helpers, the display name itself is a summary template filled with the
	/// title's name.
	/// </summary>
	private void SetTitleIcon(int titleMasterId) {
		var titleData = TitleMasterData.GetMaster(titleMasterId);
		m_IconImage.sprite = GetIconAsset("icon_item_card_0005");
		m_ItemName = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).name, titleData.name);
		m_QuantityText.text = "1";
		QuantityRender = false;
		m_SummaryTitle = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).summary_title, titleData.name);
		m_SummaryMessage = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).description);

	}

	/// <summary>
	/// A fixed frame sprite goes on the plain icon, and the icon's own image goes on the player
	/// overlay, which is created the first time it is needed.
	/// </summary>
	private void SetIconIcon(int iconMasterId) {
		var iconData = IconMasterData.GetMaster(iconMasterId);
		m_IconImage.sprite = GetIconAsset("icon_item_card_0008");
		m_ItemName = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).name, iconData.name);
		if (iconData != null) {
			CreatePlayerIconGameObject();
			Sprite icon = GetIconAsset(iconData.image_name);
			m_PlayerIconImage.sprite = icon;
			m_PlayerIconImage.gameObject.SetActive(true);
		}
		m_QuantityText.text = "1";
		QuantityRender = false;
		m_SummaryTitle = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).summary_title, iconData.name);
		m_SummaryMessage = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).description);
	}

	/// <summary>
	/// Name, sprite path and message all come from the ability material record for this rarity;
	/// only the title uses the summary template.
	/// </summary>
	private void SetSingleAbilityMaterialIcon(int rarity, int quantity) {
		var materialData = SingleAbilityMaterialsMasterData.GetMaster(rarity);
		m_IconImage.sprite = GetIconAsset(materialData.image_path);
		m_QuantityText.text = quantity.ToString();
		m_ItemName = materialData.name;
		m_SummaryTitle = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).summary_title, materialData.name);
		m_SummaryMessage = materialData.description;
	}

	/// <summary>
	/// Same pattern as the ability material helper, keyed by lord material id.
	/// </summary>
	private void SetLordPowerUpIcon(int lordMaterialId, int quantity) {
		var materialData = LordPowerUpMaterialsMasterData.GetMaster(lordMaterialId);
		m_IconImage.sprite = GetIconAsset(materialData.image_path);
		m_QuantityText.text = quantity.ToString();
		m_ItemName = materialData.name;
		m_SummaryTitle = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).summary_title, materialData.name);
		m_SummaryMessage = materialData.description;
	}

	/// <summary>
	/// Loads the sprite through GetAsset with an explicit Sprite type from "singleassets/soul_"
	/// plus the card id, so 123 gives "singleassets/soul_123". It sets summary id 11 before reading
	/// any template, so the material summary is used whatever the caller set.
	/// </summary>
	private void SetMaterialIcon(int cardMasterId, int quantity) {
		var cardData = CardMasterData.GetMaster(cardMasterId);
		m_QuantityText.text = quantity.ToString();
		m_SummaryId = 11;
		Sprite icon = Norberex.BaseSystem.AB.AssetManager.Instance.GetAsset("singleassets/" + "soul_" + cardMasterId, typeof(Sprite)) as Sprite;
		m_IconImage.sprite = icon;
		m_ItemName = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).name, cardData.name);
		m_SummaryTitle = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).summary_title, cardData.name);
		m_SummaryMessage = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).description, cardData.name);
	}

	/// <summary>
	/// The sprite path appends the rarity to a fixed prefix: rarity 3 gives
	/// "singleassets/soul_random_10003", and the default 0 from SetupWithRewardType gives
	/// "soul_random_10000".
	/// </summary>
	private void SetRandomSoulIcon(int rarity, int quantity) {
		m_IconImage.sprite = GetIconAsset("soul_random_1000" + rarity);
		m_ItemName = ItemSummariesMasterData.GetMaster(m_SummaryId).name;
		m_QuantityText.text = quantity.ToString();
		m_SummaryTitle = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).summary_title);
		m_SummaryMessage = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).description);
	}
	/// <summary>
	/// The name comes from the treasure-box master, while the title and description come from
	/// summary record 16, which this helper sets itself.
	/// </summary>
	private void SetTreasureBoxIcon(int treasureBoxMasterId) {
		TreasureBoxMasterData master = TreasureBoxMasterData.GetWithId(treasureBoxMasterId);
		m_IconImage.sprite = GetIconAsset(master.icon_path);
		m_ItemName = master.name;
		m_QuantityText.text = "1";
		QuantityRender = false;
		m_SummaryId = 16;
		m_SummaryTitle = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).summary_title);
		m_SummaryMessage = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).description);
	}

	/// <summary>
	/// Looks up the skin, then the card it belongs to, and shows both in the card view. The name is
	/// the skin's, while the summaries use the card's name.
	/// </summary>
	private void SetSkinIcon(int skinMasterId) {
		m_IconImage.gameObject.SetActive(false);
		m_CardView.gameObject.SetActive(true);

		var skin = SkinMasterData.GetMaster(skinMasterId);
		var card = CardMasterData.GetMaster(skin.card_id);
		m_CardView.Setup(card, skin, null);
		m_ItemName = skin.name;
		m_QuantityText.text = "1";
		QuantityRender = false;
		m_SummaryTitle = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).summary_title, card.name);
		m_SummaryMessage = string.Format(ItemSummariesMasterData.GetMaster(m_SummaryId).description, card.name);
	}

	/// <summary>
	/// Every path-based sprite in this class gets the "singleassets/" prefix here.
	/// </summary>
	private Sprite GetIconAsset(string path) {
		var icon = Norberex.BaseSystem.AB.AssetManager.Instance.GetAssetSprite("singleassets/" + path);
		return icon;
	}

	/// <summary>
	/// Runs only when no overlay exists, so repeated Icon setups reuse one clone. The clone of
	/// m_IconImage is parented under it, centred with both anchors at the middle, sized 100 by 100
	/// and hidden until SetIconIcon shows it.
	/// </summary>
	private void CreatePlayerIconGameObject() {
		if (m_PlayerIconImage == null) {
			var obj = Instantiate(m_IconImage);
			obj.rectTransform.SetParent(m_IconImage.transform);
			obj.rectTransform.localPosition = Vector3.zero;
			obj.rectTransform.localScale = Vector3.one;
			obj.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
			obj.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
			obj.rectTransform.sizeDelta = new Vector2(100, 100);
			m_PlayerIconImage = obj;
			m_PlayerIconImage.gameObject.SetActive(false);
		}
	}

}
