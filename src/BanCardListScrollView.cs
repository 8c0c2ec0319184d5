/*
 * Fills a dynamic scroll view with one row per banned card. InitializeList clears the old rows,
 * clones the row template for each card and hands the card to that row's BanCardNode, then
 * recomputes the content height and locks scrolling to one axis.
 */
using UnityEngine;
using System.Collections.Generic;
using CommonLib.UI.UGUILibrary;

using Scramble.Game.Master;
using Scramble.Lib.Api;

public class BanCardListScrollView : DynamicScrollView
{
	public void InitializeList(UserCardData[] banCardList)
	{
		ClearOldElements();

		this.itemList = new List<ScrollItem>();
		for (int i = 0; i < banCardList.Length; i++)
		{
			CreateItem(banCardList[i]);
		}						

		// Heights are recomputed only after every row is in itemList, so the content size covers
		// all of them.
		this.RefreshListAndContenHeight();
		scrollRect.vertical	  = this.isVertical;
		scrollRect.horizontal = !this.isVertical;
	}

	/// <summary>
	/// アイテムを生成します。
	/// </summary>
	/// <param name="data">カードデータ</param>
	private void CreateItem(UserCardData data){
		//テンプレートから作成
		ScrollItem item = GameObject.Instantiate(this.scrollItemRef);
		item.name = this.name;

		// Passing false keeps the template's local layout values instead of its world position.
		item.transform.SetParent(this.scrollContent.transform, false);
		item.transform.localScale = Vector3.one;
		item.transform.localRotation = Quaternion.identity;
		item.gameObject.SetActive(true);

		//ScrollItem用データの投げ込みとともにcallBackで動的スクロールビューのインスタンスを渡して後々使う
		item.dynamicScrollView = this;
		BanCardNode banNode = item.GetComponent<BanCardNode>();
		banNode.Init(data);
		this.itemList.Add(item);
	}
}
