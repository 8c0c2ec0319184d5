/*
 * Lays out a fixed set of chat rows in a scroll view with no recycling: each row is its own
 * instantiated prefab, placed one after another along the scroll axis. InitializeList runs once
 * and creates defaultItemCount rows that alternate between the first two prefabs.
 * AddNewElementExtesion appends a row afterwards and animates the view to the newest end.
 * RefreshListAndContenHeight repositions every row and resizes the content to fit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
public class SceneRoot_Guild_ScrollView_Chat : CommonLib.UI.UGUILibrary.DynamicScrollView
{
    public CommonLib.UI.UGUILibrary.ScrollItem[] scrollItemRefArray;

    #region 操作、处理方法
    public bool isInited
    {
        get;
        private set;
    }


    public override void InitializeList()
    {
        if (isInited)
        {
            return;
        }

        this.ClearOldElements();

        this.itemList = new List<CommonLib.UI.UGUILibrary.ScrollItem>();
        for (int i = 0; i < defaultItemCount; i++)
        {
            // Rows are named 1, 2, 3 and so on; with more than one row, scrollItemRefArray needs
            // at least two prefabs.
            CommonLib.UI.UGUILibrary.ScrollItem item = InitializeNewItemExtension(string.Empty + (i + 1), i % 2);
            itemList.Add(item);
        }

        RefreshListAndContenHeight();

        scrollRect.vertical = isVertical;
        scrollRect.horizontal = !isVertical;

        isInited = true;
    }

    protected override void RefreshListAndContenHeight()
    {
        #region 設定順序
        // header 的尺寸
        float fixPos = 0f;
        if(isVertical)
        {
            // A vertical layout runs downward in negative y and a horizontal one rightward in
            // positive x; the first row is offset by one interval.
            fixPos = - itemInterval.y;
        }
        else
        {
            fixPos = itemInterval.x;
        }

        // Walking backwards from the last index keeps the remaining indices valid while RemoveAt
        // shifts later elements.
        int length = itemList.Count - 1;

        // remove null element in list; 把空列表的元素都移除掉；
        // null element data is produce by the OnDataDestory method.
        for (int i = length; i >= 0; i--)
        {
            if (itemList[i] == null)
            {
                itemList.RemoveAt(i);
            }
        }

        // ～～userListのポジションを修正 ～～～～～
        for (int i = 0; i < itemList.Count; i++)
        {
            CommonLib.UI.UGUILibrary.ScrollItem itemObj = itemList[i];
            
            SetItemPosition(i, fixPos, isVertical);

            // 次のヘッド位置
            // footer的尺寸
            if (isVertical)
            {
                // Vertical example with interval 10 and rows 100 and 60 high: the rows sit at -10
                // and -120, fixPos ends at -190, and the content becomes 190 tall.
                fixPos -= itemObj.itemSize.y + itemInterval.y;
            }
            else
            {
                fixPos += itemObj.itemSize.x + itemInterval.x;
            }

            itemObj.UpdateView(null);
        }



        // リストのサイズを更新
        if (isVertical)
        {
            // The cross-axis size is fixed at 400.
            scrollContent.sizeDelta = new Vector2(400, Mathf.Abs(fixPos));
        }
        else
        {
            scrollContent.sizeDelta = new Vector2(Mathf.Abs(fixPos), 400);
        }
        #endregion
    }

    #region new item for scroll list
    /// <summary>
    /// Instantiates scrollItemRefArray[prefabIndex] under the content and links it back to this
    /// view. Scale and rotation are reset after reparenting so the row takes on the content's
    /// transform.
    /// </summary>
    protected CommonLib.UI.UGUILibrary.ScrollItem InitializeNewItemExtension(string name, int prefabIndex)
    {
        CommonLib.UI.UGUILibrary.ScrollItem item;

        item = Instantiate(scrollItemRefArray[prefabIndex]);
        item.name = name;
        item.transform.SetParent(scrollContent.transform);
        item.transform.localScale = Vector3.one;
        item.transform.localRotation = Quaternion.identity;
        item.gameObject.SetActive(true);
        item.dynamicScrollView = this;

        return item;
    }
    #endregion






    #region その他
    // add one more element in list
    public void AddNewElementExtesion(int prefabIndex)

    {
        // Does nothing until InitializeList has created itemList.
        if (itemList == null) return;
        int currentDataCount = (itemList == null ? 0 : itemList.Count);
        CommonLib.UI.UGUILibrary.ScrollItem newItem = InitializeNewItemExtension((currentDataCount + 1) + string.Empty, prefabIndex);
        itemList.Add(newItem);

        RefreshListAndContenHeight();

        float currPos = isVertical ? scrollRect.verticalNormalizedPosition : scrollRect.horizontalNormalizedPosition;
        // Normalized 0 is the bottom of a vertical list and 1 is the right end of a horizontal
        // one; that is where the new row lands.
        float target_PosNorm = isVertical ? 0 : 1;

        StartCoroutine(MoveTowardsTarget(0.2f, currPos, target_PosNorm));
    }


    public void AddNewElementRandom()
    {
        // Random.Range with int arguments excludes 100, giving 0 to 99, which the modulo reduces
        // into the prefab array's index range.
        int spriteIdRandom = Random.Range(0, 100) % (scrollItemRefArray.Length);
        AddNewElementExtesion(spriteIdRandom);
    }
    #endregion

    #endregion
}
