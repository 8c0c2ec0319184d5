/*
 * Builds a shop list entry for a limited pack. Init copies the pack's name, description, price,
 * sale state, remaining purchases and end time into the node and wires the buy and help buttons.
 * It then creates either one banner image or a row-sized grid of item icons. The first Init also
 * works out whether buying would push any granted resource or item past its cap. The second Init
 * takes optional stone data that switches the price to real money, and it always builds item
 * icons. UpdateView runs only after either Init has set m_isInit, and it refreshes the
 * remaining-time text and the buy flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Game.SortieReady.Top;
using System.Linq;
using Norberex.BaseSystem.AB;

using System;
using Scramble.Lib.Util;
using Scramble.Lib.Device;
using CommonLib.UI.UGUILibrary;

public class ShopLimitNode : ShopBaseNode
{
	public void Init(ShopPackData data, Action<ShopPackData, ShopLimitNode> callback)
	{
		// Currency type 26 marks a real-money pack. It is tested again below to swap the stone
		// price for the yen price and product id.
		this.m_materialType = data.currency_type;
		this.m_compensationObj.SetActive(this.isCompensationStone);
		this.isSale = data.is_sale;
		this.CheckNewBadge(data.id, ShopBaseNode.BadgeList.Pack);
		// Purchases left are the limit minus purchases made, so a limit of 3 with 1 bought leaves
		// 2. An unlimited limit of -1 gives a negative value here.
		this.saleRemainCount = data.buy_limit - (int)data.user_bought_count;
		this.price = data.stone_price;
		this.limitTime = (long)data.finished_at;
		this.m_nameText.text = data.name;
		this.m_descriptionText.text = data.description;
		// The server text carries literal backslash-n sequences, and this turns them into real
		// line breaks.
		this.m_descriptionText.text = this.m_descriptionText.text.Replace("\\n", "\n");
		// The delegate captures both the pack and this node, so the callback learns which entry
		// was pressed.
		this.m_buyButton.onClick.AddListener(delegate
		{
			callback(data, this);
		});
		this.isMoney = (data.currency_type == 26);
		if (this.isMoney)
		{
			this.price = data.yen;
			this.productId = data.productId;
		}
		this.m_priceText.color = ((!this.isSale) ? Color.white : Color.yellow);
		this.m_circleText.color = ((!this.isSale) ? Color.white : Color.yellow);
		this.m_helpButton.onClick.AddListener(delegate
		{
			ScrambleDialogUtil.ShowDialog_PackDetail(data);
		});
		this.m_helpButton.gameObject.SetActive(data.details != null && data.details.Length > 0);
		// A banner image path takes precedence over building individual item icons.
		if (!string.IsNullOrEmpty(data.image_path))
		{
			this.CreateBannerIcon(data);
		}
		else
		{
			this.CreatePackIcons(data);
		}
		// This is an exact zero test, so an unlimited pack, whose remainder goes negative (-1 − 2
		// = -3), is not greyed out.
		if (this.saleRemainCount == 0)
		{
			this.SoldOutColor();
		}
		// A limit of -1 or below means unlimited: isBuy is forced true and the remaining-count
		// display is hidden.
		if (data.buy_limit <= -1)
		{
			this.isBuy = true;
			this.m_saleRemainCountObj.SetActive(false);
		}
		// An end time a year or more away is treated as open-ended, so the remaining-days display
		// is hidden.
		if (RealTimeManager.LeftTimeSpan((ulong)data.finished_at).Days >= 365)
		{
			this.m_saleRemainDayObj.SetActive(false);
		}
		this.m_isInit = true;
		// This runs last and reads the user's current balances, so the flag reflects the moment
		// Init ran.
		this.isLimitOver = this.CheckLimitOver(data);
	}

	/// <summary>
	/// Walks the pack details and returns true at the first entry whose grant would pass a cap.
	/// Types 1 and 2 compare stones and gold against the "vermillion_stone_max" constant, type 3
	/// compares ether against "ether_max", and type 8 compares an owned item's quantity against the
	/// item master's max_stack. Any other type sets the result to false for that entry.
	/// </summary>
	private bool CheckLimitOver(ShopPackData data)
	{
		bool result = false;
		UserData userData = UserData.GetData();
		foreach (ShopPackData.PackDetails packDetails in data.details)
		{
			switch (packDetails.type)
			{
				case 1:
					result = (userData.vermillion_stone + packDetails.quantity > ConstantMasterData.GetInt("vermillion_stone_max"));
					break;
				case 2:
					result = (userData.gold + packDetails.quantity > (long)ConstantMasterData.GetInt("vermillion_stone_max"));
					break;
				case 8:
					{
						int ownedCount = 0;
						// 99 is the cap used when no item master is found.
						int maxStack = 99;
						ServerDataPool instance = ServerDataPool.Instance;
						ServerDataPool.eDataType type = ServerDataPool.eDataType.UserItemData;
						UserItemData[] dataAll = instance.GetList(type).GetDataAll<UserItemData>();
						// Only the first matching owned record is counted. No match leaves the
						// owned count at 0.
						UserItemData[] ownedItems = (from commonItem in dataAll
												where commonItem.item_id == packDetails.master_id
												select commonItem).ToArray<UserItemData>();
						if (ownedItems != null && ownedItems.Length > 0)
						{
							ownedCount = ownedItems[0].quantity;
						}
						ItemMasterData master = ItemMasterData.GetMaster(packDetails.master_id);
						if (master != null)
						{
							maxStack = master.max_stack;
						}
						// Example: owning 95 of an item with a max_stack of 99, a detail granting
						// 5 gives 100 > 99, so the pack is over the limit.
						result = (ownedCount + packDetails.quantity > maxStack);
						break;
					}
				case 3:
					result = (userData.ether + (long)packDetails.quantity > (long)ConstantMasterData.GetInt("ether_max"));
					break;
			}
			if (result)
			{
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// This variant takes stone shop data: a non-null stone switches the node to money pricing with
	/// the stone's yen and product id. Unlike the first Init, it registers no new badge, leaves the
	/// help button untouched and skips the limit check. It always builds item icons without
	/// resizing, and a remaining count of zero or below dims the node.
	/// </summary>
	public void Init(ShopPackData data, ShopStoneData stone, Action<ShopPackData, ShopLimitNode> callback)
	{
		this.m_materialType = data.currency_type;
		this.m_compensationObj.SetActive(this.isCompensationStone);
		this.isSale = data.is_sale;
		this.saleRemainCount = data.buy_limit - (int)data.user_bought_count;
		this.price = data.stone_price;
		this.limitTime = (long)data.finished_at;
		this.m_nameText.text = data.name;
		this.m_descriptionText.text = data.description;
		this.m_descriptionText.text = this.m_descriptionText.text.Replace("\\n", "\n");
		this.m_buyButton.onClick.AddListener(delegate
		{
			callback(data, this);
		});
		if (stone != null)
		{
			this.isMoney = true;
			this.price = stone.yen;
			this.productId = stone.product_id;
		}
		this.isSale = data.is_sale;
		this.m_priceText.color = ((!this.isSale) ? Color.white : Color.yellow);
		this.m_circleText.color = ((!this.isSale) ? Color.white : Color.yellow);
		int index = 0;
		foreach (ShopPackData.PackDetails detail in data.details)
		{
			this.SetItemIcon(data, detail, index++);
		}
		if (this.saleRemainCount <= 0)
		{
			this.SoldOutColor();
		}
		this.m_isInit = true;
	}

	/// <summary>
	/// Loads the sprite under the "singleassets/" prefix and sizes the pack rect to the sprite's
	/// texture rect, so the banner shows at its pixel size. A missing sprite leaves the size as it
	/// was.
	/// </summary>
	private void CreateBannerIcon(ShopPackData data)
	{
		this.m_packObj.gameObject.SetActive(true);
		this.m_packIcon.sprite = (AssetManager.Instance.GetAsset("singleassets/" + data.image_path, typeof(Sprite)) as Sprite);
		if (this.m_packIcon.sprite != null)
		{
			this.m_packTrans.sizeDelta = new Vector2(this.m_packIcon.sprite.textureRect.width, this.m_packIcon.sprite.textureRect.height);
		}
	}

	/// <summary>
	/// Counts the icons, which are the details plus one stone icon when the pack shows stones and
	/// is paid in currency 26. It grows the node when the count exceeds one row, then instantiates
	/// an icon per detail and finally the stone icon.
	/// </summary>
	private void CreatePackIcons(ShopPackData data)
	{
		bool showStone = data.isShowStoneIcon && this.m_materialType == 26;
		int iconCount = data.details.Length;
		if (showStone)
		{
			iconCount++;
		}
		if (iconCount > this.m_maxContent)
		{
			// With m_maxContent at 5, the i=1 test covers 10 to 14 icons and i=2 covers 15 to 19.
			// So 7 or 12 icons keep one extra row, while 17 icons match at i=2 and get two. The
			// node grows by m_heightInterval for each extra row.
			int extraRows = 1;
			for (int i = extraRows; i < this.m_maxRow; i++)
			{
				if (iconCount >= (i + 1) * this.m_maxContent && iconCount < (i + 2) * this.m_maxContent)
				{
					extraRows = i;
					break;
				}
			}
			this.rectTransform.sizeDelta = new Vector2(this.rectTransform.GetWidth(), this.rectTransform.GetHeight() + (float)(extraRows * this.m_heightInterval));
			this.itemSize = new Vector2(this.rectTransform.sizeDelta.x, this.rectTransform.sizeDelta.y);
		}
		int index = 0;
		foreach (ShopPackData.PackDetails detail in data.details)
		{
			this.SetItemIcon(data, detail, index++);
		}
		if (showStone)
		{
			// The stone icon is built from a reward record of type 1 whose quantity is the pack's
			// stone count.
			RewardMasterData rewardMasterData = new RewardMasterData();
			rewardMasterData.type = 1;
			rewardMasterData.quantity = data.getStoneCount;
			MenuParts_ItemIcon iconInstance = UnityEngine.Object.Instantiate<MenuParts_ItemIcon>(this.m_itemIcon);
			MenuParts_ItemIcon icon = iconInstance.GetComponent<MenuParts_ItemIcon>();
			icon.SetupIconWithRewardMasterData(rewardMasterData);
			icon.ButtonPushSummary = false;
			UGUIUtil.BindTransform(this.m_parentTrans, iconInstance.gameObject.transform);
		}
	}

	private void SetItemIcon(ShopPackData data, ShopPackData.PackDetails detail, int number)
	{
		MenuParts_ItemIcon iconInstance = UnityEngine.Object.Instantiate<MenuParts_ItemIcon>(this.m_itemIcon);
		MenuParts_ItemIcon icon = iconInstance.GetComponent<MenuParts_ItemIcon>();
		RewardMasterData rewardMasterData = new RewardMasterData();
		rewardMasterData.type = detail.type;
		rewardMasterData.master_id = detail.master_id;
		rewardMasterData.quantity = detail.quantity;
		rewardMasterData.parameter1 = detail.Parameter1;
		rewardMasterData.parameter2 = detail.Parameter2;
		// For stone rewards the pack's stone count is added on top, so a detail of 100 with 50
		// extra stones shows 150.
		if (rewardMasterData.type == 1)
		{
			rewardMasterData.quantity += data.getStoneCount;
		}
		icon.SetupIconWithRewardMasterData(rewardMasterData);
		icon.ButtonPushSummary = false;
		UGUIUtil.BindTransform(this.m_parentTrans, iconInstance.gameObject.transform);
	}

	/// <summary>
	/// Returns until an Init has run. Otherwise it rewrites the remaining-time label from limitTime
	/// and falls back to "あと0分" when the label is empty. It clears isBuy when purchases remain and
	/// the time check passes.
	/// </summary>
	public override void UpdateView(object viewData = null)
	{
		if (!this.m_isInit)
		{
			return;
		}
		ulong finished_at = (ulong)this.limitTime;
		this.m_saleRemainDayText.text = "残り期間：" + RealTimeManager.LeftTimeString(finished_at, false);
		if (string.IsNullOrEmpty(this.m_saleRemainDayText.text))
		{
			this.m_saleRemainDayText.text = "あと0分";
		}
		if (this.isBuy && this.saleRemainCount > 0 && RealTimeManager.LeftTimeBool(finished_at))
		{
			this.isBuy = false;
		}
	}

	[SerializeField]
	private MenuParts_ItemIcon m_itemIcon;

	[SerializeField]
	private GameObject m_packObj;

	[SerializeField]
	private ScrambleImage m_packIcon;

	[SerializeField]
	private RectTransform m_packTrans;

	[SerializeField]
	private GameObject[] m_itemAnchor;

	[SerializeField]
	private Transform m_parentTrans;

	/// <summary>
	/// The height added for each extra icon row in CreatePackIcons.
	/// </summary>
	[SerializeField]
	private int m_heightInterval = 160;

	[SerializeField]
	private GridLayoutGroup m_gridLayoutGroup;

	/// <summary>
	/// The upper bound of the row search loop in CreatePackIcons.
	/// </summary>
	[SerializeField]
	private int m_maxRow = 10;

	/// <summary>
	/// Icons per row. The row ranges in CreatePackIcons are multiples of this value.
	/// </summary>
	[SerializeField]
	private int m_maxContent = 5;

	[SerializeField]
	private int[] m_spaceList;

	[SerializeField]
	private Button m_helpButton;

	private GameObject[] m_itemObjList = new GameObject[3];

	/// <summary>
	/// Set only by the first Init. True means buying this pack would exceed a cap.
	/// </summary>
	public bool isLimitOver { get; set; }
}
