/*
 * Sample subclass of DynamicScrollView. It gives each new item a random size along the scroll axis
 * and offsets odd-indexed items by 100 across that axis, giving a zig-zag layout. Start also
 * builds the list, so when isOnEnableInit is set the list built in OnEnable is destroyed and
 * rebuilt.
 */
using UnityEngine;
using CommonLib.UI.UGUILibrary;

public class DynamicScrollView_Sample : DynamicScrollView
{
    void Start()
    {
        InitializeList();
    }

    public override void ClearOldElements()
    {
        base.ClearOldElements();
    }

    public override void InitializeList()
    {
        base.InitializeList();
    }

    protected override ScrollItem InitializeNewItem(string name)
    {
        ScrollItem item = base.InitializeNewItem(name);
        
        if (isVertical)
        {
            // Random.Range with float bounds scales the height by a factor from 1 to 3.
            item.SetSize(item.itemSize.y * Random.Range(1f, 3f), isVertical);
        }
        else
        {
            // The integer overload returns 2 or 3, so a width of 100 becomes 100 or 150.
            item.SetSize(item.itemSize.x * Random.Range(2, 4) / 2, isVertical);
        }
        return item;
    }

    /// <summary>
    /// Uses the same stacking and content sizing as the base class.
    /// </summary>
    protected override void RefreshListAndContenHeight()
    {
        float preItemPos = 0;

        if (isVertical)
        {
            preItemPos = -itemInterval.y;
        }
        else
        {
            preItemPos = itemInterval.x;
        }

        for (int i = 0; i < itemList.Count; i++)
        {
            var itemObj = itemList[i];
            SetItemPosition(i, preItemPos, isVertical);

            if (isVertical)
            {
                preItemPos -= (itemObj.itemSize.y + itemInterval.y);
            }
            else
            {
                preItemPos += (itemObj.itemSize.x + itemInterval.x);
            }

            itemObj.UpdateView();
        }

        if (isVertical)
        {
            scrollContent.sizeDelta = new Vector2(400, Mathf.Abs(preItemPos));
        }
        else
        {
            scrollContent.sizeDelta = new Vector2(Mathf.Abs(preItemPos), 400);
        }
    }

    protected override void SetItemPosition(int itemIndex, float preItemPos, bool isVertical = true)
    {
        if (itemList != null && itemList.Count > itemIndex)
        {
            var itemObj = itemList[itemIndex];

            // Example: index 0 gets 0 and index 1 gets 100. After a removal the indices shift, so
            // the zig-zag is applied again from the new order.
            float offsetPos = itemIndex % 2 == 0 ? 0 : 100;
            if (isVertical)
            {
                // The offset is stored on the item before the base method reads it, and the base
                // adds it to the placement.
                itemObj.itemOffset.x = offsetPos;
            }
            else
            {
                itemObj.itemOffset.y = -offsetPos;
            }

            base.SetItemPosition(itemIndex, preItemPos, isVertical);
        }
    }

    public override void AddNewElement()
    {
        base.AddNewElement();
    }

    public override void OnRemoveListItem(ScrollItem pItem)
    {
        base.OnRemoveListItem(pItem);
    }
}
