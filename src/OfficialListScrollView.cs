/*
 * Builds the official links list. Old items are cleared, and each entry from
 * OfficialContentManager.instance is instantiated from the scroll item template. The new item is
 * parented under the content, activated, and configured by its OfficialContentButtonNode. Once
 * every entry is added, item positions and content height are recalculated and scrolling is
 * enabled on one axis.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonLib.UI.UGUILibrary;

//====================================
/////<summary>OfficialContent用スクロールビュー</summary>
//====================================
public class OfficialListScrollView : DynamicScrollView
{
    /// <summary>アイテムリスト生成</summary>
    public override void InitializeList()
    {
        ClearOldElements();

        itemList = new List<ScrollItem>();
        // The manager's static instance is set in its Awake, so this method needs that Awake to
        // have run first.
        OfficialContentManager.ContentData[] nameList = OfficialContentManager.instance.contentDataList;

        foreach (OfficialContentManager.ContentData data in nameList)
        {
            // プレハブからアイテムのインスタンス生成
            ScrollItem newItem = GameObject.Instantiate(scrollItemRef) as ScrollItem;
            // Every generated item takes the scroll view's own object name.
            newItem.name = this.name;

            // アイテムをContentに登録し、位置関係を元に戻す
            newItem.transform.SetParent(scrollContent.transform, false);
            // Scale and rotation are reset after reparenting so each item matches the content's
            // local space.
            newItem.transform.localScale = Vector3.one;
            newItem.transform.localRotation = Quaternion.identity;

            // 有効化
            newItem.gameObject.SetActive(true);
            newItem.dynamicScrollView = this;

            OfficialContentButtonNode newButton = newItem.GetComponent<OfficialContentButtonNode>();
            newButton.Init(data);
            itemList.Add(newItem);
        }

        RefreshListAndContenHeight();

        // スクロールビューを有効化
        scrollRect.vertical = isVertical;
        // Horizontal is the inverse of vertical, so only one axis scrolls.
        scrollRect.horizontal = !isVertical;
    }
}
