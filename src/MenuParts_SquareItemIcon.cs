/*
 * Shows a reward as a square icon or card view with a quantity badge, with no tap summary. Sprites
 * come from fields set in the Inspector and are picked through the private ItemType enum by
 * GetIconAsset, rather than loaded by path. Setup methods call Init to reset visibility and then a
 * Set*Icon helper, and SetupIconWithRewardId dispatches a reward record by its type. Names come
 * from fixed ItemSummariesMasterData ids or from item, card and skin masters.
 */
using Scramble.Game.Common.Card;
using Scramble.Game.Master;
using UnityEngine;
using UnityEngine.UI;

/// <summary>報酬アイコンパーツ</summary>
public class MenuParts_SquareItemIcon : MonoBehaviour {
	[SerializeField] private Sprite m_StoneSprite;
	[SerializeField] private Sprite m_GoldSprite;
	[SerializeField] private Sprite m_EtherSprite;
	[SerializeField] private Sprite m_EpSprite;
	[SerializeField] private Sprite m_TitleSprite;

	/// <summary>
	/// Sprites for the stamina items 1001 to 1004; SetItemIcon picks one by item id.
	/// </summary>
	[Space, SerializeField] private Sprite m_Stamina1Sprite;
	[SerializeField] private Sprite m_Stamina2Sprite;
	[SerializeField] private Sprite m_Stamina3Sprite;
	[SerializeField] private Sprite m_Stamina4Sprite;

	/// <summary>
	/// Sprites for the gacha ticket items 3001 to 3003.
	/// </summary>
	[SerializeField] private Sprite m_GachaTicket1Sprite;
	[SerializeField] private Sprite m_GachaTicket2Sprite;
	[SerializeField] private Sprite m_GachaTicket3Sprite;

	[SerializeField] private Sprite m_QuestSkipTicket;

	[SerializeField] private Sprite m_TresureBoxSprite;

	[Space, SerializeField] private CardView m_CardView;
	[SerializeField] private Image m_IconImage;

	[Space, SerializeField] private GameObject m_QuantityObject;
	[SerializeField] private Text m_QuantityText;

	private string m_ItemName;
	/// <summary>
	/// Write-only switch for the badge; card and skin helpers turn it off and Init turns it back
	/// on.
	/// </summary>
	public bool QuantityRender { set { m_QuantityObject.SetActive(value); } }

	public string ItemName {
		get { return m_ItemName; }
	}

	public string ItemNameWithQuantity {
		// Built from the badge text, so a card gives "name×1" even while its badge is hidden.
		get { return m_ItemName + "×" + m_QuantityText.text; }
	}

	/// <summary>
	/// Resets visibility before every setup so a reused component starts clean: card view off,
	/// plain icon on, badge on.
	/// </summary>
	private void Init() {
		m_CardView.gameObject.SetActive(false);
		m_IconImage.gameObject.SetActive(true);
		QuantityRender = true;
	}

	public void SetupIconStone(int quantity = 0) {
		Init();
		SetStoneIcon(quantity);
	}

	public void SetupIconGold(int quantity = 0) {
		Init();
		SetGoldIcon(quantity);
	}
	/// <summary>EPはアリーナのポイントです。</summary>
	public void SetupIconEP(int quantity = 0) {
		Init();
		SetEPIcon(quantity);
	}

	public void SetupIconWithCardMasterId(int cardMasterId) {
		Init();
		SetCardIcon(cardMasterId);
	}

	public void SetupIconWithItemId(int itemId, int quantity = 0) {
		Init();
		SetItemIcon(itemId, quantity);
	}

	public void SetupIconEther(int quantity = 0) {
		Init();
		SetEtherIcon(quantity);
	}

	/// <summary>
	/// An unknown reward id returns after Init. EXP, Equip, Title, Icon, Material and any type
	/// without a case set nothing further, so sprite, badge text and name keep their earlier
	/// values.
	/// </summary>
	public void SetupIconWithRewardId(int rewardId) {
		Init();
		RewardMasterData reward = RewardMasterData.GetMaster(rewardId);

		if (reward == null) {
			return;
		}

		switch (reward.type_enum) {
		case RewardMasterData.eRewardType.RedStone:
			SetStoneIcon(reward.quantity);
			break;
		case RewardMasterData.eRewardType.Gold:
			SetGoldIcon(reward.quantity);
			break;
		case RewardMasterData.eRewardType.ETHER:
			SetEtherIcon(reward.quantity);
			break;
		case RewardMasterData.eRewardType.EP:
			SetEPIcon(reward.quantity);
			break;
		case RewardMasterData.eRewardType.EXP:
			break;
		case RewardMasterData.eRewardType.Card:
			SetCardIcon(reward.master_id);
			break;
		case RewardMasterData.eRewardType.Equip:
			break;
		case RewardMasterData.eRewardType.Item:
			SetItemIcon(reward.master_id, reward.quantity);
			break;
		case RewardMasterData.eRewardType.Title:
		case RewardMasterData.eRewardType.Icon:
			break;
		case RewardMasterData.eRewardType.Material:
			break;
		case RewardMasterData.eRewardType.TreasureBox:
			// Treasure boxes get the shared box sprite and show reward.quantity on the badge; no
			// master id is read.
			SetTresureBoxIcon(reward.quantity);
			break;
		case RewardMasterData.eRewardType.Skin:
			SetSkinIcon(reward.master_id);
			break;
		}
	}

