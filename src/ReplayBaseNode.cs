/*
 * Base list entry for one saved battle replay. Init takes a UserReplayData, formats its start time
 * and checks whether its master version matches the current one. It then splits the two battle
 * histories into player and opponent fields, plus a BattleUserData built from each. Subclasses
 * call Init and then wire their view buttons to OnView, which starts ViewApi. ViewApi reports the
 * view, downloads and parses the replay log, packs it with the seed and battle id, assigns home
 * and visitor users and switches to the InGame scene. The m_isViewPossible flag set in Init gates
 * both viewing and sharing.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.Lib.Util;
using ThreadUtil = Scramble.Lib.Util.ThreadUtil;
using Norberex.Util;
using Norberex.BaseSystem.Http;
using Scramble.Game.Api;
using System.Collections;
using System.Collections.Generic;
using Scramble.InGame.Replay;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.AB;
using Scramble.Lib.Device;

/// <summary>
/// ReplayBaseNode
/// </summary>
public class ReplayBaseNode : CommonLib.UI.UGUILibrary.ScrollItem
{
    /// <summary>
    /// バトルタイプ
    /// </summary>
    public enum BattleType
    {
        Rate = 1,
        Room = 2,
        Simulated = 3,
        Event = 4,
    }

    #region 変数

    /// <summary> 対戦結果絵 </summary>
    [SerializeField]
    protected Sprite[] m_resultSpriteList;

    /// <summary> バトルタイプ </summary>
    [SerializeField]
    protected string[] m_battleNameList;

    /// <summary> バトル名テキスト </summary>
    [SerializeField]
    protected Text m_battleNameText;

    /// <summary> バトル日付テキスト </summary>
    [SerializeField]
    protected Text m_battleTimeText;

    /// <summary> 視聴回数テキスト </summary>
    [SerializeField]
    protected Text m_viewCountText;

    /// <summary> 視聴ボタン </summary>
    [SerializeField]
    protected Button m_viewButton;

    /// <summary> 視聴ボタン </summary>
    [SerializeField]
    protected ScrambleImage m_viewButtonImage;

    /// <summary> 共有ボタン </summary>
    [SerializeField]
    protected Button m_shareButton;

    /// <summary> 共有ボタン </summary>
    [SerializeField]
    protected ScrambleImage m_shareButtonImage;

    /// <summary> ロードIDリスト </summary>
    [SerializeField]
    private int[] m_lordIdList;

    /// <summary> ロードプレイ画像Idリスト </summary>
    [SerializeField]
    private int[] m_lordImageIdList;

    /// <summary> 閲覧可能か </summary>
    protected bool m_isViewPossible;

    /// <summary> リプレイデータ </summary>
    protected UserReplayData m_serverData;

    /// <summary> パーソナルな情報 </summary>
    protected BattleHistoryData m_playerHistoryData;
    /// <summary>
    /// Built from m_playerHistoryData by SetPlayerData, after which Init adds the guild name and
    /// emblem id.
    /// </summary>
    protected BattleUserData m_playerBattleData;

    /// <summary> 相手の情報 </summary>
    protected BattleHistoryData m_opponentHistoryData;
    /// <summary>
    /// Built from m_opponentHistoryData by SetOpponentData, after which Init adds the guild name
    /// and emblem id.
    /// </summary>
    protected BattleUserData m_opponentBattleData;

    /// <summary>
    /// Becomes true once a "sot_tv" playback has been recorded on the device, so ViewApi records a
    /// replay at most once per node; ReplayPickUpScrollItem also sets it from the saved device
    /// data.
    /// </summary>
    protected bool m_isViewed = false;

    #endregion


    #region プロパティ

    /// <summary> バトル名 </summary>
    public string battleName {
        get { return m_battleNameText.text; }
    }

    /// <summary> バトル時間 </summary>
    public string battleTime {
        get { return m_battleTimeText.text; }
    }

    /// <summary> 視聴回数 </summary>
    protected int viewCount {
        get { return int.Parse(m_viewCountText.text); }
    }


    /// <summary> リプレイデータ </summary>
    public UserReplayData serverData { get { return this.m_serverData; } }

    /// <summary> パーソナルの戦績データ </summary>
    public Scramble.Game.Master.BattleHistoryData playerHistoryData { get { return this.m_playerHistoryData; } }

    /// <summary> バトルユーザーデータ </summary>
    public Scramble.Game.Master.BattleUserData playerBattleData { get { return this.m_playerBattleData; } }

    /// <summary> 対戦相手の情報 </summary>
    public Scramble.Game.Master.BattleHistoryData opponentHistoryData { get { return this.m_opponentHistoryData; } }

    /// <summary> 対戦相手のバトルユーザーデータ </summary>
    public Scramble.Game.Master.BattleUserData opponentBattleData { get { return this.m_opponentBattleData; } }

    #endregion

    #region ScrollItem

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
    }

    #endregion

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data"></param>
    public virtual void Init(UserReplayData data)
    {
        m_serverData = data;

        //日付をセット
        var dateData = UnixTime.FromUnixTime(data.battle_start_at);
        var minute = dateData.Minute.ToString();
        // Only minutes are zero-padded to two digits; month, day and hour are not, so 9:05 on 7
        // March gives "3/7 9:05".
        if(dateData.Minute < 10)
            minute = "0" + dateData.Minute;

        m_battleTimeText.text = dateData.Month + "/" + dateData.Day + " " + dateData.Hour + ":" + minute;

        // The current master version is the first CheckMasterVersionData entry in the pool. A
        // replay whose master_version differs counts as expired: both buttons turn grey, OnView
        // shows an alert and OnShare refuses.
        var master = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CheckMasterVersionData).GetAtIdx(0) as CheckMasterVersionData;

        m_isViewPossible = (m_serverData.master_version == master.version);

        m_viewButtonImage.grayscaleMode = !m_isViewPossible;
        m_shareButtonImage.grayscaleMode = !m_isViewPossible;

        // Only the share listener is registered here; each subclass adds its own view-button
        // listener that calls OnView with its own referer page.
        m_shareButton.onClick.AddListener(OnShare);

        // パーソナルな情報をセット
        if(data.user_battle_history.is_host)
        {
            // When the user's own history is flagged host, it fills the player fields and the
            // enemy history fills the opponent fields. Otherwise the two are swapped, together
            // with the guild names and emblems.
            this.m_playerHistoryData = data.user_battle_history;
            // Guild fields are set only after SetPlayerData, because it replaces
            // m_playerBattleData with a fresh object and would drop anything set earlier.
            SetPlayerData();
            m_playerBattleData.guildName       = data.user_guild_name;
            m_playerBattleData.guildIconId     = data.user_guild_emblem_id;

            this.m_opponentHistoryData = data.enemy_battle_history;
            SetOpponentData();
            m_opponentBattleData.guildName     = data.enemy_guild_name;
            m_opponentBattleData.guildIconId   = data.enemy_guild_emblem_id;
        }
        else
        {
            this.m_playerHistoryData = data.enemy_battle_history;
            SetPlayerData();
            m_playerBattleData.guildName       = data.enemy_guild_name;
            m_playerBattleData.guildIconId     = data.enemy_guild_emblem_id;

            this.m_opponentHistoryData = data.user_battle_history;
            SetOpponentData();
            m_opponentBattleData.guildName     = data.user_guild_name;
            m_opponentBattleData.guildIconId   = data.user_guild_emblem_id;
        }
    }

    /// <summary>
    /// Builds a new BattleUserData from m_playerHistoryData, so that field must be assigned first.
    /// Name, id, level and deck come from the history; guild data is left to the caller.
    /// </summary>
    protected void SetPlayerData()
    {
        var battleData = new BattleUserData();
        battleData.name       = m_playerHistoryData.user_name;
        battleData.userId     = m_playerHistoryData.user_id;
        battleData.level      = m_playerHistoryData.user_level;
        battleData.SetDeck(m_playerHistoryData.user_deck_detail);
        m_playerBattleData = battleData;
    }

    /// <summary>
    /// Mirrors SetPlayerData for m_opponentHistoryData, which must be assigned before the call.
    /// </summary>
    protected void SetOpponentData()
    {
        var battleData = new BattleUserData();
        battleData.name       = m_opponentHistoryData.user_name;
        battleData.userId     = m_opponentHistoryData.user_id;
        battleData.level      = m_opponentHistoryData.user_level;
        battleData.SetDeck(m_opponentHistoryData.user_deck_detail);
        m_opponentBattleData = battleData;
    }

    /// <summary>
    /// ユーザー情報をAPIから
    /// </summary>
    /// <returns></returns>
    protected IEnumerator LoadOtherData(int user_id)
    {
        // Shows the connecting overlay only while the user API call runs. It then reads the first
        // GuildMemberViewUserData entry in the pool.
        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_Users_GetUser(user_id);
        Menu_NowLoading.Instance.Deactive(true);

        // サーバーデータから取得
        var otherData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildMemberViewUserData).GetAtIdx(0) as GuildMemberViewData;

        // The dialog shows whatever entry the pool holds after the call above.
        ScrambleDialogUtil.ShowDialog_GuildMemberInformation(otherData);
    }

    /// <summary>
    /// 再生処理
    /// </summary>
    protected void OnView(string refererPage, int replayReturn, int selectArena = 0)
    {
        // Expired replays stop here with an alert and never start the download coroutine.
        if(!this.m_isViewPossible)
        {
            AlertMessage.Instance.PlayAlert("このリプレイの閲覧期間は終了しました。");
            return;
        }

        StartCoroutine(ViewApi(refererPage, replayReturn, selectArena));
    }

    protected IEnumerator ViewApi(string refererPage, int replayReturn, int selectArena = 0)
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        // The view is reported with the stored replay_id, not the replayReturn argument, which only
        // sets the return screen.
        yield return Apis.Api_ViewReplay(m_serverData.replay_id, refererPage);
        Menu_NowLoading.Instance.Deactive_Connecting(true);

        #region リプレイのDL
        // Installs the file-download error handler and clears the error callback on the shared
        // HttpManager before the download is queued.
        var httpHandler = new ScrambleFileDownloadErrorHandler();
        HttpManager.Instance.SetHttpErrorHandler(httpHandler);
        HttpManager.Instance.SetErrorCallback(null);

        // The replay URL is read after the view call; an empty URL ends the coroutine with a
        // failure dialog before anything is downloaded.
        var url = ReplayUrlData.GetData();

        if( string.IsNullOrEmpty(url.m_url) )
        {
            ScrambleDialogUtil.ShowCommonDialog_Simple( "リプレイ", "リプレイの視聴に失敗しました。", "閉じる" );
            yield break;
        }
            

        ScrambleFileDownloadJob job = new ScrambleFileDownloadJob( url.m_url );
        Norberex.BaseSystem.Http.HttpManager.Instance.EnqQueue( job );
        // Polls once per frame until the download job reports finished.
        while ( job.isFinished == false )
        {
            yield return null;
        }

        // Only "sot_tv" playback is recorded on the device, and m_isViewed guards it so that a
        // second play from the same node does not add the replay_id again.
        if(refererPage == "sot_tv")
        {
            if(m_isViewed == false)
            {
                m_isViewed = true;
                DeviceManager.AddReplayView(m_serverData.replay_id);
                DeviceManager.SaveReplayViewData();
            }
        }
        

        byte[] downLoadData = job.data;

        // The downloaded bytes are decoded as UTF-8 and all newlines are removed before JSON
        // parsing.
        string mastersDataStr = StringUtil.ArrayToUtf8( downLoadData );

        // シリアライズ出来なくなるため
        mastersDataStr = mastersDataStr.Replace("\n", string.Empty);
        // Parsing runs on a background thread at BelowNormal priority while the coroutine polls
        // isDone each frame. Execute is then called on the result before the parser is aborted.
        ThreadUtil.FromJsonAsync<ReplayLogResponse> jsonParse = new ThreadUtil.FromJsonAsync<ReplayLogResponse>( mastersDataStr, System.Threading.ThreadPriority.BelowNormal );

        while ( jsonParse.isDone == false )
        {
            yield return null;
        }
        jsonParse.Result.Execute();
        jsonParse.Abort();

        // パック化の生成
        var useMasters = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ReplayLogData).GetDataAll<ReplayLogData>();

        // All ReplayLogData entries in the pool are packed, and the seed and battle id from the
        // server record are then added to the pack.
        var replayData = ReplayDataPack.CreateData(useMasters);

        // リプレイ情報詰める
        replayData.randSeed = m_serverData.rand_seed;
        replayData.battleId = m_serverData.battle_id;

        // The scene parameters carry the pack and the replayReturn value under the keys
        // "replayData" and "replayReturn".
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("replayData", replayData);
        param.Add("replayReturn", replayReturn);

        // バトル画面に渡すユーザー情報
        var userDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleUserData) as BattleUserList;
        // Home and visitor follow the is_host flag of the player history. When it is set, the
        // player side is home; otherwise the opponent side is home.
        if (playerHistoryData.is_host)
        {
            userDataList.SetReplayHomeUser(m_playerBattleData);
            userDataList.SetReplayVisitorUser(m_opponentBattleData);
        }
        else
        {
            userDataList.SetReplayHomeUser(m_opponentBattleData);
            userDataList.SetReplayVisitorUser(m_playerBattleData);
        }

        // For "sot_tv", the device replay data is loaded, given the selected arena rank and saved
        // again before the scene changes.
        if(refererPage == "sot_tv")
        {
            DeviceManager.LoadReplayViewData();
            DeviceManager.replayViewData.m_selectArenaRank = selectArena;
            DeviceManager.SaveReplayViewData();
        }

        // Changing to InGame is the last step, so any earlier yield break leaves the current
        // screen in place.
        SceneChanger.Instance.Change("InGame", param);

        #endregion
    }
    #region 共有
    /// <summary>
    /// 公開
    /// </summary>
    protected void OnShare()
    {
        UserData userData = UserData.GetData();
        // Checks run in order. A guild_id of -1 blocks sharing first, and an expired replay blocks
        // it second. Only then does the share dialog open, whose callback shows a confirmation
        // unless Apis.m_isDisableWord is set.
        if (userData.guild_id == -1)
        {
            AlertMessage.Instance.PlayAlert("ギルドに加入していないため\nシェアすることができません。");
        }
        else if (m_isViewPossible == false)
        {
            AlertMessage.Instance.PlayAlert("こちらのリプレイはデータが古いため\nシェアすることができません。");
        }
        else
        {
            ScrambleDialogUtil.ShowDialog_ShareComment(m_serverData.replay_id, () =>
            {
                if (!Apis.m_isDisableWord) ScrambleDialogUtil.ShowCommonDialog_Simple("リプレイログ", "リプレイをシェアしました。", "OK" );
            });
        }
    }
    #endregion

    /// <summary>
    /// リザルト絵取得
    /// </summary>
    /// <param name="result"></param>
    public Sprite GetResultSprite(int result)
    {
        // result is 1-based. With three sprites, 1 gives element 0 and 3 gives element 2, while 0,
        // negatives or 4 return null.
        if(result > 0 && result <= m_resultSpriteList.Length)
            return m_resultSpriteList[result - 1];
        return null;
    }

	/// <summary>
	/// ロード画像取得
	/// </summary>
	public Sprite GetLordImage(int iconId, int lordId)
	{
		// Searches m_lordIdList for lordId. index ends at the match position, or at the list
		// length when lordId is absent, in which case indexCheck stays false.
		var index = 0;
		var indexCheck = false;
		foreach(var id in m_lordIdList)
		{
			if(lordId == id)
			{
				indexCheck = true;
				break;
			}
			index++;
		}

		// A matched lord whose position exists in m_lordImageIdList overrides iconId. For example,
		// ids {10, 20}, images {100, 200} and lordId 20 give iconId 200, while lordId 30 keeps the
		// caller's iconId.
		if(m_lordImageIdList.Length > index)
		{
			if(indexCheck)
			{
				if(iconId != m_lordImageIdList[index])
				{
					iconId = m_lordImageIdList[index];
				}
			}
		}

		// An icon id with no master entry returns null. Both lookups use the "singleassets/"
		// prefix, and null is returned if neither asset loads.
		var masterData = IconMasterData.GetMaster(iconId);
		if (masterData != null)
		{
			// まずチャット用のアイコンを取得します
			Sprite sprite = AssetManager.Instance.GetAsset("singleassets/" + masterData.guild_chat_image_name, typeof(Sprite)) as Sprite;
			if (sprite == null)
			{
				// ※チャット用のアイコンが取得できない（Assetにない場合、通常のものを取得）
				string replacedImageName = masterData.image_name.Replace("icon_player_", "guild_imitation_");
				sprite = AssetManager.Instance.GetAsset("singleassets/" + replacedImageName, typeof(Sprite)) as Sprite;
			}
			return sprite;
		}
		return null;
	}

    /// <summary>
    /// 表示更新
    /// </summary>
    /// <param name="viewData"></param>
    public override void UpdateView(object viewData = null)
    {

    }
}
