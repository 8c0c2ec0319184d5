/*
 * Shows the detail dialog for one treasure box. Open reads the box's master data and its
 * treasures, shows the fixed rewards in their own section, sets the reward count and the box name,
 * and wires the close button.
 */
using System.Linq;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using Scramble.Game.World.Common.Detail;
using Scramble.Lib.Api;
using Scramble.Lib.UGUI;
using UnityEngine;
using UnityEngine.UI;

public class Dialog_ShopTreasureBoxDetail : DialogBase
{
    #region public

    /// <summary>
    /// 開く.
    /// </summary>
	public void Open(int treasureBoxId)
    {
        // Id 0 returns before Init and before any setup.
        if(treasureBoxId == 0)
        {
            return;
        }
        Init();

        m_treasureBoxIcon.SetupWithMasterId(treasureBoxId);
        TreasureBoxMasterData data = TreasureBoxMasterData.GetWithId(treasureBoxId);

        // 確定報酬取得
        TreasureMasterList treasureData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.TreasureMasterData) as TreasureMasterList;
        // The SearchAll result is cast to an array, and only entries with is_fixed go into the
        // fixed-reward list.
        TreasureMasterData[] boxTreasures = treasureData.SearchAll("treasure_box_id", treasureBoxId) as TreasureMasterData[];
        TreasureMasterData[] treasureList = boxTreasures.Where((item) => item.is_fixed).ToArray();
        m_confirmReward.Setup(treasureList, true);
        // The fixed-reward section is hidden when the box has no fixed treasures. The reward count
        // then receives that fixed count together with the box's master record.
        m_confirmObj.SetActive(treasureList.Length > 0);

        // 通常報酬
        m_rewardCount.Setup(treasureList.Length, new[] { data });
        m_treasureBoxNameText.text = data.name;

        // The listener is added on every Open call, so reopening the same instance adds another
        // one.
        m_closeButton.onClick.AddListener(() =>
        {
            OnClose(m_closeButton.gameObject);
        });
	}
    #endregion

    #region not public

    [SerializeField]
    private TreasureBoxIcon                 m_treasureBoxIcon;
    [SerializeField]
    private Text                            m_treasureBoxNameText;
    [SerializeField]
    private GameObject                      m_confirmObj;
    [SerializeField]
    private MenuParts_QuestDetailReward     m_confirmReward;
    [SerializeField]
    private MenuParts_ShopDetailRewardCount m_rewardCount;
    [SerializeField]
    private Button                          m_closeButton;
    [SerializeField]
    private UGUIScrollRect                  m_scroll;
    
    /// <summary>
    /// 開始.
    /// </summary>
	private void Start()
    {

    }
    #endregion
}