	/// <summary>
	/// Names come from fixed summary ids: 1 for stone, 2 for gold, 4 for EP, 3 for ether and 16 for
	/// treasure box.
	/// </summary>
	private void SetStoneIcon(int quantity) {
		m_IconImage.sprite = GetIconAsset(ItemType.Stone);
		m_QuantityText.text = quantity.ToString();
		m_ItemName = ItemSummariesMasterData.GetMaster(1).name;
	}

	private void SetGoldIcon(int quantity) {
		m_IconImage.sprite = GetIconAsset(ItemType.Gold);
		m_QuantityText.text = quantity.ToString();
		m_ItemName = ItemSummariesMasterData.GetMaster(2).name;
	}

	private void SetEPIcon(int quantity) {
		m_IconImage.sprite = GetIconAsset(ItemType.EP);
		m_QuantityText.text = quantity.ToString();
		m_ItemName = ItemSummariesMasterData.GetMaster(4).name;
	}

	private void SetEtherIcon(int quantity) {
		m_IconImage.sprite = GetIconAsset(ItemType.Ether);
		m_QuantityText.text = quantity.ToString();
		m_ItemName = ItemSummariesMasterData.GetMaster(3).name;
	}

	private void SetTresureBoxIcon(int quantity) {
		m_IconImage.sprite = GetIconAsset(ItemType.TresureBox);
		m_QuantityText.text = quantity.ToString();
		m_ItemName = ItemSummariesMasterData.GetMaster(16).name;
	}

	/// <summary>
	/// Hides the plain icon and shows the card view; the badge text is set to "1" but then hidden.
	/// </summary>
	private void SetCardIcon(int cardMasterId) {
		m_IconImage.gameObject.SetActive(false);
		m_CardView.gameObject.SetActive(true);

		var data = CardMasterData.GetMaster(cardMasterId);
		m_CardView.Setup(data, null);
		m_ItemName = data.name;
		m_QuantityText.text = "1";
		QuantityRender = false;
	}

	/// <summary>
	/// Unlike the path-based icon part, the name here is the card's, not the skin's.
	/// </summary>
	private void SetSkinIcon(int skinMasterId) {
		m_IconImage.gameObject.SetActive(false);
		m_CardView.gameObject.SetActive(true);

		var skin = SkinMasterData.GetMaster(skinMasterId);
		var card = CardMasterData.GetMaster(skin.card_id);
		m_CardView.Setup(card, skin, null);
		m_ItemName = card.name;
		m_QuantityText.text = "1";
		QuantityRender = false;
	}

	/// <summary>
	/// Maps known item ids to Inspector sprites, so 3002 shows m_GachaTicket2Sprite. Any other id
	/// leaves the previous sprite in place, while the badge and name are still updated.
	/// </summary>
	private void SetItemIcon(int itemMasterId, int quantity) {
		var master = ItemMasterData.GetMaster(itemMasterId);
		switch (master.id) {
		case 1001: m_IconImage.sprite = GetIconAsset(ItemType.Stamina1); break;
		case 1002: m_IconImage.sprite = GetIconAsset(ItemType.Stamina2); break;
		case 1003: m_IconImage.sprite = GetIconAsset(ItemType.Stamina3); break;
		case 1004: m_IconImage.sprite = GetIconAsset(ItemType.Stamina4); break;
		case 2001: m_IconImage.sprite = GetIconAsset(ItemType.QuestSkipTicket); break;
		case 3001: m_IconImage.sprite = GetIconAsset(ItemType.GachaTicket1); break;
		case 3002: m_IconImage.sprite = GetIconAsset(ItemType.GachaTicket2); break;
		case 3003: m_IconImage.sprite = GetIconAsset(ItemType.GachaTicket3); break;
		default:
			break;
		}
		m_QuantityText.text = quantity.ToString();
		m_ItemName = master.name;
	}

	/// <summary>
	/// Any ItemType without a case falls back to the stone sprite, and a sprite field left empty in
	/// the Inspector yields null.
	/// </summary>
	private Sprite GetIconAsset(ItemType itemType) {
		Sprite icon;
		switch (itemType) {
		case ItemType.Stone: icon = m_StoneSprite; break;
		case ItemType.Gold: icon = m_GoldSprite; break;
		case ItemType.Ether: icon = m_EtherSprite; break;
		case ItemType.EP: icon = m_EpSprite; break;
		case ItemType.Title: icon = m_TitleSprite; break;
		case ItemType.Stamina1: icon = m_Stamina1Sprite; break;
		case ItemType.Stamina2: icon = m_Stamina2Sprite; break;
		case ItemType.Stamina3: icon = m_Stamina3Sprite; break;
		case ItemType.Stamina4: icon = m_Stamina4Sprite; break;
		case ItemType.GachaTicket1: icon = m_GachaTicket1Sprite; break;
		case ItemType.GachaTicket2: icon = m_GachaTicket2Sprite; break;
		case ItemType.GachaTicket3: icon = m_GachaTicket3Sprite; break;
		case ItemType.QuestSkipTicket: icon = m_QuestSkipTicket; break;
		case ItemType.TresureBox: icon = m_TresureBoxSprite; break;
		default: icon = m_StoneSprite; break;
		}
		return icon;
	}

	/// <summary>
	/// Private keys that GetIconAsset maps to the Inspector sprite fields; their numbering is not
	/// used anywhere in this class.
	/// </summary>
	private enum ItemType {
		Stone,
		Gold,
		Ether,
		EP,
		Title,

		Stamina1,
		Stamina2,
		Stamina3,
		Stamina4,

		GachaTicket1,
		GachaTicket2,
		GachaTicket3,
		QuestSkipTicket,
		TresureBox
	}
}
