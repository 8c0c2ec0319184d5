/*
 * Scene-wide singleton that holds the UI cameras and offers coroutine entry points that fetch
 * server data before opening profile, guild-information or replay screens. Awake registers the
 * instance, finds the cameras by child name and adds a DialogManager. Start waits for the dialog
 * root and web-view window, wires the camera and detaches the web view. The profile and guild
 * flows fill ServerDataPool through Apis calls and read the results back from it for the dialogs.
 * ShowReplay checks the master version, then ViewApi downloads and parses the replay log and
 * switches to the InGame scene with it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.Scene;
using Scramble.Game;
using Norberex.BaseSystem.AB;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Http;
using Scramble.Lib;
using Scramble.Lib.Api;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Lib.Util;
using ThreadUtil = Scramble.Lib.Util.ThreadUtil;
using Scramble.Game.Api;
using Scramble.InGame.Replay;
using Norberex.Util;

/// <summary>
/// RootUIマネージャー
/// </summary>
public class RootUIManager : MonoBehaviour
{
    /// <summary>
    /// インスタンス
    /// </summary>
    private static RootUIManager instance = null;

    /// <summary>
    /// インスタンスを取得
    /// </summary>
    /// <returns></returns>
    public static RootUIManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// UI用カメラの取得
    /// </summary>
    public Camera uiCamera { get; private set; }

    /// <summary>
    /// UIカメラ2の取得
    /// </summary>
    public Camera uiCameraOver { get; private set; }

    /// <summary>
    /// AWAKE
    /// </summary>
    private void Awake()
    {
        // A second instance reports the error and returns before assigning, so the first
        // registered instance stays current.
        if (instance != null)
        {
            SingletonError.MultipleError(this, true);
            return;
        }
        instance = this;

        // Cameras are matched by exact object name. If no child has that name, the property stays
        // null.
        Camera[] cams = transform.GetComponentsInChildren<Camera>();
        if( cams != null )
        {
            foreach( Camera cam in cams )
            {
                if( cam.name.Equals("UICamera") )
                {
                    uiCamera = cam;
                }
                if (cam.name.Equals("UICamera_over"))
                {
                    uiCameraOver = cam;
                }
            }
        }

        // The DialogManager added here is what Start waits on through DialogManager.Instance.
        gameObject.AddComponent<DialogManager>();
    }

    /// <summary>
    /// 破壊された時
    /// </summary>
    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// 開始
    /// </summary>
    /// <returns></returns>
    private IEnumerator Start()
    {
        // Each wait is polled once per frame, and the order matters: the dialog root must exist
        // before its anchor camera can be set.
        while( DialogManager.Instance == null )
        {
            yield return null;
        }

        while( DialogManager.Instance.dialogUIRoot == null )
        {
            yield return null;
        }

        DialogManager.Instance.dialogUIRoot.uiAnchor.worldCamera = this.uiCamera;

        // ダイアログ
        while (WebViewWindow.Instance == null)
        {
            yield return null;
        }
        // SetParent(null) moves the web-view window to the scene root, out of this object's
        // hierarchy.
        WebViewWindow.Instance.transform.SetParent(null);

    }

    /// <summary>
    /// 自身のプロフィールを表示する
    /// </summary>
    public void ShowMyPlayerProfile()
    {
        this.ShowUserPlayerProfile(GuildBase.GetMyUserData().id);
    }

    /// <summary>
    /// 任意のプロフィールを表示する
    /// </summary>
    public void ShowUserPlayerProfile(int user_id)
    {
        StartCoroutine(ShowUserPlayerProfileCR(user_id));
    }

    private IEnumerator ShowUserPlayerProfileCR(int user_id)
    {
                // For the local user, each pool list (guild info when joined, decks, cards,
                // materials) is fetched only when it is missing or empty, and then the own-profile
                // dialog opens.
                if (GuildBase.GetMyUserData().id == user_id)
        {
            // ギルドデータがなかったら取得する
            if (GuildBase.GetMyUserData().IsJoinedGuild() && GuildBase.GetMyGuildInfo() == null)
            {
                yield return Apis.Api_Guild_GetGuild();
            }

            UserMyDeckList decklist = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;
            if (decklist == null || decklist.GetCount() == 0)
            {
                yield return Apis.Api_GetUserDecks();
            }
            UserCardList userklist = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserCardData) as UserCardList;
            if (userklist == null || userklist.GetCount() == 0)
            {
                yield return Apis.Api_GetUserCards(0);
            }
            UserMaterialData[] matlist = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMaterialData).GetDataAll<UserMaterialData>();
            if (matlist == null || matlist.Length == 0)
            {
                yield return Apis.Api_GetMaterials();
            }
            // 自分のやつ
            ScrambleDialogUtil.ShowDialog_MyPlayerProfile();
        }
        else
        {
            // For another user, a connecting indicator covers the fetch. The first
            // GuildMemberViewUserData entry is shown, and nothing opens if that list is empty.
            Menu_NowLoading.Instance.Setup_Connecting();

            yield return StartCoroutine(Apis.Api_Users_GetUser(user_id));

            Menu_NowLoading.Instance.Deactive(true);

            AbstractList otherUserDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildMemberViewUserData);
            if (otherUserDatas != null && otherUserDatas.GetCount() > 0)
            {
                GuildMemberViewData data = otherUserDatas.GetAtIdx(0) as GuildMemberViewData;
                // 他のやつ
                ScrambleDialogUtil.ShowDialog_GuildMemberInformation(data);
            }
        }
    }


    /// <summary>
    /// ギルド情報を取得して表示
    /// </summary>
    public void ShowGuildInfomationDialog(int guildID, string guildName)
    {
        StartCoroutine(ShowGuildInfomationCR(guildID, guildName));
    }

    IEnumerator ShowGuildInfomationCR(int guildID, string guildName)
    {
        GuildBase guild = null;
        GuildMember[] guildMembers = null;

        // The player's own guild comes from local data. Any other guild is searched by name with
        // wide filters, and the result whose id equals guildID is taken.
        if (guildID == GuildBase.GetMyUserData().guild_id)
        {
            guild = GuildBase.GetMyGuildInfo();
            guildMembers = GuildBase.GetSelfGuildMembers();
        }
        else
        {
            GuildsFindGuildRequestJob.ReqParam guildParam = new GuildsFindGuildRequestJob.ReqParam();

            guildParam.name = guildName;
            guildParam.member_count_from = 1;
            guildParam.member_count_to = 30;
            guildParam.rank_from = 0;
            guildParam.rank_to = 10000;                 // αでは10000まで
            guildParam.activity_type = 0;               // 全て
            guildParam.guild_location_id = GuildBase.GetID_GuildLocations("全て");
            guildParam.approval_type = 0;               // 全て
            guildParam.is_joinable_guild = 0;           // 全て

            Menu_NowLoading.Instance.Setup_Connecting();

            yield return Apis.Api_Guild_FindGuild(guildParam);

            Menu_NowLoading.Instance.Deactive_Connecting(true);

            MultiDataList guildDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildListSearchData) as MultiDataList;

            if (guildDatas != null && guildDatas.GetCount() != 0)
            {
                GuildSearchData[] searchData = guildDatas.GetDataAll<GuildSearchData>();

                if (searchData != null && searchData.Length != 0)
                {
                    foreach (GuildSearchData data in searchData)
                    {
                        if (data.guild.id == guildID)
                        {
                            guild = data.guild;
                            guildMembers = data.guild_members;
                            break;
                        }
                    }
                }
            }
        }

        // The dialog opens even when no search result matched, in which case guild and
        // guildMembers are still null.
        ScrambleDialogUtil.ShowDialog_GuildInformationBase(guild, guildMembers, null);
    }


    /// <summary>
    /// リプレイ表示
    /// </summary>
    /// <param name="serverData"></param>
    /// <param name="playerBattleData"></param>
    /// <param name="opponentBattleData"></param>
    /// <param name="replayReturnPage"></param>
    public void ShowReplay(UserReplayData serverData, BattleUserData playerBattleData, BattleUserData opponentBattleData, ReplayReturnPage replayReturnPage)
    {
        /// 前回マスターバージョンチェックで取得したデータ
        CheckMasterVersionData checkMasterVersionData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CheckMasterVersionData).GetAtIdx(0) as CheckMasterVersionData;
        /// 取得したマスターより古ければATTENTION
        if (serverData.master_version != checkMasterVersionData.version)
        {
            AlertMessage.Instance.PlayAlert("このリプレイの閲覧期間は終了しました。");
            return;
        }

        /// リプレイ視聴
        StartCoroutine(Instance.ViewApi(serverData, playerBattleData, opponentBattleData, replayReturnPage));
    }

    public IEnumerator ViewApi(UserReplayData serverData, BattleUserData playerBattleData, BattleUserData opponentBattleData, ReplayReturnPage replayReturnPage)
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        // The second argument to Api_ViewReplay depends on where the viewer will return: guild
        // chat or the replay list.
        if (replayReturnPage == ReplayReturnPage.GUILD)
        {
            yield return Apis.Api_ViewReplay(serverData.replay_id, "guild_chat");
        }
        else
        {
            yield return Apis.Api_ViewReplay(serverData.replay_id, "replay_list");
        }
        Menu_NowLoading.Instance.Deactive_Connecting(true);

        //ダウンロード時のエラーハンドラ変更
        HttpManager.Instance.SetHttpErrorHandler(new ScrambleFileDownloadErrorHandler());
        HttpManager.Instance.SetErrorCallback(null);

        //※※※※ リプレイデータダウンロード ※※※※
        ReplayUrlData url = ReplayUrlData.GetData();

        // When the view call yields no URL, a failure dialog is shown and the coroutine stops
        // without downloading.
        if (string.IsNullOrEmpty(url.m_url))
        {
            ScrambleDialogUtil.ShowCommonDialog_Simple("リプレイ", "リプレイの視聴に失敗しました。", "閉じる", null, 400f);
            yield break;
        }

        //リプレイデータダウンロード
        ScrambleFileDownloadJob job = new ScrambleFileDownloadJob(url.m_url);
        HttpManager.Instance.EnqQueue(job);
        // The queued job is polled once per frame until it reports finished.
        while (!job.isFinished)
        {
            yield return null;
        }

        byte[] downLoadData = job.data;

        string mastersDataStr = StringUtil.ArrayToUtf8(downLoadData);
        
        // All newline characters are stripped from the UTF-8 text before JSON parsing.
        mastersDataStr = mastersDataStr.Replace("\n", string.Empty);

        /// 非同期でFromJson
        ThreadUtil.FromJsonAsync<ReplayLogResponse> jsonParse = new ThreadUtil.FromJsonAsync<ReplayLogResponse>(mastersDataStr, System.Threading.ThreadPriority.BelowNormal);
        // Parsing runs off the main thread at below-normal priority, and the coroutine polls
        // isDone each frame.
        while (jsonParse.isDone == false)
            yield return null;

        jsonParse.Result.Execute(); //Executeでデータ取りこめる
        jsonParse.Abort();


        /// リプレイデータハンドリング
        ReplayLogData[] replayList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ReplayLogData).GetDataAll<ReplayLogData>();
        ReplayDataPack replayData = ReplayDataPack.CreateData(replayList);
        replayData.randSeed = serverData.rand_seed;
        replayData.battleId = serverData.battle_id;

        // The InGame scene receives the packed replay under "replayData" and the return page as an
        // int under "replayReturn".
        Dictionary<string, object> arg = new Dictionary<string, object>();
        arg.Add("replayData", replayData);
        arg.Add("replayReturn", ((int)replayReturnPage));

        BattleUserList userDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleUserData) as BattleUserList;
        // The given player and opponent data are registered as the replay's home and visitor users
        // before the scene change.
        userDataList.SetReplayHomeUser(playerBattleData);
        userDataList.SetReplayVisitorUser(opponentBattleData);

        SceneChanger.Instance.Change("InGame", arg);
        yield break;
    }
}
