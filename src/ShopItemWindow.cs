/*
 * Opens the shop item window, fetches the shop product list from the server and passes it to the
 * catalog scroll with buy and detail handlers. Open activates the window and starts the
 * SetItemList coroutine. Each handler only forwards the chosen OneItemData to the purchase window
 * or the detail window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using Scramble.Lib.Api;
using Scramble.Game.Master;

/// <summary>
/// ショップアイテムウィンドウクラス.
/// </summary>
public class ShopItemWindow : MonoBehaviour
{
		/// <summary>
		/// アイテムの情報
		/// </summary>
		public class OneItemData
		{
				public int m_Price = 0;
				public int m_HaveCount = 0;

				public string m_ItemName = null;
				public string m_Detail = null;
				public string m_ImageName = null;

				public string m_TimeStr = null;
				public bool m_bSetItem = false;
		}

		// ショップのカタログ.
		[SerializeField] private ShopCatalogScroll m_Catalog = null;
		// 購入ポップアップ.
		[SerializeField] private ShopItemPurchaseWindow m_PurchaseWindow = null;

		/// <summary>
		/// OnPushDetailItemButton passes OneItemData to it; its Open shows the window and the
		/// set-item rows.
		/// </summary>
		[SerializeField] private ShopItemSetDetailWindow m_DetailWindow = null;
		// 閉じるボタン.
		[SerializeField] private Button m_CloseButton = null;

		private void Start()
		{
				// Wired in Start, so the button closes the window only after the object has been
				// active once.
				m_CloseButton.onClick.AddListener(Close);
		}

		/// <summary>
		/// ウィンドウを開く.
		/// </summary>
		public void Open()
		{
				gameObject.SetActive(true);
				// 内容を更新.
				StartCoroutine(SetItemList());
		}

		/// <summary>
		/// ウィンドウを閉じる.
		/// </summary>
		public void Close()
		{
				gameObject.SetActive(false);
		}

		/// <summary>
		/// アイテムリストの更新.
		/// </summary>
		IEnumerator SetItemList()
		{
				ServerDataPool sPool = ServerDataPool.Instance;
				// Waits for the request to finish, so the pool below is read only after it
				// completes.
				yield return Apis.Api_GetShopProduction(2);

				ShopProductionData[] data = sPool.GetList(ServerDataPool.eDataType.ShopProductionData).GetDataAll<ShopProductionData>();


				// カタログにわたす.
				m_Catalog.SetItemList(data, OnPushBuyItemButton,OnPushDetailItemButton);
		}

		/// <summary>
		/// アイテム購入画面を開く.
		/// </summary>
		/// <param name="itemData">Item data.</param>
		public void OnPushBuyItemButton(OneItemData itemData)
		{
				// 購入画面.
				m_PurchaseWindow.Open(itemData);
		}

		/// <summary>
		/// アイテム詳細画面を開く.
		/// </summary>
		/// <param name="itemData">Item data.</param>
		public void OnPushDetailItemButton(OneItemData itemData)
		{
				// 詳細画面.
				m_DetailWindow.Open(itemData);
		}
}
