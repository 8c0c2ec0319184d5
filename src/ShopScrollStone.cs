/*
 * Shop entry whose detail button opens the stone shop dialog with every pooled stone record and
 * clears the new badge afterwards. An empty or null pool opens nothing and leaves the badge
 * showing.
 */
using UnityEngine;

using Scramble.Lib.Api;
using Scramble.Game.Master;

public class ShopScrollStone : ShopScrollItem
{
	private void OnEnable()
	{
		this.m_detailButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.OpenStoneShop));
		this.m_detailButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OpenStoneShop));
	}

	private void OpenStoneShop()
	{
		ShopStoneData[] dataAll = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopStoneData).GetDataAll<ShopStoneData>();
		if (dataAll != null && dataAll.Length > 0)
		{
			ScrambleDialogUtil.ShowDialog_StoneShop(dataAll, null);
			this.isNew = false;
		}
	}
}
