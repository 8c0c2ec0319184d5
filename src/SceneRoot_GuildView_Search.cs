/*
 * Runs the guild list tab, which shows either the server's recommended guilds or the results of a
 * user search, as chosen by viewMode. UpdateView starts UpdateSearchViewCR. That coroutine first
 * runs GetInitData, which sets the title and refreshes the recommended list when needed, and only
 * then rebuilds the scroll list. A search click goes through the throttled OnClickSearch to the
 * condition view, which calls back OnClickSearchButton. That method copies the form into
 * PostData_findGuild, validates it, calls the find API and then switches to userSearch and reloads
 * the list. sceneRoot_GuildRef.IsWaitingProcess serves as a busy flag that is held for the whole
 * search.
 */
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SceneRoot_GuildView_Search : GuildTabPanel
{
    /// <summary>
    /// recommand is the starting mode, and UpdateView restores it whenever it runs while this
    /// object is inactive.
    /// </summary>
    public enum ListViewMode
    {
        recommand = 0,
        userSearch = 1
    };

    public SceneRoot_Guild_Search_InfinityScrollView infinityScrollView_search;
    public SceneRoot_GuildView_Search_ConditionView conditionView;
    public Text txt_listTitle;
    public ListViewMode viewMode;

    //################################
    public Scramble.Game.Api.GuildsFindGuildRequestJob.ReqParam _postData_findGuild;
    /// <summary>
    /// The request parameters are created on first access, so callers never get null. The same
    /// instance is overwritten by every search.
    /// </summary>
    public Scramble.Game.Api.GuildsFindGuildRequestJob.ReqParam PostData_findGuild
    {
        get
        {
            if (_postData_findGuild == null)
            {
                _postData_findGuild = new Scramble.Game.Api.GuildsFindGuildRequestJob.ReqParam();
            }
            return _postData_findGuild;
        }
    }

    //################################
    public float Setting_RecommandList_RefreshTime = 10;

    //################################
    // Use this for initialization
    void Start()
    {
        // Both children call back into this view through these references, so any search started
        // before Start has run has no target.
        infinityScrollView_search.guildView_search_Ref = this;
        conditionView.guildView_search_Ref = this;
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// The recommended list is built only once, while the scroll view is not yet initted. In
    /// userSearch mode this method does nothing.
    /// </summary>
    public void RefreshView()
    {
        if (viewMode == ListViewMode.recommand)
        {
            if(!infinityScrollView_search.initted)
            {
                UpdateView();
            }
        }

    }

    private IEnumerator GetInitData()
    {
        if(viewMode == ListViewMode.recommand)
        {
            txt_listTitle.text = "おすすめギルド";

            var chatBoardDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildListRecommendData) as MultiDataList;
            var dataCount = chatBoardDatas.GetCount();

            // Refetches when the cached list is empty, or when the server time has passed the last
            // sync by more than the refresh setting scaled by 1000. With the default of 10, that
            // means more than 10000 units after updateSyncTime.
            if (dataCount == 0 || (float)ServerSyncTimeUtil.GetNowUtcTime_Server() > (float)chatBoardDatas.updateSyncTime + Setting_RecommandList_RefreshTime * 1000)
            {
                yield return Apis.Api_Guild_GetRecommandedList();
            }
        }
        else if(viewMode == ListViewMode.userSearch)
        {
            txt_listTitle.text = "ギルド検索";
        }
        
        yield return null;

    }

    private IEnumerator UpdateSearchViewCR()
    {
        // Waits for the data step to finish so that InitializeList reads the refreshed pool.
        yield return StartCoroutine(GetInitData());

        infinityScrollView_search.InitializeList();

    }

    public override void Init(CommonLib.UI.UGUILibrary.TabViewItem pTabView)
    {
        base.Init(pTabView);

        if(conditionView && conditionView.btn_Search)
        {
            // Existing listeners are cleared first so that repeated Init calls do not stack
            // duplicate OnClickSearch handlers.
            conditionView.btn_Search.onClick.RemoveAllListeners();
            conditionView.btn_Search.onClick.AddListener(OnClickSearch);
        }

    }

    /// <summary>
    /// Holds the Time.time of the last accepted click. For example, clicks at 3.2 and 3.9 accept
    /// only the first, and a click at 4.3 is accepted. Because the field starts at 0, clicks in the
    /// first second of play are ignored.
    /// </summary>
    float lastSearchTime = 0; //ボタン連打対策
    public void OnClickSearch()
    {
        //一秒間にクリック可能な回数は一度のみ。
        if (Time.time - lastSearchTime < 1.0f) return;
        //間隔をおいて再度ボタンを押した場合にイベント発生
        lastSearchTime = Time.time;
        conditionView.OnClickSearch();
    }

    public override void UpdateView()
    {
        base.UpdateView();

        // Coroutines cannot start on an inactive object. When inactive, the tab only resets to
        // recommended mode, so the next time it is shown it starts from the recommended list.
        if(gameObject.activeSelf)
        {
            StartCoroutine(UpdateSearchViewCR());
            if(viewMode == ListViewMode.recommand)
            {
                // Recommended mode collapses the condition panel, and search mode expands it.
                conditionView.unfolderView_Condition.ShowUnfoldViewImmediately(false);
            }
            else
            {
                conditionView.unfolderView_Condition.ShowUnfoldViewImmediately(true);
            }
        }else
        {
            viewMode = ListViewMode.recommand;
        }
    }

    public void OnClickSearchButton()
    {
        // Blocks re-entry while a search is running. Every path below must clear the flag: the
        // invalid-input branch clears it directly, and the request clears it through its
        // completion callback.
        if(sceneRoot_GuildRef.IsWaitingProcess)
        {
            return;
        }
        sceneRoot_GuildRef.IsWaitingProcess = true;

        GetPostData();
        if(IsPostDataValid())
        {
            StartCoroutine(HttpReqeustProcess_FindGuild(()=>{
                sceneRoot_GuildRef.IsWaitingProcess = false;
            }));
        }
        else
        {
            sceneRoot_GuildRef.IsWaitingProcess = false;
        }
    }

    /// <summary>
    /// When the condition panel is folded, only the name filter applies, and every other filter is
    /// reset to its widest range or to 0.
    /// </summary>
    private void GetPostData()
    {
        PostData_findGuild.name = conditionView.input_guildName.text;
        if (!conditionView.unfolderView_Condition.IsViewShowed)
        {
            PostData_findGuild.member_count_from = 1;
            PostData_findGuild.member_count_to = GuildBase.MemberCount_Max;
            PostData_findGuild.rank_from = 0;
            PostData_findGuild.rank_to = GuildBase.RankPoint_Max;
            PostData_findGuild.activity_type = 0;
            PostData_findGuild.guild_location_id = 0;
            PostData_findGuild.approval_type = 0;
            PostData_findGuild.is_joinable_guild = 0;
        }else
        {
            PostData_findGuild.member_count_from = conditionView.input_range_memberCount_min.NumberValue;
            PostData_findGuild.member_count_to = conditionView.input_range_memberCount_max.NumberValue;
            PostData_findGuild.rank_from = conditionView.input_range_rankPoint_min.NumberValue;
            PostData_findGuild.rank_to = conditionView.input_range_rankPoint_max.NumberValue;
            PostData_findGuild.activity_type = GuildBase.GetID_GuildTypes(conditionView.input_dropdown_guildType.captionText.text);
            PostData_findGuild.guild_location_id = GuildBase.GetID_GuildLocations(conditionView.input_guildLocation.captionText.text);
            // FirstOrDefault returns null when no toggle is on, so that case falls to
            // approval_type 1. The mapping is: ignore gives 0, no-need gives 2, and anything else
            // gives 1.
            Toggle activeInputToggle = conditionView.input_needApplyOption.ActiveToggles().FirstOrDefault();
            if(activeInputToggle == conditionView.input_ignoreNeedApply)
            {
                PostData_findGuild.approval_type = 0;
            }else if(activeInputToggle == conditionView.input_noNeedApply)
            {
                PostData_findGuild.approval_type = 2;
            }else
            {
                PostData_findGuild.approval_type = 1;
            }

            PostData_findGuild.is_joinable_guild = conditionView.input_Joinable.isOn ? 1 : 0;
        }

    }

    /// <summary>
    /// Range checks run only while the panel is shown, because the folded defaults are always in
    /// order. Each error adds one line, and the method returns true only when no message was built.
    /// </summary>
    bool IsPostDataValid()
    {
        string msg = string.Empty;
        if (conditionView.unfolderView_Condition.IsViewShowed)
        {
            if(PostData_findGuild.rank_from > PostData_findGuild.rank_to)
            {
                msg += string.Format("ランクポイント<color=red>{0}から{1}</color>の入力は正しくありません。\n", PostData_findGuild.rank_from, PostData_findGuild.rank_to);
            }
            if (PostData_findGuild.member_count_from > PostData_findGuild.member_count_to)
            {
                msg += string.Format("メンバー<color=red>{0}から{1}</color>の入力は正しくありません。\n", PostData_findGuild.member_count_from, PostData_findGuild.member_count_to);
            }
        }
        // Drops the final newline so the dialog text does not end with an empty line.
        if (msg.EndsWith("\n"))
        {
            msg = msg.Remove(msg.Length - 1, 1);
        }
        if(!string.IsNullOrEmpty(msg))
        {
            ScrambleDialogUtil.ShowCommonDialog_Simple("入力チェック", msg, "閉じる");
        }
        return string.IsNullOrEmpty(msg);
    }

    private IEnumerator HttpReqeustProcess_FindGuild(System.Action onCompleted)
    {
        // Waits one frame before sending the request.
        yield return null;

        yield return Apis.Api_Guild_FindGuild(PostData_findGuild);

        var datas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildListSearchData) as MultiDataList;
        // The mode is set before the list reload so that GetInitData takes the search branch and
        // does not refetch the recommended list.
        viewMode = ListViewMode.userSearch;

        StartCoroutine(UpdateSearchViewCR());
        conditionView.unfolderView_Condition.ShowUnfoldView(false, true);

        if (datas.GetCount() > 0)
        {
            if(onCompleted != null)
            {
                onCompleted();
            }
        }else
        {
            DialogCommon dlg = ScrambleDialogUtil.ShowCommonDialog_Simple("ギルド検索", "該当するギルドがありません。", string.Empty);
            // Polls until the dialog compares equal to null, which for a Unity object includes
            // after it has been destroyed. Only then does it release the busy flag through
            // onCompleted.
            while(dlg != null)
            {
                yield return null;
            }
            if (onCompleted != null)
            {
                onCompleted();
            }
        }
    }
}
