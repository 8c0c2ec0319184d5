using UnityEngine;
using Scramble.Game.Master;
using System.Collections.Generic;
using CommonLib.UI.UGUILibrary;

/// <summary>
/// 限定商材の詳細ノードスクロール
/// </summary>
public class PackDetailScrollView : DynamicScrollView
{
    /// <summary>
    /// リストを初期化する
    /// </summary>
    public void InitializeList(ShopPackData data)
    {
        this.ClearOldElements();

        this.itemList = new List<ScrollItem>();

        //皇石の表示
        if (data.isShowStoneIcon && data.getStoneCount> 0)
        {
            // details[0] is only passed along. Init ignores it when data is non-null, so an empty
            // details array passes the default value instead.
            this.CreateItem(data, data.details.Length > 0 ? data.details[0] : default(ShopPackData.PackDetails));
        }

        // Every detail gets its own row after the optional paid stone row.
        foreach(ShopPackData.PackDetails detail in data.details)
        {
            //新規オブジェクトを作成する
            this.CreateItem(null, detail);
        }
        //Contentサイズ更新。ScrollView表示Listの参照を更新。
        this.RefreshListAndContenHeight();

        //ScrollViewの縦、横方向のスクロールを許可する
        this.scrollRect.vertical = this.isVertical;
        // Scrolling is allowed on one axis only, following isVertical.
        this.scrollRect.horizontal = !(this.isVertical);
    }

    private void CreateItem(ShopPackData data, ShopPackData.PackDetails detail)
    {
        //新しいオブジェクトを作成し、scrollContentにくっつける
        var obj = Instantiate(this.scrollItemRef);
        // The copy takes the scroll view's name, but PackDetailNode.Init later overwrites it for
        // detail rows.
        obj.name = this.name;
        obj.transform.SetParent(this.scrollContent.transform, false);
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;
        obj.gameObject.SetActive(true);
        obj.dynamicScrollView = this;

        //生成したオブジェクトのスクリプトを取得
        var node = obj.GetComponent<PackDetailNode>();

        node.Init(data, detail);

        this.itemList.Add(obj);
    }
}
