/*
 * Dialog that lists the recovery items named in the serialized id list, with the player's owned
 * count for each. Open builds one node per configured id from the given inventory, adds one
 * trailing node, hides the spare nodes and sizes the dialog to fit. A tap either opens a use
 * confirmation, when enough is owned, or loads shop data from the server and opens the matching
 * shop. After an item purchase, UpdateItemCount rereads the inventory and writes the new counts
 * into the same nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.Game.Common;
using CommonLib.UI.UGUILibrary;

namespace Scramble.Game.Common.Menu
{
  /// <summary>
  /// ダイアログ.回復アイテムを使用する系ダイアログ.
  /// </summary>
  public class Dialog_ArcanaRecoveryItems : DialogBase
  {
    #region Fields

    /// <summary>クローズボタン.</summary>
    [SerializeField]
    private Button m_closeButton;

    /// <summary>ダイアログのRectTransform.</summary>
    [SerializeField]
    private RectTransform m_dialogTrans;

    /// <summary>アイテムノードの配列.</summary>
    [SerializeField]
    private MenuItemNode[] m_itemNodeList;

    /// <summary>Dialog_ItemShopに渡されるコールバック.</summary>
    private Action m_useCallBack;

    /// <summary>アイテムのIDたち.</summary>
    [SerializeField]
    private int[] m_itemIdList;

    /// <summary>アイテムノードの個数によるダイアログ高さ.</summary>
    [SerializeField]
    private int[] m_dialogHeightList;

    #endregion // Fields

    #region UnityMethods

    /// <summary>
    /// Start.
    /// </summary>
    private void Start()
    {
    }
    #endregion // UnityMethods

    #region PublicMethods

    /// <summary>
    /// ダイアログ表示処理.
    /// </summary>
    /// <param name="dataList">表示したいアイテムデータ.</param>
    /// <param name="useCallBack">使用コールバック.</param>
    /// <param name="openCallBack">ダイアログ開いた後の処理.</param>
    public void Open(UserItemData[] dataList, Action useCallBack, Action openCallBack = null)
    {
      // The stored use callback is handed on to the confirmation dialogs opened from a tap.
      var userItemList = new List<UserItemData>();
      m_useCallBack = useCallBack;

      // 開いた後の処理を、指定されていたら設定.
      // 指定されていない時は、OpenSimpleが行ってくれる.
      if (openCallBack != null)
      {
        // When no open callback is given, the one already set is left in place.
        OnCompleteOpenCallback = openCallBack;
      }

      // Each Open call adds another listener to the close button.
      m_closeButton.onClick.AddListener(
          delegate
          {
            OnClose(m_closeButton.gameObject);
          });

      var itemMasterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ItemMasterData)
                         as MultiDataList;

      // Nodes follow the order of the configured ids, not the inventory. Example: ids [10, 11] and
      // an inventory holding only item 11 ×3 give nodes 10:0 and 11:3; only the first matching
      // inventory entry counts.
      for (int n = 0; n < m_itemIdList.Length; ++n)
      {
        int count = 0;
        foreach (var data in dataList)
        {
          if (data.item_id == m_itemIdList[n])
          {
            count = data.quantity;
            break;
          }
        }

        var addNodeData = new UserItemData();
        addNodeData.item_id = m_itemIdList[n];
        addNodeData.quantity = count;

        userItemList.Add(addNodeData);
      }

      var nodeList = userItemList.ToArray();
      int nodeNum = 0;
      // The list always has exactly one entry per configured id, so it is empty only when no ids
      // are configured.
      if (nodeList.Length != 0)
      {
        foreach (var data in nodeList)
        {
          // Each item node gets the tap handler; the true flag is forwarded with the data to the
          // node's setup.
          m_itemNodeList[nodeNum].Init(data, OnTapUseButton, true);
          ++nodeNum;
        }
      }

      // ダイアログの高さ設定
      m_dialogTrans.sizeDelta = new Vector2(m_dialogTrans.GetWidth(), m_dialogHeightList[nodeList.Length]);

      // After the item nodes, one more node is set up with only the tap handler. So the node array
      // needs at least one more slot than the id list, and the height list needs one entry per
      // possible item count. Example: 2 ids → nodes 0–1 hold items, node 2 takes this call, nodes
      // 3 and up are hidden, height is index 2.
      m_itemNodeList[nodeNum++].Init(OnTapUseButton);

      for (int i = nodeNum; i < m_itemNodeList.Length; ++i)
      {
        // Spare nodes are hidden, not destroyed, so later Open calls can reuse them.
        m_itemNodeList[i].gameObject.SetActive(false);
      }

      // 初期化.
      Init();
    }

    /// <summary>
    /// タップしたアイテムの使用をする処理.
    /// </summary>
    /// <param name="node">アイテムノードのクラス.</param>
    private void OnTapUseButton(MenuItemNode node)
    {
      // 使用システムを確認し、所持数が0以上あるか確認し使用画面を表示.
      if (node.itemKind == MenuItemNode.ItemList.ArcanaRecovery)
      {
        // A recovery item with stock opens the use confirmation, which closes this dialog on its
        // cancel path. With none owned, the item shop is loaded.
        if (node.count > 0)
        {
          ScrambleDialogUtil.ShowDialog_UseItemConfirmation(node.itemData, node.itemMasterData,
            delegate { OnClose(m_closeButton.gameObject); },
            m_useCallBack, false);
        }
        else
        {
          StartCoroutine(GetItemShopApi());
        }
      }
      else if (node.itemKind == MenuItemNode.ItemList.Stone)
      {
        // 所持数がオーブの必要数に満たない場合、ショップにもっていく.
        if (node.count >= node.consumption)
        {
          ScrambleDialogUtil.ShowDialog_UseItemConfirmation(node.count, node.consumption,
              delegate { OnClose(m_closeButton.gameObject); }, m_useCallBack, false);
        }
        else
        {
          StartCoroutine(LoadShopData());
        }
      }
    }

    /// <summary>
    /// オーブショップApi取得コルーチン.
    /// </summary>
    /// <returns>コルーチン用.</returns>
    private IEnumerator GetItemShopApi()
    {
      var menu = Menu_NowLoading.Instance;
      // The connecting indicator covers the server request and is removed right after it returns.
      menu.Setup_Connecting();

      yield return Apis.Api_GetShopInformation();
      menu.Deactive_Connecting(true);

      var itemDataList = ServerDataPool.Instance.GetList(
        ServerDataPool.eDataType.ShopItemData).GetDataAll<ShopItemData>();

      // An empty or missing shop list opens nothing, leaving this dialog as it was.
      if (itemDataList != null && itemDataList.Length != 0)
      {
        // UpdateItemCount is passed as the shop's callback so the counts here can be refreshed
        // after a purchase.
        ScrambleDialogUtil.ShowDialog_ItemShop(itemDataList, UpdateItemCount);
      }
    }

    /// <summary>
    /// ショップ情報の取得コルーチン.
    /// </summary>
    /// <returns>yield returnで返す.</returns>
    private IEnumerator LoadShopData()
    {
      var menu = Menu_NowLoading.Instance;
      menu.Setup_Connecting();

      yield return Apis.Api_GetShopInformation();
      menu.Deactive_Connecting(true);

      // api受け取りエラー時は、マスタデータが空になる.
      var stoneDataList = ServerDataPool.Instance.GetList(
        ServerDataPool.eDataType.ShopStoneData).GetDataAll<ShopStoneData>();

      if (stoneDataList != null && stoneDataList.Length != 0)
      {
        // The stone shop is given a callback that closes this dialog instead of refreshing it.
        ScrambleDialogUtil.ShowDialog_StoneShop(stoneDataList,
        delegate { OnClose(m_closeButton.gameObject); });
      }
    }

    /// <summary>
    /// 購入したアイテムの情報を取得する処理.
    /// </summary>
    private void UpdateItemCount()
    {
      var userItemList = new List<UserItemData>();

      // Counts come from the pooled user inventory rather than from an argument, so the pool must
      // already hold the post-purchase data.
      var userItemData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData)
                         .GetDataAll<UserItemData>();

      var itemMasterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ItemMasterData)
                           as MultiDataList;

      for (int n = 0; n < m_itemIdList.Length; ++n)
      {
        int count = 0;
        foreach (var data in userItemData)
        {
          if (data.item_id == m_itemIdList[n])
          {
            count = data.quantity;
            break;
          }
        }

        var addNodeData = new UserItemData();
        addNodeData.item_id = m_itemIdList[n];
        addNodeData.quantity = count;
        userItemList.Add(addNodeData);
      }

      var nodeList = userItemList.ToArray();
      int nodeNum = 0;
      if (nodeList.Length != 0)
      {
        foreach (var data in nodeList)
        {
          // Only the count and data of the first N nodes are replaced. The nodes are not
          // re-initialised, so their handlers and visibility stay as Open left them.
          m_itemNodeList[nodeNum].count = data.quantity;
          m_itemNodeList[nodeNum++].itemData = data;
        }
      }
    }
    #endregion // PublicMethods
  }
}
