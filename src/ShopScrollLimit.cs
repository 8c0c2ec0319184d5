/*
 * Shop entry for limited packs. Its detail button opens the pack shop dialog with every pooled
 * pack record, clears the new badge and the stored pack badge state, and saves that state. A
 * callback set through SetBuyCallBack is relayed whenever the dialog invokes the passed action,
 * and is skipped while unset.
 */
using System;
using UnityEngine;

using Scramble;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.Lib.Device;

public class ShopScrollLimit : ShopScrollItem
{
	public Action SetBuyCallBack
	{
		set
		{
			this.m_buyCallBack = value;
		}
	}

	private void OnEnable()
	{
		this.m_detailButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.OpenPackShop));
		this.m_detailButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OpenPackShop));
	}

	private void OpenPackShop()
	{
		ShopPackData[] dataAll = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopPackData).GetDataAll<ShopPackData>();
		// With no pack data, no dialog opens and the badge state is left as it was.
		if (dataAll != null && dataAll.Length > 0)
		{
			ScrambleDialogUtil.ShowDialog_PackShop(dataAll, new Action(this.OnBuyFinish));
			this.isNew = false;
			DeviceManager.shopBadgeData.m_isPackBadge = false;
			DeviceManager.shopBadgeData.m_packNewList = null;
			DeviceManager.SaveShopBadgeData();
		}
	}

	private void OnBuyFinish()
	{
		if (this.m_buyCallBack != null)
		{
			this.m_buyCallBack();
		}
	}

	private Action m_buyCallBack;
}
