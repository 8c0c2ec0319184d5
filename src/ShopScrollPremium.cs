/*
 * Shop entry whose detail button opens the premium shop dialog with the pool's first record and
 * then clears the new badge. The as-cast hands the dialog null when that record is of another
 * type.
 */
using UnityEngine;

using Scramble.Game.Master;
using Scramble.Lib.Api;

public class ShopScrollPremium : ShopScrollItem
{
	private void OnEnable()
	{
		this.m_detailButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.OpenPremiumShop));
		this.m_detailButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OpenPremiumShop));
	}

	private void OpenPremiumShop()
	{
		ShopPremiumData data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopPremiumData).GetAtIdx(0) as ShopPremiumData;
		ScrambleDialogUtil.ShowDialog_PremiumShop(data, null);
		this.isNew = false;
	}
}
