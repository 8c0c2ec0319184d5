/*
 * One cell of the bingo card. Setup resets the cell's effect and stamp, reads the trophy's master
 * data and the user's progress, then fills the mission text, reward icon and gauge and sets
 * eStatus. BingoMission reads eStatus to decide which cells get a completion popup and reads
 * MissionTitle and RewardItemName for the popup text.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.UI;

public class BingoMissionNode : MonoBehaviour
{
    [SerializeField]
    private Text m_MissionText = null;
    [SerializeField]
    private Text m_StatusText = null;   // 0/5表示用テキスト
    [SerializeField]
    private UGUIGuage m_StatusGuage = null;
    [SerializeField]
    [Space]
    private Transform m_ItemIconTrans = null;       // ノードアイテム配置位置
    [SerializeField]
    private MenuParts_SquareItemIcon m_ItemIconTemp = null;
    private MenuParts_SquareItemIcon m_ItemIcon = null;  // ノードアイテム
    [SerializeField]
    private Text m_ItemNameText = null;

    [SerializeField]
    [Space]
    private GameObject m_goCompleteEffect = null;
    [SerializeField]
    private GameObject m_goCompleteImage = null;

    private GameObject m_ItemIconPrefabObj = null;

    // 現在のノードの状態
    public enum eNodeStatus
    {
        Challenge = 0,
        Complete,
        Recieved
    }

    public eNodeStatus eStatus = eNodeStatus.Challenge;

    // ミッション名
    public string MissionTitle
    {
        get
        {
            return m_MissionText.text;
        }
    }
    // 報酬名（+数量）
    public string RewardItemName
    {
        get
        {
            // Valid only after SetItemIcon has created the icon.
            return m_ItemIcon.ItemNameWithQuantity;
        }
    }


    private void Init()
    {
        m_goCompleteEffect.SetActive(false);
        m_goCompleteImage.SetActive(false);
    }

    /// <summary>BINGOのトロフィーのダイアログをセットする</summary>
    /// <param name="trophyID"></param>
    public void Setup(int trophyID)
    {
        // Hiding the effect and stamp first clears what an earlier sheet left on this reused cell;
        // if the trophy master is missing, the method stops here and text, icon and eStatus keep
        // their previous values.
        Init();

        TrophyMasterData trophyData = TrophyMasterData.GetMaster(trophyID);
        if (trophyData == null)
        {
            return;
        }

        ServerDataPool sPool = ServerDataPool.Instance;

        TrophyUserList trophyList = sPool.GetList(ServerDataPool.eDataType.TrophyUserData) as TrophyUserList;
        // The trophy must be in the user list, since its status is read without a null check.
        TrophyUserData trophyUser = trophyList.Search("trophyId", trophyID) as TrophyUserData;

        m_MissionText.text = trophyData.title;

        SetItemIcon(trophyData.reward_id1);

        // 報酬の受け取り済みの場合
        if (trophyUser.TrophyStatus == TrophyUserData.eStatus.Received)
        {
            // Finished trophies show a full gauge, such as 05/05.
            SetGuageData(trophyData.required_count, trophyData.required_count);
            eStatus = eNodeStatus.Recieved;
            m_goCompleteImage.SetActive(true);
        }
        // 報酬の受け取りは済んでいないが、コンプリートしている場合
        else if (trophyUser.TrophyStatus == TrophyUserData.eStatus.Completed)
        {
            SetGuageData(trophyData.required_count, trophyData.required_count);
            eStatus = eNodeStatus.Complete;
        }
        // 挑戦中
        else
        {
            SetGuageData(trophyUser.count, trophyData.required_count);
            eStatus = eNodeStatus.Challenge;
        }
    }

    /// <summary>報酬のアイコンをセットする</summary>
    /// <param name="rewardId"></param>
    public void SetItemIcon(int rewardId)
    {
        // The icon is created once and reused for later sheets.
        if (m_ItemIcon == null)
        {
            m_ItemIcon = Instantiate<MenuParts_SquareItemIcon>(m_ItemIconTemp);
        }
        m_ItemIcon.transform.SetParent(m_ItemIconTrans);
        m_ItemIcon.transform.localPosition = Vector3.zero;
        m_ItemIcon.transform.localScale = Vector3.one;
        m_ItemIcon.SetupIconWithRewardId(rewardId);
        m_ItemNameText.text = m_ItemIcon.ItemName;
    }

    /// <summary>ゲージデータセット</summary>
    public void SetGuageData(int now, int max)
    {
        // D2 pads to two digits: 3 of 5 shows "03/05".
        m_StatusText.text = (string.Format("{0:D2}/{1:D2}", now, max));

        m_StatusGuage.ForceSetGuageValue(now, 0, max);
    }

    /// <summary>完成エフェクトを再生する</summary>
    public void PlayCompleteEffect()
    {
        m_goCompleteEffect.SetActive(true);
    }

}
