/*
 * Shows one gift reward: the reward's fields are copied into a reward master record, which drives
 * the item icon and supplies the caption.
 */
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.UGUI;
using Scramble.Lib.Util;

namespace Scramble.Game.Home.Gift
{
  /// <summary>GiftItemIcon.</summary>
  public class GiftItemIcon : MonoBehaviour
  {
    #region SerializeField

    /// <summary>報酬アイコン.</summary>
    [SerializeField]
    private MenuParts_ItemIcon m_itemIcon;

    /// <summary>報酬名.</summary>
    [SerializeField]
    private Text m_nameText;

    #endregion  // SerializeField

    #region Public Method

    /// <summary>Setup.</summary>
    /// <param name="data">報酬データ.</param>
    public void Setup(TreasureBoxRewardData data)
    {
      // TreasureBoxRewardData -> RewardMasterData
      var reward = new RewardMasterData();
      // Only these five fields are carried across; the icon setup reads them from the new record.
      reward.type = data.type;
      reward.master_id = data.master_id;
      reward.quantity = data.quantity;
      reward.parameter1 = data.parameter1;
      reward.parameter2 = data.parameter2;

      // アイコン
      m_itemIcon.SetupIconWithRewardMasterData(reward);
      // The caption is the record's typeName, which comes from the reward type rather than a
      // per-item name.
      m_nameText.text = reward.typeName;
    }
    #endregion  // Public Method
  }
}
