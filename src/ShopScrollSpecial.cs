/*
 * Shop entry whose detail button opens the item shop dialog with every pooled shop item record and
 * then clears the new badge. An empty or null pool opens nothing and keeps the badge.
 */
using UnityEngine;

using Scramble.Lib.Api;
using Scramble.Game.Master;

public class ShopScrollSpecial : ShopScrollItem
{
	private void OnEnable()
	{
		this.m_detailButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.OpenDialog));
		this.m_detailButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OpenDialog));
	}

	private void OpenDialog()
	{
		ShopItemData[] dataAll = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopItemData).GetDataAll<ShopItemData>();
		if (dataAll != null && dataAll.Length > 0)
		{
			ScrambleDialogUtil.ShowDialog_ItemShop(dataAll, null);
			this.isNew = false;
		}
	}
}
