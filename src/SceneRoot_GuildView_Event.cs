/*
 * Drives the guild event tab of the guild screen: it fetches the guild event info from the server,
 * then fills the banner, period and countdown texts, the guild achievement gauge, the claim
 * buttons and a ranked member list from it. UpdateView starts UpdateEventInfoAndViewCR, which
 * stores the fetched GuildEventInfo in guildEventInfo; the refresh methods read that shared
 * property, and Update reruns the time-dependent parts about once a second once it holds a
 * guild_event. Which blocks are visible depends on sceneRoot_GuildRef.eventTimeStatus and on the
 * claim state from GetAcceptStaus. Button handlers start coroutines that call server APIs, play
 * treasure-box and gauge animations through treasureOpenParts, and then call UpdateView to reload
 * everything.
 */
using System.Collections;
using System.Collections.Generic;
using Scramble.Game.Master;
using Scramble.Game.Common;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using Scramble.Game.Battle.Matching;
using Scramble.Game.Battle;
using Scramble.Lib.Api;
using UnityEngine;
using System;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Lib.Util;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Scene;

/// <summary>
/// Most public fields are scene references set in the Unity inspector; the text and slider groups
/// suffixed _InEvent, _BeforeGotBonus and _AfterGotBonus receive the same values, so whichever
/// block is visible shows current data.
/// </summary>
public class SceneRoot_GuildView_Event : GuildTabPanel {
    public Button btnEvent_DetailInfo;
    public Button btnEvent_GuildRanking;
    public MenuParts_ButtonSwitch switchBtnEvent_MemberRanking;
    public MenuParts_ButtonSwitch switchBtnEvent_FocusMyMember;
    public Button btnEvent_GotoBattle;
    public Text text_eventBanner_leftTime;
    public Text text_eventBanner_leftTime2;
    public Text text_eventPeriod;
    public Text text_eventPeriod2;
    public Button button_getRankingBonus;
    public Button button_getGuildBonus;
    public GameObject group_myRanking_InEvent;
    public GameObject group_myNextPhaseBonus_InEvent;
    public GameObject group_myRanking_AfterGotBonus;
    public GameObject group_myNextPhaseBonus_AfterGotBonus;
    public GameObject group_myNextPhaseBonus_AfterGotBonus_Title_Grey;
    public GameObject group_getRankingBonus;
    public GameObject group_getGuildBonus;
    public GameObject group_getGuildBonus_Title_Grey;
    public Text text_myRanking_InEvent;
    public Text text_myGuildRankingPointSum_InEvent;
    public Text text_myNextPhaseBonus_InEvent;
    public Text text_myCurrentPhase_InEvent;
    public Slider slider_myNextPhaseBonus_InEvent;
    public Text text_myNextPhaseBonus_BeforeGotBonus;
    public Text text_myCurrentPhase_BeforeGotBonus;
    public Text text_myRanking_AfterGotBonus;
    public Text text_myGuildRankingPointSum_AfterGotBonus;
    public Text text_myNextPhaseBonus_AfterGotBonus;
    public Text text_myCurrentPhase_AfterGotBonus;
    public Slider slider_myNextPhaseBonus_AfterGotBonus;
    public MenuParts_ButtonSwitch switchBtn_GotoBattle;
    public Text text_leftTime;

    public GuildEventMemberListItem listItem_prefabRef;
    public Transform listItemParent;
    public GridLayoutGroup listitemParentGridLayoutGroup;
    public RectTransform listBackground;
    public ScrollRect scrollRect;
    public GameObject headerObject;

    public RectTransform listHeader;
    public RectTransform listFooter;

    /// <summary>
    /// Filled lazily by activeMemberList with one hidden row per guild member and reused across
    /// refreshes; rows are never destroyed here.
    /// </summary>
    private List<GuildEventMemberListItem> _activeMemberList;
    /// <summary>
    /// Row of the local player, set by UpdateMemberItemList; it stays null while the player has no
    /// entry, which also turns the focus switch off.
    /// </summary>
    private GuildEventMemberListItem _myMemberListItem;

    /// <summary>
    /// Time.time of the last throttled refresh in Update; it starts at 0, so the first refresh
    /// happens once Time.time reaches UpdateInterval.
    /// </summary>
    private float lastUpdateTime;
    public ScrambleImage imageTabButton_ready;
    public ScrambleImage imageTabButton_inTime;
    /// <summary>
    /// Image component of this tab's button, looked up once in UpdateTabButtonBackground and then
    /// cached.
    /// </summary>
    private ScrambleImage tabButtonImage;

    /// <summary>
    /// DateTime format used for every period string built in UpdateLeftTime.
    /// </summary>
    private string Date_Format = "yyy年MM月dd日 H:mm";
    /// <summary>
    /// Array position (not dense rank) of the player's entry in guild_member_ranks; -1 until a
    /// match is found.
    /// </summary>
    private int _myMemberIndex = -1;

    /// <summary>
    /// Seconds between the visibility and countdown refreshes done from Update.
    /// </summary>
    private float UpdateInterval = 1.0f;

    public ScrambleImage image_eventBanner;
    public ScrambleImage img_background;
    public ScrambleImage img_LeftTimeBgNotInEvent;

    public GameObject[] inEventObjs;
    public GameObject[] afterEventObjs;
    public GameObject tag_nextEvent;

    public UIComponent_JumpText popupAnim_JumpTextPrefab;

    /// <summary>
    /// Material put on the tab button during BattleTime.
    /// </summary>
    public Material eventInTimeFlashMat;

    public bool isProcessingRewardAnim;

    /// <summary>
    /// Row height used to grow or shrink the list; UpdateMemberItemList overwrites it from
    /// listItem_prefabRef.itemSize.y on every call, so 105 only applies before the first call.
    /// </summary>
    private float ListItemHeight = 105.0f;
    public Vector2 defaultlistBackgroundSize = new Vector2(580.0f, 608);//basePrefabでの設定が反映されない為ここで個別設定
    public Vector2 defaultScrollSize = new Vector2(640.0f, 726);//basePrefabでの設定が反映されない為ここで個別設定
    public Vector2 defaultlistFooterPos = new Vector2(580.0f, 608);//basePrefabでの設定が反映されない為ここで個別設定

    public int ListItem_MaxCount = 5;

    /// <summary>
    /// Height above the list that OnClickEventFocusMyMember adds when turning a row position into a
    /// scrollbar value.
    /// </summary>
    public float scrollRect_FixedAreaHeight = 389;//ギルドイベント解放前の高さ
    /// <summary>
    /// Seconds GetMyGuildRewardCR waits after the treasure animation before animating the gauge.
    /// </summary>
    public float waitForGetGuildBonusTime = 2f;

