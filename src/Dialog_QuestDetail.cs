/*
 * Fills a quest detail dialog for three kinds of quest (story, sub and event) by looking up master
 * records in ServerDataPool by string key and building the UI from them. Each public Setup_*
 * method follows its id to the quest and chapter records, writes the two title texts, and then
 * hands off to the matching Set*QuestData method. That method loads the reward record and adds
 * three mission crown parts plus one crown-complete part under m_crownAnchor. It then fills the
 * first-clear reward strip, adds one treasure part per treasure box and, when a fort campaign is
 * flagged, one fort part per reward id. Awake hooks up the close button before any setup runs.
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.World.Common.Detail;
using Scramble.Game.World.Common;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using Scramble.Lib.UGUI;
using UnityEngine;
using UnityEngine.UI;

public class Dialog_QuestDetail : DialogBase
{
    [SerializeField]MenuParts_ButtonSwitch m_closeBtn;
    [SerializeField]UGUIScrollRect m_scroll;
    [SerializeField]Text m_chapterTitleText;
    [SerializeField]Text m_questTitleText;
    /// <summary>
    /// m_firstReward is a part that is filled in place. m_treasure, m_crown, m_crownComplete,
    /// m_crownEx, m_crownCompleteEx and m_fort serve only as templates, which are cloned with
    /// Instantiate and bound under their anchors.
    /// </summary>
    [SerializeField]MenuParts_QuestDetailReward m_firstReward;
    [SerializeField]Transform m_treasureAnchor;
    [SerializeField]MenuParts_QuestDetailTreasure m_treasure;
    [SerializeField]Transform m_crownAnchor;
    [SerializeField]MenuParts_QuestDetailCrownComplete m_crownComplete;
    [SerializeField]MenuParts_QuestDetailCrown m_crown;
    [SerializeField]MenuParts_QuestDetailCrownComplete m_crownCompleteEx;
    [SerializeField]MenuParts_QuestDetailCrown m_crownEx;
    [SerializeField]GameObject m_fortTitleObj;
    [SerializeField]Transform m_fortAnchor;
    [SerializeField]MenuParts_QuestDetailFort m_fort;
    
    /// <summary>
    /// Resolves detailId to its detail record, the detail's quest_id to the quest record, and the
    /// quest's chapter_id to the chapter record. Each Search must find a record of the cast type,
    /// because a null result fails on the next field access.
    /// </summary>
    public void Setup_StoryQuest(int detailId)
    {
        var serverData = ServerDataPool.Instance;

        // Questの詳細データを取得
        QuestDetailMasterData detailData = serverData.GetList(ServerDataPool.eDataType.QuestDetailMasterData).Search(detailId.ToString())as QuestDetailMasterData;

        // Questのデータを取得
        QuestMasterData questData = serverData.GetList(ServerDataPool.eDataType.QuestMasterData).Search(detailData.quest_id.ToString())as QuestMasterData;

        // Questの章データを取得
        ChapterMasterData chapterData = serverData.GetList(ServerDataPool.eDataType.ChapterMasterData).Search(questData.chapter_id.ToString())as ChapterMasterData;

        m_chapterTitleText.text = chapterData.name;
        m_questTitleText.text = questData.order_text_disp + "　" + questData.name;
        SetStoryQuestData(detailData);
    }

    /// <summary>
    /// Builds every reward section from the detail record's quest_reward_id. Children are only
    /// added under the anchors and never removed here, so each call appends to what the anchors
    /// already hold.
    /// </summary>
    void SetStoryQuestData(QuestDetailMasterData detailData)
    {
        var serverData = ServerDataPool.Instance;
        QuestRewardMasterData rewardData = serverData.GetList(ServerDataPool.eDataType.QuestRewardMasterData).Search(detailData.quest_reward_id.ToString()) as QuestRewardMasterData;
        // The mission ids, mission records and mission rewards are read at indexes 0 to 2 in the
        // crown loop below, so each of these arrays must hold at least three entries.
        int[]                          mIds = rewardData.GetMissionIds();
        MissionMasterData[]            mData = rewardData.GetMissionList();
        RewardMasterData[]             mRewards = rewardData.GetMissionRewardList();
        RewardMasterData               crRewards = rewardData.mission_reward_full;
        RewardMasterData[]             fRewards = rewardData.GetFirstRewardList();
        TreasureBoxMasterData[]        tdbTbox = rewardData.GetTreasureBoxList();
        int[]                          campCost = rewardData.GetCampaignCost();
        CampaignData.TreasureBoxCampaignData[]     tbc = rewardData.campaign_treasure_boxes;

        // Extra difficulty picks the Ex templates for both the crowns and the complete part; every
        // other difficulty uses the normal pair.
        GameObject crown =
            detailData.difficulty_enum != QuestDetailMasterData.eDifficulty.Extra ? m_crown.gameObject : m_crownEx.gameObject;
        GameObject crownComplete =
            detailData.difficulty_enum !=
            QuestDetailMasterData.eDifficulty.Extra
                ? m_crownComplete.gameObject
                : m_crownCompleteEx.gameObject;

        // The complete part is created before the crowns because each crown's clear state is
        // pushed into it with SetClear as soon as that crown is set up.
        GameObject cc = Instantiate(crownComplete);
        MenuParts_QuestDetailCrownComplete ccComp = cc.GetComponent<MenuParts_QuestDetailCrownComplete>();
        
        // One crown per mission. cComp.isClear is only valid after Setup_StoryQuest has run, so
        // SetClear must follow that call in the same iteration.
        for (int i = 0; i < 3; i++)
        {
            GameObject c = Instantiate(crown);
            MenuParts_QuestDetailCrown cComp = c.GetComponent<MenuParts_QuestDetailCrown>();
            
            cComp.Setup_StoryQuest(detailData.id, mIds[i], mData[i], mRewards[i]);
            ccComp.SetClear(i, cComp.isClear);
            
            UGUIUtil.BindTransform(m_crownAnchor, c.transform);
        }
        // Setup reads the crown flags set in the loop to decide whether all three missions were
        // cleared, so it has to run after the loop. The complete part is then bound after the
        // three crowns.
        ccComp.Setup(crRewards);
        UGUIUtil.BindTransform(m_crownAnchor, cc.transform);
        
        // The first-clear rewards use the quest's own clear state, not the mission states.
        bool isClear = IsStoryQuestClear(detailData.id);
        
        m_firstReward.Setup(fRewards, isClear);

        for (int i = 0; i < tdbTbox.Length; i++)
        {
            GameObject go = Instantiate(m_treasure.gameObject);
            MenuParts_QuestDetailTreasure treasure = go.GetComponent<MenuParts_QuestDetailTreasure>();
            int ratio = rewardData.GetCampaignTreasureBoxRatio(tdbTbox[i].id);
            // A missing or short campaign cost array falls back to 0. For example, with three
            // boxes and a campCost of length 2, the third box gets cost 0.
            int cost = campCost != null && i < campCost.Length ? campCost[i] : 0;
            // Each box gets its index i, the shared campaign id list and campaign cards, and a
            // ratio that the reward record looks up by this box's id.
            treasure.Setup(tdbTbox[i], cost, rewardData.treasure_box_campaign_ids, i, ratio, rewardData.campaign_cards);
            UGUIUtil.BindTransform(m_treasureAnchor, go.transform);
        }
        //Add Fort Campaign
        if (rewardData.is_crush_fort_campaign)
        {
            // The fort title and anchor are only switched on here; when the flag is false they
            // keep the active state the dialog prefab gives them. Each reward id gets one fort
            // part plus its position i, which the fort part uses to pick its texts.
            m_fortTitleObj.SetActive(true);
            m_fortAnchor.gameObject.SetActive(true);
            var ids = rewardData.crush_fort_reward_ids;
            for (int i = 0; i < ids.Length; i++)
            {
                GameObject go = Instantiate(m_fort.gameObject);
                MenuParts_QuestDetailFort fort = go.GetComponent<MenuParts_QuestDetailFort>();
                fort.Setup(ids[i], i);
                UGUIUtil.BindTransform(m_fortAnchor, go.transform);
            }
        }
    }

    /// <summary>
    /// Returns true only when the user's detail record has status 3. A detail with no user record
    /// is treated as status 1, so it counts as not cleared.
    /// </summary>
    bool IsStoryQuestClear(int detailID)
    {
        UserQuestDetailData uqdData = UserQuestDetailData.GetWithDetailId(detailID);
        int status = uqdData != null ? uqdData.status : 1;
        return status == 3;
    }

    /// <summary>
    /// Same flow as the story path, but the quest id is the entry point. The sub quest record
    /// supplies both the detail id and the cluster id; the cluster's name fills the chapter title,
    /// and the quest title is the quest name alone.
    /// </summary>
    public void Setup_SubQuest(int questId)
    {
        var serverData = ServerDataPool.Instance;
        SubQuestMasterData questData = serverData.GetList(ServerDataPool.eDataType.SubQuestMasterData).Search(questId.ToString()) as SubQuestMasterData;
        SubQuestDetailMasterData detailData = serverData.GetList(ServerDataPool.eDataType.SubQuestDetailMasterData).Search(questData.event_quest_detail_id.ToString()) as SubQuestDetailMasterData;

        SubQuestClusterData chapterData = serverData.GetList(ServerDataPool.eDataType.SubQuestClusterData).Search(questData.event_quest_cluster_id.ToString()) as SubQuestClusterData;

        m_chapterTitleText.text = chapterData.name;
        m_questTitleText.text = questData.name;

        SetSubQuestData(questId, detailData);
    }

    /// <summary>
    /// Mirrors SetStoryQuestData, with two differences. Difficulty comes from the sub quest record,
    /// fetched again by id. Both mission and quest clear state are keyed by the quest id rather
    /// than the detail id.
    /// </summary>
    void SetSubQuestData(int questId, SubQuestDetailMasterData detailData)
    {
        var serverData = ServerDataPool.Instance;
        SubQuestRewardMasterData rewardData = serverData.GetList(ServerDataPool.eDataType.SubQuestRewardMasterData).Search(detailData.quest_reward_id.ToString()) as SubQuestRewardMasterData;

        SubQuestMasterData   questData = SubQuestMasterData.GetWithId(questId);
        int[]                          mIds = rewardData.GetMissionIds();
        SubQuestMissionMasterData[]    mData = rewardData.GetMissionList();
        RewardMasterData[]             mRewards = rewardData.GetMissionRewardList();
        RewardMasterData               crRewards = rewardData.mission_reward_full;
        RewardMasterData[]             fRewards = rewardData.GetFirstRewardList();
        TreasureBoxMasterData[]        tdbTbox = rewardData.GetTreasureBoxList();
        int[]                          campCost = rewardData.GetCampaignCost();
        CampaignData.TreasureBoxCampaignData[]     tbc = rewardData.campaign_treasure_boxes;
        
        GameObject crown =
            questData.difficulty_enum !=
            SubQuestMasterData.eDifficulty.Extra
                ? m_crown.gameObject
                : m_crownEx.gameObject;
        GameObject crownComplete =
            questData.difficulty_enum !=
            SubQuestMasterData.eDifficulty.Extra
                ? m_crownComplete.gameObject
                : m_crownCompleteEx.gameObject;

        GameObject cc = Instantiate(crownComplete);
        MenuParts_QuestDetailCrownComplete ccComp = cc.GetComponent<MenuParts_QuestDetailCrownComplete>();
        
        // As in the story path, the three mission arrays need at least three entries, and SetClear
        // must follow each crown's setup.
        for (int i = 0; i < 3; i++)
        {
            GameObject c = Instantiate(crown);
            MenuParts_QuestDetailCrown cComp = c.GetComponent<MenuParts_QuestDetailCrown>();
            
            cComp.Setup_SubQuest(questId, mIds[i], mData[i], mRewards[i]);
            ccComp.SetClear(i, cComp.isClear);
            
            UGUIUtil.BindTransform(m_crownAnchor, c.transform);
        }
        ccComp.Setup(crRewards);
        UGUIUtil.BindTransform(m_crownAnchor, cc.transform);
        
        bool isClear = IsSubQuestClear(questId);
        
        
        m_firstReward.Setup(fRewards, isClear);

        for (int i = 0; i < tdbTbox.Length; i++)
        {
            GameObject go = Instantiate(m_treasure.gameObject);
            MenuParts_QuestDetailTreasure treasure = go.GetComponent<MenuParts_QuestDetailTreasure>();
            int ratio = rewardData.GetCampaignTreasureBoxRatio(tdbTbox[i].id);
            int cost = campCost != null && i < campCost.Length ? campCost[i] : 0;
            treasure.Setup(tdbTbox[i], cost, rewardData.treasure_box_campaign_ids, i, ratio, rewardData.campaign_cards);
            UGUIUtil.BindTransform(m_treasureAnchor, go.transform);
        }
        //Add Fort Campaign
        if (rewardData.is_crush_fort_campaign)
        {
            m_fortTitleObj.SetActive(true);
            m_fortAnchor.gameObject.SetActive(true);
            var ids = rewardData.crush_fort_reward_ids;
            for (int i = 0; i < ids.Length; i++)
            {
                GameObject go = Instantiate(m_fort.gameObject);
                MenuParts_QuestDetailFort fort = go.GetComponent<MenuParts_QuestDetailFort>();
                fort.Setup(ids[i], i);
                UGUIUtil.BindTransform(m_fortAnchor, go.transform);
            }
        }
    }

    /// <summary>
    /// Same rule as IsStoryQuestClear, but it looks up the sub quest user data by quest id. No
    /// record means status 1, and only status 3 counts as cleared.
    /// </summary>
    bool IsSubQuestClear(int questID)
    {
        UserSubQuestDetailData uqdData = UserSubQuestDetailData.GetWithQuestId(questID);
        int status = uqdData != null ? uqdData.status : 1;
        return status == 3;
    }
    
    /// <summary>
    /// Event quests follow the sub quest flow with the event master tables: the quest record first,
    /// then its detail and cluster records, then SetEventQuestData.
    /// </summary>
    public void Setup_EventQuest(int questId)
    {
        var serverData = ServerDataPool.Instance;
        EventQuestMasterData questData = serverData.GetList(ServerDataPool.eDataType.EventQuestMasterData).Search(questId.ToString()) as EventQuestMasterData;
        EventQuestDetailMasterData detailData = serverData.GetList(ServerDataPool.eDataType.EventQuestDetailMasterData).Search(questData.event_quest_detail_id.ToString()) as EventQuestDetailMasterData;

        EventQuestClusterData chapterData = serverData.GetList(ServerDataPool.eDataType.EventQuestClusterData).Search(questData.event_quest_cluster_id.ToString()) as EventQuestClusterData;

        m_chapterTitleText.text = chapterData.name;
        m_questTitleText.text = questData.name;

        SetEventQuestData(questId, detailData);
    }

    /// <summary>
    /// Same layout steps as the other two paths, but with no difficulty switch: event quests always
    /// use the normal crown and complete templates.
    /// </summary>
    void SetEventQuestData(int questId, EventQuestDetailMasterData detailData)
    {
        var serverData = ServerDataPool.Instance;
        EventQuestRewardMasterData rewardData = serverData.GetList(ServerDataPool.eDataType.EventQuestRewardMasterData).Search(detailData.quest_reward_id.ToString()) as EventQuestRewardMasterData;

        int[]                          mIds = rewardData.GetMissionIds();
        EventMissionMasterData[]       mData = rewardData.GetMissionList();
        RewardMasterData[]             mRewards = rewardData.GetMissionRewardList();
        RewardMasterData               crRewards = rewardData.mission_reward_full;
        RewardMasterData[]             fRewards = rewardData.GetFirstRewardList();
        TreasureBoxMasterData[]        tdbTbox = rewardData.GetTreasureBoxList();
        int[]                          campCost = rewardData.GetCampaignCost();
        CampaignData.TreasureBoxCampaignData[]     tbc = rewardData.campaign_treasure_boxes;
        
        GameObject crown = m_crown.gameObject;
        GameObject crownComplete = m_crownComplete.gameObject;

        GameObject cc = Instantiate(crownComplete);
        MenuParts_QuestDetailCrownComplete ccComp = cc.GetComponent<MenuParts_QuestDetailCrownComplete>();
        
        for (int i = 0; i < 3; i++)
        {
            GameObject c = Instantiate(crown);
            MenuParts_QuestDetailCrown cComp = c.GetComponent<MenuParts_QuestDetailCrown>();
            
            cComp.Setup_EventQuest(questId, mIds[i], mData[i], mRewards[i]);
            ccComp.SetClear(i, cComp.isClear);
            
            UGUIUtil.BindTransform(m_crownAnchor, c.transform);
        }
        ccComp.Setup(crRewards);
        UGUIUtil.BindTransform(m_crownAnchor, cc.transform);
        
        bool isClear = IsEventQuestClear(questId);
        
        m_firstReward.Setup(fRewards, isClear);

        for (int i = 0; i < tdbTbox.Length; i++)
        {
            GameObject go = Instantiate(m_treasure.gameObject);
            MenuParts_QuestDetailTreasure treasure = go.GetComponent<MenuParts_QuestDetailTreasure>();
            int ratio = rewardData.GetCampaignTreasureBoxRatio(tdbTbox[i].id);
            int cost = campCost != null && i < campCost.Length ? campCost[i] : 0;
            treasure.Setup(tdbTbox[i], cost, rewardData.treasure_box_campaign_ids, i, ratio, rewardData.campaign_cards);
            UGUIUtil.BindTransform(m_treasureAnchor, go.transform);
        }
        //Add Fort Campaign
        if (rewardData.is_crush_fort_campaign)
        {
            m_fortTitleObj.SetActive(true);
            m_fortAnchor.gameObject.SetActive(true);
            var ids = rewardData.crush_fort_reward_ids;
            for (int i = 0; i < ids.Length; i++)
            {
                GameObject go = Instantiate(m_fort.gameObject);
                MenuParts_QuestDetailFort fort = go.GetComponent<MenuParts_QuestDetailFort>();
                fort.Setup(ids[i], i);
                UGUIUtil.BindTransform(m_fortAnchor, go.transform);
            }
        }
    }

    /// <summary>
    /// Looks up the event user record by quest id. A missing record defaults to status 1, so only a
    /// stored status of 3 returns true.
    /// </summary>
    bool IsEventQuestClear(int questID)
    {
        UserEventQuestDetailData uqdData = UserEventQuestDetailData.GetWithQuestId(questID);
        int status = uqdData != null ? uqdData.status : 1;
        return status == 3;
    }

    /// <summary>
    /// Button callback that forwards to OnClose with a null argument.
    /// </summary>
    void Close()
    {
        OnClose(null);
    }

    /// <summary>
    /// Hooks up the close button and sets the scroll's vertical normalized position to 1 when the
    /// object loads, before any Setup_* call fills the dialog.
    /// </summary>
    void Awake()
    {
        m_closeBtn.SetOnListener(Close);
        m_scroll.verticalNormalizedPosition = 1f;
    }
}
