/*
 * Fills the title picker the way the icon picker is filled, but with title plates. The base clears
 * the old plates, then one plate is built per owned and per unowned title. Owned plates stay in
 * color and select on click; unowned ones are grayed and open the detail dialog in title mode. The
 * plate for the current title starts marked, and the last clicked owned title is what the base
 * reports on close.
 */
using Scramble.Game.Master;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TitleSettingPopup : IconTitleSettingBase
{
	/**
	* 表示データを更新
	*/
	public override void Setup(int nowSelectedID, Action<int> closeCallBack)
	{
		base.Setup(nowSelectedID, closeCallBack);

		var haveTitleIDs = UserTitleData.GetHaveTitleIDs();
		// 所持済み称号プレートセットアップ
		this.m_PossessionNodeList = this.GenerateList(haveTitleIDs.Length, true);
		for (var i = 0; i < this.m_PossessionNodeList.Count; i++)
		{
			// Plate i shows haveTitleIDs[i], since GenerateList returns exactly one plate per ID.
			this.m_PossessionNodeList[i].GetComponent<UserTitlePlate>().Setup(haveTitleIDs[i], this.OnClickPossession );
			this.m_PossessionNodeList[i].GetComponent<UserTitlePlate>().isGray = false;
		}
		// 未所持済み称号プレートセットアップ
		var notHaveTitleIDs = UserTitleData.GetNotHaveTitleIDs();
		this.m_NoPossessionNodeList = this.GenerateList(notHaveTitleIDs.Length, false);
		for (var i = 0; i < this.m_NoPossessionNodeList.Count; i++)
		{
			this.m_NoPossessionNodeList[i].GetComponent<UserTitlePlate>().Setup(notHaveTitleIDs[i], this.OnClickNoPossession);
			this.m_NoPossessionNodeList[i].GetComponent<UserTitlePlate>().isGray = true;
		}
		//選択中称号Plateを選択状態に
		var nodes = this.m_PossessionNodeList.Where( x => x.GetComponent<UserTitlePlate>().TitleID == nowSelectedID).ToArray() ;
		foreach (var node in nodes)
		{
			node.GetComponent<UserTitlePlate>().isSelected = true;
		}
		//表示更新
		this.Reload();
	}

	private void OnClickPossession( int titleId)
	{
		this.m_SelectedID = titleId;
		var selectNode = this.m_PossessionNodeList.Where(x => x.GetComponent<UserTitlePlate>().TitleID == titleId ).ToArray();
		foreach (var node in selectNode)
		{
			node.GetComponent<UserTitlePlate>().isSelected = true;
		}
		// Clearing every other owned plate leaves only the clicked title marked.
		selectNode = this.m_PossessionNodeList.Where(x => !(x.GetComponent<UserTitlePlate>().TitleID == titleId)).ToArray();
		foreach (var node in selectNode)
		{
			node.GetComponent<UserTitlePlate>().isSelected = false;
		}
	}

	private void OnClickNoPossession( int id)
	{
		// Passing isIcon false makes the detail dialog read this ID from the title master.
		ScrambleDialogUtil.ShowDialog_IconTitleGetDiscription(isIcon: false, id: id);
	}
}
