/*
 * Fills one row of a limited pack's detail list with a name, a count and a reward icon. When a
 * ShopPackData is passed, the row shows the pack's paid stones from getStoneCount. Otherwise it
 * copies the detail's reward fields into a RewardMasterData for the icon.
 */
using UnityEngine.UI ;
using CommonLib.UI.UGUILibrary;
using UnityEngine;
using Scramble.Game.Master;

/// <summary>
/// 限定パック詳細ノード
/// </summary>
public class PackDetailNode : ScrollItem
{
    [SerializeField]
    private Text            m_itemNameText; //<! アイテム名（表示用）
    [SerializeField]
    private Text            m_itemCountText; //<! アイテム個数（表示用）
    [SerializeField]
    private MenuParts_ItemIcon      m_itemIcon; //<! アイテムアイコン

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(ShopPackData data, ShopPackData.PackDetails detail)
    {
        RewardMasterData rData = new RewardMasterData();
        if (data != null)
        {
            //皇石の場合
            this.m_itemNameText.text = "皇石(有償)";
            rData.type = (int)RewardMasterData.eRewardType.RedStone;
            rData.quantity = data.getStoneCount;
        }
        else
        {
            // Renames this GameObject to the reward name, marking plain 皇石 as the free kind so it
            // differs from the paid row.
            this.name = detail.name;
            if (this.name == "皇石")
            {
                this.name = "皇石(無償)";
            }

            this.m_itemNameText.text = this.name;
            rData.type = detail.type;
            rData.master_id = detail.master_id;
            rData.quantity = detail.quantity;
            rData.parameter1 = detail.Parameter1;
            rData.parameter2 = detail.Parameter2;
        }


        // The format adds thousands separators, so 12345 becomes "×12,345".
        this.m_itemCountText.text = "×" + string.Format("{0:#,0}", rData.quantity);
        this.m_itemIcon.SetupIconWithRewardMasterData(rData);
    }

    public override void UpdateView(object viewData = null)
    {
        return;
    }
}
