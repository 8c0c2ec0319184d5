/*
 * Fills the icon picker after the base has cleared the old nodes. One node is built per owned icon
 * and per unowned icon. Owned nodes are in color and select on click; unowned ones are grayed and
 * open a detail dialog. The node matching the current icon starts marked, and a click on an owned
 * icon moves the mark and sets the ID that the base reports on close.
 */
using Scramble.Game.Master;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class IconSettingPopup : IconTitleSettingBase
{
	public override void Setup(int nowSelectedID , Action<int> closeCallBack)
	{
		base.Setup(nowSelectedID, closeCallBack);

		var haveIconIDs = UserIconData.GetHaveIconIDs();
		// 所持済みアイコンセットアップ
		this.m_PossessionNodeList = this.GenerateList(haveIconIDs.Length, true);
		for (var i = 0; i < this.m_PossessionNodeList.Count; i++)
		{
			// Node i shows haveIconIDs[i]; GenerateList made exactly one node per ID, so the
			// indexes line up.
			this.m_PossessionNodeList[i].GetComponent<UserIcon>().Setup(haveIconIDs[i], this.OnClickPossession);
			this.m_PossessionNodeList[i].GetComponent<UserIcon>().isGray = false;
		}
		// 未所持済みアイコンセットアップ
		var notHaveIconIDs = UserIconData.GetNotHaveIconIDs();
		this.m_NoPossessionNodeList = this.GenerateList(notHaveIconIDs.Length, false);
		for (var i = 0; i < this.m_NoPossessionNodeList.Count; i++)
		{
			this.m_NoPossessionNodeList[i].GetComponent<UserIcon>().Setup(notHaveIconIDs[i], this.OnClickNoPossession);
			this.m_NoPossessionNodeList[i].GetComponent<UserIcon>().isGray = true;
		}

		//選択中アイコンを選択状態に
		var nodes = this.m_PossessionNodeList.Where(x => x.GetComponent<UserIcon>().IconID == nowSelectedID).ToArray();
		foreach (var node in nodes)
		{		
			node.GetComponent<UserIcon>().isSelected = true;		
		}
		//表示更新
		this.Reload();
	}

	private void OnClickPossession(int id)
	{
		this.m_SelectedID = id;
		var selectNode = this.m_PossessionNodeList.Where(x => x.GetComponent<UserIcon>().IconID == id ).ToArray();
		foreach (var node in selectNode)
		{
			node.GetComponent<UserIcon>().isSelected = true;
		}
		// Every other owned node is unmarked, so only nodes with the clicked ID stay selected.
		selectNode = this.m_PossessionNodeList.Where(x => !(x.GetComponent<UserIcon>().IconID == id)).ToArray();
		foreach (var node in selectNode)
		{
			node.GetComponent<UserIcon>().isSelected = false ;
		}
	}

	private void OnClickNoPossession( int id)
	{
		ScrambleDialogUtil.ShowDialog_IconTitleGetDiscription(isIcon: true, id: id);
	}
}
