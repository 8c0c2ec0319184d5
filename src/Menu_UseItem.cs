/*
 * Runs the home menu screen for using items. It fetches the player's items through the API, builds
 * one pooled row per item, and opens a confirmation popup when a row's button is clicked.
 * Confirming calls the use API, reloads the list and the header, then shows a result popup
 * comparing the quantity before and after. Rows are reused by index between reloads, and
 * m_isProcess stops a second use request from starting while one is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.UGUI;
using UnityEngine;
using UnityEngine.UI;

public class Menu_UseItem : Menu_HomeMenu_Child
{
	/// <summary>
	/// Pairs an item effect type with a confirmation popup. UseItemCheck opens only the first entry
	/// of the list, but UseItemCheckClose closes every entry.
	/// </summary>
	[Serializable]
	public class UseCheckPopupSet
	{
		public ItemMasterData.eEffectType itemType;
		public UseCheckPopup popupData; 
	}
	[Serializable]
	public class UseCheckPopup
	{
		[SerializeField]
		public GameObject rootObject = null;
		[SerializeField]
		private Button decideButton = null;
		[SerializeField]
		private Button cancelButton = null;

		[SerializeField]
		private Text nameText = null;
		[SerializeField]
		private Text descriptionText = null;
		[SerializeField]
		private Text quantityText = null;
		[SerializeField]
		private Image iconImage = null;

		/// <summary>
		/// Shows the row's item and current quantity, then rebinds both buttons so callbacks left
		/// from another item are dropped.
		/// </summary>
		public void Setup(MenuParts_ItemUse itemUse, UnityEngine.Events.UnityAction decideCallBack, UnityEngine.Events.UnityAction cancelCallBack)
		{
			nameText.text = itemUse.m_itemData.name;
			descriptionText.text = itemUse.m_itemData.description;
			quantityText.text = itemUse.m_userItem.quantity.ToString();
			
			decideButton.onClick.RemoveAllListeners();
			cancelButton.onClick.RemoveAllListeners();
			decideButton.onClick.AddListener(decideCallBack);
			cancelButton.onClick.AddListener(cancelCallBack);
		}

		public void Open()
		{
			rootObject.SetActive(true);
		}

		public void Close()
		{
			rootObject.SetActive(false);
		}
	}
	[Serializable]
	public class UseResultPopup
	{
		[SerializeField]
		private GameObject rootObject = null;
		[SerializeField]
		private Button closeButton = null;

		[SerializeField]
		private Text nameText = null;
		[SerializeField]
		private Text nameTextQuantity = null;
		[SerializeField]
		private Text descriptionText = null;
		[SerializeField]
		private Text beforeQuantityText = null;
		[SerializeField]
		private Text afterQuantityText = null;

		/// <summary>
		/// beforeQuantity is passed in because the reload has already set the row up with the new
		/// quantity. For example, the popup shows 3 before and whatever the refreshed row now
		/// holds, such as 2, after.
		/// </summary>
		public void Setup(MenuParts_ItemUse itemUse, int beforeQuantity, UnityEngine.Events.UnityAction closeCallBack)
		{
			nameText.text = itemUse.m_itemData.name;
			nameTextQuantity.text = itemUse.m_itemData.name;
			descriptionText.text = itemUse.m_itemData.description;

			beforeQuantityText.text = beforeQuantity.ToString();
			afterQuantityText.text = itemUse.m_userItem.quantity.ToString();

			closeButton.onClick.RemoveAllListeners();
			closeButton.onClick.AddListener(closeCallBack);
		}

		public void Open()
		{
			rootObject.SetActive(true);
		}

		public void Close()
		{
			rootObject.SetActive(false);
		}
	}

	[SerializeField]
	private InOutAnimation m_inoutAnim = null;
	[SerializeField]
	private MenuParts_ItemUse m_itemUseBase = null;
	[SerializeField]
	private Transform m_itemListRoot = null;
	[SerializeField]
	private UGUIScrollRect m_scrollRect = null;
	[SerializeField]
	private GameObject m_itemNoneObject = null;
	[SerializeField]
	private GameObject m_useCheckPopupRoot = null;
	[SerializeField]
	private List<UseCheckPopupSet> m_useCheckPopupList = null;
	[SerializeField]
	private UseResultPopup m_useResultPopup = null;
	[SerializeField]
	private Button m_closeButton = null;
	
	
	/// <summary>
	/// Quantity captured when the confirmation opens. UseItemResult reads it back after the reload
	/// has overwritten the row.
	/// </summary>
	private int m_beforeQuantityTmp = 0;
	private List<UserItemData> m_userItemList = new List<UserItemData>();
	private List<MenuParts_ItemUse> m_itemUseList = new List<MenuParts_ItemUse>();
	
	public bool m_isProcess { get; private set; }

	/// <summary>
	/// Hides the template row, which is only ever cloned, wires the close button, then loads the
	/// list.
	/// </summary>
	public override IEnumerator Setup()
	{
		//選択初期化
		m_itemUseBase.SetEnabled(false);
		
		m_closeButton.onClick.AddListener(() =>
		{
			StartCoroutine(Close());
		});

		yield return (Reload());
	}

	public override IEnumerator Open()
	{
		m_inoutAnim.gameObject.SetActive(true);
		m_inoutAnim.Open();

		// The scroll position is reset every frame while the open animation plays, and once more
		// after it ends, so the list starts at its top.
		while (m_inoutAnim.IsPlaying())
		{
			m_scrollRect.ResetPosition();
			yield return null;
		}
		
		m_scrollRect.ResetPosition();
		yield return (base.Open());
	}


	
	public override IEnumerator Close()
	{
		m_inoutAnim.gameObject.SetActive(false);
		// Closing also hides the result popup and, through it, every confirmation popup.
		UseItemResultClose();

		yield return (base.Close());
	}

	public override bool IsActive()
	{
		return m_inoutAnim.gameObject.GetActive();
	}

	private IEnumerator Reload()
	{
		//情報取得
		yield return (GetItemApi());

		yield return (InitView());		
	}
	
	private IEnumerator InitView()
	{
		//未使用を手にいれ前ーカリングで非表示
		foreach (var itemUse in m_itemUseList)
		{
			itemUse.SetEnabled(false);
		}

		int itemCount = m_userItemList.Count;
		int activeItemCount = 0;
		
		for (int i = 0; i < itemCount; ++i)
		{
			var userItem = m_userItemList[i];

			MenuParts_ItemUse itemUse;
			// Rows are matched by index. Existing ones are reused, and missing ones are cloned
			// from the template and registered with the scroll rect.
			if (m_itemUseList.Count > i)
			{
				itemUse = m_itemUseList[i];
			}
			else
			{
				var item = UnityEngine.Object.Instantiate(m_itemUseBase);
				itemUse = item.GetComponent<MenuParts_ItemUse>();
				m_scrollRect.Add(itemUse.gameObject);
				m_itemUseList.Add(itemUse);
			}

			// The lambda captures this iteration's userItem, so each row reports its own item id.
			itemUse.Setup(userItem, () =>
			{
				UseItemCheck(userItem.item_id);
			});
			
			// Rows with zero quantity are set up but hidden. The none-object shows only when no
			// row is visible; for example, quantities 0 and 0 give activeItemCount 0.
			var isQuantity = (userItem.quantity > 0);
			itemUse.SetEnabled(isQuantity);
			
			if (isQuantity)
			{
				activeItemCount++;
			}
		}
		
		m_scrollRect.ResetPosition();

		if (m_itemNoneObject != null)
		{
			m_itemNoneObject.SetActive( (activeItemCount<=0) );
		}

		yield break;
	}

	private void UseItemCheck(int itemId)
	{
		var itemUse = GetItemUseByItemId(itemId);
		UseCheckPopupSet popupSet = null;

		//念のため確認状態は閉じる
		UseItemCheckClose();

		//とりあえず共通の確認画面表示
		popupSet = m_useCheckPopupList[0];
		m_beforeQuantityTmp = itemUse.m_userItem.quantity;
		
		var decisionCheckPopup = popupSet.popupData;
		decisionCheckPopup.Setup(itemUse, () =>
		{
			// Decide starts the use request, and cancel only closes the popups.
			StartCoroutine(UseItemApi(itemId));
		}, UseItemCheckClose);
		
		m_useCheckPopupRoot.SetActive(true);
		decisionCheckPopup.Open();
	}
	
	private void UseItemCheckClose()
	{
		foreach (var popupSet in m_useCheckPopupList)
		{
			var popup = popupSet.popupData;
			popup.Close();
		}

		m_useCheckPopupRoot.SetActive(false);
	}

	private void UseItemResult(int itemId)
	{
		//Reloadされて以前の数量が失われるので、
		//どうにかするためにパラメーターに渡している
		//beforeQuantityTmp

		var itemUse = GetItemUseByItemId(itemId);

		m_useResultPopup.Setup(itemUse, m_beforeQuantityTmp, UseItemResultClose);
		m_useResultPopup.Open();
	}
	
	private void UseItemResultClose()
	{
		m_useResultPopup.Close();
		UseItemCheckClose();
	}


	/// <summary>
	/// Matches rows by their master data id and returns the first match, or null when no row has
	/// that id.
	/// </summary>
	private MenuParts_ItemUse GetItemUseByItemId(int itemId)
	{
		foreach (var itemUse in m_itemUseList)
		{
			if (itemUse.m_itemData.id == itemId)
			{
				return itemUse;
			}
		}
		
		return null;
	}
	
	
	
	private IEnumerator GetItemApi()
	{
		//通信
		yield return(Apis.Api_GetItem());
		
		//データ更新
		var sPool = ServerDataPool.Instance;
		
		m_userItemList.Clear();
		m_userItemList.AddRange(sPool.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>());
	}
	
	private IEnumerator UseItemApi(int itemId)
	{
		// A second confirm while a request is running exits at once. The flag clears only after
		// the result popup has opened.
		if (m_isProcess)
		{
			yield break;
		}
		
		m_isProcess = true;
		
		//通信
		yield return(Apis.Api_UseItem(itemId));
        
		//データ更新
		var sPool = ServerDataPool.Instance;
        
		// The pool is read right after the use call. Reload then fetches again and rebuilds the
		// rows before UseItemResult looks up the refreshed row.
		m_userItemList.Clear();
		m_userItemList.AddRange(sPool.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>());

		Menu_Header.Instance.Reload();
		
		yield return (Reload());
		
		UseItemResult(itemId);
		
		m_isProcess = false;
	}
}
