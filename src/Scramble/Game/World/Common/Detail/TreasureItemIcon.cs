/*
 * One reward row in a reward list, with an icon, name and quantity text. One overload takes a
 * single reward with an explicit min–max range. Another takes a group of reward rows, switches the
 * fixed or random background and line, and shows their quantity range. SetupSummary shows the
 * total quantity instead. In the array cases the first row supplies the name and the icon, and the
 * icon's own quantity is hidden because the text already shows it.
 */
using System.Linq;
using UnityEngine;

using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Game.World.Common.Detail;
using Scramble.Lib.UGUI;

namespace Scramble.Game.World.Common.Detail
{
  /// <summary>宝箱アイコン.</summary>
  public class TreasureItemIcon : MonoBehaviour
  {
    #region SerializeField

    /// <summary>確定.</summary>
    [SerializeField]
    private GameObject m_confirmBgObj;

    /// <summary>ランダム.</summary>
    [SerializeField]
    private GameObject m_randomBgObj;

    /// <summary>確定.</summary>
    [SerializeField]
    private GameObject m_confirmLineObj;

    /// <summary>ランダム.</summary>
    [SerializeField]
    private GameObject m_randomLineObj;

    /// <summary>報酬名.</summary>
    [SerializeField]
    private UnityEngine.UI.Text m_treasureNameText;

    /// <summary>報酬個数.</summary>
    [SerializeField]
    private UnityEngine.UI.Text m_treasureCountText;

    /// <summary>120×120のアイコンを使いたいから用.</summary>
    [SerializeField]
    private MenuParts_ItemIcon m_itemIcon;

    #endregion  // SerializeField
    #region Public Method

    /// <summary>Setup.</summary>
    /// <param name="data">報酬情報.</param>
    /// <param name="minCount">報酬最小数.</param>
    /// <param name="maxCount">報酬最大数.</param>
    public void Setup(RewardMasterData data, int minCount, int maxCount)
    {
      // The "#,0" format adds thousands separators. Example: 1500 → "×1,500".
      var countStr = "×" + string.Format("{0:#,0}", minCount);

      if (minCount != maxCount)
      {
        // A range appears only when the bounds differ. Example: min 1, max 3 → "×1～3"; min 2, max
        // 2 → "×2".
        countStr = countStr + "～" + string.Format("{0:#,0}", maxCount);
      }

      m_treasureCountText.text = countStr;
      m_treasureNameText.text = data.name;
      m_itemIcon.SetupIconWithRewardMasterData(data);
      // The icon's own quantity is hidden because the count text above already shows it.
      m_itemIcon.QuantityRender = false;
    }

    /// <summary>Setup.</summary>
    /// <param name="datas">Treasure報酬情報.</param>
    /// <param name="isConfirm">確定報酬?.</param>
    public void Setup(TreasureMasterData[] datas, bool isConfirm = false)
    {
      m_confirmBgObj.SetActive(isConfirm);
      m_randomBgObj.SetActive(!isConfirm);

      m_confirmLineObj.SetActive(isConfirm);
      m_randomLineObj.SetActive(!isConfirm);

      // Min and Max need a non-empty array; LINQ throws InvalidOperationException on an empty one,
      // and datas[0] below needs at least one row too.
      var minCount = datas.Select(d => d.quantity).Min();
      var maxCount = datas.Select(d => d.quantity).Max();
      var countStr = "×" + string.Format("{0:#,0}", minCount);

      if (minCount != maxCount)
      {
        countStr = countStr + "～" + string.Format("{0:#,0}", maxCount);
      }

      m_treasureCountText.text = countStr;
      // The name is taken from the first row, so the array is expected to hold variants of one
      // reward.
      m_treasureNameText.text = datas[0].name;

      SetItem(datas);
    }

    /// <summary>Setup サマリー表示用.</summary>
    /// <param name="datas">Treasure報酬情報.</param>
    public void SetupSummary(TreasureMasterData[] datas)
    {
      var quantity = 0;
      foreach (var data in datas)
      {
        // Quantities are summed across all rows. Example: rows of 2 and 3 → "×5".
        quantity += data.quantity;
      }

      m_treasureCountText.text = "×" + string.Format("{0:#,0}", quantity);
      m_treasureNameText.text = datas[0].name;

      SetItem(datas);
    }
    #endregion  // Public Method
    #region Private Method

    /// <summary>アイコン設定.</summary>
    /// <param name="datas">Treasure報酬情報.</param>
    private void SetItem(TreasureMasterData[] datas)
    {
      var reward = new RewardMasterData();
      // The icon is built from the first row only; the other rows affect only the count text.
      reward.type = datas[0].type;
      reward.master_id = datas[0].master_id;
      reward.quantity = datas[0].quantity;
      reward.parameter1 = datas[0].parameter1;
      reward.parameter2 = datas[0].parameter2;

      m_itemIcon.SetupIconWithRewardMasterData(reward);
      m_itemIcon.QuantityRender = false;
    }
    #endregion  // Private Method
  }
}
