/*
 * Shop entry whose detail button opens the pass shop dialog with every pooled gacha passport
 * record. Nothing opens when the pool is empty, and unlike its sibling entries it leaves the new
 * badge alone.
 */
using UnityEngine;

using Scramble.Game.Master;
using Scramble.Lib.Api;

public class ShopScrollMonthlyPath : ShopScrollItem
{
	private void OnEnable()
	{
		this.m_detailButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.OpenDialog));
		this.m_detailButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OpenDialog));
	}

	private void OpenDialog()
	{
		ShopGachaPassportData[] dataAll = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopPassData).GetDataAll<ShopGachaPassportData>();
		if (dataAll != null && dataAll.Length > 0)
		{
			ScrambleDialogUtil.ShowDialog_PassShop(dataAll);
		}
	}
}
