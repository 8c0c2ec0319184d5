/*
 * Runs the guild screen. OnInit wires the lobby callbacks, loads sounds, links the four tab views
 * back to this root, reads the scene arguments and starts ShowTabView. ShowTabView fetches guild
 * and material data, then decides which tabs are hidden and which one is active, based on whether
 * the user has joined a guild and whether the guild event is running. Update polls the event
 * status about once a second; when the event ends or restarts, it shows a dialog whose close
 * button rebuilds the tabs. Join, leave and create each go through a confirm dialog and then an
 * API coroutine, and each rebuilds the tabs by calling InitTabView with a chosen lastOpenTab.
 * Mimic-battle recruit and join end in the battle room scene once the lobby manager reports a
 * created or found room.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Sound;
using UnityEngine;
using UnityEngine.UI;

using Firebase.Database;
using CommonLib;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Api;
using Scramble.Game.Battle.Matching;
using Scramble.Game.Battle.Room;
using Scramble.Game.Battle.Top;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Api;

public class SceneRoot_Guild : AbstractSceneRoot
{
    /// <summary>
    /// True while ShowTabView runs. While it is set, Update does nothing after its throttle, and
    /// the tab-click check installed in OnInit rejects clicks.
    /// </summary>
    public bool isProessingShowTabView { get; set; }

    [HideInNormalInspector]
    public int waitGuestTime_FromReadyToBattle = 30;

    /// <summary>
    /// InitSceneArgsData unboxes the value stored under this key with an int cast, so it must be a
    /// boxed int. Any other type throws InvalidCastException.
    /// </summary>
    public static String SceneArgKey_ActiveTabIndex = "ActiveTabIndex";

    /// <summary>
    /// mimicBattleCancel makes the first-load ShowTabView post one GuildFirebase event after the
    /// lobby manager starts, then reset back to normal.
    /// </summary>
    public enum InitMode
    {
        normal,
        mimicBattleCancel,
    }

    /// <summary>
    /// ShowTabView casts these values straight to tabView.activeTabIndex, so Chat through Event are
    /// 0 to 3 and must match the order of tabView.tabViewItemList.
    /// </summary>
    public enum TabState
    {
        None = -1,

        Chat,
        Create,
        Search,
        Event,
    }

    /// <summary>
    /// Each changed amount is the new balance minus the old one, taken around the donate API call.
    /// </summary>
    public delegate void OnDonateCompletedFunc(UserData oldUser, UserData newUser, int goldChanged, int etherChanged, int vermillionChanged);

    public SceneRoot_Guild_InitData initData;

    public Camera uiCamera;

    public CanvasScaler uiRoot;

    public LobbyManager lobbyManager;

    public DynamicTabView tabView;

    public PopupAnim scene_PopupAnim;

    public SceneRoot_GuildView_Chat view_chat;

    public SceneRoot_GuildView_Create view_create;

    public SceneRoot_GuildView_Search view_search;

    public SceneRoot_GuildView_Event view_event;

    public MenuParts_TreasureOpen treasureOpenPartsRef;
    /// <summary>
    /// Scene instance of treasureOpenPartsRef, created by InitTreasureOpenPrefab.
    /// </summary>
    public MenuParts_TreasureOpen treasureOpenParts { get; set; }

    public UIComponent_JumpText jumpTextPrefabOnDonate;

    public UIComponent_JumpText jumpTextPrefabOnDonate_either; //  エーテル
    public UIComponent_JumpText jumpTextPrefabOnDonate_gold;  //  ゴールド
    public UIComponent_JumpText jumpTextPrefabOnDonate_vermillion;  //  スカーレット

    /// <summary>
    /// Pause after the last jump text and before the header absorption effects start.
    /// </summary>
    public float donate_menuHeaderEffectAnimWaitInterval = 0.5f;
    /// <summary>
    /// Pause between consecutive jump texts, and after each header effect.
    /// </summary>
    public float donate_jumpTextAnimWaitInterval = 0.2f;
    /// <summary>
    /// Multiplied by each text's slot (index minus half the count), which spreads the texts
    /// horizontally around anchorPosition.
    /// </summary>
    public Vector3 donate_jumpTextAnimPosOffset = new Vector3(150f, 0, 0);  //  文字表示オフセット

    /// <summary>
    /// If this is unassigned in the scene, OnInit adds one to this GameObject.
    /// </summary>
    public GuildFirebase guildFireBase;

    public InitMode initMode;

    /// <summary>
    /// Set by JoinBattleRoomCR before the room search starts. OnFoundRoom then uses it to find the
    /// matching battle data.
    /// </summary>
    public string trySearchRoomID { get; private set; }

    /// <summary>
    /// Time.time of the last donate request that was accepted. HttpRequest_Donate drops any request
    /// that arrives within 2 seconds of it.
    /// </summary>
    private float lastDonateRequestTime;

    /// <summary>
    /// Scene arguments stored by OnSetArg. InitSceneArgsData reads them, and Back passes the same
    /// dictionary on to Home.
    /// </summary>
    private Dictionary<string, object> m_arg;

    /// <summary>
    /// Order matters here. Lobby listeners are cleared before they are added, so re-running init
    /// never registers them twice. The views get their back reference before InitTabView uses them.
    /// The UI camera stays off until ShowTabView finishes.
    /// </summary>
    [ContextMenu("Test OnInit")]
    protected override void OnInit()
    {
        // Drops the cached recommended-guild list from the data pool when the scene starts.
        ServerDataPool.Instance.Clear(ServerDataPool.eDataType.GuildListRecommendData);

        // ShowTabView turns the camera back on at its end, after the tabs are built.
        this.uiCamera.enabled = false;
        this.lobbyManager.onCreateRoom.RemoveAllListeners();
        this.lobbyManager.onFoundRoom.RemoveAllListeners();
        this.lobbyManager.onCreateRoom.AddListener(OnCreateRoom);
        this.lobbyManager.onFoundRoom.AddListener(OnFoundRoom);

        // The scene popup starts fully transparent; ShowTabView plays its open animation on first
        // load.
        this.scene_PopupAnim.GetComponent<CanvasGroup>().alpha = 0;

        if (this.guildFireBase == null)
        {
            this.guildFireBase = gameObject.AddComponent<GuildFirebase>();
        }

        //  音源ロード
        SoundNameList.Load(SoundNameList.BGM.OUTGAME_BGM_02_HOME);

        SoundNameList.Load(SoundNameList.SE.DECIDE);
        SoundNameList.Load(SoundNameList.SE.CANCEL);
        SoundNameList.Load(SoundNameList.SE.BUTTON_CHANGE_VALUE);
        SoundNameList.Load(SoundNameList.SE.BUTTON_CLICK);
        SoundNameList.Load(SoundNameList.SE.BUTTON_NEXT_PAGE);

        Menu_NowLoading.Instance.Deactive(true);

        // The footer is hidden during loading. ShowTabView shows it again and marks the guild
        // button as current.
        Menu_Footer.Instance.SetActive(false,TickerNameList.TickerArea.NONE,true);
        Menu_Header.Instance.SetActive(true);

        Menu_Footer.Instance.SetBadge(Menu_Footer.eButton.Guild, false);

        //  BGM
        SoundResource bgmSoundRes = SoundNameList.GetResource(SoundNameList.BGM.OUTGAME_BGM_02_HOME);
        SoundSystem.instance.Play(bgmSoundRes);

        this.view_chat.sceneRoot_GuildRef = this;
        this.view_create.sceneRoot_GuildRef = this;
        this.view_search.sceneRoot_GuildRef = this;
        this.view_event.sceneRoot_GuildRef = this;
        this.view_chat.infinityScrollView_chat.sceneRoot_GuildRef = this;

        InitSceneArgsData();

        InitTreasureOpenPrefab();

        // A tab click is accepted only when neither an external waiting process nor a ShowTabView
        // run is in progress.
        this.tabView.OnClickTabButtonCheckValid = () =>
        {
            return this.IsWaitingProcess == false && this.isProessingShowTabView == false;
        };
        
        // isAfterSceneLoad true selects the full path: fetch guild data, build the list, play the
        // open animation and start the lobby.
        this.InitTabView(this.initData, true);

        // Enters the chat only if guild info, a member record and joined user data are already
        // pooled. RefreshGuildBaseData calls this again after fetching.
        this.RegisterFireBase_EnterChat();
        
        TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.GUILD, null, null);
    }

    /// <summary>
    /// Leaves the guild chat when the scene ends.
    /// </summary>
    protected override IEnumerator OnTerm()
    {
        this.guildFireBase.ExitChat();

        yield break;
    }

    /// <summary>
    /// Returns defaultValue only when the key is absent. A key that is present with a null value
    /// returns null. dic itself must not be null.
    /// </summary>
    object GetValue(Dictionary<string,object> dic, string key, object defaultValue = null)
    {
        if (dic.ContainsKey(key) == false)
        {
            return defaultValue;
        }

        return dic[key];
    }

    /// <summary>
    /// Update throttle: lastUpdateTime is the Time.time of the last pass that ran, and
    /// UpdateInterval is the minimum gap in seconds between passes.
    /// </summary>
    private float lastUpdateTime = 0;
    private float UpdateInterval = 1f;
    /// <summary>
    /// While this is not null, Update skips the event check, so the end-of-event dialog is not
    /// stacked.
    /// </summary>
    private DialogBase dialog_autoChangeTabView;
    /// <summary>
    /// Set while the end-of-event dialog is open and cleared in its close callback, so only one
    /// such dialog is shown at a time.
    /// </summary>
    private bool isProcessingEventUIChange;

    /// <summary>
    /// Runs its body at most once per UpdateInterval. For example, with lastUpdateTime 0, a frame
    /// at 0.4 returns early and a frame at 1.0 runs and stores 1.0. Each pass refreshes the event
    /// status and the event tab background. If the event is no longer active but its tab button is
    /// still showing for a guild member, a dialog announces the change and rebuilds the tabs.
    /// </summary>
    void Update()
    {
        if (Time.time - this.lastUpdateTime < this.UpdateInterval)
        {
            return;
        }

        this.lastUpdateTime = Time.time;

        if (this.dialog_autoChangeTabView != null)
        {
            return;
        }

        if (this.isProessingShowTabView)
        {
            return;
        }

        this.UpdateEventInTimeInfo();
        this.view_event.UpdateTabButtonBackground();

        if (this.isProcessingEventUIChange == false)
        {
            // The event tab is still visible while UpdateEventInTimeInfo has just marked the event
            // inactive. This means the status changed since the tabs were last built.
            if (this.initData.isEventActive == false
                && this.view_event.tabItemView != null
                && this.view_event.tabItemView.tabButton != null
                && this.view_event.tabItemView.tabButton.gameObject.activeSelf)
            {
                //開催前で更新タイミング
                //開催中だったところから終了間際に画面に残っていたら終了
                if (GuildBase.GetMyGuildInfo() == null)
                {
                    return;
                }
                
                this.isProcessingEventUIChange = true;
                
                string title = string.Empty;
                string text = string.Empty;
                // NextStart gets the "event update" wording; every other inactive status gets the
                // "event ended" wording.
                if (this.eventTimeStatus == GuildEventTimeStatus.NextStart)
                {
                    title = "イベント更新";
                    text = "イベント情報の更新を行います。";
                }
                else
                {
                    title = "イベント終了";
                    text = "イベントは終了しました。";
                }
                
                // The close callback rebuilds with isAfterSceneLoad true, so guild data is fetched
                // again, the open animation replays and the lobby restarts.
                this.dialog_autoChangeTabView = ScrambleDialogUtil.ShowCommonDialog_Simple(title, text, "閉じる", () =>
                {
                    this.InitTabView(this.initData, true);
                    this.isProcessingEventUIChange = false;
                });
            }
        }
    }

    void OnDestroy()
    {
        
    }

    /// <summary>
    /// Sets initData.lastOpenTab, plus event state when there are scene arguments. For example,
    /// {"ActiveTabIndex": 3} forces the Event tab. Any other value, or a missing key (which
    /// defaults to 0), clears the event flags and picks Chat for members or Search otherwise.
    /// isEventActive set here is recomputed by UpdateEventInTimeInfo in ShowTabView, so a forced
    /// Event tab only opens if the event is really running. The "InitMode" value must be a boxed
    /// InitMode.
    /// </summary>
    public void InitSceneArgsData()
    {
        if (this.m_arg != null)
        {
            int tabState = (int)this.GetValue(this.m_arg, SceneArgKey_ActiveTabIndex, 0);
            if (tabState == (int)TabState.Event)
            {
                this.initData.isEventActive = true;
                this.initData.forceOpenTab = TabState.Event;
                this.initData.lastOpenTab = TabState.Event;
            }
            else
            {
                this.initData.isEventActive = false;
                this.initData.forceOpenTab = TabState.None;
                this.initData.lastOpenTab = this.initData.isJoinedGuild ? this.defaultViewState : TabState.Search;
            }
        }
        else
        {
            this.initData.lastOpenTab = this.initData.isJoinedGuild ? this.defaultViewState : TabState.Search;
        }

        if (this.m_arg != null && this.m_arg.ContainsKey(key: "InitMode"))
        {
            this.initMode = (InitMode)this.m_arg["InitMode"];
        }
    }

    /// <summary>
    /// Places the treasure-open parts under the grandparent of the event view, with centred
    /// anchors, unit scale and zero offset, so the instance sits in the middle of that container.
    /// </summary>
    public void InitTreasureOpenPrefab()
    {
        this.treasureOpenParts = GameObject.Instantiate(original: this.treasureOpenPartsRef,
            this.view_event.transform.parent.parent);

        RectTransform rectTran = this.treasureOpenParts.gameObject.GetComponent<RectTransform>();

        rectTran.anchorMin = new Vector2(0.5f,0.5f);
        rectTran.anchorMax = new Vector2(0.5f,0.5f);

        rectTran.localScale = Vector3.one;
        rectTran.anchoredPosition = new Vector3(0,0,0);
    }

    /// <summary>
    /// Read by the tab-click validity check in OnInit. This class never sets it.
    /// </summary>
    public bool IsWaitingProcess { get; set; }

    /// <summary>
    /// Read-only view of _eventTimeStatus. UpdateEventInTimeInfo is the only code that writes the
    /// backing field.
    /// </summary>
    public GuildEventTimeStatus eventTimeStatus { get { return this._eventTimeStatus; } }
    
    private GuildEventTimeStatus _eventTimeStatus = GuildEventTimeStatus.None;
    
    /// <summary>
    /// Callers choose the tab to show by setting lastOpenTab on pInitData first. ShowTabView then
    /// adjusts that choice to whatever the membership allows.
    /// </summary>
    public void InitTabView(SceneRoot_Guild_InitData pInitData, bool isAfterSceneLoad = false)
    {
        this.StartCoroutine(ShowTabView(pInitData, isAfterSceneLoad));
    }

    /// <summary>
    /// Rebuilds the tab view from pInitData. On first load it also fetches guild data, plays the
    /// open animation and starts the lobby. Every run unhides all tabs and recomputes event status.
    /// It then hides the tabs the user can't use and falls back to an allowed tab. Each view's
    /// GameObject must be a tab panel in tabViewItemList, because FindIndex returns -1 otherwise
    /// and the indexer throws.
    /// </summary>
    private IEnumerator ShowTabView(SceneRoot_Guild_InitData pInitData, bool isAfterSceneLoad = false)
    {
        Menu_NowLoading.Instance.Setup_NowLoading();
        this.isProessingShowTabView = true;
        this.initData = pInitData;

        if (isAfterSceneLoad)
        {
            yield return this.StartCoroutine(this.GetGuildBaseData());

            // Scene arguments are applied again with the freshly fetched user data, but only for a
            // guild member.
            if (GuildBase.GetMyUserData().IsJoinedGuild())
            {
                this.InitSceneArgsData();
            }
        }
    
        yield return this.StartCoroutine(this.GetUserMaterialDatas());

        TabState lastOpenedView = this.initData.lastOpenTab;

        // Unhides every tab first, so tabs hidden by an earlier run don't stay hidden after
        // membership or the event changes.
        for (int i = 0; i < this.tabView.tabViewItemList.Count; i++)
        {
            this.tabView.tabViewItemList[i].hidden = false;
        }

        // Recomputes isEventActive before it is used below to decide whether the event tab is
        // visible.
        this.UpdateEventInTimeInfo();

        if (this.initData.isJoinedGuild)
        {
            int createTabIndex = this.tabView.tabViewItemList.FindIndex(_ => _.tabPanel.gameObject == this.view_create.gameObject);
            this.tabView.tabViewItemList[createTabIndex].hidden = true;
            
            bool isEventOpend = this.initData.isEventActive;
            int eventTabIndex = this.tabView.tabViewItemList.FindIndex(_ => _.tabPanel.gameObject == this.view_event.gameObject);
            this.tabView.tabViewItemList[eventTabIndex].hidden = isEventOpend == false;
            
            // The forced event tab is used only on first load. At that point lastOpenTab is set to
            // None.
            if (this.initData.isEventActive && this.initData.forceOpenTab == TabState.Event)
            {
                if (isAfterSceneLoad)
                {
                    lastOpenedView = TabState.Event;
                    this.initData.lastOpenTab = TabState.None; 
                }
            }
            else if (lastOpenedView != TabState.Search && lastOpenedView != TabState.Chat)
            {
                lastOpenedView = TabState.Chat;
            }
        }
        else
        {
            int chatTabIndex = this.tabView.tabViewItemList.FindIndex(_ => _.tabPanel.gameObject == this.view_chat.gameObject);
            this.tabView.tabViewItemList[chatTabIndex].hidden = true;
            
            int eventTabIndex = this.tabView.tabViewItemList.FindIndex(_ => _.tabPanel.gameObject == this.view_event.gameObject);
            this.tabView.tabViewItemList[eventTabIndex].hidden = true;
            
            // A non-member only has Search and Create. Anything else, such as Chat or Event left
            // over from before leaving a guild, becomes Search.
            if (lastOpenedView != TabState.Search && lastOpenedView != TabState.Create)
            {
                lastOpenedView = TabState.Search;
            }
        }

        this.m_tabState = lastOpenedView;

        // The enum value is used directly as the tab index; for example, Search gives 2.
        this.tabView.activeTabIndex = (int)this.m_tabState;

        // First load resets the scale and builds the list. Later calls only refresh the existing
        // list.
        if (isAfterSceneLoad)
        {
            this.tabView.transform.localScale = Vector3.one;
            
            this.tabView.InitializeList();
        }
        else
        {
            this.tabView.RefreshView();
        }

        if (isAfterSceneLoad)
        {
            yield return this.StartCoroutine(this.scene_PopupAnim.OpenAnimCR());
            yield return null;
        }

        if (isAfterSceneLoad)
        {
            // On first load with Chat shown, the chat list scrolls to its newest entry.
            if (this.m_tabState == TabState.Chat)
            {
                this.view_chat.infinityScrollView_chat.AutoMoveToLastPos();
            }
        }

        // Cleared before the lobby start below, so tab clicks and Update's event polling resume
        // while the lobby is still starting.
        this.isProessingShowTabView = false;

        if (isAfterSceneLoad)
        {
            yield return this.StartCoroutine(this.lobbyManager.StartCR());

            if (this.initMode == InitMode.mimicBattleCancel)
            {
                this.initMode = InitMode.normal;
                this.guildFireBase.PostEvent();
            }
        }

        this.view_event.UpdateTabButtonBackground();

        // Shows the footer again if OnInit or anything else hid it.
        if (Menu_Footer.Instance.gameObject.activeSelf == false)
        {
            Menu_Footer.Instance.SetActive(true,TickerNameList.TickerArea.NONE,true);
        }

        Menu_Footer.Instance.SetCurrentButton(Menu_Footer.eButton.Guild);

        Menu_NowLoading.Instance.Deactive(false);

        this.uiCamera.enabled = true;

        if (isAfterSceneLoad)
        {
            // Refreshes the search view only on first load with Search active.
            if (lastOpenedView == TabState.Search)
            {
                view_search.RefreshView();
            }
        }
    }

    private CanvasGroup tabViewCanvasGroup;

    /// <summary>
    /// Finds the tab view's CanvasGroup on first use, adds one if none exists, caches it, and then
    /// sets its alpha.
    /// </summary>
    void UpdateTabViewShow(float newValue)
    {
        if (this.tabViewCanvasGroup == null)
        {
            this.tabViewCanvasGroup = this.tabView.GetComponent<CanvasGroup>();
            if (this.tabViewCanvasGroup == null)
            {
                this.tabViewCanvasGroup = this.tabView.gameObject.AddComponent<CanvasGroup>();
            }
        }
        tabViewCanvasGroup.alpha = newValue;
    }
    

    /// <summary>
    /// Waits one frame, then goes to Home without arguments, unlike Back, which passes m_arg on.
    /// </summary>
    private IEnumerator State_BackHome()
    {
        yield return null;

        SceneChanger.Instance.Change("Home", null);
    }

    /// <summary>
    /// Recomputes _eventTimeStatus and initData.isEventActive. Without guild info or event info,
    /// the status becomes None and the event is inactive. None, BonusFinshed and NextStart count as
    /// inactive; every other status counts as active. Transitions use enum order: moving from a
    /// lower status into GetBonusTime starts one event-info refetch. The next poll sees old ==
    /// GetBonusTime, so the refetch does not repeat.
    /// </summary>
    public void UpdateEventInTimeInfo()
    {
        this.initData.isEventActive = false;

        GuildBase guildInfo = GuildBase.GetMyGuildInfo();

        if (guildInfo == null)
        {
            this._eventTimeStatus = GuildEventTimeStatus.None;
            return;
        }

        GuildEventInfo eventInfo = GuildBase.GetGuildEventInfo();

        if (eventInfo == null)
        {
            this._eventTimeStatus = GuildEventTimeStatus.None;

            return;
        }

        long nowTime = (long)ServerSyncTimeUtil.GetNowUtcTime_Server();
        GuildEventTimeStatus oldEventTimeStatus = this._eventTimeStatus;
        this._eventTimeStatus = eventInfo.guild_event.GetEventTimeStatus();

        if (this._eventTimeStatus != GuildEventTimeStatus.None
            && this._eventTimeStatus != GuildEventTimeStatus.BonusFinshed
            && this._eventTimeStatus != GuildEventTimeStatus.NextStart)
        {
            this.initData.isEventActive = true;
        }
        
        if (oldEventTimeStatus < this._eventTimeStatus && this._eventTimeStatus == GuildEventTimeStatus.GetBonusTime)
        {
            this.StartCoroutine(this.UpdateGuildEventInfo());
        }
        else if (oldEventTimeStatus < this.eventTimeStatus && this._eventTimeStatus == GuildEventTimeStatus.NextStart)
        {
        }
    }
    
    private bool isUpdateGuildEventInfo = false;
    
    /// <summary>
    /// Skips the call if a fetch is already in progress. The flag is cleared once the API coroutine
    /// finishes.
    /// </summary>
    private IEnumerator UpdateGuildEventInfo()
    {
        if (this.isUpdateGuildEventInfo)
        {
            yield break;
        }

        this.isUpdateGuildEventInfo = true;

        yield return Apis.Api_Guild_GetGuildEventInfo();

        this.isUpdateGuildEventInfo = false;

        yield return null;
    }

    /// <summary>
    /// Keeps a reference to the argument dictionary. Back later removes "BackDirect" from that same
    /// dictionary.
    /// </summary>
    protected override void OnSetArg(Dictionary<string,object> arg)
    {
        base.OnSetArg(arg);

        this.m_arg = arg;
    }

    /// <summary>
    /// Tab a guild member gets when no tab is forced.
    /// </summary>
    private TabState defaultViewState = TabState.Chat;

    /// <summary>
    /// Tab chosen by the latest ShowTabView run.
    /// </summary>
    private TabState m_tabState;

    /// <summary>
    /// Removes "BackDirect" from the stored arguments, if present, and then hands the dictionary to
    /// the Home scene.
    /// </summary>
    public void Back()
    {
        if (this.m_arg != null)
        {
            if (this.m_arg.ContainsKey("BackDirect"))
            {
                this.m_arg.Remove("BackDirect");
            }
        }

        SceneChanger.Instance.Change("Home", this.m_arg);
    }

    /// <summary>
    /// First asks for a comment, then for a battle. A null battle choice (a cancel) stops the flow.
    /// Otherwise the rule and battle are stored, and TryCreateRoom runs; the lobby manager's
    /// onCreateRoom then calls OnCreateRoom. The rule is Limited only when both the deck rule and
    /// the level type are Tournament. For example, a Tournament deck rule with any other level type
    /// gives Unlimited.
    /// </summary>
    public void RecruitMimicBattle()
    {
        this.userInputComment = string.Empty;

        ScrambleDialogUtil.ShowDialog_Guild_MimicBattleRecruit((string inputComment) =>
        {
            this.userInputComment = inputComment;

            var dialogBase = ScrambleDialogUtil
                .ShowDialog_BattleRoomSelect((BattleMasterData userDecidedBattleData) =>
                {
                    if (userDecidedBattleData != null)
                    {
                        if (userDecidedBattleData.deck_rule_type_enum == BattleMasterData.eDeckRuleType.Tournament
                            && userDecidedBattleData.user_level_type_enum == BattleMasterData.eUserLevelType.Tournament)
                        {
                            this.mimicBattleRule = MatchingManager.eRule.Limited;
                        }
                        else
                        {
                            this.mimicBattleRule = MatchingManager.eRule.Unlimited;
                        }

                        this.userSelectedMimicBattleData = userDecidedBattleData;
                        this.lobbyManager.TryCreateRoom();
                    }
                });

        });
    }

    /// <summary>
    /// Battle chosen in RecruitMimicBattle. OnCreateRoom ignores room creation while this is null.
    /// </summary>
    private BattleMasterData userSelectedMimicBattleData = null;
    private string userInputComment = string.Empty;

    /// <summary>
    /// Rule used when creating the room. The joining side always uses Unlimited.
    /// </summary>
    private MatchingManager.eRule mimicBattleRule = MatchingManager.eRule.None;

    /// <summary>
    /// Reacts only after a recruit flow has chosen a battle.
    /// </summary>
    private void OnCreateRoom(string roomId)
    {
        if (this.userSelectedMimicBattleData != null)
        {
            int battle_id = this.userSelectedMimicBattleData.id;

            this.StartCoroutine(OnCreateRoomCR(battle_id, roomId, this.userInputComment));
        }
    }

    /// <summary>
    /// Registers the recruit on the server, then looks up the created entry by room id. Only if it
    /// exists does it notify guild chat and enter the battle room as creator, waiting up to the
    /// recruit expiry.
    /// </summary>
    private IEnumerator OnCreateRoomCR(int pBattle_id, string pRoomId, string pUserInputComment)
    {
        yield return this.StartCoroutine(Apis.Api_Guild_MimicBattle_Recruit(pBattle_id, pRoomId, pUserInputComment));

        GuildMimicBattleData battleData = GuildBase.GetMimicBattleData_ByRoomID(pRoomId);

        if (battleData != null)
        {
            this.guildFireBase.PostEvent();

            string roomID = battleData.room_id;
            var arg = SceneRoot_BattleRoom.ArgData
                .CreateArg(
                    _id: roomID,
                    _isCreate: true, 
                    _wait: GuildBase.GetMimicRecruitExpireSeconds(),
                    _readyTime: this.waitGuestTime_FromReadyToBattle,
                    _rule: this.mimicBattleRule,
                    battleType: MatchingManager.BattleType.simulation
                );

            SceneChanger.Instance.Change("Battle/Room",arg);
        }
    }

    /// <summary>
    /// Called by the lobby manager when a room search succeeds. It resolves the room through
    /// trySearchRoomID and enters the battle room as a guest.
    /// </summary>
    private void OnFoundRoom()
    {
        GuildMimicBattleData battleData = GuildBase.GetMimicBattleData_ByRoomID(this.trySearchRoomID);

        if (battleData != null)
        {
            this.guildFireBase.PostEvent();

            string roomID = battleData.room_id;
            var arg = SceneRoot_BattleRoom.ArgData
                .CreateArg(
                    _id: roomID,
                    _isCreate: false,
                    _wait: GuildBase.GetMimicRecruitExpireSeconds(),
                    _readyTime: this.waitGuestTime_FromReadyToBattle,
                    _rule: MatchingManager.eRule.Unlimited,
                    battleType: MatchingManager.BattleType.simulation
                );

            SceneChanger.Instance.Change("Battle/Room",arg);
        }
    }

    public void JoinBattleRoom(GuildBoard guildBoard)
    {
        this.StartCoroutine(this.JoinBattleRoomCR(guildBoard));
    }

    /// <summary>
    /// Calls the enter API only when no local battle data exists for this board's id, then looks
    /// the data up again. The room search starts only if the data is found after that. Before
    /// searching, it sets 3 retries and a retry wait of 2 on the lobby manager.
    /// </summary>
    private IEnumerator JoinBattleRoomCR(GuildBoard guildBoard)
    {
        GuildMimicBattleData battleData = GuildBase.GetMimicBattleData_ByChatID(guildBoard.id);

        if (battleData == null)
        {
            //  マイミック戦へ参加
            yield return this.StartCoroutine(Apis.Api_Guild_MimicBattle_Enter(guildBoard.id));
        }

        battleData = GuildBase.GetMimicBattleData_ByChatID(guildBoard.id);

        if (battleData != null)
        {
            this.trySearchRoomID = battleData.room_id;

            this.lobbyManager.searchRoom_RetryTimes = 3;
            this.lobbyManager.searchRoom_RetryWaitTime = 2;
            this.lobbyManager.TrySearchRoom(trySearchRoomID,false);
        }
    }

    /// <summary>
    /// Needs guild info, a member record and joined user data. ReloadRecentChat is passed as the
    /// callback, so chat updates from GuildFirebase refresh or queue a refresh of the chat list.
    /// </summary>
    public void RegisterFireBase_EnterChat()
    {
        UserData userData = GuildBase.GetMyUserData();

        GuildBase guildInfo = GuildBase.GetMyGuildInfo();
        GuildMember member = GuildBase.GetMyGuildMember();
        string token = GuildBase.GetGuildChatToken();

        if (guildInfo != null && member != null && userData.IsJoinedGuild())
        {
            this.guildFireBase.EnterChat(
                guildInfo.chat_room_id.ToString(),
                member.id.ToString(),
                token, ReloadRecentChat);
        }
    }

    /// <summary>
    /// Fetches materials only when the pool entry is missing or empty, so later tab rebuilds reuse
    /// the cached list.
    /// </summary>
    public IEnumerator GetUserMaterialDatas()
    {
        MultiDataList materialDatas =
            ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMaterialData) as MultiDataList;

        if (materialDatas == null || materialDatas.GetCount() == 0)
        {
            yield return Apis.Api_GetMaterials();
        }
    }

    /// <summary>
    /// When the chat view flags that it already holds data from a create or join, the fetch is
    /// skipped once and the flag is cleared. Otherwise the chat cursor is reset to 0 and all guild
    /// data is refetched.
    /// </summary>
    public IEnumerator GetGuildBaseData()
    {
        if (this.view_chat.useData_fromGuildCreate)
        {
            this.view_chat.useData_fromGuildCreate = false;
        }
        else
        {
            MultiDataList chatBoardDatas =
                ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ChatBoardData) as MultiDataList;
            int dataCount = chatBoardDatas.GetCount();
            this.view_chat.lastChatBoardId = 0;

            yield return StartCoroutine(this.RefreshGuildBaseData());
        }
    }

    /// <summary>
    /// Optionally refreshes user info first. It then fetches the guild and its event info, in that
    /// order, and enters the chat only if the guild info is now present.
    /// </summary>
    public IEnumerator RefreshGuildBaseData(bool isUpdateUserData = false)
    {
        if (isUpdateUserData)
        {
            yield return Apis.Api_GetUserInfo();
        }

        yield return Apis.Api_Guild_GetGuild();
        yield return Apis.Api_Guild_GetGuildEventInfo();

        if (GuildBase.GetMyGuildInfo() != null)
        {
            this.RegisterFireBase_EnterChat();
        }
    }


    public void ReloadRecentChat()
    {
        if (this.view_chat.gameObject.activeSelf)
        {
            this.IsNeedReloadRecentChat = false;
            this.StartCoroutine(this.view_chat.GetRecentChatDataToChatListView(
                isForceUpdate: true,
                isByBroadcast: true,
                isByRefreshButton:false
                ));
        }
        else
        {
            //  今チャットタブ開いていないなら最新チャット取得予約して
            this.IsNeedReloadRecentChat = true;
        }
        
        
    }

    public bool IsNeedReloadRecentChat { get; set; }

    /// <summary>
    /// Copies the gold, ether and stone balances into locals before the donate API call and reads
    /// them again after it. The deltas therefore don't depend on whether GetMyUserData returns a
    /// new object. The deltas go to the callback and the animation, and then the chat list
    /// refreshes if it is visible. For example, with gold 1000 before and 1200 after, the callback
    /// gets goldChanged 200.
    /// </summary>
    public IEnumerator HttpRequest_Donate(
        int guildChatId, 
        int donateCount, 
        RectTransform uiRectTransform, 
        Vector3 anchorPosition,
        Camera sceneCamera,
        OnDonateCompletedFunc onDonateCompleted = null)
    {
        //  寄付と取得のハッキング防止対策
        //  ボタンアクション同時押し対策 (本当のハッキング対策ではない)
        if (Time.time - this.lastDonateRequestTime < 2f)
        {
            yield break;
        }
        this.lastDonateRequestTime = Time.time;

        yield return null;

        UserData oldUser = GuildBase.GetMyUserData();

        int gold = oldUser.gold;
        int ether = oldUser.ether;
        int vermillion_stone = oldUser.vermillion_stone;

        yield return this.StartCoroutine(Apis.Api_Guild_DonateCard(guildChatId, donateCount));

        UserData newUser = GuildBase.GetMyUserData();

        CompareUtility.Compare(oldUser, newUser);

        int goldNew = newUser.gold;
        int etherNew = newUser.ether;
        int vermillion_stone_New = newUser.vermillion_stone;

        //ギルド寄付によるゴールド・エーテル加算量が0は有り得ないので、
        //これが0という事はゴールド・エーテルが不正に操作されています
        //実装前に動かした段階で引っかかった時の対策
        //実際動かしてみて引っかからないようなら不要
        if (goldNew - gold == 0 && etherNew - ether == 0 && vermillion_stone_New - vermillion_stone == 0)
        {
        }

        yield return null;

        //  寄付完了コールバックを呼び出しておく
        if (onDonateCompleted != null)
        {
            onDonateCompleted(oldUser, newUser, goldNew - gold, etherNew - ether, vermillion_stone_New - vermillion_stone);
        }

        yield return StartCoroutine(ShowAnimationAfterDonateCR(goldNew - gold, etherNew - ether, vermillion_stone_New - vermillion_stone, uiRectTransform,sceneCamera,anchorPosition));

        yield return null;

        if (this.view_chat.gameObject.activeSelf)
        {
            yield return this.StartCoroutine(this.view_chat.GetRecentChatDataToChatListView());
        }
    }

    /// <summary>
    /// Plays only for positive deltas. Jump texts go under a temporary parent placed where
    /// uiRectTransform appears on screen. Gold and stone then get header absorption effects; ether
    /// does not. After 4 seconds the parent is destroyed, which removes the texts with it.
    /// </summary>
    public IEnumerator ShowAnimationAfterDonateCR(int goldChanged, int etherChanged, int vermillionChanged, RectTransform uiRectTransform, Camera sceneCamera, Vector3 anchorPosition)
    {
        //  １つでも変化している場合
        //  寄付アニメを表示する
        if (goldChanged > 0 || etherChanged > 0 || vermillionChanged > 0)
        {

            //  寄付イベントアニメーションの生成
            Vector3 viewPortPos_startPos = sceneCamera.WorldToViewportPoint(uiRectTransform.transform.position);

            Vector2 designSize = DialogManager.Instance.dialogUIRoot.canvasScaler.referenceResolution;

            Vector2 designSizeScaled = designSize;  //  DialogのUIスケールに合わせて変換する

            // Works out the dialog canvas size for this screen. A screen taller than the design
            // keeps the design width and stretches the height. A wider screen keeps the design
            // height and stretches the width. For example, a 1080×1920 design on a 1080×2340
            // screen gives 1080×2340. On a 1440×1920 screen it gives 1440×1920.
            float screenHWRate = 1f * Screen.height / Screen.width;
            float designSizeHWRate = 1f * designSize.y / designSize.x;
            if (screenHWRate >= designSizeHWRate)
            {
                designSizeScaled = new Vector2(designSize.x, designSize.x * screenHWRate);
            }
            else
            {
                if ((1f / designSizeHWRate) < (1f / screenHWRate)) //  幅で合わすパターン
                {
                    designSizeScaled = new Vector2(designSize.y * (1f / screenHWRate), designSize.y);
                }
            }

            // Centres the viewport point and scales it to canvas units. For example, a viewport
            // point of (0.75, 0.5) on a 1080×2340 canvas gives an offset of (270, 0) from the
            // centre.
            Vector3 viewPortOffset = (viewPortPos_startPos - Vector3.one * 0.5f);

            Vector3 StartPosOffset = new Vector3(viewPortOffset.x * designSizeScaled.x, viewPortOffset.y * designSizeScaled.y, 0);

            //  アニメ親オブジェクトを生成する
            GameObject JumpTextAnimParentObj = new GameObject("JumpTextAnimParent");
            RectTransform donate_JumpTextAnimParent = JumpTextAnimParentObj.AddComponent<RectTransform>();

            donate_JumpTextAnimParent.parent = this.uiRoot.transform;
            donate_JumpTextAnimParent.SetWidth(designSizeScaled.x);
            donate_JumpTextAnimParent.SetHeight(designSizeScaled.y);
            donate_JumpTextAnimParent.pivot = Vector2.one * 0.5f;
            donate_JumpTextAnimParent.anchorMin = Vector2.one * 0.5f;
            donate_JumpTextAnimParent.anchorMax = Vector2.one * 0.5f;

            // The world position is reset here, but anchoredPosition3D then moves the parent to
            // the computed offset from the uiRoot centre.
            donate_JumpTextAnimParent.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
            donate_JumpTextAnimParent.localScale = Vector3.one;
            donate_JumpTextAnimParent.anchoredPosition3D = StartPosOffset;

            // Slot multipliers are AnimIndex − AnimCount/2. With three changes they are −1.5, −0.5
            // and 0.5, so the default 150 offset gives x = −225, −75 and 75. With one change, the
            // single text sits at −75.
            int AnimCount = (goldChanged > 0 ? 1 : 0) + (etherChanged > 0 ? 1 : 0) + (vermillionChanged > 0 ? 1 : 0);

            int AnimIndex = -1;

            if (goldChanged > 0)
            {
                AnimIndex++;

                UIComponent_JumpText.CreatePopupJumpTextInstance(donate_JumpTextAnimParent, jumpTextPrefabOnDonate_gold, "+" + goldChanged, anchorPosition + donate_jumpTextAnimPosOffset * (AnimIndex - (float)AnimCount * 0.5f));

                //  最後以外は待つ
                if (AnimIndex != AnimCount - 1)
                {
                    yield return new WaitForSeconds(donate_jumpTextAnimWaitInterval);
                }
            }

            if (etherChanged > 0)
            {
                AnimIndex++;
                UIComponent_JumpText.CreatePopupJumpTextInstance(donate_JumpTextAnimParent, jumpTextPrefabOnDonate_either, "+" + etherChanged, anchorPosition + donate_jumpTextAnimPosOffset * (AnimIndex - (float)AnimCount * 0.5f));

                //  最後以外は待つ
                if (AnimIndex != AnimCount - 1)
                {
                    yield return new WaitForSeconds(donate_jumpTextAnimWaitInterval);
                }
            }

            if (vermillionChanged > 0)
            {
                AnimIndex++;
                UIComponent_JumpText.CreatePopupJumpTextInstance(donate_JumpTextAnimParent, jumpTextPrefabOnDonate_vermillion, "+" + vermillionChanged, anchorPosition + donate_jumpTextAnimPosOffset * (AnimIndex - (float)AnimCount * 0.5f));

                //  最後以外は待つ
                if (AnimIndex != AnimCount - 1)
                {
                    yield return new WaitForSeconds(donate_jumpTextAnimWaitInterval);
                }
            }

            yield return new WaitForSeconds(donate_menuHeaderEffectAnimWaitInterval);

            //  エフェクトメニュー上の増減エフェクト発動
            if (goldChanged > 0 || vermillionChanged > 0)
            {
                if (goldChanged > 0)
                {
                    Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.GOLD, donate_JumpTextAnimParent,sceneCamera, goldChanged);
                    yield return new WaitForSeconds(donate_jumpTextAnimWaitInterval);
                }

                if (vermillionChanged > 0)
                {
                    Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.STONE, donate_JumpTextAnimParent, sceneCamera, vermillionChanged);
                    yield return new WaitForSeconds(donate_jumpTextAnimWaitInterval);
                }
            }

            yield return new WaitForSeconds(4f);

            GameObject.Destroy(donate_JumpTextAnimParent.gameObject);
        }
    }

    /// <summary>
    /// Shared by the create, join and leave dialogs. Opening any of them within 2 seconds of
    /// another is ignored.
    /// </summary>
    private float processTime_GuildCreateOrJoinOrLeave = 0;

    /// <summary>
    /// Reads the user data from the pool's first UserData entry. A member is told to leave their
    /// guild first and nothing is sent. isProcessingJoin is captured by the confirm callback, so
    /// repeated OK presses are ignored until the request's onComplete runs.
    /// </summary>
    public void ShowDialog_GuildJoinRequest(GuildBase pViewGuildBase, Dialog_GuildInformationBase pGuildInformation)
    {
        if (Time.time - processTime_GuildCreateOrJoinOrLeave < 2f)
        {
            return;
        }
        processTime_GuildCreateOrJoinOrLeave = Time.time;

        UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
        bool isAlreadyJoinedGuild = userData.IsJoinedGuild();

        if (isAlreadyJoinedGuild)
        {
            DialogCommon dlg = ScrambleDialogUtil.ShowCommonDialog_Simple("ギルド加入", "加入するためには現在所属中のギルドを\n脱退する必要があります。", "閉じる");
            dlg.SetMessageAnchor(TextAnchor.MiddleCenter);
            return;
        }

        bool isProcessingJoin = false;

        ScrambleDialogUtil.ShowCommonDialog_Confirm(
            "ギルド加入",
            "ギルドに加入しますか？",
            btnConfirmText: "ОＫ",
            onConfirm: (obj) =>
            {
                if (isProcessingJoin)
                {
                    return;
                }

                isProcessingJoin = true;

                if (obj) { }
                this.GuildJoinRequest(pViewGuildBase,
                    pGuildInformation,
                    onComplete: () => { isProcessingJoin = false; });

            },
            btnCancelText: "キャンセル",
            onCancel: (obj) =>
            {
                if (obj) { }
            });
    }

    private void GuildJoinRequest(GuildBase pViewGuildBase,
        Dialog_GuildInformationBase pGuildInformation,
        Action onComplete)
    {
        this.StartCoroutine(HttpReqeustProcess_GuildJoin(
            pViewGuildBase,
            pGuildInformation,
            onComplete
        ));
    }

    /// <summary>
    /// A join_status of 2 means the request is pending approval. In that case the user is told to
    /// wait, and a post goes to the target guild's chat without entering it. The error code is read
    /// from a static field after the call. The pooled chat board check below runs whatever the
    /// error code was, and onComplete always runs last, which re-enables the confirm button.
    /// </summary>
    private IEnumerator HttpReqeustProcess_GuildJoin(
        GuildBase pViewGuildBase, Dialog_GuildInformationBase pGuildInformation, Action onComplete)
    {
        yield return this.StartCoroutine(
            Apis.Api_Guild_JoinRequest(pViewGuildBase.id, (joinResponse) =>
            {
                if (joinResponse != null)
                {
                    if (joinResponse.join_status == 2)
                    {
                        DialogCommon dlg = ScrambleDialogUtil.ShowCommonDialog_Simple("ギルド加入", "ギルド加入申請をしました。\n承認がおりるまでお待ちください。", "閉じる");
                        dlg.SetMessageAnchor(TextAnchor.MiddleCenter);

                        string chatRoomToken = pViewGuildBase.chat_room_id;
                        this.guildFireBase.PostWithoutEnterChat(chatRoomToken, GuildBase.GetMyUserData().id.ToString(), GuildBase.GetGuildChatToken(),2f);
                    }
                }
            })
        );

        switch (GuildJoinRequesResponse.errorCode)
        {
            case "E21201"://  既にギルドに所属中です。
                //init後にエラーになった時
                yield return this.StartCoroutine(RefreshGuildBaseData(isUpdateUserData: true));
                view_chat.useData_fromGuildCreate = false;
                this.initData.lastOpenTab = TabState.Chat;
                this.view_chat.infinityScrollView_chat.isProcessingMoveScrollPos = true;

                this.InitTabView(this.initData, isAfterSceneLoad: false);

                break;

            case "E21238"://  この操作はスペシャルアカウントが必要です。
            case "E21234"://  申し込みはすでに行われています。２４時間は再度申し込むことが出来ません。
            case "E21202"://  リクエスト済みです。
            case "E21203"://  ギルドにユーザーが既に存在しています。
            case "E21204"://  ギルド人数が制限オーバーしています。
            case "E21206"://  ギルドが存在しません。
            case "E21230"://既に他のユーザによって動かされました。画面の更新は終了しました。
                SceneRoot_Guild_InitData initData = this.initData;
                view_chat.useData_fromGuildCreate = false;
                initData.lastOpenTab = TabState.Search;

                this.InitTabView(initData, false);
                    
                if (pGuildInformation != null)
                {
                    pGuildInformation.OnClose(null);
                }

                break;
        }

        MultiDataList chatBoardDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ChatBoardData) as MultiDataList;

        // Chat board data in the pool is treated as a successful join. The code fetches event
        // info, enters the chat, shows Chat using the data just fetched, notifies the guild, and
        // closes the info dialog.
        if (chatBoardDatas.GetCount() > 0)
        {
            yield return this.StartCoroutine(Apis.Api_Guild_GetGuildEventInfo());
            yield return null;
            
            this.RegisterFireBase_EnterChat();

            SceneRoot_Guild_InitData initData = this.initData;

            initData.lastOpenTab = TabState.Chat;

            view_chat.useData_fromGuildCreate = true;
            
            this.InitTabView(initData, false);
                
            //  ゲームの仕様上、加入状況の変更もチャット上に表示されるので、配信する。
            this.guildFireBase.PostEvent();

            if (pGuildInformation != null)
            {
                pGuildInformation.OnClose(null);
            }
        }

        if (onComplete != null)
        {
            onComplete.Invoke();
        }
    }

    /// <summary>
    /// Same throttle and double-press guard as the join dialog, applied to leaving.
    /// </summary>
    public void ShowDialog_GuildLeaveRequest(Dialog_GuildInformationBase pGuildInformation)
    {
        if (Time.time - processTime_GuildCreateOrJoinOrLeave < 2f)
        {
            return;
        }
        processTime_GuildCreateOrJoinOrLeave = Time.time;

        bool isProcessingLeave = false;

        ScrambleDialogUtil.ShowCommonDialog_Confirm(
            "ギルド脱退",
            "ギルドを脱退しますか？",
            btnConfirmText: "ОＫ",
            onConfirm: (obj) =>
            {
                if (isProcessingLeave)
                {
                    return;
                }

                isProcessingLeave = true;

                if (obj) { }
                this.GuildLeaveRequest(pGuildInformation,
                    onComplete: () => { isProcessingLeave = false; });

            },
            btnCancelText: "キャンセル",
            onCancel: (obj) =>
            {
                if (obj) { }
            });
    }

    private void GuildLeaveRequest(Dialog_GuildInformationBase pGuildInformation, Action onComplete)
    {
        this.StartCoroutine(this.HttpReqeustProcess_GuildLeave(pGuildInformation, onComplete));
    }

    /// <summary>
    /// Leaves on the server and posts a guild event, then waits a frame and exits the chat. The
    /// screen switches to Search and closes the info dialog only if initData no longer reports
    /// membership. onComplete runs in every case.
    /// </summary>
    private IEnumerator HttpReqeustProcess_GuildLeave(Dialog_GuildInformationBase pGuildInformation, Action onComplete)
    {
        yield return this.StartCoroutine(Apis.Api_Guild_LeaveRequest());

        this.guildFireBase.PostEvent();
        yield return null;

        this.guildFireBase.ExitChat();

        SceneRoot_Guild_InitData initData = this.initData;

        if (initData.isJoinedGuild == false)
        {
            yield return null;

            initData.lastOpenTab = TabState.Search;

            view_chat.useData_fromGuildCreate = false;
            
            this.InitTabView(initData, isAfterSceneLoad: false);
                
            if (pGuildInformation != null)
            {
                pGuildInformation.OnClose(null);
            }
        }

        if (onComplete != null)
        {
            onComplete.Invoke();
        }
    }

    /// <summary>
    /// Equal stone counts are enough. For example, with 300 stones and a cost of 500, the
    /// not-enough dialog appears; with 500 stones, the confirm dialog opens. The throttle sits in
    /// the confirm step, so the not-enough path is never throttled.
    /// </summary>
    public void OnSummbitRequestCreate(GuildsCreateRequestJob.ReqParam pPostData, SceneRoot_GuildView_Create pGuildView_Create)
    {
        UserData userData = GuildBase.GetMyUserData();
        int vermillion_stone = userData.vermillion_stone;

        if (vermillion_stone < pGuildView_Create.uicom_guildCreate.guildCreateCostStone)
        {
            //足りない為、アラートを発生させる事は可能
            string str = "ギルド作成するための皇石が不足しています。\n皇石を購入しますか ? ";
            ScrambleDialogUtil.ShowDialog_NotEnoughStone2(str, vermillion_stone, null);
        }
        else
        {
            //足りている場合、ギルドを作成確認ダイアログを表示
            this.ShowGuildCreateConfirmDialog(pPostData, pGuildView_Create);
        }
    }

    /// <summary>
    /// Shows the stone-use confirm dialog. isProcessingCreate blocks repeat submits until the
    /// create coroutine calls onComplete.
    /// </summary>
    private void ShowGuildCreateConfirmDialog(GuildsCreateRequestJob.ReqParam pPostData, SceneRoot_GuildView_Create pGuildView_Create)
    {
        if (Time.time - processTime_GuildCreateOrJoinOrLeave < 2f)
        {
            return;
        }
        processTime_GuildCreateOrJoinOrLeave = Time.time;

        bool isProcessingCreate = false;

        int current_stone = GuildBase.GetMyUserData().vermillion_stone;

        ScrambleDialogUtil.ShowDialog_UseVermillionStone(
            current_stone,
            pGuildView_Create.uicom_guildCreate.guildCreateCostStone,
            pOnSubmit: (obj) =>
            {
                if (isProcessingCreate)
                {
                    return;
                }

                isProcessingCreate = true;

                if (obj) { }
                this.StartCoroutine(HttpReqeustProcess_GuildCreate(pPostData,
                    pGuildView_Create,
                    onComplete: () =>
                    {
                        isProcessingCreate = false;
                    }));
            },
            pOnCancel: (obj) =>
            {
                if (obj) { }
                return;

            }
        );
    }

    /// <summary>
    /// Waits a frame and shows the connecting overlay. It then creates the guild and fetches event
    /// info, and reloads the header because the stone balance changed. Success is judged by joined
    /// user data together with present guild info. On success it clears the form, shows Chat using
    /// the data just fetched, and enters the chat. onComplete runs in every case.
    /// </summary>
    private IEnumerator HttpReqeustProcess_GuildCreate(
        GuildsCreateRequestJob.ReqParam pPostData,
        SceneRoot_GuildView_Create pGuildView_Create,
        Action onComplete)
    {
        yield return null;

        //  ギルド作成リクエスト
        Menu_NowLoading.Instance.Setup_Connecting();
        
        yield return Apis.Api_Guild_Create(pPostData);//create
        yield return Apis.Api_Guild_GetGuildEventInfo();//event
        
        Menu_NowLoading.Instance.Deactive(false);
        Menu_Header.Instance.Reload(true);

        if (GuildBase.GetMyUserData().IsJoinedGuild() && GuildBase.GetMyGuildInfo() != null) //create or join 成功したなら
        {
            //  ギルド作成完了後チャット画面へ戻る
            pGuildView_Create.uicom_guildCreate.ResetUserInput();
            
            SceneRoot_Guild_InitData initData = this.initData;
            initData.lastOpenTab = TabState.Chat;

            view_chat.useData_fromGuildCreate = true;
            
            this.InitTabView(initData, false);

            this.RegisterFireBase_EnterChat();
        }
        
        if (onComplete != null)
        {
            onComplete.Invoke();
        }
    }
}
