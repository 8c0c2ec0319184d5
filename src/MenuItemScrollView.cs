/*
 * Builds the menu's item scroll list from four sources in a fixed order: owned items, monthly
 * passes, awakening materials by rarity, and lord exchange entries for the serialized lord IDs.
 * Every entry is created from the "Item" template through InitializeNewItem, configured by the
 * matching MenuItemNode.Init overload, and appended to the inherited itemList. Once all entries
 * exist, positions and content height are recalculated and scrolling is enabled on one axis.
 * Calling InitializeList again rebuilds the list from scratch, because old elements are cleared
 * first.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonLib.UI.UGUILibrary;
using Scramble.Game;
using Scramble.Game.Master;

/// <summary> メニューで使用するアイコンのスクロールビュー </summary>
public class MenuItemScrollView : DynamicScrollView
{
    /// <summary> 武将ID </summary>
    [SerializeField] private int[] m_lordIdList = null;

    /// <summary> 画像のリスト数 </summary>
    public int GetCount { get { return itemList.Count; } }

    /// <summary>
    /// ScrollViewの初期化
    /// </summary>
    public void InitializeList(UserItemData[] itemDataList, GachaMonthlyPassData[] passDataList, System.Action<UserItemData, ItemMasterData> useCallBack)
    {
        // スクロールビュー内のデータをクリア
        ClearOldElements();

        // The list is replaced rather than appended to, so GetCount reports only the entries added
        // by this call.
        itemList = new List<ScrollItem>();

        //=====================================
        // アイテムを生成
        //=====================================
        foreach (UserItemData data in itemDataList)
        {
            // プレハブからアイテムのインスタンス生成
            ScrollItem newItem = InitializeNewItem("Item");

            MenuItemNode node = newItem.GetComponent<MenuItemNode>();
            node.Init(data, useCallBack);

            // Init can leave itemData null. Such a node is destroyed and not listed, so it takes
            // no slot in the layout.
            if (node.itemData != null) {
                itemList.Add(newItem);
            }
            else {
                Object.Destroy(node.gameObject);
            }
        }

        //=====================================
        // 定期券を生成
        //=====================================
        foreach (GachaMonthlyPassData data in passDataList)
        {
            // プレハブからアイテムのインスタンス生成
            ScrollItem newItem = InitializeNewItem("Item");

            MenuItemNode node = newItem.GetComponent<MenuItemNode>();
            node.Init(data);

            itemList.Add(newItem);
        }

        //=====================================
        // 覚醒コンテンツ追加
        //=====================================
        int[] raritys = new int[] { 1, 2, 3, 4, -1 };
        // Rarities 1, 2, 3, 4 and then -1 are tried in that order. A rarity with no material data
        // is skipped, so this adds between zero and five entries.
        foreach (int rareType in raritys)
        {
            UserSingleAbilityMaterials master = UserSingleAbilityMaterials.GetDataWithRarity(rareType);
            if (master == null) { continue; }

            // プレハブからアイテムのインスタンス生成
            ScrollItem newItem = InitializeNewItem("Item");

            MenuItemNode node = newItem.GetComponent<MenuItemNode>();
            node.Init(rareType, master);

            itemList.Add(newItem);
        }

        //=====================================
        // 武将交換コンテンツ追加
        //=====================================
        foreach (int lordId in m_lordIdList)
        {
            LordSetData lordData = UserLordsData.GetData().GetUserLoadData(lordId);

            // マスターが無い武将は対象外
            LordMasterData lordMaster = LordMasterData.GetMaster(lordId);
            // A lord gets an exchange entry only when both its master data and its material data
            // exist. Missing either one skips the lord without creating an item.
            if (lordMaster == null) { continue; }

            UserLordMaterialsData materials = UserLordMaterialsData.GetDataWithLordID(lordId);
            if (materials == null) { continue; }

            // プレハブからアイテムのインスタンス生成
            ScrollItem newItem = InitializeNewItem("Item");

            MenuItemNode node = newItem.GetComponent<MenuItemNode>();
            node.Init(lordId, materials);

            itemList.Add(newItem);
        }

        //=====================================
        // 座標をリストに登録
        //=====================================
        RefreshListAndContenHeight();

        // スクロールビューを有効化
        scrollRect.vertical = isVertical;
        // Horizontal is set to the inverse of vertical, so exactly one axis scrolls.
        scrollRect.horizontal = !isVertical;
    }
}