    /// <summary>
    /// Forwards to the treasure-box opening UI owned by the parent guild scene; both reward
    /// coroutines use it, so sceneRoot_GuildRef must be set by then.
    /// </summary>
    public MenuParts_TreasureOpen treasureOpenParts
    {
        get
        {
            return sceneRoot_GuildRef.treasureOpenParts;
        }
    }

    /// <summary>
    /// Claim state of the guild achievement reward as derived by GetAcceptStaus; it drives the
    /// claim button and the after-event blocks.
    /// </summary>
    public enum AcceptStaus
    {
        Accept_Disable = 0,
        Accept_Enable,
        Accepted
    }

    /// <summary>
    /// Builds the pool on first access from GuildBase.GetSelfGuildMembers, one row per member; a
    /// null member array gives an empty list, and the pool size stays fixed afterwards even if
    /// membership changes.
    /// </summary>
    private List<GuildEventMemberListItem> activeMemberList {
        get {
            if (_activeMemberList == null) {
                _activeMemberList = new List<GuildEventMemberListItem>();

                GuildMember[] guildMembers = GuildBase.GetSelfGuildMembers();
                if (guildMembers != null) {
                    for (int i = 0; i < guildMembers.Length; i++) {
                        // The field is assigned before this loop, so the getter call inside
                        // AddListItemInstance returns this same list instead of building it again.
                        AddListItemInstance(i);
                    }
                }
            }

            return _activeMemberList;
        }
    }

    /// <summary>
    /// Registers the button listeners once, before any refresh can run; as a coroutine it only adds
    /// a one-frame yield at the end.
    /// </summary>
    IEnumerator Start()
    {
        InitUIButtonEvent();

        // Deactivating and reactivating the viewport in one frame makes Unity run its disable and
        // enable callbacks again; UpdateView repeats the same pair.
        scrollRect.viewport.gameObject.SetActive(false);
        scrollRect.viewport.gameObject.SetActive(true);

        yield return null;
    }

    /// <summary>
    /// Refreshes only the time-based parts, status-dependent visibility and countdown texts;
    /// ranking and member data change only through UpdateView.
    /// </summary>
    void Update()
    {
        // Nothing refreshes until UpdateEventInfoAndViewCR has stored event info that carries a
        // guild_event.
        if (guildEventInfo == null || guildEventInfo.guild_event == null)
        {
            return;
        }

        // With the default interval of 1.0, a frame at Time.time 3.4 after a refresh at 2.9
        // returns early, and the next refresh happens at 3.9 or later.
        if (Time.time - lastUpdateTime < UpdateInterval)
        {
            return;
        }
        lastUpdateTime = Time.time;

        UpdateEventInTimeInfo();
        UpdateLeftTime();
    }

    /// <summary>
    /// Creates one inactive row under listItemParent and appends it to the pool; it stays hidden
    /// until UpdateMemberItemList has rank data for it.
    /// </summary>
    void AddListItemInstance(int index) {
        GuildEventMemberListItem _item = Instantiate(listItem_prefabRef);
        _item.transform.SetParent( listItemParent );
        _item.transform.localEulerAngles = Vector3.zero;
        _item.transform.localScale = Vector3.one;
        // Places rows 120 units apart starting at y = -55, so index 2 gets y = 185.
        _item.transform.localPosition = new Vector3(0f, -55 + 120 * index, 0f);

        _item.gameObject.SetActive(false);

        activeMemberList.Add(_item);
    }

    /// <summary>
    /// Maps the server's two integer flags to a claim state: opened wins over deliverable and only
    /// the exact value 1 counts as set, so (1,1) gives Accepted, (1,0) Accept_Enable and (0,2)
    /// Accept_Disable. Missing event info or condition gives Accept_Disable.
    /// </summary>
    private AcceptStaus GetAcceptStaus(int isDeliverable, int isOpened)
    {
        if (guildEventInfo == null || guildEventInfo.guild_event_condition == null)
        {
            return AcceptStaus.Accept_Disable;
        }
        if (isOpened == 1)
        {
            return AcceptStaus.Accepted;
        }

        if (isDeliverable == 1)
        {
            return AcceptStaus.Accept_Enable;
        }
        return AcceptStaus.Accept_Disable;
    }

