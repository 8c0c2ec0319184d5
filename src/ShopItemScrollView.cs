/*
 * Builds a shop scroll list from arrays of shop data, one row per entry, on top of the inherited
 * dynamic scroll view. Every InitializeList overload runs in the same order. It calls
 * ClearOldElements and creates a fresh itemList, then makes one row per entry and passes that
 * row's node its data and buy callback. Finally it calls RefreshListAndContenHeight once, locks
 * scrolling to one axis and sets isInit. Rows join itemList in array order. Update refreshes the
 * layout every frame, but only once some overload has finished and isAlwaysUpdateRefresh is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;

/// <summary>
/// ショップアイテムスクロールビュー
/// </summary>
public class ShopItemScrollView : CommonLib.UI.UGUILibrary.DynamicScrollView
{
	/// <summary>
	/// Prefabs that rows are cloned from, chosen by index in InitializeNewItem; the item-and-pass
	/// overload reads index 0 and index 1, so it needs at least two entries.
	/// </summary>
	[SerializeField] private CommonLib.UI.UGUILibrary.ScrollItem[] m_itemNodeList = null;

		/// <summary>
		/// Set at the end of every InitializeList overload and never reset here; until then Update
		/// skips the per-frame refresh.
		/// </summary>
		private bool isInit = false;
		/// <summary>
		/// 初期化処理.
		/// </summary>
		/// <param name="datalist"></param>
		/// <param name="buycallback"></param>
		public void InitializeList(ShopItemData[] datalist, System.Action<ShopItemData, ShopItemNode> buycallback)
		{
				// Runs before itemList is replaced by a new list, so rows are never appended to a
				// previous call's list. A null datalist throws in the foreach below; an empty one
				// leaves itemList empty but still refreshes and sets isInit.
				ClearOldElements();

				itemList = new List<CommonLib.UI.UGUILibrary.ScrollItem>();
				foreach (var data in datalist)
				{
						CommonLib.UI.UGUILibrary.ScrollItem elem = InitializeNewItem("Item");
						ShopItemNode node = elem.GetComponent<ShopItemNode>();
						node.Init(data, buycallback);
						itemList.Add(elem);
				}

				// The layout is recomputed once, after every row is in itemList.
				RefreshListAndContenHeight();
				// 擬似的にScrollRect.vertical設定する(むりやり.)
				scrollRect.vertical = isVertical;
				// Horizontal scrolling is always the opposite of vertical, so exactly one axis
				// scrolls.
				scrollRect.horizontal = !isVertical;
				isInit = true;
		}

		public void InitializeList(ShopItemData[] itemList, ShopGachaPassportData[] passList, System.Action<ShopItemData, ShopItemNode> buyItemCallBack, System.Action<ShopGachaPassportData, ShopGachaPassportNode> buyPassCallBack)
		{
				ClearOldElements();

				// The parameter named itemList hides the inherited field, so this.itemList is the
				// field while the foreach below reads the parameter.
				this.itemList = new List<CommonLib.UI.UGUILibrary.ScrollItem>();

				// アイテム生成.
				foreach (ShopItemData item in itemList)
				{
						// Items use prefab 0 and all come first; passes use prefab 1 and follow,
						// so with 3 items and 2 passes, rows 0 to 2 are items and rows 3 and 4 are
						// passes.
						CommonLib.UI.UGUILibrary.ScrollItem elem = InitializeNewItem("Item",0);
						ShopItemNode node = elem.GetComponent<ShopItemNode>();
						node.Init(item, buyItemCallBack);
						this.itemList.Add(elem);
				}
				// パス生成.
				foreach (ShopGachaPassportData pass in passList)
				{
						CommonLib.UI.UGUILibrary.ScrollItem elem = InitializeNewItem("Pass",1);
						ShopGachaPassportNode node = elem.GetComponent<ShopGachaPassportNode>();
						node.Init(pass, buyPassCallBack);
						this.itemList.Add(elem);
				}

				RefreshListAndContenHeight();
				// 擬似的にScrollRect.vertical設定する(むりやり.)
				scrollRect.vertical = isVertical;
				scrollRect.horizontal = !isVertical;
				isInit = true;
		}

		public void InitializeList(ShopGoldData[] dataList,System.Action<ShopGoldData,ShopGoldNode> buyCallBack)
		{
				ClearOldElements();

				itemList = new List<CommonLib.UI.UGUILibrary.ScrollItem>();
				foreach (var data in dataList)
				{
						CommonLib.UI.UGUILibrary.ScrollItem elem = InitializeNewItem("Gold");
						ShopGoldNode node = elem.GetComponent<ShopGoldNode>();
						node.Init(data, buyCallBack);
						itemList.Add(elem);
				}

				RefreshListAndContenHeight();
				// 擬似的にScrollRect.vertical設定する(むりやり.)
				scrollRect.vertical = isVertical;
				scrollRect.horizontal = !isVertical;
				isInit = true;
		}

		public void InitializeList(ShopStoneData[] dataList, System.Action<ShopStoneData, ShopStoneNode> buyCallBack)
		{
				ClearOldElements();

				itemList = new List<CommonLib.UI.UGUILibrary.ScrollItem>();
				foreach (var data in dataList)
				{
						CommonLib.UI.UGUILibrary.ScrollItem elem = InitializeNewItem("Stone");
						ShopStoneNode node = elem.GetComponent<ShopStoneNode>();
						node.Init(data, buyCallBack);
						itemList.Add(elem);
				}

				RefreshListAndContenHeight();
				// 擬似的にScrollRect.vertical設定する(むりやり.)
				scrollRect.vertical = isVertical;
				scrollRect.horizontal = !isVertical;
				isInit = true;
		}

		public void InitializeList(ShopPackData[] datalist, System.Action<ShopPackData, ShopLimitNode> buycallback)
		{
				ClearOldElements();

				itemList = new List<CommonLib.UI.UGUILibrary.ScrollItem>();
				for (int i = 0; i < datalist.Length; i++)
				{
						CommonLib.UI.UGUILibrary.ScrollItem elem = InitializeNewItem("Pack");
						ShopLimitNode node = elem.GetComponent<ShopLimitNode>();
						// The row takes the scroll view's own name, replacing the name it was
						// created with, and the placement steps below run again on it.
						node.name = base.name;
						node.transform.SetParent(scrollContent.transform);
						node.transform.localScale = Vector3.one;
						node.transform.localRotation = Quaternion.identity;
						node.gameObject.SetActive(true);
						node.dynamicScrollView = this;

						node.Init(datalist[i], buycallback);
						// The ShopLimitNode itself is added rather than elem, which compiles only
						// because it converts to ScrollItem.
						itemList.Add(node);
				}

				RefreshListAndContenHeight();
				// 擬似的にScrollRect.vertical設定する(むりやり.)
				scrollRect.vertical = isVertical;
				scrollRect.horizontal = !isVertical;
				isInit = true;
		}

		public void InitializeList(ShopPackData[] datalist,ShopStoneData[] stoneList, System.Action<ShopPackData, ShopLimitNode> buycallback)
		{
				ClearOldElements();

				itemList = new List<CommonLib.UI.UGUILibrary.ScrollItem>();
				for (int i = 0; i < datalist.Length; i++)
				{
						CommonLib.UI.UGUILibrary.ScrollItem elem = InitializeNewItem("Pack");
						ShopLimitNode node = elem.GetComponent<ShopLimitNode>();
						node.name = base.name;
						node.transform.SetParent(scrollContent.transform);
						node.transform.localScale = Vector3.one;
						node.transform.localRotation = Quaternion.identity;
						node.gameObject.SetActive(true);
						node.dynamicScrollView = this;

						// stoneList is read at the same index as datalist, pairing pack i with
						// stone i, so it needs at least datalist.Length entries or this throws
						// IndexOutOfRangeException.
						node.Init(datalist[i],stoneList[i] ,buycallback);
						itemList.Add(node);
				}

				RefreshListAndContenHeight();
				// 擬似的にScrollRect.vertical設定する(むりやり.)
				scrollRect.vertical = isVertical;
				scrollRect.horizontal = !isVertical;
				isInit = true;
		}

		public void InitializeList(ShopGachaPassportData[] datalist, System.Action<ShopGachaPassportData, ShopGachaPassportNode> buycallback)
		{
				ClearOldElements();

				itemList = new List<CommonLib.UI.UGUILibrary.ScrollItem>();
				foreach (var data in datalist)
				{
						CommonLib.UI.UGUILibrary.ScrollItem elem = InitializeNewItem("GachaPassport");
						ShopGachaPassportNode node = elem.GetComponent<ShopGachaPassportNode>();
						node.Init(data, buycallback);
						itemList.Add(elem);
				}

				RefreshListAndContenHeight();
				// 擬似的にScrollRect.vertical設定する(むりやり.)
				scrollRect.vertical = isVertical;
				scrollRect.horizontal = !isVertical;
				isInit = true;
		}

		public void InitializeList(ShopGachaPassportData[] datalist, ShopStoneData[] stoneList,System.Action<ShopGachaPassportData, ShopGachaPassportNode> buycallback)
		{
				ClearOldElements();

				itemList = new List<CommonLib.UI.UGUILibrary.ScrollItem>();
				int i = 0;
				foreach (var data in datalist)
				{
						CommonLib.UI.UGUILibrary.ScrollItem elem = InitializeNewItem("GachaPassport");
						ShopGachaPassportNode node = elem.GetComponent<ShopGachaPassportNode>();
						// i++ pairs the nth passport with stoneList[n]; a shorter stoneList throws
						// IndexOutOfRangeException.
						node.Init(data,stoneList[i++], buycallback);
						itemList.Add(elem);
				}

				RefreshListAndContenHeight();
				// 擬似的にScrollRect.vertical設定する(むりやり.)
				scrollRect.vertical = isVertical;
				scrollRect.horizontal = !isVertical;
				isInit = true;
		}

		private CommonLib.UI.UGUILibrary.ScrollItem InitializeNewItem(string name,int number)
		{
				// number indexes m_itemNodeList; an index outside the array throws before anything
				// is instantiated.
				CommonLib.UI.UGUILibrary.ScrollItem elem = Instantiate(m_itemNodeList[number]);
				elem.name = name;
				elem.transform.SetParent(scrollContent.transform);
				elem.transform.localScale = Vector3.one;
				elem.transform.localRotation = Quaternion.identity;
				elem.gameObject.SetActive(true);
				// Rows are active and linked to this view before the caller runs Init on them.
				elem.dynamicScrollView = this;
				return elem;
		}


		private void Update()
		{
				// Both flags are needed, so no per-frame refresh runs before the first list is
				// built.
				if (isAlwaysUpdateRefresh && isInit)
				{
						RefreshListAndContenHeight();
				}
		}
}
