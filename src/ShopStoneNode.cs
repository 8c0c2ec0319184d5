/*
 * Builds a shop list entry for a stone product. Init sets the name from the description, the yen
 * price and an optional sprite, and fills the count label template. It shows the sale widgets,
 * sale colours, buy limit and end time only when the product is on sale. UpdateView runs only
 * after Init and refreshes the remaining-time label from the stored end time.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Game.SortieReady.Top;
using Norberex.BaseSystem.AB;

using System;
using Scramble.Lib.Util;
using Scramble.Lib.Device;

public class ShopStoneNode : ShopBaseNode
{
	public void Init(ShopStoneData data, Action<ShopStoneData, ShopStoneNode> callback)
	{
		this.m_nameText.text = data.description;
		this.price = data.yen;
		Sprite sprite = null;
		if (!string.IsNullOrEmpty(data.image_path))
		{
			sprite = (AssetManager.Instance.GetAsset("singleassets/" + data.image_path, typeof(Sprite)) as Sprite);
		}
		// A missing or unloadable sprite keeps whatever icon the prefab already has.
		if (sprite != null)
		{
			this.m_itemIcon.sprite = sprite;
		}
		// The template holds "count" and "free" placeholders, so 1000 paid and 200 free stones
		// read as 1,000 and 200. Off sale, the yellow colour tags are stripped so the bonus shows
		// in the default colour.
		if (data.free_quantity != 0)
		{
			this.m_sellCountText.text = this.m_sellCountText.text.Replace("count", string.Format("{0:#,0}", data.quantity));
			this.m_sellCountText.text = this.m_sellCountText.text.Replace("free", string.Format("{0:#,0}", data.free_quantity));
			if (!data.is_sale)
			{
				this.m_sellCountText.text = this.m_sellCountText.text.Replace("<color=yellow>", string.Empty);
				this.m_sellCountText.text = this.m_sellCountText.text.Replace("</color>", string.Empty);
			}
		}
		else
		{
			this.m_sellCountText.text = this.m_sellCountText.text.Replace("count", string.Format("{0:#,0}", data.quantity));
			// With no free stones, the bonus segment is removed by exact text match, so it must
			// match the template character for character.
			this.m_sellCountText.text = this.m_sellCountText.text.Replace("+<color=yellow>おまけfree個付</color>", string.Empty);
		}
		this.isSale = data.is_sale;
		this.CheckNewBadge(data.id, ShopBaseNode.BadgeList.Stone);
		this.m_saleObj.SetActive(this.isSale);
		this.m_saleRemainCountObj.SetActive(this.isSale);
		this.m_saleRemainDayObj.SetActive(this.isSale);
		this.m_priceText.color = Color.white;
		if (this.isSale)
		{
			this.m_priceText.color = Color.yellow;
			this.m_circleText.color = Color.yellow;
			// On sale, the buy limit itself becomes the remaining count. The end time is stored
			// only in this branch, so an off-sale node keeps whatever limitTime already held.
			this.saleRemainCount = data.buy_limit;
			if (!this.isBuy)
			{
				this.SoldOutColor();
			}
			this.limitTime = (long)data.finished_at;
		}
		this.m_buyButton.onClick.AddListener(delegate
		{
			callback(data, this);
		});
		this.m_isInit = true;
	}

	public override void UpdateView(object viewData = null)
	{
		if (!this.m_isInit)
		{
			return;
		}
		ulong finished_at = (ulong)this.limitTime;
		this.m_saleRemainDayText.text = "残り期間：" + RealTimeManager.LeftTimeString(finished_at, false);
		if (!this.isBuy && this.saleRemainCount > 0 && RealTimeManager.LeftTimeBool(finished_at))
		{
			this.isBuy = false;
		}
	}

	[SerializeField]
	private Image m_itemIcon;

	[SerializeField]
	private Text m_sellCountText;
}
