/*
 * Runs the treasure chest step of the result screen. Setup reads the chest id, open cost and
 * campaign data from the finish data that matches the result type. With no chest (id 0), only the
 * close button is wired, to fade out and end. Otherwise the chest item button, the point panel
 * button and the not-open button are wired to confirmation coroutines. Opening compares the
 * counted arcana with the cost, sends the select call, waits for the open animation and hands the
 * rewards to the reward view; declining sends the same call with false. Update counts arcana
 * recovery meanwhile, and SetBtnActive keeps the three buttons disabled while a coroutine runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using Scramble.Game.Master;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Result
{
    /// <summary>
    /// リザルト画面の宝箱管理
    /// </summary>
    public class MenuParts_ResultTreasureChest : MonoBehaviour
    {
        // 各宝箱
        [SerializeField] private MenuParts_ResultTreasureChestPoint m_point;

        /// <summary>宝箱アイテム</summary>
        [SerializeField]
        private MenuParts_ResultTreasureChestItem m_item;

        /// <summary>開けた宝箱の報酬</summary>
        [SerializeField]
        private MenuParts_TreasureOpen m_reward;

        /// <summary>
        /// Declines the chest. It is enabled and disabled together with both open buttons through
        /// SetBtnActive.
        /// </summary>
        [SerializeField] private Button m_notOpenBtn;
        [SerializeField] private Button m_closeBtn;

        /// <summary>Animator</summary>
        [SerializeField] private Animator m_animator;

        /// <summary>新キャラ登場情報</summary>
        [SerializeField]
        private MenuParts_ResultNewOpen m_newOpen;

        /// <summary>通常宝箱エフェクト</summary>
        [SerializeField]
        private GameObject m_normalTreasureBoxEffect;

        /// <summary>キャンペーン宝箱エフェクト</summary>
        [SerializeField]
        private GameObject m_campaignTreasureBoxEffect;

        /// <summary>一枚ポップアップ</summary>
        [SerializeField]
        private ResultTreasureChestPopup m_popup;

        /// <summary>終了コールバック</summary>
        private Action      m_endCallback;
        /// <summary>リザルトタイプ</summary>
        private SceneRoot_Result.eResultType m_resultType;

        /// <summary>
        /// Read from the user data on every access, so Update compares against the current maximum
        /// each frame.
        /// </summary>
        private int m_maxArcana { get { return UserData.GetData().stamina_max; } }
        private int m_recoveryTime
        {
            get
            {
                ServerDataPool pool = ServerDataPool.Instance;
                ConstantMasterList constantList = pool.GetList(ServerDataPool.eDataType.ConstantMasterData) as ConstantMasterList;
                ConstantMasterData constantData = constantList.Search("stamina_recovery_required_minute") as ConstantMasterData;
                // The constant is in minutes and is converted to seconds, so a value of 5 gives
                // 300. The master list is searched on every read.
                return int.Parse(constantData.value) * 60;
            }
        }

        private bool m_existNewOpen;
        /// <summary>
        /// The campaign flag and ids come from the finish data and choose the chest effect and the
        /// campaign labels on the point panel.
        /// </summary>
        private bool m_isCampaign;
        private int[] m_campaignIds;
        private int m_treasureBoxId;
        private int m_treasureBoxOpenCost;
        /// <summary>
        /// -1 means the arcana count has not been read yet. Update loads it on the next frame, and
        /// the recovery dialog resets it to -1 so it is loaded again.
        /// </summary>
        private int m_nowArcana = -1;
        /// <summary>
        /// Seconds left until the next point recovers. Update counts it down.
        /// </summary>
        private float m_oneRecoveryTime;
        /// <summary>
        /// The real-time reading from the previous Update, used to get the seconds that elapsed
        /// between frames.
        /// </summary>
        private float m_stashTime;
        [SerializeField] private int m_OneArcanaNumber = 1001;
        [SerializeField] private int m_AllArcanaNumber = 1004;

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="resultType">リザルトタイプ</param>
        /// <param name="endCallback">終了したときのコールバック</param>
        public void Setup(SceneRoot_Result.eResultType resultType, Action endCallback)
        {
            m_resultType    = resultType;
            m_endCallback   = endCallback;
            // Reset so that Update reloads the arcana count from the user data after each Setup.
            m_nowArcana = -1;
            GetTreasureBoxData();
            // GetTreasureBoxData leaves the id at 0 when the finish data is missing or carries no
            // chest.
            if (m_treasureBoxId == 0)
            {
                // 開ける宝箱がない場合
                m_closeBtn.onClick.AddListener(() =>
                {
                    // 多重タップしないようにする
                    this.m_closeBtn.enabled = false;
                    // The close button is wired only in this branch. When a chest exists, the flow
                    // ends through the reward view or NotOpenTreasureBox instead.
                    FadeManager.Instance.FadeOut
                    (
                        cbEndFade:()=>m_endCallback()
                    );
                });
            }
            else
            {
                // 宝箱があったら
                m_item.Setup(m_treasureBoxId, m_treasureBoxOpenCost);
                SetBtnActive(true);

                // Both the chest item and the point panel button start the same open flow. Their
                // setters clear earlier code listeners, so reassigning them does not stack
                // handlers.
                m_item.openTreasureBox = () =>
                {
                    SetBtnActive(false);
                    StartCoroutine(OpenTreasureBox());
                };
                m_point.openTreasureBox = () =>
                {
                    SetBtnActive(false);
                    StartCoroutine(OpenTreasureBox());
                };

                // Buttons are disabled before each coroutine starts so a second tap cannot start
                // another flow. Every cancelled path enables them again.
                m_notOpenBtn.onClick.AddListener(() =>
                {
                    SetBtnActive(false);
                    StartCoroutine(NotOpenTreasureBox());
                });

                // Exactly one of the two effects is shown, chosen by the campaign flag.
                m_normalTreasureBoxEffect.SetActive(!m_isCampaign);
                m_campaignTreasureBoxEffect.SetActive(m_isCampaign);
                m_point.SetCampaign(m_campaignIds);

                // チュートリアル
                TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.RESULT, null, null);
            }
        }

        /// <summary>
        /// 宝箱を開くときの処理
        /// </summary>
        private IEnumerator OpenTreasureBox()
        {
            // -1 means no answer yet; Yes sets 1 and No sets 0. The loop below polls once per
            // frame until one of them arrives.
            int selectNo = -1;
            m_popup.Setup
            (
                true,
                ()=>{ selectNo = 1; },
                ()=>{ selectNo = 0; }
            );
            while (selectNo == -1)
            {
                yield return null;
            }
            // On No the buttons are enabled again and nothing is sent to the server.
            if (selectNo != 1)
            {
                SetBtnActive(true);
                yield break;
            }

            // アーカナが足りなかったら
            if (m_nowArcana < m_item.openCost)
            {
                // This is reached when the counted arcana is below the cost, including while the
                // count is still -1. For example, a cost of 3 with 2 points shows the recovery
                // item dialog instead of opening the chest.
                bool isOpen = false;

                Menu_NowLoading.Instance.Setup_Connecting();
                // The user item list is fetched from the server, with the connecting indicator
                // shown. It is then read from the pool for the dialog.
                yield return Apis.Api_GetItem();
                Menu_NowLoading.Instance.Deactive_Connecting(true);

                UserItemData[] itemList_now = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();

                ScrambleDialogUtil.ShowDialog_ArcanaRecoveryItems
                (
                    itemList_now,
                    ()=> m_nowArcana = -1,
                    ()=> isOpen = true
                );
                // Waits for the dialog's second callback. The first callback resets the arcana to
                // -1 so that Update reloads it.
                while (!isOpen)
                {
                    yield return null;
                }
                // The buttons are enabled again and the open handlers reassigned so the player can
                // try again. This coroutine then ends without opening the chest.
                SetBtnActive(true);

                // 戻ってきたら初期化処理
                m_item.openTreasureBox = () =>
                {
                    SetBtnActive(false);
                    StartCoroutine(OpenTreasureBox());
                };
                m_point.openTreasureBox = () =>
                {
                    SetBtnActive(false);
                    StartCoroutine(OpenTreasureBox());
                };
                yield break;
            }

            // 宝箱を開ける
            m_animator.SetTrigger("TreasureOpen");
            // The open animation starts first and the server call runs while it plays. The loop
            // then waits until the TreasureOpen state on layer 0 reaches a normalized time of 1,
            // one full play.
            yield return ApiOpenTreasureBox(true);
            while (true)
            {
                AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
                if (info.IsName("TreasureOpen") && 1f <= info.normalizedTime)
                {
                    break;
                }
                yield return null;
            }

            // リザルトへ
            ServerDataPool sPool = ServerDataPool.Instance;
            // The rewards are read from the pool that was filled by the select call in
            // ApiOpenTreasureBox.
            TreasureBoxData[] treasures = sPool.GetList(ServerDataPool.eDataType.RewardStaminaBoxOpenData).GetDataAll<TreasureBoxData>();
            // Hands the rewards and the end callback to the reward view. The fade is skipped when
            // a new character appearance follows.
            m_reward.Setup
            (
                m_treasureBoxId,
                treasures,
                m_endCallback,
                isFade: !m_existNewOpen,        // 新キャラ登場演出があるかどうかで演出の遷移先を判定
                waitAnimTime: 0.0f              // 宝箱一括開封なので間隔はゼロ
            );
        }

        /// <summary>
        /// 宝箱を開けないときの処理
        /// </summary>
        private IEnumerator NotOpenTreasureBox()
        {
            // The decline confirmation is shown only when the counted arcana covers the cost.
            // Below the cost, or while the count is still -1, the decline is sent without asking.
            if (m_item.openCost <= m_nowArcana)
            {
                int selectNo = -1;
                m_popup.Setup
                (
                    false,
                    ()=>{ selectNo = 1; },
                    ()=>{ selectNo = 0; }
                );
                while (selectNo == -1)
                {
                    yield return null;
                }
                if (selectNo != 1)
                {
                    SetBtnActive(true);
                    yield break;
                }
            }
            // Sends the select call with false. This also refreshes m_existNewOpen, which is used
            // below.
            yield return ApiOpenTreasureBox(false);

            if (m_existNewOpen)
            {
                // 新キャラ登場があったら
                m_endCallback();
            }
            else
            {
                // なかったらフェードアウトしてから画面を閉じる
                FadeManager.Instance.FadeOut
                (
                    cbEndFade:()=>m_endCallback()
                );
            }
        }

        /// <summary>
        /// Picks the select API by result type. Any type other than story, sub or event quest uses
        /// the battle call. After the call, materials are fetched only if an opened chest contained
        /// a Material reward. The new character flag is copied last, after the requests.
        /// </summary>
        private IEnumerator ApiOpenTreasureBox(bool isOpen)
        {
            // 宝箱を開けて情報を破棄する
            if (m_resultType == SceneRoot_Result.eResultType.StoryQuest)
            {
                // クエストの場合
                yield return Apis.Api_QuestTreasureSelect(isOpen);
            }
            else if (m_resultType == SceneRoot_Result.eResultType.SubQuest)
            {
                // サブクエストの場合
                yield return Apis.Api_SubQuestTreasureSelect(isOpen);
            }
            else if(m_resultType == SceneRoot_Result.eResultType.EventQuest || m_resultType == SceneRoot_Result.eResultType.EventQuestMatch)
            {
                // キラーバトルの場合
                yield return Apis.Api_EventQuestTreasureSelect(isOpen);
            }
            else
            {
                // バトルの場合
                yield return Apis.Api_TreasureSelect(isOpen);
            }

            // 宝箱を開いたときのみ素材を受け取る
            if (isOpen)
            {
                ServerDataPool sPool = ServerDataPool.Instance;
                TreasureBoxData[] treasures = sPool.GetList(ServerDataPool.eDataType.RewardStaminaBoxOpenData).GetDataAll<TreasureBoxData>();
                bool existMaterial = treasures.Where(item => item.type_enum == RewardMasterData.eRewardType.Material).Count() > 0;
                if (existMaterial)
                {
                    yield return Apis.Api_GetMaterials();
                }
            }
            
            // 新キャラ登場情報を取得しておく
            m_existNewOpen = m_newOpen.existNewOpen;
        }

        /// <summary>
        /// 出した宝箱の情報を取り出す
        /// </summary>
        private void GetTreasureBoxData()
        {
            // These defaults mean no chest. They stay in place if the matching finish data is
            // absent or is not of the expected type.
            m_treasureBoxId = 0;
            m_treasureBoxOpenCost = 0;
            m_isCampaign = false;
            m_campaignIds = null;

            ServerDataPool sPool = ServerDataPool.Instance;
            // Uses the same result type branches as ApiOpenTreasureBox. Each branch reads the
            // first entry of its finish data list.
            if (m_resultType == SceneRoot_Result.eResultType.StoryQuest)
            {
                // 通常クエスト
                QuestFinishData data = sPool.GetList(ServerDataPool.eDataType.QuestFinishData).GetAtIdx(0) as QuestFinishData;
                if (data != null)
                {
                    m_treasureBoxId = data.treasure_box_id;
                    m_treasureBoxOpenCost = data.treasure_box_open_cost;
                    m_isCampaign = data.is_campaign_box;
                    m_campaignIds = data.campaign_ids;
                }
            }
            else if (m_resultType == SceneRoot_Result.eResultType.SubQuest)
            {
                // サブクエスト
                SubQuestFinishData data = sPool.GetList(ServerDataPool.eDataType.SubQuestFinishData).GetAtIdx(0) as SubQuestFinishData;
                if (data != null)
                {
                    m_treasureBoxId = data.treasure_box_id;
                    m_treasureBoxOpenCost = data.treasure_box_open_cost;
                    m_isCampaign = data.is_campaign_box;
                    m_campaignIds = data.campaign_ids;
                }
            }
            else if(m_resultType == SceneRoot_Result.eResultType.EventQuest ||m_resultType == SceneRoot_Result.eResultType.EventQuestMatch)
            {
                // キラーバトル
                EventQuestFinishData data = sPool.GetList(ServerDataPool.eDataType.EventQuestFinishData).GetAtIdx(0) as EventQuestFinishData;
                if (data != null)
                {
                    m_treasureBoxId = data.treasure_box_id;
                    m_treasureBoxOpenCost = data.treasure_box_open_cost;
                    m_isCampaign = data.is_campaign_box;
                    m_campaignIds = data.campaign_ids;
                }
            }
            else
            {
                // バトルエリアのフリーバトル
                BattleFinishData data = sPool.GetList(ServerDataPool.eDataType.BattleFinishData).GetAtIdx(0) as BattleFinishData;
                if (data != null)
                {
                    m_treasureBoxId = data.treasure_box_id;
                    m_treasureBoxOpenCost = data.treasure_box_open_cost;
                    m_isCampaign = data.is_campaign_box;
                    m_campaignIds = data.campaign_ids;
                }
            }
        }

        /// <summary>
        /// Covers the chest item button, the point panel button and the not-open button. The close
        /// button is not changed here.
        /// </summary>
        private void SetBtnActive(bool isActive)
        {
            m_item.openTreasureBtn.enabled = isActive;
            m_point.openTreasureBtn.enabled = isActive;
            m_notOpenBtn.enabled = isActive;
        }


        /// <summary>
        /// 宝箱のSEを再生する
        /// </summary>
        public void PlayTreasureBoxSE()
        {
            m_item.PlayTreasureBoxSE();
        }

        /// <summary>
        /// MPテキストの管理
        /// </summary>
        private void Update()
        {
            // Counting stops once the arcana reaches the maximum, so the point and time texts are
            // no longer updated at full.
            if (m_maxArcana <= m_nowArcana)
            {
                return;
            }
            
            // On the first frame after a reset, this loads the count and the seconds left until
            // the next point. With a 300 s interval, a difference of 650 gives 650 % 301 = 48,
            // while a difference of 170 stays 170.
            if (m_nowArcana < 0)
            {
                UserData userData = UserData.GetData();
                m_nowArcana = userData.stamina;
                m_point.SetPoint(m_nowArcana, m_maxArcana);
                m_oneRecoveryTime = (userData.stamina_recovered_at - userData.last_connection_time) % (m_recoveryTime + 1);
                m_stashTime = ScramblePlugin.GetElapsedRealtimeSecond();
                return;
            }

            // Subtracts the real time that elapsed since the last frame, then stores the new
            // reading.
            m_oneRecoveryTime -= ScramblePlugin.GetElapsedRealtimeSecond() - m_stashTime;
            m_stashTime = ScramblePlugin.GetElapsedRealtimeSecond();
            // The cast truncates toward zero, so the countdown shows whole seconds.
            m_point.SetTime((int)m_oneRecoveryTime);
            // When the countdown passes zero, one point is added and a full interval is added
            // back, keeping the overshoot. With a 300 s interval, -0.2 becomes 299.8. At most one
            // point is added per frame.
            if (m_oneRecoveryTime <= 0)
            {
                m_nowArcana++;
                m_oneRecoveryTime += m_recoveryTime;
                m_point.SetPoint(m_nowArcana, m_maxArcana);
            }
        }
    }
}
