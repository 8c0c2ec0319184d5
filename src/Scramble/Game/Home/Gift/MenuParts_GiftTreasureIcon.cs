/*
 * Fills an anchor with one instantiated reward icon per reward in a treasure box, in order of
 * reward type.
 */
using System.Linq;
using UnityEngine;

using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.Util;

namespace Scramble.Game.Home.Gift
{
  /// <summary>MenuParts_GiftTreasureIcon.</summary>
  public class MenuParts_GiftTreasureIcon : MonoBehaviour
  {
    #region SerializeField

    /// <summary>配置用.</summary>
    [SerializeField]
    private Transform m_anchor;

    /// <summary>報酬.</summary>
    [SerializeField]
    private GameObject m_itemIcon;

    #endregion  // SerializeField

    #region Public Method

    /// <summary>Setup.</summary>
    /// <param name="data">宝箱情報データ.</param>
    public void Setup(TreasureBoxData data)
    {
      // タイプ順に並び変え
      var rewards = data.treasures.OrderBy(item => item.type).ToArray();

      // OrderBy keeps the original order among rewards of the same type, since it is a stable
      // sort.
      foreach (var reward in rewards)
      {
        SetItem(reward);
      }
    }
    #endregion  // Public Method

    #region Private Method

    /// <summary>アイコン設定.</summary>
    /// <param name="data">報酬データ.</param>
    private void SetItem(TreasureBoxRewardData data)
    {
      // Each reward gets a fresh copy of the icon prefab, which is set up before it is attached
      // under the anchor.
      var obj = Instantiate(m_itemIcon) as GameObject;
      var item = obj.GetComponent<GiftItemIcon>();

      item.Setup(data);
      UGUIUtil.BindTransform(m_anchor, obj.transform);
    }
    #endregion  // Private Method
  }
}
