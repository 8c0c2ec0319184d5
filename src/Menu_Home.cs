/*
 * Controller for the home screen menu. Awake ties each eButton to its UI button and an optional
 * badge Text, and routes every click to a single callback that Setup supplies later. Setup plays
 * the home BGM, stores that callback, resets every badge, and refreshes the arena, campaign and
 * quest indicators. Badge values come from the server data pool and static flag holders. The Info
 * badge is mirrored onto the main menu badge and written back to its flag. The arena badge state
 * is kept as JSON in local storage: it is reloaded before each check and saved when the arena is
 * entered. Open and Close are coroutines that wait for the InOutAnimation to finish, and closing
 * also stops the home movie.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using System.Linq;
using System.Collections.Generic;

using Norberex.BaseSystem.Sound;

using Scramble.Lib.Api;
using Scramble.Lib.CRIWrapper;

using Scramble.Game;
using Scramble.Game.Common;
using Scramble.Game.Home;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Game.World.Common;

/// <summary>
/// ホーム画面のメニュー
/// </summary>
[RequireComponent(typeof(InOutAnimation))]
public class Menu_Home : MonoBehaviour
{

    /// <summary>
    /// ボタンの種類。MAX はボタン数なので注意
    /// </summary>
    public enum eButton
    {
        Info,               ///<インフォメーション
        Gift,               ///<プレゼント
        Menu,               ///<メニュー
        Trophy,             ///<トロフィー
        Battle,             ///<戦闘
        LordSetup,          ///<配置
        Ranking,            ///<ランキング
        ArenaView,          ///<アリーナ
        BingoMission,       ///<ビンゴ
        DailyMission,       ///<デイリー
        ItemList,           ///<アイテムリスト
        Option,             ///<オプション
        Help,               ///<ヘルプ
        Official,           ///<公式リンク
        Tournament,         ///<トーナメント
        Friend,             ///<フレンド検索
        BestBattle,         ///<SoT/ChB周回
        Replay,             ///<リプレイ
        Mission,            ///<ミッション（限定ミッション用　全般では使いません）
        Quest,              ///<クエストへの通行
        /// <summary>
        /// MAX must stay last. Its value sizes m_badgeCountTexts in Awake and bounds the reset loop
        /// in Setup, and the entries before it are used directly as array indices.
        /// </summary>
        MAX                 ///<ボタン数。コードで使用するので注意
    };

    //====================================
    // データ
    //====================================

    /// <summary>情報ボタン</summary>
    [SerializeField]
    private MenuParts_ButtonSwitch m_buttonSwitchInfo;
    /// <summary>GiftBoxボタン</summary>
    [SerializeField]
    private MenuParts_ButtonSwitch m_buttonSwitchGift;
    /// <summary>メニューボタン</summary>
    [SerializeField]
    private MenuParts_ButtonSwitch m_buttonSwitchMenu;
    /// <summary>TPCボタン</summary>
    [SerializeField]
    private MenuParts_ButtonSwitch m_buttonSwitchTrophy;
    /// <summary>戦闘ボタン</summary>
    [SerializeField]
    private MenuParts_ButtonSwitch m_buttonSwitchBattle;
    /// <summary>武将配置ボタン</summary>
    [SerializeField]
    private MenuParts_ButtonSwitch m_buttonSwitchLordSetup;
    /// <summary>ランキングボタン</summary>
    [SerializeField]
    private Button m_buttonSwitchRanking;
    /// <summary>アリーナ閲覧/防衛ボタン</summary>
    [SerializeField]
    private MenuParts_ButtonSwitch m_buttonSwitchArenaView;
    /// <summary>武将選抜トーナメントボタン</summary>
    [SerializeField]
    private MenuParts_ButtonSwitch m_buttonSwitchTournament;

    /// <summary>アイテム確認ボタン</summary>
    [SerializeField]
    private MenuParts_ButtonSwitch m_buttonItemList;
    /// <summary>オプションボタン</summary>
    [SerializeField]
    private MenuParts_ButtonSwitch m_buttonOption;
    /// <summary>Helpボタン</summary>
    [SerializeField]
    private MenuParts_ButtonSwitch m_buttonHelp;
    /// <summary>公式リンクボタン</summary>
    [SerializeField]
    private MenuParts_ButtonSwitch m_buttonOfficial;
    /// <summary>フレンド検索ボタン</summary>
    [SerializeField]
    private MenuParts_ButtonSwitch m_buttonFriend;
    /// <summary>SoT/ChB周回ボタン</summary>
    [SerializeField]
    private Button m_buttonBestBattle;
    /// <summary>リプレイ詳細ボタン</summary>
    [SerializeField]
    private Button m_buttonReplay;
    /// <summary>クエストへの通行ボタン</summary>
    [SerializeField]
    private Button m_buttonQuest;
    /// <summary>ビンゴミッション</summary>
    [SerializeField]
    private GameObject m_BingoMissionRootObj;
    /// <summary>ビンゴミッション</summary>
    [SerializeField]
    private Button m_buttonBingoMission;
    /// <summary>ビンゴミッション対象</summary>
    [SerializeField]
    private Text m_NextBingoTargetText;

    /// <summary>デイリーミッション</summary>
    [SerializeField]
    private GameObject m_DailyMissionRootObj;
    /// <summary>デイリーミッション</summary>
    [SerializeField]
    private Button m_ButtonDailyMission;
    /// <summary>デイリーミッション対象</summary>
    [SerializeField]
    private Text m_NextDailyTargetText;
    /// <summary>デイリーミッション残り数</summary>
    [SerializeField]
    private Text m_DailyLeftCountText;
    /// <summary>デイリーのアイテムアイコン</summary>
    [SerializeField]
    private MenuParts_ItemIcon m_DailyItemIconPrefab;

    /// <summary>アリーナ情報</summary>
    [SerializeField]
    private ArenaIcon m_ArenaInfo;

    /// <summary>
    /// Initialized from Setup, after the badges have been reset.
    /// </summary>
    [SerializeField]
    private CampaignHeader m_campaignHeader;

    /// <summary>メインメニューのバッジ表記用</summary>
    [SerializeField]
    private UnityEngine.GameObject m_MenuBadgeObj = null;
    /// <summary>情報バッジ表記用（数字で表記しないバッジ用）</summary>
    [SerializeField]
    private Text m_textInfoBadgeCount = null;
    /// <summary>GiftBox数表記用</summary>
    [SerializeField]
    private Text m_textGiftBadgeCount = null;
    /// <summary>メニュー数表記用</summary>
    [SerializeField]
    private Text m_textMenuBadgeCount = null;
    /// <summary>TPC数表記用</summary>
    [SerializeField]
    private Text m_textTrophyBadgeCount = null;
    /// <summary>SoT/ChB表記用</summary>
    [SerializeField]
    private Text m_textSotChBadgeText = null;

    /// <summary>メニュー動画切り替え用</summary>
    [SerializeField]
    private MovieAttacher m_movieHome = null;

    /// <summary>バナー設置用</summary>
    [SerializeField]
    private BannerSpace m_Banner;

    /// <summary>イベントボタン</summary>
    [SerializeField]
    private MenuParts_EventButton m_EventButton;

    /// <summary> アリーナのバッジ </summary>
    [SerializeField]
    private GameObject m_AreanaBadgeObj = null;

    /// <summary> クエスとボタンのバッジ</summary>
    [SerializeField]
    private GameObject m_QuestBadgeObj = null;

    /// <summary> アリーナ閲覧バッジの表示状態を保持する構造体</summary>
    [System.Serializable] private struct HomeStrageData
    {
        /// <summary>
        /// Guild ID recorded the last time the arena was entered. It is -1 when nothing has been
        /// stored yet.
        /// </summary>
        public int m_dispArenaBadgeGuildId;
        /// <summary>
        /// Stays true until UpdateDispArenaBadgeGuildId runs. While it is true, IsDispArenaBadge
        /// shows the badge regardless of guild, except during the tutorial.
        /// </summary>
        public bool m_firstArenaView;

        /// <summary>
        /// Used as the default when storage holds no value. It marks the arena as not yet viewed.
        /// </summary>
        public HomeStrageData(int guildId)
        {
            m_dispArenaBadgeGuildId = guildId;
            m_firstArenaView        = true;
        }
    }

    /// <summary>各ボタンのバッジ用テキスト配列</summary>
    private Text[] m_badgeCountTexts;

    /// <summary>ボタンが押された時のコールバック</summary>
    private System.Action<eButton> m_onClickButton;

    /// <summary>
    /// Cached in Awake. Open and Close use it without a null check, so they depend on Awake having
    /// run.
    /// </summary>
    private InOutAnimation m_inoutAnim;

    /// <summary>バッジの数最大数</summary>
    private const int MAX_BADGE = 99;

    /// ---------    バッジ表示用のデータ --------- ///

    /// <summary> ストレージデータ </summary>
    private HomeStrageData m_HomeStrageData;

    /// <summary> ストレージキー </summary>
    private readonly string StrageKey = "HOME_STRAGE_DATA";


    /// <summary>
    /// 開く
    /// </summary>
    public System.Collections.IEnumerator Open()
    {
        // Starts the in-animation and then yields one frame at a time until it stops playing, so a
        // caller can yield on Open to wait for it.
        m_inoutAnim.Open();

        while(m_inoutAnim.IsPlaying())
        {
            yield return null;
        }
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public System.Collections.IEnumerator Close()
    {
        m_inoutAnim.Close();

        while(m_inoutAnim.IsPlaying())
        {
            yield return null;
        }

        // The movie is stopped only after the out-animation has finished, so it keeps playing
        // while the menu animates out.
        m_movieHome.StopMovie(true, null);
    }

    /// <summary>
    /// 閉じる(アニメーション演出無し)
    /// </summary>
    public void CloseImmediate()
    {
        // Only the movie is stopped. No animation is played, and the InOutAnimation state is left
        // as it is.
        m_movieHome.StopMovie(true, null);
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="onClickButton"></param>
    public void Setup(System.Action<eButton> onClickButton)
    {
        // BGMを再生
        SoundResource bgm = SoundNameList.GetResource(SoundNameList.BGM.OUTGAME_BGM_02_HOME);
        SoundSystem.instance.Play(bgm, null, 0f);

        // Every button listener reads this field at click time, so clicks before Setup are ignored
        // and a later Setup replaces the target for all buttons.
        m_onClickButton = onClickButton;

        // 初期化
        for(int i=0; i < (int)eButton.MAX; ++i)
        {
            // Each button is reset with count 0. Gift, Trophy, Info and BestBattle ignore that
            // count and read their own sources, and buttons registered without a badge Text return
            // early.
            SetBadgeCount((eButton)i, 0);
        }

        // アリーナのバッジ表示
        SetArenaBadge();

        // キャンペーンの表示
        m_campaignHeader.Setup();

        // クエストのバッジ表示
        SetQuestBadge();
    }

    /// <summary>
    /// バッジの数入力
    /// </summary>
    /// <param name="button">動かしたいボタン</param>
    /// <param name="count">数</param>
    public void SetBadgeCount(eButton button, int count = 0)
    {
		//何かしら値はあるはずだが、万が一ない時は0
        int num = count;

        // Buttons registered with a null Text have no badge to update. SetBadge has no such check,
        // so it must only be called for buttons that do have a Text.
        if (null == m_badgeCountTexts[(int)button])
        {
            return;
        }

        switch (button)
        {
            // GiftBox
            case eButton.Gift:
                // The gift count is capped at 99. For example, 0 hides the badge and 120 shows
                // "99".
                num = GetGiftBoxCount();
                SetBadge(button, 0 < num, num.ToString());
                break;
            // TPC
            case eButton.Trophy:
                // The trophy count is not capped, unlike the gift count.
                num = GetTrophyCount();
                SetBadge(button, 0 < num, num.ToString());
                break;
            //お知らせ
            case eButton.Info:
                // Info shows "!" driven by the static flag. SetBadge then writes the same value
                // back to that flag.
                SetBadge(button, HomeBadgeFlagsData.is_new_info_flag, "!");
                break;
            // SoT/ChB
            case eButton.BestBattle:
                SetBadge(button, HomeBadgeFlagsData.is_sot_ch_batch_flag, "!");
                break;
            // それ以外
            default:
                // This default path effectively affects only Menu, the remaining button with a
                // Text. A count of 3 shows "3", and 0 hides the badge.
                SetBadge(button, 0 < num, num.ToString());
                break;
        }
    }

    /// <summary>
    /// ボタンのバッジをセットする
    /// </summary>
    /// <param name="button">動かしたいボタン</param>
    /// <param name="isActive">点灯状態</param>
    /// <param name="text">表記したいテキスト</param>
    public void SetBadge(eButton button, bool isActive, string text = "!")
    {
		//テキスト入れ込み
        m_badgeCountTexts[(int)button].text = text;
		//テキストオブジェクトの親をオンオフ（画像があると仮定）
        m_badgeCountTexts[(int)button].transform.parent.gameObject.SetActive(isActive);

        // お知らせに赤丸がついたらメインメニューも赤丸がつくように
        switch (button)
        {
            // お知らせ
            case eButton.Info:
                // The Info state is copied to the main menu badge and stored in the static flag.
                // Calling SetBadge(Info, false) therefore also keeps the badge off on later
                // SetBadgeCount calls.
                m_MenuBadgeObj.SetActive(isActive);
                HomeBadgeFlagsData.is_new_info_flag = isActive;
                break;
        }
    }

    /// <summary>
    /// バナー表示フラグの変更
    /// </summary>
    public void SetBannerView(bool isOn)
    {
        // バナースペースのオン/オフ設定
        m_Banner.IsActive = isOn;

        // イベントボタンのオン/オフ設定
        m_EventButton.gameObject.SetActive( isOn );
    }

    /// <summary>
    /// 武将配置へのボタンのオンオフ
    /// </summary>
    public void SetLordSetupButtonSwitch(bool isOn)
    {
        // Only the button's IsActiveButton state changes. The click listener registered in Awake
        // stays attached.
        m_buttonSwitchLordSetup.IsActiveButton = isOn;
    }

    /// <summary>
    /// ビンゴミッションデータの準備
    /// </summary>
    public bool SetBingoMissionData()
    {
        // アカウントロード
        Scramble.Game.Master.UserBingoMissionData userBingoData = UserBingoMissionData.GetUserData();

        if (userBingoData == null)
        {
            // With no bingo data, the whole bingo block is hidden. Nothing in this method shows it
            // again if data appears later.
            m_BingoMissionRootObj.SetActive(false);
            return false;
        }


        // セット
        m_NextBingoTargetText.text = SetupBingoTarget();

        // True means the target text was assigned. That text may still be empty when every frame
        // is already cleared.
        return true;
    }

    /// <summary>
    /// デイリーミッションデータの準備
    /// </summary>
    public void SetDailyMissionData()
    {
        // Fills the daily texts and icon, or hides the daily block when there is no current
        // target.
        SetupDailyTarget();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Awake()
    {
        m_inoutAnim = GetComponent<InOutAnimation>();

        // 領域の確保
        m_badgeCountTexts = new Text[(int)eButton.MAX];

        // 登録側と対応させてボタンの登録
        SetupButton(eButton.Battle, m_buttonSwitchBattle, null);
        // Only Gift, Info, Menu, Trophy and BestBattle get a badge Text. Every other button passes
        // null and is left untouched by SetBadgeCount.
        SetupButton(eButton.Gift, m_buttonSwitchGift, m_textGiftBadgeCount);
        SetupButton(eButton.Info, m_buttonSwitchInfo, m_textInfoBadgeCount);
        SetupButton(eButton.Menu, m_buttonSwitchMenu, m_textMenuBadgeCount);
        SetupButton(eButton.Trophy, m_buttonSwitchTrophy, m_textTrophyBadgeCount);

        SetupButton(eButton.LordSetup,      m_buttonSwitchLordSetup,    null);
        // The overload is chosen by the field's type. Ranking, BingoMission, DailyMission,
        // BestBattle, Replay and Quest are plain uGUI Buttons, and the rest are
        // MenuParts_ButtonSwitch.
        SetupButton(eButton.Ranking,        m_buttonSwitchRanking,      null);
        SetupButton(eButton.ArenaView,      m_buttonSwitchArenaView,    null);
        SetupButton(eButton.BingoMission,   m_buttonBingoMission,       null);
        SetupButton(eButton.DailyMission,   m_ButtonDailyMission,       null);

        SetupButton(eButton.ItemList,       m_buttonItemList,           null);
        SetupButton(eButton.Option,         m_buttonOption,             null);
        SetupButton(eButton.Help,           m_buttonHelp,               null);
        SetupButton(eButton.Official,       m_buttonOfficial,           null);
        SetupButton(eButton.Tournament,     m_buttonSwitchTournament,   null);

        SetupButton(eButton.BestBattle,     m_buttonBestBattle,         m_textSotChBadgeText);
        SetupButton(eButton.Replay,       m_buttonReplay,     null);
        SetupButton(eButton.Quest,          m_buttonQuest,              null);
    }

    /// <summary>
    /// Stops the movie when the menu is destroyed without going through Close. The null check
    /// covers the case where the movie object was never assigned.
    /// </summary>
    private void OnDestroy()
    {
        if(m_movieHome != null)
        {
            m_movieHome.StopMovie(true, null);
        }
    }

    /// <summary>
    /// MenuParts_ButtonSwitch のセットアップ
    /// </summary>
    private void SetupButton(eButton btnCode, MenuParts_ButtonSwitch btn, Text text)
    {
        m_badgeCountTexts[(int)btnCode] = text;

        // btnCode is captured separately on each call, so each listener reports its own button.
        // The callback is looked up only when the click happens.
        btn.SetOnListener(delegate()
        {
            // 設定されていればコールバック
            if(m_onClickButton != null)
            {
                m_onClickButton(btnCode);
            }
        });
    }

    /// <summary>
    /// MenuParts_ButtonSwitchの代替処理
    /// </summary>
    private void SetupButton(eButton btnCode, Button btn, Text text)
    {
        m_badgeCountTexts[(int)btnCode] = text;

        // Same wiring for a uGUI Button. AddListener adds to any existing listeners, so
        // registering the same button twice would report each click twice.
        btn.onClick.AddListener(delegate() {
            // 設定されていればコールバック
            if(m_onClickButton != null)
            {
                m_onClickButton(btnCode);
            }
        });
    }

    /// <summary>
    ///ホーム動画のファイルパス生成
    ///一律OutGameのHomeフォルダを見ます。
    /// </summary>
    private string GenerateHomeMoviePath(int number)
    {
        // Pads the number to five digits. For example, 12 becomes "OutGame/Home/BG_00012.usm".
        string num = number.ToString("00000");
        return "OutGame/Home/BG_" + num + ".usm";
    }
    #region badgeCount

    ///<summary>
    ///GiftBoxボタンのバッジカウント数取得
    ///</summary>
    private int GetGiftBoxCount()
    {
        int count = 0;
        // Until the gift list has been fetched, the count stored on the user data is used. After
        // that, the entries in the gift and treasure gift pools are added together.
        if (false == UserData.get_gift_list)
        {
            count = UserData.user_gift_count;
        }
        else
        {
            ServerDataPool pool = ServerDataPool.Instance;
            TreasureBoxData[] list = pool.GetList(ServerDataPool.eDataType.UserGiftData).GetDataAll<TreasureBoxData>();
            TreasureBoxData[] listTreasure = pool.GetList(ServerDataPool.eDataType.UserTreasureGiftData).GetDataAll<TreasureBoxData>();
            // Example: 80 gifts plus 30 treasure gifts gives 110, which the cap below reduces to
            // 99.
            count = list.Length + listTreasure.Length;
        }

        //バッジの数制限がかかる場合
        if(count > MAX_BADGE)
        {
            count = MAX_BADGE;
        }

        return count;
    }

    /// <summary>
    ///TPCボタンのバッジカウント数取得
    ///</summary>
    private int GetTrophyCount()
    {
        int count = TrophyCompletedCountData.GetMissionCount();
        return count;
    }

    /// <summary>
    /// ビンゴシートが光っているかの判断
    /// </summary>
    /// <returns></returns>
    public bool CheckBingoSheet()
    {
        int bingoId = TrophyCompletedCountData.GetBingoCount();

        // Any nonzero bingo count is treated as the sheet being lit.
        return ( bingoId != 0 );
    }

    /// <summary>
    /// ビンゴミッションの適正化
    /// </summary>
    /// <returns></returns>
    public string SetupBingoTarget()
    {
        UserBingoMissionData userData = UserBingoMissionData.GetUserData();

        if (userData == null)
        {
            return string.Empty;
        }

        // The frames are taken from the master data of the user's current bingo mission.
        int bingoId = userData.bingo_mission_id;

        ServerDataPool pool = ServerDataPool.Instance;
        TrophyUserList trophyUserData = pool.GetList(ServerDataPool.eDataType.TrophyUserData) as TrophyUserList;

        // ビンゴのマスを順に見て、未クリアのミッションを探す
        BingoFramesData[] frames = BingoFramesData.GetListAtFrameID( BingoMissionsData.GetMaster( bingoId ).frame_id );
        List<int> scoreTargetCount = new List<int>();

        // When the sheet has no frames, the result is the same as when every frame is cleared: an
        // empty string.
        if( frames != null)
        {
            for( int i = 0; i < frames.Length; ++i )
            {
                // 来ないはずだが、トロフィーが見つからない場合はスキップ
                TrophyUserData trophy = trophyUserData.Search("trophyId", frames[i].trophy_id) as TrophyUserData;
                // A frame whose trophy is missing from the pool is skipped, not treated as cleared
                // or uncleared.
                if (trophy == null)
                {
                    continue;
                }

                // 未クリアのミッションが出てきたらタイトルを取得
                if ( trophy.TrophyStatus == TrophyUserData.eStatus.Challenging )
                {
                    // The first frame still in Challenging status wins, so the frame order decides
                    // which title is shown.
                    return trophy.title_disp;
                }
            }
        }

        // すべてが達成済みの場合
        return string.Empty;
    }

    /// <summary>
    /// デイリーミッションの適正化
    /// </summary>
    /// <returns></returns>
    public void SetupDailyTarget()
    {
        // データ取得
        TrophyCompletedCountData data = TrophyCompletedCountData.GetData();

        // 配管済みであればその情報を取得
        if( data.daily_trophy_id > 0)
        {
            // ハンドルからターゲットデータを作成
            TrophyUserData target = TrophyUserData.GetWithTrophyId(data.daily_trophy_id);

            if( target != null )
            {
                // Remaining count is the required count minus current progress. For example, 5
                // required with 3 done shows "2".
                int count = target.required_count_disp - data.daily_user_trophy_count;

                m_NextDailyTargetText.text      = target.title_disp;
                m_DailyLeftCountText.text       = count.ToString();
                m_DailyItemIconPrefab.SetupIconWithRewardId(target.reward_id);
                // Turns off the summary behaviour when the daily reward icon is pressed.
                m_DailyItemIconPrefab.ButtonPushSummary = false;

                return;
            }
        }

        // Reached when there is no daily trophy ID or no matching trophy. In either case the whole
        // daily block is hidden.
        m_DailyMissionRootObj.SetActive( false );
    }

    /// <summary>
    /// アリーナ情報のセットアップ
    /// </summary>
    public void SetupArenaInfo()
    {
        UserData data = UserData.GetData();

        // Shows the user's arena point and then refreshes the arena badge from stored state.
        m_ArenaInfo.SetupWithPoint(data.arena_point, false);

        // バッジの配置
        SetArenaBadge();
    }

    /// <summary>
    /// アリーナ閲覧バッジ
    /// </summary>
    public void SetArenaBadge()
    {
        // Reloads local storage on every call, because IsDispArenaBadge reads it each time.
        m_AreanaBadgeObj.SetActive( IsDispArenaBadge() );
    }

    /// <summary>
    /// アリーナ閲覧バッジ
    /// </summary>
    public void SetArenaBadge(bool sw)
    {
        // Sets the badge directly, bypassing the stored state. Nothing is saved.
        m_AreanaBadgeObj.SetActive( sw );
    }

    /// <summary>
    /// クエスト内にバッジをつけるかどうか
    /// </summary>
    private void SetQuestBadge()
    {
        // イベントクエストの中に、未プレイのクエストが1件以上あれば表示
        var openSubList = WorldStrageData.GetNewOpenSubQuestCluster();
        // A null list and an empty list both count as having no newly opened sub quests.
        bool isOpenSubQuest = ( openSubList != null && openSubList.Count > 0);

        // イベントクエスト中に、未プレイのページがある場合は表示
        bool isEventQuestBatch = HomeBadgeFlagsData.is_event_quest_batch_flag;
        // The quest badge shows if either condition holds.
        m_QuestBadgeObj.SetActive( isOpenSubQuest || isEventQuestBatch );
    }

    /// <summary>
    /// ローカルストレージのロード
    /// </summary>
    private void LoadHomeData()
    {
        string data = Scramble.Game.LocalSetting.SettingOnStrage.instance.GetValue( StrageKey );
        // A missing or empty stored value falls back to guild -1 with first view set to true.
        if (data == null || data.Length == 0)
        {
            m_HomeStrageData = new HomeStrageData(-1);
        }
        else
        {
            // JsonUtility fills the serializable struct's public fields by name from the saved
            // JSON.
            m_HomeStrageData = JsonUtility.FromJson<HomeStrageData>( data );
        }
    }

    /// <summary>
    /// ローカルストレージのセーブ
    /// </summary>
    private void SaveHomeData()
    {
        string strage = JsonUtility.ToJson( m_HomeStrageData );
        // Stored under the fixed key, replacing any earlier value.
        Scramble.Game.LocalSetting.SettingOnStrage.instance.SetValue(StrageKey, strage);
    }

    /// <summary>
    /// アリーナのバッジ表示
    /// 未参加。加盟ギルドが変わっているかで判断
    /// </summary>
    public bool IsDispArenaBadge()
    {
        //チュートリアル中は古いアリーナのバッジを表示しない
        if( TutorialManager.Instance.isTutorialing() )
        {
            // During the tutorial the badge is hidden without reading storage at all.
            return false;
        }

        LoadHomeData();

        // Takes the first entry of the user data list as the current user.
        UserData user = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).First() as UserData;

        // 初めてだったら表示する
        if (m_HomeStrageData.m_firstArenaView)
        {
            // アリーナに入ったら表示をオフに
            return true;
        }

        // 違う場合は表示する
        if (user.guild_id != m_HomeStrageData.m_dispArenaBadgeGuildId && user.guild_id != -1)
        {
            // Example: stored guild 10 and current guild 12 shows the badge. A current guild of -1
            // or 10 does not.
            return true;
        }

        return false;
    }

    /// <summary>
    /// 通常のアリーナに入った時に非表示に設定
    /// </summary>
    public void UpdateDispArenaBadgeGuildId()
    {
        // Loads first so the struct holds the stored state before it is changed. It then records
        // the current guild and clears the first-view flag, so the badge stays off until the guild
        // changes.
        LoadHomeData();
        UserData user  = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).First() as UserData;
        m_HomeStrageData.m_dispArenaBadgeGuildId = user.guild_id;
        m_HomeStrageData.m_firstArenaView        = false;

        SaveHomeData();
    }

    /*============ アリーナのバッジ表示保存 ==============*/
    #endregion
}
