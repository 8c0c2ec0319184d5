using UnityEngine;

using Scramble.Lib.Api;
using Scramble.Game.Master;

/// <summary>
/// Menu entry that opens the gold shop dialog. Nothing happens when there are no gold products.
/// </summary>
public class ShopScrollGold : ShopScrollItem
{
	private void OnEnable()
	{
		// Any listener from an earlier enable is removed before adding, so repeated enables keep
		// a single handler.
		this.m_detailButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.OpenDialog));
		this.m_detailButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OpenDialog));
	}

	private void OpenDialog()
	{
		ShopGoldData[] dataAll = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopGoldData).GetDataAll<ShopGoldData>();
		if (dataAll != null && dataAll.Length > 0)
		{
			ScrambleDialogUtil.ShowDialog_GoldShop(dataAll, null);
			this.isNew = false;
		}
	}
}
