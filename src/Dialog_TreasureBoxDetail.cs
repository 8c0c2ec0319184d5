/*
 * Shows the detail dialog for one treasure box: given a box id, it sets the icon and name from the
 * box master and splits the box's reward rows into fixed and random groups. Each group fills its
 * own reward list, and the group is hidden when it has no rows. The close button is wired once in
 * Awake and routes through the base dialog's close.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;

using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.UGUI;

/// <summary>
/// Dialog_TreasureBoxDetail.
/// </summary>
public class Dialog_TreasureBoxDetail : DialogBase
{
  #region SerializeField

  /// <summary>ガチャ名.</summary>
  [SerializeField]
  private TreasureBoxIcon m_treasureBoxIcon;

  /// <summary>ガチャ名/Text.</summary>
  [SerializeField]
  private Text m_treasureBoxNameText;

  /// <summary>確定のガチャ群.</summary>
  [SerializeField]
  private GameObject m_confirmObj;

  /// <summary>ランダムなガチャ群.</summary>
  [SerializeField]
  private GameObject m_randomObj;

  /// <summary>確定報酬.</summary>
  [SerializeField]
  private Scramble.Game.World.Common.Detail.MenuParts_QuestDetailReward
    m_confirmReward;

  /// <summary>ランダム報酬.</summary>
  [SerializeField]
  private Scramble.Game.World.Common.Detail.MenuParts_QuestDetailReward
    m_randomReward;

  /// <summary>報酬個数.</summary>
  [SerializeField]
  private Scramble.Game.World.Common.Detail.MenuParts_QuestDetailRewardCount
    m_rewardCount;

  /// <summary>閉じるボタン.</summary>
  [SerializeField]
  private MenuParts_ButtonSwitch m_closeBtn;

  /// <summary>スクロール.</summary>
  [SerializeField]
  private UGUIScrollRect m_scroll;

  #endregion  // SerializeField

  #region Public Method

  /// <summary>Setup.</summary>
  /// <param name="treasureBoxId">ガチャID.</param>
  public void Setup(int treasureBoxId)
  {
    // An id of 0 returns before Init runs, so the dialog is neither reset nor activated and keeps
    // whatever it showed before.
    if (treasureBoxId == 0)
    {
      // Do Nothing
      return;
    }

    // 初期化.
    Init();

    // アイコン設定.
    m_treasureBoxIcon.SetupWithMasterId(treasureBoxId);

    // ガチャマスタ取得.
    var treasureBox = TreasureBoxMasterData.GetWithId(treasureBoxId);

    // 報酬マスタ取得.
    var treasureList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.TreasureMasterData)
                        as TreasureMasterList;

    // Every reward row whose treasure_box_id equals the given id is fetched in one search; the
    // is_fixed flag then divides them, so each row lands in exactly one of the two groups.
    var treasures = treasureList.SearchAll("treasure_box_id", treasureBoxId) as TreasureMasterData[];

    // 確定報酬
    var confirmTreasure = treasures.Where(item => item.is_fixed).ToArray();
    // The second argument marks the list as the fixed group, so that list can style its entries
    // differently from the random one.
    m_confirmReward.Setup(confirmTreasure, true);
    // A group with zero rows is switched off entirely rather than shown as an empty list; the
    // random group below follows the same rule.
    m_confirmObj.SetActive(confirmTreasure.Length != 0);

    // ランダム報酬
    var randomTreasure = treasures.Where(item => !item.is_fixed).ToArray();
    m_randomReward.Setup(randomTreasure, false);
    m_randomObj.SetActive(randomTreasure.Length != 0);

    // 報酬個数
    m_rewardCount.Setup(confirmTreasure.Length, new [] {treasureBox});

    // The caption comes from the box master fetched above, so it matches the icon set from the
    // same id.
    m_treasureBoxNameText.text = treasureBox.name;

    // 表示.
    gameObject.SetActive(true);
  }
  #endregion  // Public Method

  #region MonoBehaviourMethods

  /// <summary>Awake.</summary>
  private void Awake()
  {
    // Registering the listener in Awake means it is added once per instance, no matter how often
    // Setup is called later.
    m_closeBtn.SetOnListener(Close);
  }

  #endregion  // MonoBehaviourMethods

  #region Private Method

  /// <summary>閉じる処理.</summary>
  private void Close()
  {
    // Null is passed as the object that triggered the close, since this path has no button object
    // to report.
    OnClose(null);
  }
  #endregion  // Private Method
}