    /// <summary>
    /// Shows the guild bonus claim button only while the reward is deliverable and not yet opened;
    /// both other states hide it.
    /// </summary>
    void UpdateMyRankingGameObjectStatus()
    {
        if (guildEventInfo == null || guildEventInfo.guild_event_condition == null)
        {
            return;
        }
        switch (GetAcceptStaus(guildEventInfo.guild_event_condition.guild_achievement_is_deliverable, guildEventInfo.guild_event_condition.guild_achievement_is_opened))
        {
            case AcceptStaus.Accept_Disable:
                button_getGuildBonus.gameObject.SetActive(false);
                break;
            case AcceptStaus.Accept_Enable:
                button_getGuildBonus.gameObject.SetActive(true);
                break;
            case AcceptStaus.Accepted:
                button_getGuildBonus.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fills rank, entered-guild count, current phase and next-phase gauge of all three summary
    /// blocks from guild_event_condition and the GuildEventAchievementRewards master list; it also
    /// reads guild_event for the reward set id.
    /// </summary>
    void UpdateMyRankingInfo()
    {
        if (guildEventInfo == null || guildEventInfo.guild_event_condition == null)
        {
            return;
        }

        UpdateMyRankingGameObjectStatus();

        // Ranks of 0 or below show a dashed placeholder instead of a number.
        if (guildEventInfo.guild_event_condition.guild_rank > 0)
        {
            text_myRanking_InEvent.text = "" + guildEventInfo.guild_event_condition.guild_rank + "位";
            text_myRanking_AfterGotBonus.text = "" + guildEventInfo.guild_event_condition.guild_rank + "位";
        }
        else
        {
            text_myRanking_InEvent.text = "---位";
            text_myRanking_AfterGotBonus.text = "---位";
        }
        // Both texts show the number of guilds entered in the event.
        text_myGuildRankingPointSum_InEvent.text = "" + guildEventInfo.enter_guilds_count + "ギルド";
        text_myGuildRankingPointSum_AfterGotBonus.text = "" + guildEventInfo.enter_guilds_count + "ギルド";

        MultiDataList eventAchievementRewards = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildEventAchievementRewards) as MultiDataList;
        int eventID = guildEventInfo.guild_event.id;
        int eventRewardID = guildEventInfo.guild_event.event_reward_id;
        int guildRewardPhase = guildEventInfo.guild_event_condition.guild_achievement_phase;
        // Every phase row of this event's reward set; its count is the total shown after the slash
        // in the phase text, with 1 used if the query returns null.
        List<GuildEventAchievementReward> allPhase_guildRewards = eventAchievementRewards.GetDataAll<GuildEventAchievementReward>((AbstractData obj) =>
        {
            return (obj as GuildEventAchievementReward).event_reward_id == eventRewardID;
        });
        int guildRewardPhaseMax = allPhase_guildRewards != null ? allPhase_guildRewards.Count : 1;

        // Rows for the current phase and the one after it; a missing next row marks the current
        // phase as the last one.
        GuildEventAchievementReward currentPhase_guildRewards = eventAchievementRewards.GetData<GuildEventAchievementReward>((AbstractData obj) =>
        {
            return (obj as GuildEventAchievementReward).event_reward_id == eventRewardID && (obj as GuildEventAchievementReward).phase == guildRewardPhase;
        });
        GuildEventAchievementReward nextPhase_database = eventAchievementRewards.GetData<GuildEventAchievementReward>((AbstractData obj) =>
        {
            return (obj as GuildEventAchievementReward).event_reward_id == eventRewardID && (obj as GuildEventAchievementReward).phase == (guildRewardPhase + 1);
        });

        // When no row matches the current phase the block below is skipped, and all texts and
        // sliders keep their previous values.
        string currentPhase = "0/" + guildRewardPhaseMax;
        string nextPhaseText = "0/1";

        int guildRewardPhasePointForAnim = 0;
        if (currentPhase_guildRewards != null)
        {
            // Lower bounds below 1 are treated as 0, so a range starting at 0 is measured from
            // zero points.
            int guildRewardPhaseMin = currentPhase_guildRewards.lower_point < 1 ? 0 : currentPhase_guildRewards.lower_point;
            int guildRewardPhaseMax_database = currentPhase_guildRewards.upper_point;

            int guildRewardPhasePoint = guildEventInfo.guild_event_condition.guild_score;
            // The displayed phase is the server phase minus one, except on the last phase once the
            // score is above its upper bound. Example: phase 3 covering 201..300 with score 250
            // and a phase 4 row shows 2; with no phase 4 row and score 320 it shows 3.
            if (!(nextPhase_database == null && guildRewardPhasePoint > guildRewardPhaseMax_database))
            {
                guildRewardPhase--;
            }

            currentPhase = "" + guildRewardPhase + "/" + guildRewardPhaseMax;

            // The range is inclusive and the gauge shows points inside the current phase, capped
            // at the range length: 201..300 with score 250 gives length 100 and 49/100, while 320
            // on the last phase is capped to 100/100.
            int guildRewardPhaseLength = guildRewardPhaseMax_database - guildRewardPhaseMin + 1;

            guildRewardPhasePointForAnim = guildRewardPhasePoint - guildRewardPhaseMin;

            if (guildRewardPhasePointForAnim >= guildRewardPhaseLength)
            {
                guildRewardPhasePointForAnim = guildRewardPhaseLength;
            }

            slider_myNextPhaseBonus_InEvent.maxValue = guildRewardPhaseLength;
            slider_myNextPhaseBonus_AfterGotBonus.maxValue = guildRewardPhaseLength;

            nextPhaseText = "" + guildRewardPhasePointForAnim + "/" + guildRewardPhaseLength;

            slider_myNextPhaseBonus_InEvent.value = guildRewardPhasePointForAnim;
            slider_myNextPhaseBonus_AfterGotBonus.value = guildRewardPhasePointForAnim;

            text_myNextPhaseBonus_InEvent.text = nextPhaseText;
            text_myNextPhaseBonus_BeforeGotBonus.text = nextPhaseText;
            text_myNextPhaseBonus_AfterGotBonus.text = nextPhaseText;

            text_myCurrentPhase_InEvent.text = currentPhase;
            text_myCurrentPhase_BeforeGotBonus.text = currentPhase;
            text_myCurrentPhase_AfterGotBonus.text = currentPhase;

            // Grey titles show only while the displayed phase count is 0; the Unity null check
            // lets either object stay unassigned.
            if (group_myNextPhaseBonus_AfterGotBonus_Title_Grey)
            {
                group_myNextPhaseBonus_AfterGotBonus_Title_Grey.gameObject.SetActive(guildRewardPhase == 0);
            }
            if (group_getGuildBonus_Title_Grey)
            {
                group_getGuildBonus_Title_Grey.gameObject.SetActive(guildRewardPhase == 0);
            }
        }
    }

    /// <summary>
    /// Binds pooled rows to guild_member_ranks, hides surplus rows, sizes the scroll content and
    /// background to the visible row count, and sets the member ranking and focus switches by
    /// whether rank data and the player's row exist.
    /// </summary>
    void UpdateMemberItemList()
    {
        _myMemberListItem = null;

        // Cell size and row height both come from the prefab so the grid layout and the size
        // arithmetic below agree.
        listitemParentGridLayoutGroup.cellSize = listItem_prefabRef.itemSize;
        ListItemHeight = listItem_prefabRef.itemSize.y;
        if (guildEventInfo != null
        && guildEventInfo.guild_member_ranks != null
        && guildEventInfo.guild_member_ranks.Length > 0)
        {
            switchBtnEvent_MemberRanking.SwitchButton(true);

            GuildMember selfGuildMember = GuildBase.GetMyGuildMember();
            int index = -1;
            // Starting at int.MaxValue makes the first entry always move index from -1 to 0.
            int rankingPoint = int.MaxValue;

            for (int i = 0; i < activeMemberList.Count; i++)
            {
                GuildEventMemberListItem item = activeMemberList[i];
                item.gameObject.SetActive(i < guildEventInfo.guild_member_ranks.Length);
                if (i >= guildEventInfo.guild_member_ranks.Length)
                {
                    continue;
                }

                // Ranks are dense: the index grows only when a member's points drop below the
                // previous member's, so ties share a rank. For 500, 500 and 300 points the indexes
                // are 0, 0 and 1. This needs guild_member_ranks sorted by points in descending
                // order; list items without an entry are hidden.
                if (rankingPoint > guildEventInfo.guild_member_ranks[i].ranking_point)
                {
                    index++;
                    rankingPoint = guildEventInfo.guild_member_ranks[i].ranking_point;
                }
                item.UpdateViewEx(guildEventInfo.guild_member_ranks[i],index);

                // The player's row is found by guild member id and remembered for the focus
                // button.
                if (guildEventInfo.guild_member_ranks[i].guild_member.id == selfGuildMember.id)
                {
                    _myMemberListItem = item;
                    _myMemberIndex = i;
                }
            }

            // Only active rows are counted, so this is the number of members actually shown,
            // capped by the pool size.
            GuildEventMemberListItem[] displayListItems = listItemParent.GetComponentsInChildren<GuildEventMemberListItem>(false);
            // Sizes are reset to the inspector defaults before adjusting, so repeated refreshes do
            // not stack the offset.
            scrollRect.content.sizeDelta = defaultScrollSize;
            listBackground.sizeDelta = defaultlistBackgroundSize;
            listFooter.anchoredPosition = defaultlistFooterPos;

            // The defaults fit five rows; each extra row grows content and background by one row
            // height and moves the footer down, fewer rows shrink them. With 8 rows of height 105
            // the offset is 3, adding 315; with 3 rows it is -2, removing 210.
            var offsetCount = displayListItems.Length - 5;
            scrollRect.content.sizeDelta += new Vector2(0, ListItemHeight * offsetCount);
            listBackground.sizeDelta += new Vector2(0, ListItemHeight * offsetCount);
            listFooter.anchoredPosition -= new Vector2(0, ListItemHeight * offsetCount);
        }
        else
        {
            // Without rank data every pooled row is hidden and the switch shows its off state; its
            // off button still starts the ranking coroutine, which can request the data.
            switchBtnEvent_MemberRanking.SwitchButton(false);

            for (int i = 0; i < activeMemberList.Count; i++)
            {
                activeMemberList[i].gameObject.SetActive(false);
            }
        }

        if (_myMemberListItem != null)
        {
            switchBtnEvent_FocusMyMember.SwitchButton(true);
        }
        else
        {
            switchBtnEvent_FocusMyMember.SwitchButton(false);
        }
    }

    /// <summary>
    /// Sets status-dependent visibility: Ready and BattleTime show the in-event gauge and the
    /// detail button, GetBonusTime shows the claim group until the reward is opened and the
    /// after-bonus gauge afterwards, and ReadyForNext always shows the after-bonus gauge. Its
    /// callers run it only after guildEventInfo is loaded.
    /// </summary>
    void UpdateEventInTimeInfo()
    {
        if (this.sceneRoot_GuildRef == null)
        {
            return;
        }
        GuildEventTimeStatus status = sceneRoot_GuildRef.eventTimeStatus;

        bool isBattleTime = status == GuildEventTimeStatus.BattleTime;
        switchBtn_GotoBattle.SwitchButton(isBattleTime);

        AcceptStaus acceptStaus = guildEventInfo.guild_event_condition == null ? AcceptStaus.Accept_Disable : GetAcceptStaus(guildEventInfo.guild_event_condition.guild_achievement_is_deliverable, guildEventInfo.guild_event_condition.guild_achievement_is_opened);
        bool isReceivedBonus = acceptStaus == AcceptStaus.Accepted;
        // Banner and background turn grey, and the not-in-event time background shows, in the two
        // after-event statuses.
        image_eventBanner.grayscaleMode = (status == GuildEventTimeStatus.GetBonusTime || status == GuildEventTimeStatus.ReadyForNext);
        img_background.grayscaleMode = (status == GuildEventTimeStatus.GetBonusTime || status == GuildEventTimeStatus.ReadyForNext);
        img_LeftTimeBgNotInEvent.enabled = (status == GuildEventTimeStatus.GetBonusTime || status == GuildEventTimeStatus.ReadyForNext);

        // The ranking blocks and the ranking claim button are hidden in every status.
        group_myRanking_InEvent.gameObject.SetActive(false);//ランキング順位ブロック
        group_myRanking_AfterGotBonus.gameObject.SetActive(false);//ランキング順位ブロック
        group_getRankingBonus.gameObject.SetActive(false);//ランキング順位受け取りボタン

        group_myNextPhaseBonus_InEvent.gameObject.SetActive(status == GuildEventTimeStatus.Ready //ギルド貢献度/次のギルド報酬ゲージ（BEFRE EVENT）
                                                        || status == GuildEventTimeStatus.BattleTime);
        group_myNextPhaseBonus_AfterGotBonus.gameObject.SetActive((status == GuildEventTimeStatus.GetBonusTime && isReceivedBonus) //ギルド貢献度/次のギルド報酬ゲージ（AFTER RECEIVE BONUS）
        || status == GuildEventTimeStatus.ReadyForNext);

        group_getGuildBonus.gameObject.SetActive((status == GuildEventTimeStatus.GetBonusTime && !isReceivedBonus));//ギルド貢献度/次のギルド報酬ゲージの受け取りボタン
        btnEvent_DetailInfo.gameObject.SetActive(status == GuildEventTimeStatus.Ready
         || status == GuildEventTimeStatus.BattleTime);//イベント説明ボタンの非活性化
    }

    /// <summary>
    /// Restyles this panel's tab button: the sprite follows whether this tab is the selected one,
    /// and the material is the flash material during BattleTime and the ready image's material
    /// otherwise.
    /// </summary>
    public void UpdateTabButtonBackground()
    {
        if (this.sceneRoot_GuildRef == null)
        {
            return;
        }

        GuildEventTimeStatus status = sceneRoot_GuildRef.eventTimeStatus;

        bool isBattleTime = status == GuildEventTimeStatus.BattleTime;
        // Only the material comes from this choice; the sprite is picked separately from the tab
        // selection below.
        ScrambleImage scrambleImage = isBattleTime ? imageTabButton_inTime : imageTabButton_ready;

        // タブボタンの背景設定
        if (this.tabButtonImage == null
            && this.tabItemView != null
            && this.tabItemView.tabButton != null)
        {
            this.tabButtonImage = this.tabItemView.tabButton.GetComponent<ScrambleImage>();
        }
        if (this.tabButtonImage != null)
        {
            bool isTarget = this.tabItemView.tabIndex == this.tabItemView.activeTabIndex;
            this.tabButtonImage.SetSprite(isTarget ? imageTabButton_inTime.sprite : imageTabButton_ready.sprite, null);
            tabButtonImage.material = isBattleTime ? this.eventInTimeFlashMat : scrambleImage.material;
        }
    }

    /// <summary>
    /// Builds the countdown and period strings for the current status and toggles the in-event,
    /// after-event and next-event objects to match. Event timestamps are multiplied by 1000 so they
    /// share the unit of nowTime, and displayed times are shifted by UnixTime.JAP_TIMEZONE_HOUR.
    /// </summary>
    void UpdateLeftTime()
    {
        if (this.sceneRoot_GuildRef == null)
        {
            return;
        }

        // Blanks all four texts when no event info is loaded; the status objects keep their
        // previous state.
        if (guildEventInfo == null)
        {
            text_eventBanner_leftTime.text = string.Empty;
            text_eventBanner_leftTime2.text = string.Empty;
            text_eventPeriod.text = string.Empty;
            text_eventPeriod2.text = string.Empty;
            return;
        }

        long nowTime = (long)ServerSyncTimeUtil.GetNowUtcTime_Server();

        string timeDiffString = string.Empty;
        string leftTimeOutputString = string.Empty;
        string eventTimeOutputString = string.Empty;

        bool isActive_Event = false;
        bool isActive_AfterEvent = false;
        bool isNextPhase = false;

        AcceptStaus acceptStaus = guildEventInfo.guild_event_condition == null ? AcceptStaus.Accept_Disable : GetAcceptStaus(guildEventInfo.guild_event_condition.guild_achievement_is_deliverable, guildEventInfo.guild_event_condition.guild_achievement_is_opened);

        // BattleTime: the period runs from start to finish and the countdown targets finished_at;
        // an empty diff string leaves both texts blank and the in-event objects hidden.
        if (sceneRoot_GuildRef.eventTimeStatus == GuildEventTimeStatus.BattleTime)
        {
            timeDiffString = ServerSyncTimeUtil.GetTimeDiff((ulong)nowTime, (ulong)(guildEventInfo.guild_event.finished_at * 1000));
            if (!string.IsNullOrEmpty(timeDiffString))
            {
                DateTime startTime = ServerSyncTimeUtil.ChangeDateTime((ulong)(guildEventInfo.guild_event.started_at * 1000)).AddHours(UnixTime.JAP_TIMEZONE_HOUR);
                DateTime endTime = ServerSyncTimeUtil.ChangeDateTime((ulong)(guildEventInfo.guild_event.finished_at * 1000)).AddHours(UnixTime.JAP_TIMEZONE_HOUR);
                eventTimeOutputString = string.Format("{0}～{1}", startTime.ToString(Date_Format), endTime.ToString(Date_Format));
                leftTimeOutputString = string.Format("終了まであと　{0}", timeDiffString);
                isActive_Event = true;
            }
            else
            {
                leftTimeOutputString = string.Empty;
                eventTimeOutputString = string.Empty;
            }
        }
        else if (sceneRoot_GuildRef.eventTimeStatus == GuildEventTimeStatus.Ready)
        {
            // Ready: the period runs from announcement start to event start, and the in-event
            // objects show even when the countdown to started_at is empty.
            DateTime announcementTime = ServerSyncTimeUtil.ChangeDateTime((ulong)(guildEventInfo.guild_event.announcement_started_at * 1000)).AddHours(UnixTime.JAP_TIMEZONE_HOUR);
            DateTime startTime = ServerSyncTimeUtil.ChangeDateTime((ulong)(guildEventInfo.guild_event.started_at * 1000)).AddHours(UnixTime.JAP_TIMEZONE_HOUR);
            eventTimeOutputString = string.Format("{0}～{1}", announcementTime.ToString(Date_Format), startTime.ToString(Date_Format));
            isActive_Event = true;

            timeDiffString = ServerSyncTimeUtil.GetTimeDiff((ulong)nowTime, (ulong)(guildEventInfo.guild_event.started_at * 1000));
            if (!string.IsNullOrEmpty(timeDiffString))
            {
                leftTimeOutputString = string.Format("開始まであと　{0}", timeDiffString);
            }
            else
            {
                leftTimeOutputString = string.Empty;
            }
        }
        else if(sceneRoot_GuildRef.eventTimeStatus == GuildEventTimeStatus.GetBonusTime || sceneRoot_GuildRef.eventTimeStatus == GuildEventTimeStatus.ReadyForNext)
        {
            // After the event, a next event starting later than announcement_finished_at switches
            // to the next-event countdown, a period from finish to next start and the next-event
            // tag. Otherwise a countdown to announcement_finished_at shows only while the reward
            // is still claimable, with no period text.
            if (guildEventInfo.guild_event.next_event_started_at > guildEventInfo.guild_event.announcement_finished_at)
            {
                DateTime bonusStartTime = ServerSyncTimeUtil.ChangeDateTime((ulong)(guildEventInfo.guild_event.finished_at * 1000)).AddHours(UnixTime.JAP_TIMEZONE_HOUR);
                DateTime bonusEndTime = ServerSyncTimeUtil.ChangeDateTime((ulong)(guildEventInfo.guild_event.next_event_started_at * 1000)).AddHours(UnixTime.JAP_TIMEZONE_HOUR);
                eventTimeOutputString = string.Format("{0}～{1}", bonusStartTime.ToString(Date_Format), bonusEndTime.ToString(Date_Format));
                isActive_AfterEvent = true;
                isNextPhase = true;

                timeDiffString = ServerSyncTimeUtil.GetTimeDiff((ulong)nowTime, (ulong)(guildEventInfo.guild_event.next_event_started_at * 1000));
                if (!string.IsNullOrEmpty(timeDiffString))
                {
                    leftTimeOutputString = string.Format("次の城砦攻落戦まであと　{0}", timeDiffString);
                }
                else
                {
                    leftTimeOutputString = string.Empty;
                }
            }
            else
            {
                if (acceptStaus != AcceptStaus.Accept_Enable)
                {
                    leftTimeOutputString = string.Empty;
                    eventTimeOutputString = string.Empty;
                }
                else
                {
                    eventTimeOutputString = string.Empty;
                    isActive_AfterEvent = true;

                    timeDiffString = ServerSyncTimeUtil.GetTimeDiff((ulong)nowTime, (ulong)(guildEventInfo.guild_event.announcement_finished_at * 1000));
                    if (!string.IsNullOrEmpty(timeDiffString))
                    {
                        leftTimeOutputString = string.Format("受け取り終了まであと　{0}", timeDiffString);
                    }
                    else
                    {
                        leftTimeOutputString = string.Empty;
                    }
                }
            }
        }
        else
        {
            // Any other status clears both texts and hides every status object below.
            eventTimeOutputString = string.Empty;
            leftTimeOutputString = string.Empty;
        }

        // Each text pair gets the same value, and the countdown's parent object hides when the
        // countdown is empty.
        text_eventBanner_leftTime.text = leftTimeOutputString;
        text_eventBanner_leftTime2.text = leftTimeOutputString;
        text_eventPeriod.text = eventTimeOutputString;
        text_eventPeriod2.text = eventTimeOutputString;
        tag_nextEvent.SetActive(isNextPhase);
        for(int i =0; i< inEventObjs.Length; i++)
        {
            inEventObjs[i].SetActive(isActive_Event);
        }
        for (int i = 0; i < afterEventObjs.Length; i++)
        {
            afterEventObjs[i].SetActive(isActive_AfterEvent);
        }
        text_eventBanner_leftTime.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(leftTimeOutputString));
        text_eventBanner_leftTime2.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(leftTimeOutputString));
    }

    /// <summary>
    /// Loads the banner sprite named by the event's asset bundle name; if the asset is not
    /// available the current sprite stays.
    /// </summary>
    void UpdateBanner()
    {
        string loadPath = guildEventInfo.guild_event.GetEventImageAssetBundleName();
        //バナー画像のセット
        Sprite asset = Norberex.BaseSystem.AB.AssetManager.Instance.GetAsset(loadPath, typeof(Sprite)) as Sprite;
        if (asset != null)
        {
            image_eventBanner.sprite = asset;
        }
    }

    /// <summary>
    /// Latest event info taken from GuildBase, set by UpdateEventInfoAndViewCR and
    /// GetMyGuildRewardCR; null until the first fetch completes.
    /// </summary>
    GuildEventInfo guildEventInfo { get; set; }

    /// <summary>
    /// Shows or hides the panel to follow its tab and, on an active tab, starts a full reload; the
    /// coroutine starts only when this object is active itself, since Unity cannot run coroutines
    /// on an inactive object. Without tabItemView only the viewport toggle runs.
    /// </summary>
    public override void UpdateView()
    {
        if (tabItemView != null)
        {
            SetActive(tabItemView.IsActive);
            if (!tabItemView.IsActive)
            {
                return;
            }

            if (this.gameObject.activeSelf)
            {
                StartCoroutine(UpdateEventInfoAndViewCR());
            }
        }

        scrollRect.viewport.gameObject.SetActive(false);
        scrollRect.viewport.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fetches event info, stores it in guildEventInfo, then runs every view update in turn; the
    /// scroll list and header stay hidden from the request until the list has been rebuilt.
    /// </summary>
    IEnumerator UpdateEventInfoAndViewCR()
    {
        // HACK: 画像表示がおかしくなるので、一時的に非表示にする
        scrollRect.gameObject.SetActive(false);
        this.headerObject.SetActive(false);

        yield return Apis.Api_Guild_GetGuildEventInfo();

        // Every refresh below reads guildEventInfo, so it is assigned right after the request
        // finishes.
        guildEventInfo = GuildBase.GetGuildEventInfo();

        UpdateBanner();
        UpdateEventInTimeInfo();
        UpdateMyRankingInfo();
        UpdateMemberItemList();
        UpdateLeftTime();

        scrollRect.gameObject.SetActive(true);
        this.headerObject.SetActive(true);
    }

    public override void Init(TabViewItem pTabView)
    {
        base.Init(pTabView);
    }

    /// <summary>
    /// Tab switches only restyle the tab button; data is reloaded through UpdateView.
    /// </summary>
    public override void OnTabChanged()
    {
        UpdateTabButtonBackground();
    }

    public override void OnShowComplete()
    {

    }

    public override void OnHiddenStart()
    {
    }

    void InitBanner()
    {
    }

    void SetStateBySceneArg(Dictionary<string, object> sceneArgs)
    {
        Menu_NowLoading.Instance.Deactive(true);
    }

    /// <summary>
    /// Wires every button once from Start; both states of the member ranking switch open the same
    /// coroutine, while only the on-state button of the focus switch gets a listener.
    /// </summary>
    void InitUIButtonEvent() {
        btnEvent_DetailInfo.onClick.AddListener(( )=> { OnClickEventDetailInfo(); });
        btnEvent_GuildRanking.onClick.AddListener(( )=> { OnClickEventGuildRanking(); });
        switchBtnEvent_MemberRanking.GetButton(true).onClick.AddListener(( )=> { OnClickEventMemberRanking(); });
        switchBtnEvent_MemberRanking.GetButton(false).onClick.AddListener(( )=> { OnClickEventMemberRanking(); });
        switchBtnEvent_FocusMyMember.GetButton(true).onClick.AddListener(( )=> { OnClickEventFocusMyMember(); });
        btnEvent_GotoBattle.onClick.AddListener(( )=> { OnClickEventGotoBattle(); });
        button_getRankingBonus.onClick.AddListener(( )=> { OnClickEventGetRankingReward(); });
        button_getGuildBonus.onClick.AddListener(( )=> { OnClickEventGetGuildReward(); });
    }

    /// <summary>
    /// Prepares the web view window and opens the GuildEventDetail page through a coroutine run on
    /// this panel.
    /// </summary>
    void OnClickEventDetailInfo() {
        WebViewWindow.Instance.Setup();
        StartCoroutine(WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.GuildEventDetail, null));
    }

    /// <summary>
    /// Does nothing until event info with a guild_event is loaded.
    /// </summary>
    void OnClickEventGuildRanking()
    {
        if (guildEventInfo != null && guildEventInfo.guild_event != null)
        {
            int eventId = guildEventInfo.guild_event.id;
            ScrambleDialogUtil.ShowDialog_EventRanking(null, eventId);
        }
    }

    void OnClickEventMemberRanking() {
        StartCoroutine(ShowDialog_GuildEvent_MEmberrankingCR());
    }

    /// <summary>
    /// Scrolls so the player's row is in view: the row's distance from the content top is the fixed
    /// area plus grid padding minus the row's y, divided by content height and flipped, since a
    /// value of 1 is the top. Example: 389 + 10 - (-525) = 924 over 1200 gives 0.77, so the value
    /// is 0.23. It needs _myMemberListItem, which is set whenever the focus switch is on.
    /// </summary>
    void OnClickEventFocusMyMember()
    {
        float contentMoveableHeight = scrollRect.content.sizeDelta.y;
        float targetPos = scrollRect_FixedAreaHeight + listitemParentGridLayoutGroup.padding.top - _myMemberListItem.rectTransform.anchoredPosition.y ;
        float value = 1.0f - Mathf.Clamp01(targetPos / contentMoveableHeight);
        scrollRect.verticalScrollbar.value = value;
    }

    /// <summary>
    /// Guards the coroutine so repeated taps start only one request and dialog at a time; cleared
    /// at its end.
    /// </summary>
    bool isProcess_GuildEventMemberRanking = false ;
    IEnumerator ShowDialog_GuildEvent_MEmberrankingCR() {
        if( isProcess_GuildEventMemberRanking == false ) {
            isProcess_GuildEventMemberRanking = true;
            if (guildEventInfo != null && guildEventInfo.guild_event != null)
            {
                bool needRequest = false;
                // The full rank list is requested when empty or when the server clock has moved
                // more than 10000 past its last update time.
                if (guildEventInfo.guild_member_ranks_All == null || guildEventInfo.guild_member_ranks_All.Length == 0)
                {
                    needRequest = true;
                }
                else
                {
                    if (ServerSyncTimeUtil.GetNowUtcTime_Server() > (guildEventInfo.updateDate_guild_member_ranks_All + 10000))
                    {
                        needRequest = true;
                    }
                }
                if (needRequest)
                {
                    yield return Apis.Api_Guild_GetGuildMemberRanks();
                }

                // Data still empty after a possible request turns the switch off and plays the
                // invalid sound instead of opening the dialog.
                if (guildEventInfo.guild_member_ranks_All == null || guildEventInfo.guild_member_ranks_All.Length == 0)
                {
                    switchBtnEvent_MemberRanking.SwitchButton(false);
                    if (SoundSystem.instance != null)
                    {
                        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.INVALID));
                    }
                }
                else
                {
                    switchBtnEvent_MemberRanking.SwitchButton(true);
                    if (SoundSystem.instance != null)
                    {
                        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GENERAL));
                    }
                    ScrambleDialogUtil.ShowDialog_GuildEvent_MembersRanking(guildEventInfo, GuildBase.GetMyGuildInfo(), sceneRoot_GuildRef);
                }
            }
            isProcess_GuildEventMemberRanking = false ;
        }
    }

    void OnClickEventGotoBattle() {
        StartCoroutine(GotoRankMatch());
    }

    /// <summary>
    /// Starts a guild event battle: makes sure battle data is pooled, then changes to the
    /// SortieReady scene with the battle mode, the guild event battle and entry type and the bonus
    /// cards for the player's arena rank, or shows an error dialog if battle data is still missing.
    /// </summary>
    public IEnumerator GotoRankMatch()
    {
        ServerDataPool sPool = ServerDataPool.Instance;
        BattleGetData battleData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleGetData).GetAtIdx(0)
            as BattleGetData;

        if (battleData == null)
        {
            // Missing battle data triggers a fetch before it is read again below.
            yield return Apis.Api_GetBattleData();

            WorldMasterData worldData = sPool.GetList(ServerDataPool.eDataType.WorldMasterData).GetAtIdx(0)
                as WorldMasterData;
            // 攻略を受けていないので、チュートリアルからであればクエストチュートリアルを行う
            if(worldData == null || worldData.id == 0)
            {
                yield return Apis.Api_GetQuest();
                worldData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.WorldMasterData).GetAtIdx(0)
                as WorldMasterData;
            }
        }
        // Read again on every path, so data fetched above is picked up.
        battleData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleGetData).GetAtIdx(0)
            as BattleGetData;

        if (battleData != null)
        {
            UserData user = UserData.GetData();
            // Bonus cards come from the reward set linked to the player's current arena rank.
            ArenaRankData arenaRankData = ArenaRankData.GetWithRank(user.arena_rank);
            BattleRewardData rewardData = BattleRewardData.GetWithID(arenaRankData.battle_reward_id);
            int[] bonus_card_ids = rewardData.campaign_card_ids;
            Dictionary<string, object> args = new Dictionary<string, object>(1);
            args.Add("mode", battleData.id);
            args.Add("battleType", MatchingManager.BattleType.guildEvent.ToString());
            args.Add("battleEntryType", MatchingManager.BattleType.guildEvent.ToString());
            args.Add("bonus_card_ids", bonus_card_ids);
            Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("SortieReady", args);
            Menu_Footer.Instance.SetCurrentButton(Menu_Footer.eButton.Guild);
        }
        else
        {
            ScrambleDialogUtil.ShowCommonDialog_Simple("ランクマッチング", "バトルデータを取得できませんでした", "閉じる", null);
        }
    }

    void OnClickEventGetGuildReward() {
        StartCoroutine(GetMyGuildRewardCR());
    }

    /// <summary>
    /// Claims the guild achievement reward, plays the treasure-box animation, animates the
    /// after-bonus gauge phase by phase from the old score to the new one, shows a popup with the
    /// score gain and then reloads the view.
    /// </summary>
    private IEnumerator GetMyGuildRewardCR()
    {
        // Old phase and score are copied into ints before the request, so they keep the pre-claim
        // values whatever the request changes.
        GuildEventInfo oldEventInfo = guildEventInfo;
        int guildRewardPhaseOld = oldEventInfo.guild_event_condition.guild_achievement_phase;
        int guildRewardPhaseScoreOld = oldEventInfo.guild_event_condition.guild_score;

        yield return StartCoroutine(Apis.Api_Guild_OpenGuildAchievementTreasureBox());

        guildEventInfo = GuildBase.GetGuildEventInfo();
        int guildRewardPhaseNew = guildEventInfo.guild_event_condition.guild_achievement_phase;
        int guildRewardPhaseScoreNew = guildEventInfo.guild_event_condition.guild_score;

        MultiDataList rewards = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildsOpenRewardGuildAchievement) as MultiDataList;
        // If no claim result is pooled after the request, nothing is animated and the view is not
        // reloaded.
        if (rewards != null)
        {
            TreasureBoxData[] rewadDatas = rewards.GetDataAll<TreasureBoxData>();
            yield return StartCoroutine(GetGuildReward_AnimationCR(rewadDatas));

            UpdateMyRankingGameObjectStatus();

            MultiDataList eventAchievementRewards = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildEventAchievementRewards) as MultiDataList;
            int eventRewardID = guildEventInfo.guild_event.event_reward_id;
            List<GuildEventAchievementReward> allPhase_guildRewards = eventAchievementRewards.GetDataAll<GuildEventAchievementReward>((AbstractData obj) =>
            {
                return (obj as GuildEventAchievementReward).event_reward_id == eventRewardID;
            });
            if (allPhase_guildRewards != null)
            {
                yield return new WaitForSeconds(waitForGetGuildBonusTime);

                // Ascending phase order lets the loop skip phases below the old one and stop after
                // the new one.
                allPhase_guildRewards.Sort((GuildEventAchievementReward a, GuildEventAchievementReward b) =>
                {
                    return a.phase - b.phase;
                });

                var sliderAnim = slider_myNextPhaseBonus_AfterGotBonus.GetComponent<SliderAnimation>();

                for (int i = 0; i < allPhase_guildRewards.Count; i++)
                {
                    int phase = allPhase_guildRewards[i].phase;
                    // Lower bounds below 1 become 1 here, so a phase 0..100 animates over 100
                    // points.
                    int phaseStartPoint = Mathf.Clamp(allPhase_guildRewards[i].lower_point, 1, allPhase_guildRewards[i].lower_point);
                    int phaseSEndPoint = allPhase_guildRewards[i].upper_point;
                    if (guildRewardPhaseOld > phase)
                    {
                        continue;
                    }
                    if (guildRewardPhaseNew < phase)
                    {
                        break;
                    }

                    int sliderValueMin = 0;
                    int sliderValueMax = phaseSEndPoint - phaseStartPoint + 1;
                    int sliderValueFrom = sliderValueMin;
                    int sliderValueTo = sliderValueMax;

                    // Only the old phase starts part way and only the new phase stops part way;
                    // phases in between run full. With 101..200 and 201..300, old score 150 and
                    // new 260, phase 2 runs 49 to 100 and phase 3 0 to 59. When old and new phase
                    // are equal only the start is adjusted.
                    if (guildRewardPhaseOld == phase)
                    {
                        sliderValueFrom = guildRewardPhaseScoreOld - phaseStartPoint;
                    }
                    else if (guildRewardPhaseNew == phase)
                    {
                        sliderValueTo = guildRewardPhaseScoreNew - phaseStartPoint;
                    }

                    // The animation runs only while the slider is visible; each step writes the
                    // floored value over the phase length into the gauge texts.
                    if (sliderAnim && sliderAnim.gameObject.activeInHierarchy)
                    {
                        yield return sliderAnim.ChangeToPlusAnimationCR(sliderValueFrom, sliderValueTo, 2,
                            sliderValueMin, sliderValueMax,
                            (float newSliderValue) =>
                            {
                                string nextPhaseText = string.Empty + Mathf.FloorToInt(newSliderValue) + "/" + sliderValueMax;

                                text_myNextPhaseBonus_InEvent.text = nextPhaseText;
                                text_myNextPhaseBonus_AfterGotBonus.text = nextPhaseText;
                            });
                    }
                }

                // The popup shows the score gained by the claim, for example +110 for 150 to 260.
                UIComponent_JumpText.CreatePopupJumpTextInstance(sliderAnim.popupAnimParent, popupAnim_JumpTextPrefab,
                    "+" + (guildRewardPhaseScoreNew - guildRewardPhaseScoreOld), Vector3.zero);
            }

            // One frame later UpdateView fetches event info again and redraws everything.
            yield return null;
            UpdateView();
        }
    }

    /// <summary>
    /// Hides the footer, runs the treasure-box opening with the condition's box id and the claimed
    /// rewards, waits frame by frame for its completion callback, then restores the footer and
    /// clears the pooled claim result. Without an event condition it returns at once and leaves the
    /// pooled data in place.
    /// </summary>
    IEnumerator GetGuildReward_AnimationCR(TreasureBoxData[] rewadDatas)
    {
        if (this.guildEventInfo == null || this.guildEventInfo.guild_event_condition == null)
        {
            yield break;
        }

        int treasureBoxId = this.guildEventInfo.guild_event_condition.treasure_box_id;

        Menu_Footer.Instance.SetActive(false, TickerNameList.TickerArea.NONE);

        bool isProcessFinished = false;
        this.treasureOpenParts.gameObject.SetActive(true);

        this.treasureOpenParts.Setup(treasureBoxId, rewadDatas,
        () =>
        {
            isProcessFinished = true;
        },
        false, 1f, false
        );

        while (!isProcessFinished)
        {
            yield return null;
        }

        this.treasureOpenParts.gameObject.SetActive(true);

        Menu_Footer.Instance.SetActive(true, TickerNameList.TickerArea.NONE);

        ServerDataPool.Instance.Clear(ServerDataPool.eDataType.GuildsOpenRewardGuildAchievement);//上で取ってきた情報をここで消去
    }

    void OnClickEventGetRankingReward() {
        StartCoroutine(GetRankingRewardCR());
    }

    /// <summary>
    /// Claims the ranking reward; when a result is pooled, event info is fetched again before the
    /// animation and the view is reloaded afterwards.
    /// </summary>
    private IEnumerator GetRankingRewardCR()
    {
        yield return StartCoroutine(Apis.Api_Guild_OpenGuildRankingReward());

        MultiDataList rewards = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildsOpenRewardRankingAchievement) as MultiDataList;
        if (rewards != null)
        {
            yield return StartCoroutine(Apis.Api_Guild_GetGuildEventInfo());

            GuildOpenRewards_Ranking[] rewadDatas = rewards.GetDataAll<GuildOpenRewards_Ranking>();
            yield return StartCoroutine(GetRankingReward_AnimationCR(rewadDatas));
            UpdateView();
        }
    }

    /// <summary>
    /// Merges the rewards of every group into one list, skipping null or empty groups, and shows
    /// them in one treasure-box run with box id -1. An empty merged list skips the animation but
    /// still clears the pooled result; a null or empty input returns before clearing.
    /// </summary>
    IEnumerator GetRankingReward_AnimationCR(GuildOpenRewards_Ranking[] rewadGroupDatas)
    {
        if (rewadGroupDatas == null || rewadGroupDatas.Length == 0)
        {
            yield break;
        }

        List<TreasureBoxData> rewadDatas_all = new List<TreasureBoxData>();
        for (int i = 0; i < rewadGroupDatas.Length; i++)
        {
            if (rewadGroupDatas[i] == null || rewadGroupDatas[i].rewards == null || rewadGroupDatas[i].rewards.Length == 0)
            {
                continue;
            }
            TreasureBoxData[] groupRewards = rewadGroupDatas[i].rewards;
            if (groupRewards != null && groupRewards.Length > 0)
            {
                rewadDatas_all.AddRange(groupRewards);
            }
        }

        if (rewadDatas_all.Count > 0)
        {
            Menu_Footer.Instance.SetActive(false, TickerNameList.TickerArea.NONE);

            bool isProcessFinished = false;
            this.treasureOpenParts.gameObject.SetActive(true);
            this.treasureOpenParts.Setup(-1, rewadDatas_all.ToArray(),
            () =>
            {
                isProcessFinished = true;
            },
            false, 1f, false
            );
            while (!isProcessFinished)
            {
                yield return null;
            }

            this.treasureOpenParts.gameObject.SetActive(true);

            Menu_Footer.Instance.SetActive(true, TickerNameList.TickerArea.NONE);
        }

        ServerDataPool.Instance.Clear(ServerDataPool.eDataType.GuildsOpenRewardRankingAchievement);//上で取ってきた情報をここで消去
    }
}
