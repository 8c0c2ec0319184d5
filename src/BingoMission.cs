/*
 * Shows a 3x3 bingo card of trophy missions and plays its reward sequence under a PlayMaker FSM on
 * the same object. Setup picks the user's current sheet, or a fully stamped card when there is no
 * user bingo data. Init loads the sheet's frames into the nodes, lights the progress gauge and
 * sheet stamps, and reports completed trophies to the server. The FSM then calls the public FSM_
 * methods in turn, and each answers with a "Complete", "Next" or "Close" event: nodes are walked
 * one by one through m_CheckingNodeIndex, then line rewards, then the whole-sheet reward, then
 * optionally a fade into the next sheet through FSM_ChangeNextSheet. The close button stays
 * disabled until FSM_WaitBingoClose, and closing passes m_bSendApi back to the caller.
 */
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BingoMission : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_MissionTitle = null;  // 各BingoのHeader
    [SerializeField]
    private Button m_CloseButton = null; // Bingoを閉じるボタン
    [SerializeField]
    private BingoMissionNode[] m_BingoMissionNodes = null;  // Bingoの3x3のノード

    [SerializeField]
    private RewardMessages m_RewardMessages = null;
    /// <summary>
    /// Amount per cleared line; the line popup shows it multiplied by the number of cleared lines.
    /// </summary>
    [SerializeField]
    private int m_LineRewardNum = 10;   // 列報酬

    [SerializeField]
    private BingoRewardPopup m_RewardPopup = null;  // ノード&列報酬表示Popup
    [SerializeField]
    private BingoRewardPopup m_NextBingoPopup = null;   // 次のBingoが解放された時のPopup
    [SerializeField]
    private float m_NextPageFadeTime = 0.5f; //次ページのビンゴカード表示までのフェード時間

    // 現在表示しているビンゴシート
    private BingoMissionsData m_BingoData = null;
    // 現在表示しているビンゴシートのフレームデータ
    private BingoFramesData[] m_BingoFramesData = null;

    // ビンゴが閉じた時に呼ばれるコールバック
    private System.Action<bool> m_CloseCallBack = null;

    // 達成確認中のノード
    private int m_CheckingNodeIndex = 0;
    /// <summary>
    /// Node at m_CheckingNodeIndex; only valid while the index is below m_BingoMissionNodes.Length,
    /// which FSM_CheckNodeComplete checks before the effect and popup steps use it.
    /// </summary>
    public BingoMissionNode ChekingNode
    {
        get
        {
            return m_BingoMissionNodes[m_CheckingNodeIndex];
        }
    }

    private int m_ClearLineCount = 0; //列達成数
    private int m_BingoSheetNo = 0; // Bingoのシート番号

    private PlayMakerFSM m_FSM = null;

    [SerializeField]
    private PopupAnim m_BingoPopupAnim = null;
    /// <summary>
    /// One object per gauge step; the first m_CompleteNodeNum entries are lit, so the array needs
    /// at least as many entries as that count can reach.
    /// </summary>
    [SerializeField]
    private GameObject[] m_GuageOnObjects = null;
    /// <summary>
    /// Per-sheet completion stamps, indexed by sheet number minus one.
    /// </summary>
    [SerializeField]
    private GameObject[] m_CompleteObjects = null;

    /// <summary>
    /// Starts at nine per earlier sheet, then grows with the received nodes of the current sheet
    /// and with each node popup.
    /// </summary>
    private int m_CompleteNodeNum = 0;  // 現在までに達成したノードの数
    /// <summary>
    /// Set when a received-trophy request was sent during this opening; handed to the close
    /// callback.
    /// </summary>
    private bool m_bSendApi = false;    // BINGOの解釈状態の変更を送信

    private void Awake()
    {
        m_CloseButton.onClick.AddListener(Close);
        // Every FSM_ method signals the FSM through this reference, so the FSM must sit on the
        // same GameObject.
        m_FSM = GetComponent<PlayMakerFSM>();
    }

    /// <summary>BINGOを初期化する</summary>
    /// <param name="bingoID"></param>
    private void Init(int bingoID)
    {
        m_BingoData = BingoMissionsData.GetMaster(bingoID);

        SetBingoTitle(m_BingoData.id);
        m_BingoSheetNo = bingoID;
        // This reset must come before SetBingoNodeData, which adds the already received nodes.
        // Example: sheet 2 with 3 received nodes gives 9 + 3 = 12, lighting gauge objects 0 to 11.
        m_CompleteNodeNum = (m_BingoSheetNo - 1) * 9;

        SetBingoNodeData(m_BingoData.frame_id);

        for (int i = 0; i < m_GuageOnObjects.Length; i++)
        {
            m_GuageOnObjects[i].SetActive(false);
        }
        for (int i = 0; i < m_CompleteNodeNum; i++)
        {
            m_GuageOnObjects[i].SetActive(true);
        }
        for (int i = 0; i < m_CompleteObjects.Length; i++)
        {
            m_CompleteObjects[i].SetActive(false);
        }

        // Stamps of all earlier sheets are shown; sheet 3 lights stamps 0 and 1.
        for (int i = 0; i < m_BingoSheetNo - 1; i++)
        {
            m_CompleteObjects[i].SetActive(true);
        }


        // Restarts the node walk so the FSM checks this sheet from its first node, also after
        // FSM_ChangeNextSheet.
        m_CheckingNodeIndex = 0;
        StartCoroutine(SendReceivedRequest(bingoID));
        // 全体が、完了しているかどうかを確認し、報酬を受け取れる状態であれば受け取る
    }

    /// <summary>
    /// Gathers every frame of the sheet, including the whole-sheet frame, whose trophy is in
    /// Completed state and sends them in one received request; nothing is sent when none are
    /// completed. m_bSendApi is set before the request is yielded.
    /// </summary>
    private IEnumerator SendReceivedRequest(int bingoID)
    {
        ServerDataPool sPool = ServerDataPool.Instance;
        TrophyUserList trophyList = sPool.GetList(ServerDataPool.eDataType.TrophyUserData) as TrophyUserList;

        BingoFramesData[] bingoFrameData = BingoFramesData.GetListAtFrameID(BingoMissionsData.GetMaster(bingoID).frame_id);

        var compTrophyIDList = new System.Collections.Generic.List<int>();
        if (bingoFrameData != null)
        {
            for (int i = 0; i < bingoFrameData.Length; i++)
            {
                // Each frame's trophy must exist in the user trophy list, since its status is read
                // without a null check.
                TrophyUserData t = trophyList.Search("trophyId", bingoFrameData[i].trophy_id) as TrophyUserData;
                if (t.TrophyStatus == TrophyUserData.eStatus.Completed)
                {
                    compTrophyIDList.Add(bingoFrameData[i].trophy_id);
                }
            }
        }

        if (compTrophyIDList.Count > 0)
        {
            m_bSendApi = true;
            yield return Apis.Api_ReceivedTrophyData(compTrophyIDList.ToArray());
        }
    }

    /// <summary>
    /// A bingo ID of zero or less closes at once with false and the object stays inactive; 9999 or
    /// more, which GetUserNowBingoSheetID returns without user data, shows the fully completed card
    /// instead of running Init.
    /// </summary>
    public void Setup(System.Action<bool> closeCB)
    {
        m_bSendApi = false;
        m_CloseCallBack = closeCB;
        int bingoID = GetUserNowBingoSheetID();
        if (bingoID > 0)
        {
            gameObject.SetActive(true);
            m_BingoPopupAnim.Open(null);
            if (bingoID >= 9999)
            {
                SetAllComplete();
            }
            else
            {
                Init(bingoID);
            }

            // Disables the Button component, which Close checks, so the card can't be closed while
            // the FSM sequence runs.
            m_CloseButton.enabled = false;
        }
        else
        {
            closeCB?.Invoke(false);
        }
    }

    // ---------------------------------------------------

    /// <summary>Bingo表示 :: 未達成確認</summary>
    public void FSM_CheckNodeComplete()
    {
        // Skips past nodes not in Complete state by recursing; on a Complete node it stops with
        // the index still on it, so the effect and popup steps use that node. Example: with nodes
        // 2 and 5 Complete, the first call moves 0 to 2 and sends "Complete", the popup moves to
        // 3, the next call stops at 5, and after node 8 the index reaches 9 and "Next" is sent.
        if (m_CheckingNodeIndex < m_BingoMissionNodes.Length)
        {
            if (ChekingNode.eStatus == BingoMissionNode.eNodeStatus.Complete)
            {
                m_FSM.SendEvent("Complete");
            }
            else
            {
                //次のノードを確認
                m_CheckingNodeIndex++;
                FSM_CheckNodeComplete();
            }
        }
        else
        {
            m_FSM.SendEvent("Next");
        }
    }

    /// <summary>Bingo表示 :: ノード完了時のエフェクト </summary>
    public void FSM_PlayNodeCompleteEffect()
    {
        ChekingNode.PlayCompleteEffect();
    }

    /// <summary>Bingo表示 :: ノード完了時のPopup</summary>
    public void FSM_PopupNodeComplete()
    {
        // Closing the popup sends "Close" to the FSM; the index and gauge advance right away,
        // before the popup is closed.
        m_RewardPopup.Open(BingoRewardPopup.eType.NodeClear, m_RewardMessages.NodeTitle, ChekingNode.MissionTitle, m_RewardMessages.NodeReward + ChekingNode.RewardItemName,
                            () => { m_FSM.SendEvent("Close"); }
                          );

        m_CheckingNodeIndex++;
        m_CompleteNodeNum++;
        for (int i = 0; i < m_CompleteNodeNum; i++)
        {
            m_GuageOnObjects[i].SetActive(true);
        }

    }

    /// <summary>列完了の確認</summary>
    public void FSM_CheckLineComplete()
    {
        // 列報酬を達成しているか確認
        m_ClearLineCount = 0;

        // The count restarts at zero on each check and is kept for FSM_PopupLineComplete.
        BingoFramesData[] lineRewardList = BingoFramesData.GetLineRewardListAtFrameID(m_BingoData.frame_id);
        ServerDataPool sPool = ServerDataPool.Instance;
        TrophyUserList trophyList = sPool.GetList(ServerDataPool.eDataType.TrophyUserData) as TrophyUserList;

        for (int i = 0; i < lineRewardList.Length; i++)
        {
            TrophyUserData t = trophyList.Search("trophyId", lineRewardList[i].trophy_id) as TrophyUserData;
            if (t.TrophyStatus == TrophyUserData.eStatus.Completed)
            {
                m_ClearLineCount++;
            }
        }

        if (m_ClearLineCount > 0)
        {
            m_FSM.SendEvent("Complete");
        }
        else
        {
            m_FSM.SendEvent("Next");
        }

    }

    /// <summary>列完了エフェクト再生処理</summary>
    public void FSM_PlayLineCompleteEffect()
    {
    }


    /// <summary>列完了Popup</summary>
    public void FSM_PopupLineComplete()
    {
        // Example: 2 cleared lines with m_LineRewardNum 10 give the title "2" followed by
        // LineTitle and the reward text LineReward followed by "20".
        m_RewardPopup.Open(BingoRewardPopup.eType.LineClear
                            , m_ClearLineCount.ToString() + m_RewardMessages.LineTitle
                            , string.Empty
                            , m_RewardMessages.LineReward + (m_ClearLineCount * m_LineRewardNum).ToString()
                            , () => { m_FSM.SendEvent("Close"); }
                          );
    }

    /// <summary>BINGOシート完成確認処理</summary>
    public void FSM_CheckAllComplete()
    {
        //完成報酬を達成しているか確認
        ServerDataPool sPool = ServerDataPool.Instance;
        TrophyUserList trophyList = sPool.GetList(ServerDataPool.eDataType.TrophyUserData) as TrophyUserList;
        // Uses the frames SetBingoNodeData loaded for the current sheet; a sheet without a frame
        // at position "completed" goes straight to "Next".
        BingoFramesData completeData = m_BingoFramesData.FirstOrDefault(e => e.position == "completed");

        if (completeData != null)
        {
            TrophyUserData t = trophyList.Search("trophyId", completeData.trophy_id) as TrophyUserData;
            if (t.TrophyStatus == TrophyUserData.eStatus.Completed)
            {
                m_FSM.SendEvent("Complete");
            }
            else
            {
                m_FSM.SendEvent("Next");
            }
        }
        else
        {
            m_FSM.SendEvent("Next");
        }

    }

    /// <summary>シート完成エフェクト再生開始</summary>
    public void FSM_PlayAllCompleteEffect()
    {
        // Needs a YTween on the stamp; resetting it replays the stamp animation for the current
        // sheet.
        m_CompleteObjects[(m_BingoSheetNo - 1)].SetActive(true);
        m_CompleteObjects[(m_BingoSheetNo - 1)].GetComponent<YTween>().ResetTween();
    }


    /// <summary>シート完成Popup</summary>
    public void FSM_PopupAllComplete()
    {
        // The reward label comes from the first reward of the sheet's finish trophy.
        TrophyMasterData trophyMaster = TrophyMasterData.GetMaster(m_BingoData.finish_trophy_id);
        RewardMasterData rewardMaster = RewardMasterData.GetMaster(trophyMaster.reward_id1);
        m_RewardPopup.Open(BingoRewardPopup.eType.AllClear, m_RewardMessages.AllClearTitle, string.Empty, m_RewardMessages.AllClearReward + rewardMaster.NameAndQuantity,
                            () =>
                            {
                                // A non-zero next sheet ID sends the FSM on to the next sheet;
                                // zero ends the sequence with "Close".
                                if (m_BingoData.next_bingo_mission_id != 0)
                                {
                                    m_FSM.SendEvent("Next");
                                }
                                else
                                {
                                    m_FSM.SendEvent("Close");
                                }
                            }
                          );
    }


    /// <summary>
    /// Each fade reports "Next" only when it finishes, so the FSM waits for the fade before
    /// changing or revealing the sheet.
    /// </summary>
    private void FSM_FadeOut()
    {
        FadeManager.Instance.FadeOut(m_NextPageFadeTime, () => { m_FSM.SendEvent("Next"); });
    }

    private void FSM_FadeIn()
    {
        FadeManager.Instance.FadeIn(m_NextPageFadeTime, () => { m_FSM.SendEvent("Next"); });
    }

    /// <summary>次のshetをセットする</summary>
    public void FSM_ChangeNextSheet()
    {
        // Init replaces m_BingoData, so FSM_PopupNextSheet afterwards describes the new sheet.
        Init(m_BingoData.next_bingo_mission_id);
    }


    /// <summary>次のシート開放Popup</summary>
    public void FSM_PopupNextSheet()
    {
        TrophyMasterData trophyMaster = TrophyMasterData.GetMaster(m_BingoData.finish_trophy_id);
        RewardMasterData rewardMaster = RewardMasterData.GetMaster(trophyMaster.reward_id1);

        // The cast only picks which m_Accessories entry of m_NextBingoPopup is shown: sheet id 3
        // gives index 1.
        m_NextBingoPopup.Open((BingoRewardPopup.eType)(m_BingoData.id - 2), m_BingoData.name + "登場", string.Empty, m_RewardMessages.NextAllClearReward + rewardMaster.NameAndQuantity,
                            () => { m_FSM.SendEvent("Close"); }
                          );
    }

    /// <summary>BINGOを閉じれるようにする</summary>
    public void FSM_WaitBingoClose()
    {
        m_CloseButton.enabled = true;
    }

    // ---------------------------------------------------

    /// <summary>Bingoのタイトルをセットする(Sheet番号に合わせ、使用するオブジェクトを変更している)</summary>
    /// <param name="id"></param>
    private void SetBingoTitle(int id)
    {
        for (int i = 0; i < m_MissionTitle.Length; i++)
        {
            // Only the header at index id minus one stays active; id 1 shows element 0.
            m_MissionTitle[i].SetActive(i == (id - 1));
        }
    }

    /// <summary>Bingoノードのデータをセットする</summary>
    private void SetBingoNodeData(int frameID)
    {
        // Kept in m_BingoFramesData for FSM_CheckAllComplete.
        m_BingoFramesData = BingoFramesData.GetListAtFrameID(frameID);

        for (int i = 0; i < m_BingoFramesData.Length; i++)
        {
            // Positions 1 to 9 map to nodes 0 to 8; frames at position 10 or higher get no node.
            if (m_BingoFramesData[i].PositionInt < 10)
            {
                m_BingoMissionNodes[m_BingoFramesData[i].PositionInt - 1].Setup(m_BingoFramesData[i].trophy_id);
                // Only already received nodes count here; Complete ones are added later by
                // FSM_PopupNodeComplete.
                if (m_BingoMissionNodes[m_BingoFramesData[i].PositionInt - 1].eStatus == BingoMissionNode.eNodeStatus.Recieved)
                {
                    m_CompleteNodeNum++;
                }
            }
        }
    }

    private void PlayCompleteEffect(int bingoNo)
    {
        m_BingoMissionNodes[bingoNo].PlayCompleteEffect();
    }

    /// <summary>Bingoを閉じる</summary>
    private void Close()
    {
        if (!m_CloseButton.enabled)
        {
            return; // 演出中に押せない
        }
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.CANCEL));
        m_BingoPopupAnim.Close(() =>
        {
            gameObject.SetActive(false);
            // The object is deactivated only after the close animation, then the caller learns
            // whether a received request was sent.
            m_CloseCallBack?.Invoke(m_bSendApi);
        });

    }

    /// <summary>ユーザー現在のBINGOのシートID取得</summary>
    private int GetUserNowBingoSheetID()
    {
        UserBingoMissionData userData = UserBingoMissionData.GetUserData();
        if (userData != null)
        {
            return userData.bingo_mission_id;
        }

        // Setup treats 9999 or more as every sheet being complete.
        return 9999;//全てのシートをコンプリートしている
    }

    /// <summary>全て報酬済みのシートを設定</summary>
    private void SetAllComplete()
    {
        // The card shown is sheet master 3 with every gauge object and stamp lit; Init is not run,
        // so no received request is sent and the close callback gets false.
        m_BingoData = BingoMissionsData.GetMaster(3);
        m_bSendApi = false; //全部完了している際だけは明示的に表示を変更する
        SetBingoNodeData(m_BingoData.frame_id);
        SetBingoTitle(m_BingoData.id);
        for (int i = 0; i < m_GuageOnObjects.Length; i++)
        {
            m_GuageOnObjects[i].SetActive(true);
        }
        for (int i = 0; i < m_CompleteObjects.Length; i++)
        {
            m_CompleteObjects[i].SetActive(true);
        }
    }

    // 報酬表示用メッセージ群
    [System.Serializable]
    private class RewardMessages
    {
        public string NodeTitle = null;
        public string LineTitle = null;
        public string AllClearTitle = null;
        public string NodeReward = null;
        public string LineReward = null;
        public string AllClearReward = null;
        public string NextAllClearReward = null;
    }
}
