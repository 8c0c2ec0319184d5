/*
 * Shows a purchase confirmation dialog for one shop product, and a list of set-item rows for a
 * catalog entry. Each Open overload for packs, gold, items and gacha passes does the same steps.
 * It records a mode in m_productType (0, 1 or 2) and shows one of three message Texts. It saves
 * that Text's template in m_initMessage and fills its nn, 商品 and mm placeholders. Then it shows
 * the stone count from the first UserData in ServerDataPool. Close uses the mode to write the
 * template back before hiding Dialog, so the next Open starts from unfilled placeholders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Scramble.Lib.Api;
using Scramble.Game.Master;

/// <summary>
/// ショップセットアイテム詳細ウィンドウクラス.
/// </summary>
public class ShopItemSetDetailWindow : MonoBehaviour
{
		[SerializeField] GameObject Dialog;
		[SerializeField] private Button m_CloseButton = null;
		[SerializeField] private Button m_BuyButton = null;
		[SerializeField] private Text m_TitleText = null;           // タイトル.
		[SerializeField] private Text m_PriceText = null;           // 価格.
		[SerializeField] private GameObject m_tempSetItemItem = null;       // アイテム選択用テンプレート.
		[SerializeField] private Transform m_ContentRoot = null;
		[SerializeField] private ScrollRect m_ScrollRect = null;
		/// <summary>
		/// Created lazily by AddItem; SetItemList destroys and clears the old rows before adding new ones.
		/// </summary>
		private List<ShopItemSetDetailNode> m_ShopSetItemNodeList = null;   // アイテム選別用セット.

		[SerializeField] ShopItemBuyEnd m_buyEndPopup;

		[SerializeField] Text m_messageText;
		[SerializeField] Text m_gachaMessageText;
		[SerializeField] Text m_itemSetMessageText;
		[SerializeField] Text m_haveStoneText;

		/// <summary>
		/// Template text of the message Text that the last product Open showed; Close writes it
		/// back. Two Opens without a Close between them would save already-filled text as the
		/// template.
		/// </summary>
		string m_initMessage = string.Empty;

		/// <summary>
		/// -1 until a product Open runs; 0 means pack, 1 gold or item, 2 gacha pass. The
		/// OneItemData Open leaves it unchanged.
		/// </summary>
		int m_productType = -1;

		private System.Action m_BuyCallBack = null;

		private void Start()
		{
		}


		/// <summary>
		/// ウィンドウを開く.
		/// </summary>
		/// <param name="itemData">アイテムデータ</param>
		public void Open(ShopItemWindow.OneItemData itemData)
		{
				// Activates the window itself rather than Dialog and leaves the message Texts
				// untouched.
				gameObject.SetActive(true);

				// 内容を更新.
				SetItemList(itemData,null);

				// 1 is the top of the scroll range, so the rebuilt rows show from the first one.
				m_ScrollRect.verticalNormalizedPosition = 1.0f;

				ServerDataPool sPool = ServerDataPool.Instance;
				// The first UserData entry is used; if that entry is not a UserData, the as-cast
				// yields null and the next line throws NullReferenceException.
				var userData = (sPool.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData);

				m_haveStoneText.text = userData.vermillion_stone.ToString();
		}

		public void Open(ShopPackData data)
		{
				Dialog.gameObject.SetActive(true);

				m_productType = 0;

				m_messageText.gameObject.SetActive(false);
				m_gachaMessageText.gameObject.SetActive(false);
				m_itemSetMessageText.gameObject.SetActive(true);
				// The template is saved before any Replace, so Close can restore it.
				m_initMessage = m_itemSetMessageText.text;

				m_itemSetMessageText.text = m_itemSetMessageText.text.Replace("nn", data.stone_price.ToString());
				m_itemSetMessageText.text = m_itemSetMessageText.text.Replace("商品", data.name);
				// mm shows the purchases left: buy_limit 5 with user_bought_count 2 gives 3.
				m_itemSetMessageText.text = m_itemSetMessageText.text.Replace("mm", (data.buy_limit - data.user_bought_count).ToString());

				ServerDataPool sPool = ServerDataPool.Instance;
				var userData = (sPool.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData);

				m_haveStoneText.text = userData.vermillion_stone.ToString();

		}

		public void Open(ShopGoldData data)
		{
				Dialog.gameObject.SetActive(true);

				m_productType = 1;

				m_gachaMessageText.gameObject.SetActive(false);
				m_itemSetMessageText.gameObject.SetActive(false);
				m_messageText.gameObject.SetActive(true);
				m_initMessage = m_messageText.text;

				m_messageText.text = m_messageText.text.Replace("nn", data.stone_price.ToString());
				// The fixed word ゴールド fills the name placeholder, and mm gets the gold amount.
				m_messageText.text = m_messageText.text.Replace("商品", "ゴールド");
				m_messageText.text = m_messageText.text.Replace("mm", data.golds.ToString());

				ServerDataPool sPool = ServerDataPool.Instance;
				var userData = (sPool.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData);

				m_haveStoneText.text = userData.vermillion_stone.ToString();
		}

		public void Open(ShopItemData data)
		{
				Dialog.gameObject.SetActive(true);

				m_productType = 1;

				m_gachaMessageText.gameObject.SetActive(false);
				m_itemSetMessageText.gameObject.SetActive(false);
				m_messageText.gameObject.SetActive(true);
				m_initMessage = m_messageText.text;

				m_messageText.text = m_messageText.text.Replace("nn", data.stone_price.ToString());
				m_messageText.text = m_messageText.text.Replace("商品", data.name);
				// For items, mm is the product's item_count rather than a remaining limit.
				m_messageText.text = m_messageText.text.Replace("mm", data.item_count.ToString());

				ServerDataPool sPool = ServerDataPool.Instance;
				var userData = (sPool.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData);

				m_haveStoneText.text = userData.vermillion_stone.ToString();
		}

		public void Open(ShopGachaPassportData data)
		{
				Dialog.gameObject.SetActive(true);


				m_productType = 2;

				m_itemSetMessageText.gameObject.SetActive(false);
				m_messageText.gameObject.SetActive(false);
				m_gachaMessageText.gameObject.SetActive(true);
				m_initMessage = m_gachaMessageText.text;

				// For passes, mm is the pass's limit_count, and the name goes in last, after both
				// number placeholders.
				m_gachaMessageText.text = m_gachaMessageText.text.Replace("mm", data.pass.limit_count.ToString());
				m_gachaMessageText.text = m_gachaMessageText.text.Replace("nn", data.stone_price.ToString());
				m_gachaMessageText.text = m_gachaMessageText.text.Replace("商品", data.name);

				ServerDataPool sPool = ServerDataPool.Instance;
				var userData = (sPool.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData);

				m_haveStoneText.text = userData.vermillion_stone.ToString();
		}

		public void Buy()
		{
				// Close runs before the callback, so the dialog is already hidden and its template
				// restored when the callback starts.
				Close();
				if (m_BuyCallBack != null)
				{
						m_BuyCallBack();
				}
		}

		private IEnumerator BuyGoldAPI(int id, Action callback)
		{
				// Shows the connecting indicator, waits for the API coroutine to finish, hides the
				// indicator, then calls callback; the other three Buy API coroutines follow the
				// same order with their own API.
				Menu_NowLoading.Instance.Setup_Connecting();
				yield return Apis.Api_BuyGold(id);
				Menu_NowLoading.Instance.Deactive_Connecting(true);
				callback();
		}

		private IEnumerator BuyItemAPI(int id, Action callback)
		{
				Menu_NowLoading.Instance.Setup_Connecting();
				yield return Apis.Api_BuyItem(id);
				Menu_NowLoading.Instance.Deactive_Connecting(true);
				callback();
		}

		private IEnumerator BuyLimitAPI(int id, Action callback)
		{
				Menu_NowLoading.Instance.Setup_Connecting();
				yield return Apis.Api_BuyLimit(id);
				Menu_NowLoading.Instance.Deactive_Connecting(true);
				callback();
		}

		private IEnumerator BuyPassAPI(int id, Action callback)
		{
				Menu_NowLoading.Instance.Setup_Connecting();
				yield return Apis.Api_BuyPass(id);
				Menu_NowLoading.Instance.Deactive_Connecting(true);
				callback();
		}
	

		/// <summary>
		/// ウィンドウを閉じる.
		/// </summary>
		public void Close()
		{
				// Restores only the Text the last product Open filled; while m_productType is
				// still -1 nothing is restored and Dialog is just hidden.
				if (m_productType == 1)
				{
						m_messageText.text = m_initMessage;
				}
				else if (m_productType == 2)
				{
						m_gachaMessageText.text = m_initMessage;
				}
				else if (m_productType == 0)
				{
						m_itemSetMessageText.text = m_initMessage;
				}
				Dialog.gameObject.SetActive(false);
		}

		/// <summary>
		/// アイテムセットリストの更新.
		/// </summary>
		/// <param name="itemData">Item data.</param>
		/// <param name="buyCB">Buy C.</param>
		public void SetItemList(ShopItemWindow.OneItemData itemData, Action<ShopItemWindow.OneItemData> buyCB)
		{
				// 設定.
				m_TitleText.text = "セットアイテムタイトル";
				m_PriceText.text = "1XXX";

				// Old rows are destroyed and the list is cleared so AddItem's names restart at
				// Item_0; Destroy removes the objects at the end of the frame, while Clear drops
				// the references at once.
				if (m_ShopSetItemNodeList != null)
				{
						foreach (var node in m_ShopSetItemNodeList)
						{
								Destroy(node.gameObject);
						}
						m_ShopSetItemNodeList.Clear();
				}

				// アイテムセットの登録.
				AddItem("スタミナ回復薬", "stamina");
				AddItem("スタミナ回復薬2", "stamina");
				AddItem("スタミナ回復薬3", "stamina");
				AddItem("スタミナ回復薬4", "stamina");
				AddItem("スタミナ回復薬5", "stamina");
		}

		/// <summary>
		/// アイテムの追加.
		/// </summary>
		/// <param name="title">タイトル.</param>
		/// <param name="imageName">画像.</param>
		private void AddItem(string title, string imageName)
		{
				m_ShopSetItemNodeList = m_ShopSetItemNodeList ?? new List<ShopItemSetDetailNode>();

				// Instantiated with worldPositionStays false, so the clone keeps the template's
				// local position and scale under m_ContentRoot.
				var objItem = Instantiate(m_tempSetItemItem, m_ContentRoot, false).gameObject;
				ShopItemSetDetailNode itemNode = objItem.GetComponent<ShopItemSetDetailNode>();
				// Count is read before Add, so rows are named Item_0, Item_1 and so on in creation
				// order.
				itemNode.name = "Item_" + m_ShopSetItemNodeList.Count.ToString();
				itemNode.SetItemData(title,1,1,1);
				m_ShopSetItemNodeList.Add(itemNode);

		}
}
