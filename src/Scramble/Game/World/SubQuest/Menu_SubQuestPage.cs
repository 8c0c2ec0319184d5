/*
 * Builds the sub-quest page for one cluster: Setup reads the cluster and its quest master rows
 * from ServerDataPool, splits the quests by difficulty, decides which difficulty buttons show, and
 * hands each list to its tab. It then reselects the difficulty last saved for the cluster through
 * OnClickTab, loads the banner, wires the detail button, and starts a coroutine that shows any
 * stored difficulty-unlock popups under WorldMask. OnClickTab shows one tab, switches the buttons
 * and saves the choice; nowClusterId ties both the saved choice and the unlock entries to this
 * cluster.
 */
using Norberex.BaseSystem.AB;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.World.Common;
using Scramble.Lib.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scramble.Game.World.SubQuest
{
    /// <summary>
    /// イベントトップページロジック
    /// </summary>
    public class Menu_SubQuestPage : MonoBehaviour
    {
        //--SerizlizeField--------------------
        [SerializeField]
        private Image m_bannerImage = null;         //バナー画像

        [SerializeField]
        private MenuParts_ButtonSwitch m_detailBtn = null;  //詳細ボタン
        [SerializeField]
        private MenuParts_ButtonSwitch m_normalBtn = null;  //ノーマルボタン
        [SerializeField]
        private MenuParts_ButtonSwitch m_hardBtn = null;    //ハードボタン
        [SerializeField]
        private MenuParts_ButtonSwitch m_expertBtn = null;  //エキストラボタン

        [SerializeField]
        private GameObject[] m_normalObjs = null;       //ノーマル関連上エルメント
        [SerializeField]
        private GameObject[] m_hardObjs = null;         //ハード関連上エルメント
        [SerializeField]
        private GameObject[] m_expertObjs;              //エキストラ関連上エルメント

        [SerializeField]
        private MenuParts_SubQuestTab m_normalTab = null;   //ノーマルタブ
        [SerializeField]
        private MenuParts_SubQuestTab m_hardTab = null; //ハードタブ
        [SerializeField]
        private MenuParts_SubQuestTab m_expertTab;      //エキストラタブ

        //--Public---------------------------
        public int nowClusterId { get; private set; }

        //--Private--------------------------
        private int m_nowDifficulty = 0;
        /// <summary>
        /// True only when the cluster has at least one Extra quest; OnClickTab checks it to refuse
        /// the Extra tab.
        /// </summary>
        private bool m_isReleaseExpert = false;

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="clusterId"></param>
        /// <param name="selectIdCB"></param>
        public void Setup(int clusterId, System.Action<int> selectIdCB)
        {
            //cluster_idを受け取る
            this.nowClusterId = clusterId;
            //ServerDataPoolを受け取る
            ServerDataPool serverDataPool = ServerDataPool.Instance;

            //このcluster_idに対応したデータを取得する
            //・SubQuestClusterDataからcluster_idに合致したものを取得する
            //・SubQuestMasterDataからcluster_idに合致したものを取得する
            SubQuestClusterData clusterData = serverDataPool.GetList(ServerDataPool.eDataType.SubQuestClusterData).Search(clusterId.ToString()) as SubQuestClusterData;
            // Every quest row whose event_quest_cluster_id matches; GetQuestDifficultyData then
            // filters this one array three times.
            SubQuestMasterData[] questDatas = serverDataPool.GetList(ServerDataPool.eDataType.SubQuestMasterData).SearchAll("event_quest_cluster_id", clusterId) as SubQuestMasterData[];

            //難易度別に振り分ける(Notmal/Hard/Extra)
            SubQuestMasterData[] normalData = GetQuestDifficultyData(questDatas, SubQuestMasterData.eDifficulty.Normal);
            SubQuestMasterData[] hardData = GetQuestDifficultyData(questDatas, SubQuestMasterData.eDifficulty.Hard);
            SubQuestMasterData[] expertData = GetQuestDifficultyData(questDatas, SubQuestMasterData.eDifficulty.Extra);

            //難易度Extra解禁判定(難易度Extraのクエストがあるかどうか)
            m_isReleaseExpert = expertData.Length == 0 ? false : true;

            //難易度ボタン開放状態を設定する
            SetDifficultyObject(hardData, expertData);

            //それぞれのページを更新する
            m_normalTab.Setup(normalData, selectIdCB);
            m_hardTab.Setup(hardData, selectIdCB);
            m_expertTab.Setup(expertData, selectIdCB);

            //難易度のリセット
            m_nowDifficulty = 0;
            //ストレージから前回選択した難易度を再選択する
            int selectDifficulty = WorldStrageData.GetLastSelectedSubQuestDifficulty(nowClusterId);
            // m_nowDifficulty is set to 0 just before, and OnClickTab returns at once when asked
            // for the difficulty it already holds, so a saved value of 0 leaves the tabs and
            // buttons untouched by this call.
            OnClickTab(selectDifficulty);

            //バナー画像を設定する
            SetHeaderImage(clusterData.header_image_url);
            //詳細に飛ぶボタン
            m_detailBtn.SetOnListener(() => { Menu_SubQuestDetail.Instance.Setup(clusterId); });

            //開くアニメ
            StartCoroutine(NewOpen());
        }

        /// <summary>
        /// クエストの難易度に応じて、各オブジェクトのアクティブを操作する
        /// Menu_EventTop.SetComponentActiveの関数を使うと、
        /// 内部で1フレーム動かす処理を行っているため、直接setActiveした値に
        /// 置き換えている
        /// </summary>
        /// <param name="hardData"></param>
        /// <param name="expertData"></param>
        private void SetDifficultyObject(SubQuestMasterData[] hardData, SubQuestMasterData[] expertData)
        {
            // A difficulty counts as released when this cluster has at least one quest of it.
            bool isReleaseHard = hardData.Length == 0 ? false : true;
            bool isReleaseExpert = expertData.Length == 0 ? false : true;
            bool isAllHardClear = IsAllHardClear(hardData);

            //難易度ボタンを表示するかどうか
            m_normalBtn.gameObject.SetActive(isReleaseHard || isReleaseExpert);

            // Hard elements follow hardData alone, so a cluster without Hard quests hides them.
            for (int i = 0; i < m_hardObjs.Length; i++)
            {
                m_hardObjs[i].SetActive(isReleaseHard);
            }

            //Extraボタン
            for (int i = 0; i < m_expertObjs.Length; i++)
            {
                // Extra elements also show when every Hard quest is cleared even with no Extra
                // quest; tapping Extra then opens the Setup_ExtraUpdate popup in OnClickTab
                // instead of a tab.
                m_expertObjs[i].SetActive(isReleaseExpert || isAllHardClear);
            }
        }

        /// <summary>
        /// 難易度別にクエストマスタを先り分ける
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private SubQuestMasterData[] GetQuestDifficultyData(SubQuestMasterData[] datas, SubQuestMasterData.eDifficulty difficulty)
        {
            List<SubQuestMasterData> difficultyDataList = new List<SubQuestMasterData>();
            ServerDataPool serverDataPool = ServerDataPool.Instance;

            // Keeps the rows in their incoming order; an empty input gives an empty array.
            for (int i = 0; i < datas.Length; i++)
            {
                if (datas[i].difficulty_enum == difficulty)
                {
                    difficultyDataList.Add(datas[i]);
                }
            }

            return difficultyDataList.ToArray();
        }

        /// <summary>
        /// 画像を設定する
        /// </summary>
        /// <param name="imageUrl"></param>
        private void SetHeaderImage(string imageUrl)
        {
            AssetManager assetManager = AssetManager.Instance;
            // Loads the sprite from the "singleassets/" path plus the cluster's header_image_url.
            m_bannerImage.sprite = assetManager.GetAsset("singleassets/" + imageUrl, typeof(Sprite)) as Sprite;
        }

        /// <summary>
        /// マスクをかけて難易度解禁演出を行う
        /// </summary>
        /// <returns></returns>
        private IEnumerator NewOpen()
        {
            WorldMask.Instance.SetActive(true);
            // The mask stays on for the whole unlock flow, including the one-second wait and each
            // popup.
            yield return NewOpenDifficultyFlow();
            WorldMask.Instance.SetActive(false);
        }

        /// <summary>
        /// ストレージから難易度解禁状態を取得してそれに合わせて難易度解禁判定する
        /// </summary>
        /// <returns></returns>
        private IEnumerator NewOpenDifficultyFlow()
        {
            List<WorldStrageData.DifficulyData> strageData = WorldStrageData.GetNewOpenSubQuestDifficulty();

            if(strageData == null || strageData.Count == 0)
            {
                // With nothing stored the flow ends at once, so NewOpen only switches the mask on
                // and straight off.
                yield break;
            }

            yield return new WaitForSeconds(1.0f);

            for (int i = 0; i < strageData.Count; i++)
            {
                // Entries for other clusters are skipped and stay in storage for their own page.
                if(strageData[i].id == nowClusterId)
                {
                    WorldPopup.Instance.Setup_SubQuestDifficulty(nowClusterId, (SubQuestMasterData.eDifficulty)strageData[i].difficulty);
                    // The entry is removed as its popup opens, so it isn't shown again even if the
                    // page closes before the popup does.
                    WorldStrageData.RemoveNewOpenSubQuestDifficulty(strageData[i].id, strageData[i].difficulty);

                    // Waits frame by frame until the popup deactivates, so several unlocks for
                    // this cluster are shown one after another.
                    while(WorldPopup.Instance.gameObject.GetActive())
                    {
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// クエストのクリア状态を取得し、全てクリアしている場合はtrueを返す
        /// </summary>
        /// <param name="questDatas"></param>
        /// <returns></returns>
        private bool IsAllHardClear(SubQuestMasterData[] questDatas)
        {
            // An empty Hard list never counts as all cleared, so on its own it can't reveal the
            // Extra elements.
            if(questDatas == null || questDatas.Length == 0)
            {
                return false;
            }

            foreach (var questData in questDatas)
            {
                UserSubQuestDetailData data = UserSubQuestDetailData.GetWithQuestId(questData.id);
                // Status 1 means not cleared, and a quest with no detail record is treated the
                // same; any other status counts as cleared.
                int clearStatus = data == null ? 1 : data.status; //ステータスがとれなかったクエストは未クリアクエスト
                if (clearStatus == 1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 難易度タブを押した時の処理
        /// </summary>
        /// <param name="difficulty"></param>
        public void OnClickTab(int difficulty)
        {
            if (m_nowDifficulty == difficulty)
            {
                return;
            }

            // Blocks the Extra tab without changing m_nowDifficulty, so the tab already shown
            // stays.
            if (difficulty == (int)SubQuestMasterData.eDifficulty.Extra && !m_isReleaseExpert)
            {
                WorldPopup.Instance.Setup_ExtraUpdate();
                return;
            }

            //現在の難易度を設定する
            m_nowDifficulty = difficulty;

            //クエスト難易度ごとの表示不表示
            m_normalTab.gameObject.SetActive(difficulty == (int)SubQuestMasterData.eDifficulty.Normal);
            // Exactly one tab stays active; a difficulty outside the three cases hides all three.
            m_hardTab.gameObject.SetActive(difficulty == (int)SubQuestMasterData.eDifficulty.Hard);
            m_expertTab.gameObject.SetActive(difficulty == (int)SubQuestMasterData.eDifficulty.Extra);

            //ボタンの切り替え
            m_normalBtn.SwitchButton(difficulty != (int)SubQuestMasterData.eDifficulty.Normal);
            m_hardBtn.SwitchButton(difficulty != (int)SubQuestMasterData.eDifficulty.Hard);
            m_expertBtn.SwitchButton(difficulty != (int)SubQuestMasterData.eDifficulty.Extra);

            //ストレージのクエスト難易度を更新する
            WorldStrageData.SetLastSelectedSubQuestDifficulty(nowClusterId, difficulty);

            //マスクをかけるアニメション
            WorldMask.Instance.SetActive(true);
            // StartCoroutine runs OpenAnim only up to its first yield before returning, so the
            // mask below goes off right after that point, not when the animation ends.
            switch (difficulty)
            {
                case (int)SubQuestMasterData.eDifficulty.Normal:
                    StartCoroutine(m_normalTab.OpenAnim());
                    break;
                case (int)SubQuestMasterData.eDifficulty.Hard:
                    StartCoroutine(m_hardTab.OpenAnim());
                    break;
                case (int)SubQuestMasterData.eDifficulty.Extra:
                    StartCoroutine(m_expertTab.OpenAnim());
                    break;
                default:
                    break;
            }
            WorldMask.Instance.SetActive(false);
        }
    }
}
