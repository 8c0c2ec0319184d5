/*
 * Builds a replay detail dialog from one UserReplayData. Open sets the layout and the return page,
 * wires the buttons, and compares the replay's master_version with the current one. It then calls
 * SetShowUserData, which decides which battle history is drawn on the player side. ReverseData
 * hands each history to SetPlayerData or SetOpponentData. Those fill the texts and icons, build
 * one BattleUserData per side and create that side's deck cards through SetCard. OnClickPlayButton
 * passes those two BattleUserData objects to the replay viewer, so Open must run before playback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CommonLib.UI.UGUILibrary;
using Scramble.Lib.Api;
using Norberex.BaseSystem.AB;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Common.Card;
using Scramble.Game.Common.Card.Parts;
using Scramble.Lib.Util;


//---------------------------------------------------------------------------------------------
/// <summary>
/// リプレイ
/// </summary>
//---------------------------------------------------------------------------------------------
public class Dialog_ReplayDetail : DialogBase
{
    #region Serialize

    [SerializeField] private Button m_closeButton;
    [SerializeField] private GameObject m_resultObj;
    [SerializeField] private RectTransform m_guildChatScreenTrans;
    /// <summary>
    /// Height given to m_guildChatScreenTrans whenever the result area is hidden (guild chat
    /// replays and non-rate battles); the current width is kept.
    /// </summary>
    [SerializeField] private float m_guildChatScreenHeight = 720;
    [SerializeField] private RectTransform m_guildChatDetailTrans;
    /// <summary>
    /// Local position given to m_guildChatDetailTrans in that same compact layout.
    /// </summary>
    [SerializeField] private Vector2 m_guildChatDetailPos = new Vector2(0, 45);
    [SerializeField] private ScrambleImage m_resultImage;
    /// <summary>
    /// Indexed by battle_result - 1, so result 1 uses entry 0; a result of 0 or above Length leaves
    /// the image's current sprite unchanged.
    /// </summary>
    [SerializeField] private Sprite[] m_resultSpriteList;
    [SerializeField] private Text m_battleTypeText;
    /// <summary>
    /// Indexed by battle_type - 1, so entry 0 names type 1 (Rate); the order must follow
    /// BattleType.
    /// </summary>
    [SerializeField] private string[] m_battleNameList;
    [SerializeField] private Color m_viewedColor;
    [SerializeField] private Text m_plusPointText;
    [SerializeField] private Text m_updateTimeText;

    [SerializeField] private CardView m_deckCardPrefab;

    [SerializeField] private UserIcon m_playerLordIcon;
    [SerializeField] private ScrambleImage m_playerResultImage;
    [SerializeField] private Text m_playerNameText;
    [SerializeField] private ScrambleImage m_playerLordImage;
    [SerializeField] private Text m_playerLordLevelText;
    [SerializeField] private Text m_playerArenaPointText;
    [SerializeField] private Text m_playerLevelText;
    [SerializeField] private Text m_playerPointText;
    [SerializeField] private GameObject m_playerGuildObj;
    [SerializeField] private Text m_playerGuildNameText;
    [SerializeField] private ScrambleImage m_playerGuildEmblemIcon;
    [SerializeField] private RectTransform[] m_playerDeckTransList;
    [SerializeField] private Text m_playerDeckPowerText;

    [SerializeField] private UserIcon m_opponentLordIcon;
    [SerializeField] private ScrambleImage m_opponentResultImage;
    [SerializeField] private Text m_opponentNameText;
    [SerializeField] private ScrambleImage m_opponentLordImage;
    [SerializeField] private Text m_opponentLordLevelText;
    [SerializeField] private Text m_opponentArenaPointText;
    [SerializeField] private Text m_opponentLevelText;
    [SerializeField] private Text m_opponentPointText;
    [SerializeField] private GameObject m_opponentGuildObj;
    [SerializeField] private Text m_opponentGuildNameText;
    [SerializeField] private ScrambleImage m_opponentGuildEmblemIcon;
    [SerializeField] private RectTransform[] m_opponentDeckTransList;
    [SerializeField] private Text m_opponentDeckPowerText;

    [SerializeField] private Button m_playbackButton;
    [SerializeField] private ScrambleImage m_viewButtonImage;
    
    [SerializeField] private Button m_shareButton;
    [SerializeField] private ScrambleImage m_shareButtonImage;

    [SerializeField] private GameObject m_eventObj;

    [SerializeField] private GameObject m_LockObj;
    [SerializeField] private GameObject m_LockButton;

    [SerializeField] private Button m_playerDetailButton;
    [SerializeField] private Button m_opponentDetailButton;
    [SerializeField] private bool m_iconTapUserDetail;
    /// <summary>
    /// Parallel to m_lordImageIdList: a lord id found at index i here is drawn with the icon id at
    /// index i of that list.
    /// </summary>
    [SerializeField] private int[] m_lordIdList;
    [SerializeField] private int[] m_lordImageIdList;

    #endregion Serialize


    /// <summary>
    /// Numbered like UserReplayData.battle_type; only Rate keeps the result area visible.
    /// </summary>
    private enum BattleType
    {
        Rate = 1,
        Room = 2,
        Simulated = 3,
        Event = 4,
    }


    /// <summary>
    /// Given to ShowReplay; GUILD for guild chat replays, HOME otherwise.
    /// </summary>
    private ReplayReturnPage m_returnPage = ReplayReturnPage.HOME;
    /// <summary>
    /// True only when the replay's master_version equals the current master version; when false,
    /// play and share buttons turn grayscale and sharing is refused.
    /// </summary>
    private bool m_isViewPossible;
    private bool m_isLock;
    private int m_viewedCount;
    private UserReplayData m_serverData;
    private Text m_scoreText;
    /// <summary>
    /// Built by SetPlayerData and handed to the replay viewer as the player side.
    /// </summary>
    private BattleUserData m_playerBattleData;
    /// <summary>
    /// Built by SetOpponentData and handed to the replay viewer as the opponent side.
    /// </summary>
    private BattleUserData m_opponentBattleData;

    /// <summary>
    /// When false, ReverseData always overwrites the point change text with the user's own change.
    /// </summary>
    private bool m_isOpenGuild;

    /// <summary>
    /// True while enemy_battle_history is drawn on the player side.
    /// </summary>
    private bool isShowReverse;

    /// <summary>
    /// The setter also shows or hides m_LockObj so the lock overlay follows the flag.
    /// </summary>
    public bool IsLock
    {
        get
        {
            return m_isLock;
        }

        set
        {
            m_isLock = value;
            m_LockObj.SetActive(m_isLock);
        }
    }

    //---------------------------------------------------------------------------------------------
    /*!
      \brief 初期化
    */
    //---------------------------------------------------------------------------------------------
    // Use this for initialization
    void Start()
    {
    }

    //---------------------------------------------------------------------------------------------
    /*!
      \brief ダイアログを開く
    */
    //---------------------------------------------------------------------------------------------
    public void Open(UserReplayData data, bool isGuildChatReplay)
    {
        // Guild chat replays hide the result area and the share button.
        m_resultObj.SetActive(!isGuildChatReplay);
        m_shareButton.gameObject.SetActive(!isGuildChatReplay);

        // The compact layout resizes the screen to m_guildChatScreenHeight and moves the detail
        // block to m_guildChatDetailPos.
        if (isGuildChatReplay)
        {
            m_guildChatScreenTrans.sizeDelta = new Vector2(m_guildChatScreenTrans.GetWidth(),
                                                           m_guildChatScreenHeight);
            m_guildChatDetailTrans.localPosition = m_guildChatDetailPos;

            m_returnPage = ReplayReturnPage.GUILD;
        }
        else
        {
            // Non-rate battles also get the compact layout, but they keep the HOME return page and
            // the share button.
            if (data.battle_type != (int) BattleType.Rate)
            {
                m_resultObj.SetActive(false);
                m_guildChatScreenTrans.sizeDelta = new Vector2(m_guildChatScreenTrans.GetWidth(),
                                                               m_guildChatScreenHeight);
                m_guildChatDetailTrans.localPosition = m_guildChatDetailPos;
            }
            m_returnPage = ReplayReturnPage.HOME;            
        }


        // 閉じるボタン
        m_closeButton.onClick.AddListener(() =>
        {
            OnClose(m_closeButton.gameObject);
        });

        // 操作を登録
        m_serverData  = data;
        m_isOpenGuild = isGuildChatReplay;

        // Reads the current master version from the first pooled CheckMasterVersionData entry.
        var masterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CheckMasterVersionData)?.GetAtIdx(0) as CheckMasterVersionData;
        m_isViewPossible = m_serverData.master_version == masterData.version;

        // バトルタイプ
        m_battleTypeText.text = m_battleNameList[data.battle_type - 1];

        // リザルト登録
        if (data.user_battle_history.battle_result > 0 && data.user_battle_history.battle_result <= m_resultSpriteList.Length)
        {
            // Set from the user's own result here; ReverseData sets it again for whichever side it
            // draws.
            m_resultImage.sprite = m_resultSpriteList[data.user_battle_history.battle_result - 1];
        }

        // battle_start_at is a Unix time, shown as month/day hour:minute.
        var dt = UnixTime.FromUnixTime(data.battle_start_at);

        var mm = dt.Minute.ToString();
        // Only the minutes are zero-padded: March 4 at 9:05 renders as "3/4 9:05".
        if (dt.Minute < 10)
        {
            mm = "0" + dt.Minute;
        }

        m_updateTimeText.text = dt.Month + "/" + dt.Day + " " + dt.Hour + ":" + mm;

        // 再生ボタン登録
        m_playbackButton.onClick.AddListener(OnClickPlayButton);
        m_shareButton.onClick.AddListener(OnClickShareButton);

        // 再生ボタンの状態設定
        m_viewButtonImage.grayscaleMode = !m_isViewPossible;
        m_shareButtonImage.grayscaleMode = !m_isViewPossible;

        BattleHistoryData playerData   = null;
        BattleHistoryData opponentData = null;

        // The host is treated as the player, so when the user is not the host, the enemy history
        // becomes playerData.
        if (m_serverData.user_battle_history.is_host)
        {
            playerData   = m_serverData.user_battle_history;
            opponentData = m_serverData.enemy_battle_history;
        }
        else
        {
            playerData   = m_serverData.enemy_battle_history;
            opponentData = m_serverData.user_battle_history;
        }

        m_opponentDetailButton.onClick.AddListener(() =>
        {
            // The lambdas capture the local playerData and opponentData, so these buttons keep the
            // same users even if ReverseUserView later swaps what is drawn.
            StartCoroutine(LoadOtherData(opponentData.user_id));
        });

        m_playerDetailButton.onClick.AddListener(() =>
        {
            StartCoroutine(LoadOtherData(playerData.user_id));
        });

        // Must run after m_serverData and m_isOpenGuild are set, because ReverseData reads both.
        SetShowUserData(isGuildChatReplay);

        Init();
    }

    public void SetShowUserData(bool isGuildChatReplay = false)
    {
        // When the enemy hosted, the enemy history goes on the player side, which matches the host
        // rule used for the detail buttons.
        var isReverse = m_serverData.enemy_battle_history.is_host;

        if (isReverse)
        {
            ReverseData(true);
        }
        else
        {
            ReverseData(false);
        }
    }

    /// <summary>
    /// ContextMenu lets this swap be triggered from the component's menu in the Unity editor.
    /// </summary>
    [ContextMenu("Reverse UserView")]
    void ReverseUserView()
    {
        ReverseData(!(isShowReverse));
    }

    private void ReverseData(bool pIsReverse)
    {
        isShowReverse = pIsReverse;

        // The reversed branch writes the enemy's data into the player widgets and the user's data
        // into the opponent widgets.
        if (isShowReverse)
        {
            // リザルト登録
            if (m_serverData.enemy_battle_history.battle_result > 0 && m_serverData.enemy_battle_history.battle_result <= m_resultSpriteList.Length)
            {
                m_resultImage.sprite = m_resultSpriteList[m_serverData.enemy_battle_history.battle_result - 1];
            }

            // The sign is written out explicitly: 12 shows as "+12" and -5 as "-5", instead of
            // "+-5".
            var arenaPoint = m_serverData.enemy_battle_history.user_change_arena_point;
            m_plusPointText.text = "+" + arenaPoint;

            if (arenaPoint < 0)
            {
                m_plusPointText.text = "-" + Mathf.Abs(arenaPoint);
            }

            var levelId = m_serverData.enemy_battle_history.user_level;
            m_playerLevelText.text = levelId.ToString();

            SetOpponentData(m_serverData.user_battle_history, m_serverData.user_guild_name, m_serverData.user_guild_emblem_id, levelId);

            var enemyLevelId = m_serverData.user_battle_history.user_level;
            m_opponentLevelText.text = enemyLevelId.ToString();

            SetPlayerData(m_serverData.enemy_battle_history, m_serverData.enemy_guild_name, m_serverData.enemy_guild_emblem_id, enemyLevelId);
        }
        else
        {
            // リザルト登録
            if (m_serverData.user_battle_history.battle_result > 0 && m_serverData.user_battle_history.battle_result <= m_resultSpriteList.Length)
            {
                m_resultImage.sprite = m_resultSpriteList[m_serverData.user_battle_history.battle_result - 1];
            }

            var arenaPoint = m_serverData.user_battle_history.user_change_arena_point;
            m_plusPointText.text = "+" + arenaPoint;

            if (arenaPoint < 0)
            {
                m_plusPointText.text = "-" + Mathf.Abs(arenaPoint);
            }

            // ユーザーレベルを表示
            var levelId = m_serverData.user_battle_history.user_level;
            m_playerLevelText.text = levelId.ToString();

            SetPlayerData(m_serverData.user_battle_history, m_serverData.user_guild_name, m_serverData.user_guild_emblem_id, levelId);
            // 相手側の情報を設定する
            var enemyLevelId = m_serverData.enemy_battle_history.user_level;
            m_opponentLevelText.text = enemyLevelId.ToString();

            SetOpponentData(m_serverData.enemy_battle_history, m_serverData.enemy_guild_name, m_serverData.enemy_guild_emblem_id, enemyLevelId);
        }

        // Outside guild chat, the change text always shows the user's own change, so the reversed
        // branch only changes it for guild chat replays.
        if (!m_isOpenGuild)
        {
            // 変動ポイント表示を上書きする
            var changePoint = m_serverData.user_battle_history.user_change_arena_point;
            m_plusPointText.text = "+" + changePoint;

            if (changePoint < 0)
            {
                m_plusPointText.text = "-" + Mathf.Abs(changePoint);
            }
        }
    }

    /// <summary>
    /// Fills the player column from one battle history and stores the matching BattleUserData for
    /// playback.
    /// </summary>
    private void SetPlayerData(BattleHistoryData data, string pGuildName, int pGuildEmblemID, int pUserLevel)
    {
        m_playerPointText.text        = data.BattleResultScore.ToString();
        m_playerNameText.text         = data.user_name;
        m_playerArenaPointText.text   = data.user_arena_point.ToString();

        // リザルト登録
        if (data.battle_result > 0 && data.battle_result <= m_resultSpriteList.Length)
        {
            m_playerResultImage.sprite = m_resultSpriteList[data.battle_result - 1];
        }

        m_playerLordImage.sprite     = GetLordImage(data.user_icon_id, data.user_deck_detail.lord_id);
        m_playerLordLevelText.text   = data.user_deck_detail.lord_level.ToString();
        // Tapping the lord icon loads that user's profile, the same way the detail buttons do.
        m_playerLordIcon.Setup(data.user_icon_id,
            (id) => StartCoroutine(LoadOtherData(data.user_id))
        );

        m_playerGuildEmblemIcon.useAlphaTexture = true;
        // The emblem sprite is looked up by guild emblem id, with a second argument of 0.
        m_playerGuildEmblemIcon.SetSprite(ListItemGuildIconSelect.GetGuildIcon_Sprite(pGuildEmblemID, 0), null);
        m_playerGuildNameText.text     = pGuildName;

        // プレイヤーUI用データの登録
        var battleData = new BattleUserData();

        // This object carries name, id, level, guild and deck, and is what the replay viewer
        // receives.
        battleData.name     = data.user_name;
        battleData.userId   = data.user_id;
        battleData.level    = data.user_level;
        battleData.guildName   = pGuildName;
        battleData.guildIconId = pGuildEmblemID;
        battleData.SetDeck(data.user_deck_detail);
        // SetCard reads deckCards in slot order.
        m_playerBattleData = battleData;

        // カード登録
        SetCard(m_playerBattleData, m_playerDeckTransList);
    }

    /// <summary>
    /// Mirrors SetPlayerData, but writes the opponent widgets and m_opponentBattleData.
    /// </summary>
    private void SetOpponentData(BattleHistoryData data, string pGuildName, int pGuildEmblemID, int pUserLevel)
    {
        m_opponentPointText.text        = data.BattleResultScore.ToString();
        m_opponentNameText.text         = data.user_name;
        m_opponentArenaPointText.text   = data.user_arena_point.ToString();

        // リザルト登録
        if (data.battle_result > 0 && data.battle_result <= m_resultSpriteList.Length)
        {
            m_opponentResultImage.sprite = m_resultSpriteList[data.battle_result - 1];
        }

        m_opponentLordImage.sprite     = GetLordImage(data.user_icon_id, data.user_deck_detail.lord_id);
        m_opponentLordLevelText.text   = data.user_deck_detail.lord_level.ToString();
        m_opponentLordIcon.Setup(data.user_icon_id,
            (id) => StartCoroutine(LoadOtherData(data.user_id))
        );

        m_opponentGuildEmblemIcon.useAlphaTexture = true;
        m_opponentGuildEmblemIcon.SetSprite(ListItemGuildIconSelect.GetGuildIcon_Sprite(pGuildEmblemID, 0), null);
        m_opponentGuildNameText.text   = pGuildName;

        // プレイヤーUI用データの登録
        var battleData = new BattleUserData();

        battleData.name     = data.user_name;
        battleData.userId   = data.user_id;
        battleData.level    = data.user_level;
        battleData.guildName   = pGuildName;
        battleData.guildIconId = pGuildEmblemID;

        battleData.SetDeck(data.user_deck_detail);
        m_opponentBattleData = battleData;

        // カード登録
        SetCard(m_opponentBattleData, m_opponentDeckTransList);
    }

    //---------------------------------------------------------------------------------------------
    /*!
      \brief ロードアイコン画像を取得する
      \param iconId : アイコンID
      \param lordId : 君主ID
    */
    //---------------------------------------------------------------------------------------------
    private Sprite GetLordImage(int iconId, int lordId)
    {
        // Linear search: indexNo stops at the first index whose id matches lordId.
        int indexNo = 0;
        bool isFind = false;
        foreach (int id in m_lordIdList)
        {
            if (lordId == id)
            {
                isFind = true;
                break;
            }

            indexNo++;
        }

        // Example: m_lordIdList {10, 20}, m_lordImageIdList {101, 202} and lordId 20 give indexNo
        // 1, so iconId becomes 202. If nothing matches, or the image list is too short, the
        // caller's iconId is kept.
        if (m_lordImageIdList.Length > indexNo && isFind && iconId != m_lordImageIdList[indexNo])
        {
            iconId = m_lordImageIdList[indexNo];
        }

        // An unknown icon id has no master entry, and null is returned.
        var data = IconMasterData.GetMaster(iconId);

        if(data != null)
        {
            // Tries guild_chat_image_name first. It then falls back to image_name with
            // "icon_player_" replaced by "guild_imitation_"; the result can still be null if
            // neither asset exists.
            var img = AssetManager.Instance.GetAsset("singleassets/" + data.guild_chat_image_name, typeof(Sprite)) as Sprite;

            if (img == null)
            {
                img = AssetManager.Instance.GetAsset("singleassets/" + data.image_name.Replace("icon_player_", "guild_imitation_"), typeof(Sprite)) as Sprite;
            }

            return img;
        }

        return null;
    }

    //---------------------------------------------------------------------------------------------
    /*!
      \brief リプレイボタン
    */
    //---------------------------------------------------------------------------------------------
    void OnClickPlayButton()
    {
        // Sends the two BattleUserData objects built by ReverseData, along with the return page.
        RootUIManager.Instance.ShowReplay(m_serverData, m_playerBattleData, m_opponentBattleData,
            m_returnPage);
    }

    //---------------------------------------------------------------------------------------------
    /*!
      \brief シェアダイアログ (ギルドチャットに登録)
    */
    //---------------------------------------------------------------------------------------------
    void OnClickShareButton()
    {
        var myData = UserData.GetData();

        // A guild_id of -1 is treated as having no guild: a notice is shown and nothing is sent.
        if (myData.guild_id == -1)
        {
            ScrambleDialogUtil.ShowCommonDialog_Simple("リプレイログ",
                               "ギルドに" +
                               "加入していないため\n" +
                               "シェアすることができません。",
                               "OK", null, 400);
            return;
        }

        // A replay whose master version is out of date shows an alert instead.
        if (!m_isViewPossible)
        {
            AlertMessage.Instance.PlayAlert("このリプレイの閲覧期間は終了しました。");
            return;
        }
            
        ScrambleDialogUtil.ShowDialog_ShareComment(m_serverData.replay_id,
            ()=>
            {
                // The success notice appears only when Apis.m_isDisableWord is false.
                if (Apis.m_isDisableWord == false)
                {
                    ScrambleDialogUtil.ShowCommonDialog_Simple("リプレイログ", "リプレイをシェアしました。", "OK", null, 400);
                }
            }
        );
    }

    //---------------------------------------------------------------------------------------------
    /*!
      \brief ユーザー情報をロードする
    */
    //---------------------------------------------------------------------------------------------
    IEnumerator LoadOtherData(int user_id)
    {
        // The connecting indicator stays up only while the user request is pending.
        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_Users_GetUser(user_id);
        Menu_NowLoading.Instance.Deactive();

        // Takes the first pooled GuildMemberViewUserData entry; if the list is absent, null goes
        // to the dialog.
        var otherData = ServerDataPool.Instance
                                       .GetList(ServerDataPool.eDataType.GuildMemberViewUserData)?
                                       .GetAtIdx(0) as GuildMemberViewData;

        ScrambleDialogUtil.ShowDialog_GuildMemberInformation(otherData);
    }

    //---------------------------------------------------------------------------------------------
    /*!
      \brief カードセット
      \param battleData : UIデータ
      \param transList : 配置先
    */
    //---------------------------------------------------------------------------------------------
    void SetCard(BattleUserData battleData, RectTransform[] transList)
    {
        // Slot i receives deckCards[i], so the deck must have at least as many cards as there are
        // slots.
        int no = 0;
        foreach (var view in transList)
        {
            // A new card object is instantiated under each slot transform each time this runs.
            var cardObj = GameObject.Instantiate(m_deckCardPrefab, view, false);
            cardObj.Setup(battleData.deckCards[no++], null, false);

            // Power-up and limit-break gauges are hidden with alpha 0 and the status part is
            // deactivated. The level is doubled in scale and moved to (-50, 85). All of them stop
            // catching raycasts.
            foreach(var cardPart in cardObj.cardParts)
            {
                if (cardPart is PowerUpGauge)
                {
                    var powGauge = cardPart as PowerUpGauge;
                    AllObjRayCastOff(powGauge.gameObject);
                    powGauge.alpha = 0;
                }
                if (cardPart is LimitBreakGauge)
                {
                    var limitGauge = cardPart as LimitBreakGauge;
                    AllObjRayCastOff(limitGauge.gameObject);
                    limitGauge.alpha = 0;
                }
                if (cardPart is Scramble.Game.Common.Card.Parts.CardStatus)
                {
                    var cardStatus = cardPart as Scramble.Game.Common.Card.Parts.CardStatus;
                    AllObjRayCastOff(cardStatus.gameObject);
                    cardStatus.gameObject.SetActive(false);
                }
                if (cardPart is Scramble.Game.Common.Card.Parts.CardLevel)
                {
                    var rect = cardPart.GetComponent<RectTransform>();
                    AllObjRayCastOff((cardPart as Scramble.Game.Common.Card.Parts.CardLevel).gameObject);
                    rect.localScale = new Vector2(2, 2);
                    rect.localPosition = new Vector2(-50, 85);
                }
            }

            // The prefab root must carry a Button and an Image; both are disabled for input so the
            // card cannot be tapped.
            var button = cardObj.GetComponent<Button>();
            button.interactable = false;

            var image = cardObj.GetComponent<Image>();
            image.raycastTarget = false;

            // The art and frame stop catching raycasts, and a child named "Name" is hidden when
            // present.
            var cardimage = cardObj.gameObject.transform.GetComponentInChildren<Scramble.Game.Common.Card.Parts.CardImage>();
            if (cardimage != null)
            {
                cardimage.frameImage.raycastTarget = false;
                cardimage.image.raycastTarget = false;

                var cardName = cardimage.gameObject.transform.Find("Name")?.gameObject;
                if (cardName != null)
                {
                    cardName.gameObject.SetActive(false);
                }
            }
        }

    }

    /// <summary>
    /// Turns raycastTarget off on every descendant of parentObj, but not on parentObj itself.
    /// </summary>
    void AllObjRayCastOff(GameObject parentObj)
    {
        // Each object is checked for a ScrambleImage first; an object that has one skips the Text
        // check.
        var allObjList = new List<GameObject>();
        GetAllObj(parentObj, ref allObjList);

        foreach(var obj in allObjList)
        {
            var scrambleImage = obj.GetComponent<ScrambleImage>();
            if(scrambleImage != null)
            {
                scrambleImage.raycastTarget = false;
                continue;
            }

            var text = obj.GetComponent<Text>();
            if (text != null)
            {
                text.raycastTarget = false;
                continue;
            }
        }

    }

    void GetAllObj(GameObject obj, ref List<GameObject> allObjList)
    {
        // GetComponentInChildren checks the object itself first, so this is obj's own Transform; a
        // leaf ends the recursion.
        var trans = obj.GetComponentInChildren<Transform>();
        if(trans.childCount == 0)
        {
            return;
        }

        // Depth-first: each child is added before its own children.
        foreach (Transform t in trans)
        {
            allObjList.Add(t.gameObject);
            GetAllObj(t.gameObject, ref allObjList);
        }
    }
}
