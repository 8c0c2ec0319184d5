/*
 * Sample ScrollItem whose label shows its name with its size rounded to whole numbers, e.g.
 * "3_200,75". SetSize redraws after the base call, which also redraws.
 */
using UnityEngine;
using CommonLib.UI.UGUILibrary;

public class ScrollItem_Sample : ScrollItem
{
    public override void Initialize()
    {
        UpdateView();
    }

    public override void SetSize(float pHeight, bool isVertical = true)
    {
        base.SetSize(pHeight, isVertical);
        UpdateView();
    }

    public override void UpdateView(object viewData = null)
    {
        indexText.text = transform.name + "_" + Mathf.RoundToInt(itemSize.x) + "," + Mathf.RoundToInt(itemSize.y);
    }

    public override void OnRemoveMe()
    {
        dynamicScrollView.OnRemoveListItem(this);
    }
}
