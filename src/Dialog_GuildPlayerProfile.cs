/*
 * Shows one player's profile in a dialog: name, icon, title, arena statistics, base and fort
 * stats, lord picture and active deck, plus buttons whose visibility depends on who is viewing and
 * from where. A caller fills it through one of the two InitDataAndView overloads. Each overload
 * stores the data in the view properties and then runs the initializers in a fixed order: guild
 * mode, user text, arena stats, deck views, buttons, then click listeners. Guild-member mode is
 * chosen only when guild, member list and member info are all given, and it can enable promote,
 * demote and kick actions. Each of these actions confirms with the player, sends a server request
 * and, when a guild scene is attached, refreshes its chat and closes the dialog. Name, title and
 * icon changes are offered only on the viewer's own profile, and deck copy builds a deck from the
 * viewer's own matching cards.
 */
using Norberex.UI.Button;
using Scramble.Game.Common.Card;
using Scramble.Game.Common.Card.Parts;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The card views in deckCardViewList are built once in Awake and reused for every profile this
/// dialog shows.
/// </summary>
public class Dialog_GuildPlayerProfile : CommonLib.UI.UGUILibrary.DialogBase
{
    public enum ViewMode
    {
        /// <summary>
        /// guildMember is the only mode in which the promote, demote and kick buttons can become
        /// visible.
        /// </summary>
        common, guildMember,
    }

    /// <summary>
    /// When set, the guild info button only closes this dialog, the staleness check is delegated to
    /// this dialog, and it is closed together with this one after a member action or a data change.
    /// </summary>
    public Dialog_GuildInformationBase openFromDialog;
    public Text title;
    public Button btnClose;

    // Top
    [SerializeField]
    private Image[]      m_LordPict;               // ロードのピクチャ
    [SerializeField]
    private Text         m_LordLevelText;          // レベルのテキスト
    /// <summary>
    /// Invoked by the parameterless OnClose before the base close. InitUIEvent resets it to null,
    /// so a caller who wants a close callback must call SetCloseBtnAction after InitDataAndView.
    /// </summary>
    private System.Action<GameObject> onClickCloseButton;

    // Left
    public UserIcon userIcon;
    public UserTitlePlate userTitlePlate;
    public Text txt_userAppellation;
    public Text txt_userName;
    public Text txt_userLv;
    public Text txt_arena_Lv;
    public Text txt_arena_name;
    public Text txt_arena_point;
    public Text txt_user_WinCount;
    public Text txt_user_max_arena_point;
    public Text txt_user_card_donation_count;
    public Text txt_userWinRate;
    public Image img_guildIcon;
    public Text txt_guildName;

    // → ギルド情報
    public ArenaIcon areaIcon;
    public Text txt_headquarters_hp;
    public Text txt_headquarters_atk;
    public Text txt_headquarters_atkSpeed;
    public Text txt_headquarters_atkRadius;
    public Text txt_fort_hp;
    public Text txt_fort_atk;
    public Text txt_fort_atkSpeed;
    public Text txt_fort_atkRadius;

    // Right
    public CardView deckCardPrefabRef;
    /// <summary>
    /// One parent per deck slot. Awake creates one CardView under each, so the number of parents
    /// caps how many deck cards can be shown.
    /// </summary>
    public List<Transform> deckCardViewParentList;
    /// <summary>
    /// Filled in Awake in the same order as deckCardViewParentList; deck card i is drawn in view i.
    /// </summary>
    public List<CardView> deckCardViewList;

    // Bottom
    public Button btn_GuildInfo;
    public Button btn_MemberLvDown;     // ギルド情報のメンバー選択時、レベル下げ
    public Button btn_MemberLvUp;       // ギルド情報のメンバー選択時、レベル上げ
    public Button btn_MemberKick;       // ギルド情報のメンバー選択時、キック
    public Button btn_NameChange;       // 自分のメンバー情報選択時、名前を変更 
    public Button btn_TitleChange;      // 自分のメンバー情報選択時、頭衔を変更
    public Button btn_IconChange;       // 自分のメンバー情報選択時、アイコンを変更

    /// <summary>
    /// Hidden when the profile shown is the viewer's own, shown otherwise (see
    /// InitMemberDeckViewCR).
    /// </summary>
    [SerializeField]
    private Button btn_deckCopy;                // デッキコピー

    /// <summary>
    /// Runs before InitDataAndView can be called, so deckCardViewList exists when
    /// InitMemberDeckViewCR walks it; deckCardPrefabRef and deckCardViewParentList must be assigned
    /// in the inspector.
    /// </summary>
    private void Awake()
    {
        // カードの位置を初期化
        this.deckCardViewList = new List<CardView>();
        for (int i = 0; i < this.deckCardViewParentList.Count; i++)
        {
            CardView cardView = UnityEngine.Object.Instantiate<CardView>(this.deckCardPrefabRef);
            cardView.transform.SetParent(this.deckCardViewParentList[i]);
            cardView.transform.localEulerAngles = Vector3.zero;
            cardView.transform.localPosition = Vector3.zero;
            cardView.transform.localScale = Vector3.one;
            // The anchored position is reset as well as the local position, so each card sits
            // exactly on its slot's anchor whatever the prefab held.
            cardView.transform.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

            // Disabling the card's Button and CustomButtonAddition makes the deck cards
            // display-only; the true argument also finds components on inactive children.
            Button av = cardView.GetComponentInChildren<Button>(true);
            if (null != av)
            {
                av.enabled = false;
            }
            CustomButtonAddition custom_av = cardView.GetComponentInChildren<CustomButtonAddition>(true);
            if (null != custom_av)
            {
                custom_av.enabled = false;
            }

            this.deckCardViewList.Add(cardView);
        }
    }

    // 表示モード
    public ViewMode viewMode { get; private set; }

    // (この画面を開いた画面)がギルドシーンのものならば、そのシーン情報
    public SceneRoot_Guild sceneRoot_GuildRef { get; set; }

    // ギルド基本情報
    public GuildBase viewGuildBase { get; private set; }

    // ギルドメンバー情報(全員分)
    public GuildMember[] viewGuildMembers { get; private set; }

    // 自身のギルドメンバー情報
    public GuildMember viewMyMemberInfo { get; private set; }

    // 相手の基本情報
    public UserData viewUserData { get; private set; }

    // 選択されたアクティブ編成
    public AbstractUserDeckData viewUserActiveDeck { get; private set; }

    // 選択されたカードデータ情報
    public UserCardData[] viewUserCardsData { get; private set; }

    // 選択されたロードセットデータ情報
    public LordSetData viewUserLordData { get; private set; }

    // 自身の情報表示
    public void SetTitle(string title)
    {
        // A null title leaves the current text unchanged, while an empty string still clears it.
        if (null == title)
            return;

        this.title.text = title;
    }

    /// <summary>
    /// The text and message arguments are not used. Each call replaces the listeners of btnClose, so
    /// loading the dialog twice still leaves one close listener.
    /// </summary>
    public void SetCloseBtnAction(string pBtnText1, string pMessage, System.Action<GameObject> pOnClickCloseButton)
    {
        // Stored for OnClose, which calls it with the close button's GameObject.
        onClickCloseButton = pOnClickCloseButton;
        this.btnClose.gameObject.SetActive(true);
        this.btnClose.onClick.RemoveAllListeners();
        this.btnClose.onClick.AddListener(() =>
        {
            this.OnClose();
        });
    }

    /// <summary>
    /// The member passed as viewMyMemberInfo is used by the role checks and the member actions as
    /// the member being shown. InitMemberArenaView runs after InitUserView, so its base and fort
    /// texts replace the ones InitUserView formatted, and IniGuildMode must come before
    /// InitButtonView because the buttons read viewMode.
    /// </summary>
    public void InitDataAndView(GuildBase viewGuildBase, GuildMember[] viewGuildMembers, GuildMember viewMyMemberInfo,
        UserData viewUserData,
        UserCardData[] viewUserCardsData, AbstractUserDeckData viewUserDeckData,
        LordSetData viewUserLordData)
    {
        // All seven properties are assigned before any initializer runs, since every initializer
        // reads them.
        this.viewGuildBase = viewGuildBase
            ;

        this.viewGuildMembers = viewGuildMembers;
        this.viewMyMemberInfo = viewMyMemberInfo;
        this.viewUserData = viewUserData;
        this.viewUserActiveDeck = viewUserDeckData;
        this.viewUserCardsData = viewUserCardsData;
        this.viewUserLordData = viewUserLordData;

        // 表示モード初期化
        IniGuildMode();

        // ユーザ情報初期化
        InitUserView();

        // アリーナ情報初期化
        InitMemberArenaView();

        // 編成情報初期化
        InitMemberDeckView();

        // ボタン初期化
        InitButtonView();

        // UIイベント初期化
        InitUIEvent();
    }

    /// <summary>
    /// Builds the view from one GuildMemberViewData; viewuserdata and its user must not be null,
    /// because every initializer reads viewUserData.
    /// </summary>
    public void InitDataAndView(GuildMemberViewData viewuserdata)
    {
        this.viewGuildBase = null;
        this.viewGuildMembers = null;
        this.viewMyMemberInfo = null;
        this.viewUserData = viewuserdata.user;
       
        this.viewUserActiveDeck = viewuserdata.deck;
        this.viewUserCardsData = viewuserdata.user_cards;
        this.viewUserLordData = viewuserdata.user_lord;

        // 表示モード初期化
        IniGuildMode();

        // ユーザ情報初期化
        InitUserView();

        // アリーナ情報初期化
        InitMemberArenaView();

        // 編成情報初期化
        InitMemberDeckView();

        // ボタン初期化
        InitButtonView();

        // UIイベント初期化
        InitUIEvent();
    }

    // 表示モード初期化
    private void IniGuildMode()
    {
        // ギルド情報が登録されてなければ、通常表示
        if (this.viewGuildBase == null || this.viewGuildMembers == null || this.viewMyMemberInfo == null)
        {
            // Common mode is used whenever any of the three guild arguments is null. The overload
            // that takes GuildMemberViewData clears them, so it always shows common mode.
            this.viewMode = ViewMode.common;

            // 通常表示の場合
            if (this.viewUserData.IsJoinedGuild())
            {
                this.txt_guildName.gameObject.SetActive(true);

                if (this.txt_guildName != null)
                {
                     // Rich text is turned off so markup characters in a guild name chosen by a
                     // player are displayed literally instead of styling the text.
                     this.txt_guildName.supportRichText = false;
                     this.txt_guildName.text = this.viewUserData.guild_name;
                }

                // ギルドエンブレム初期化
                if (this.img_guildIcon)
                {
                     this.img_guildIcon.gameObject.SetActive(true);
                     this.img_guildIcon.enabled = true;
                     // In common mode the emblem comes from the user's own guild_emblem_id, not
                     // from a GuildBase.
                     this.img_guildIcon.sprite = ListItemGuildIconSelect.GetGuildIcon_Sprite(this.viewUserData.guild_emblem_id);
                }
            }else
            {
                // ギルド未参加時表示
                this.txt_guildName.gameObject.SetActive(false);
                // A user outside any guild gets neither a guild name nor an emblem.
                this.img_guildIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            // ギルドメンバー表示の場合
            this.txt_guildName.gameObject.SetActive(true);
            this.viewMode = ViewMode.guildMember;

            if (this.txt_guildName != null)
            {
                // Guild-member mode takes the name from viewGuildBase through its length-limited
                // getter, not from viewUserData.guild_name.
                this.txt_guildName.text = this.viewGuildBase.GetName_WithCharLimit();
            }

            // ギルドエンブレム初期化
            if (this.img_guildIcon)
            {
                this.img_guildIcon.gameObject.SetActive(true);
                this.img_guildIcon.enabled = true;
                this.img_guildIcon.sprite = ListItemGuildIconSelect.GetGuildIcon_Sprite(this.viewGuildBase.emblem_id);
            }
        }
    }

    // ユーザ情報初期化
    private void InitUserView()
    {
        // ユーザアイコンID
        this.userIcon.Setup(this.viewUserData.icon_id);
        // Fills the left panel from viewUserData alone. Numbers use the "#,##0" pattern, so 12345
        // shows as "12,345" with the current culture's group separator and 0 shows as "0". The win
        // rate is always written as "0%".
        this.userTitlePlate.Setup(this.viewUserData.title_id);
        this.txt_userAppellation.text = this.viewUserData.GetTitleName();

        // ユーザ名
        this.txt_userName.supportRichText = false;
        this.txt_userName.text = this.viewUserData.name;

        // ユーザの総合レベル
        this.txt_userLv.text = String.Empty + this.viewUserData.level;

        // アリーナ
        string arena_lv_text = string.Format("{0:#,##0}", viewUserData.arena_rank);   // アリーナランク
        this.txt_arena_Lv.text = arena_lv_text;
        // The rank name is taken from the first ArenaRankData whose rank equals the user's
        // arena_rank; with no match the name text is emptied.
        var arenaRankList = (ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ArenaRankData));   // アリーナランク名
        var arenagetdata = arenaRankList.GetData<ArenaRankData>(obj => (obj as ArenaRankData).rank == viewUserData.arena_rank);
        this.txt_arena_name.text = arenagetdata == null ? string.Empty : arenagetdata.name;
        this.txt_arena_point.text = string.Format("{0:#,##0}", viewUserData.arena_point);       // アリーナポイント
        this.txt_user_WinCount.text = string.Format("{0:#,##0}", viewUserData.win_count);                   // アリーナ勝利回数
        this.txt_user_max_arena_point.text = string.Format("{0:#,##0}", viewUserData.max_arena_point);  // 最大アリーナポイント量
        this.txt_user_card_donation_count.text = string.Format("{0:#,##0}", viewUserData.card_donation_count); // カード寄付回数

        // ユーザの勝率
        this.txt_userWinRate.text = String.Empty + 0 + "%";

        // 自軍本陣と自軍砦ステータス
        UserExpMasterData user_exp_mData = UserExpMasterData.GetMasterByLevel(viewUserData.level);

        // When no experience master row exists for the user's level, all four values fall back to
        // 0.
        int home_hp = user_exp_mData != null ? user_exp_mData.home_hp : 0;
        int home_attack = user_exp_mData != null ? user_exp_mData.home_attack : 0;
        int fort_hp = user_exp_mData != null ? user_exp_mData.fort_hp : 0;
        int fort_attack = user_exp_mData != null ? user_exp_mData.fort_attack : 0;

        // These four texts are overwritten by InitMemberArenaView, which runs right after this
        // method.
        this.txt_headquarters_hp.text = string.Format("{0:#,##0}", home_hp);
        this.txt_headquarters_atk.text = string.Format("{0:#,##0}", home_attack);
        this.txt_fort_hp.text = string.Format("{0:#,##0}", fort_hp);
        this.txt_fort_atk.text = string.Format("{0:#,##0}", fort_attack);
    }

    // ボタン配置初期化
    private void InitButtonView()
    {
        // The guild check is the only button layout, and it decides every member-action and
        // profile-edit button.
        InitButtonView_Guild();
    }

    // ギルドボタン表示
    private void InitButtonView_Guild()
    {
        // メンバー追放ボタンを表示
        bool enableLvUpButton = false;
        // All three member-action flags start false and are raised only when the viewer's role and
        // the shown member's role are both found.
        bool enableLvDownButton = false;
        bool enableExpulsionMemebr = false;

        // ボタン表示可能かどうか
        bool isProfileByMe = this.viewUserData.id == GuildBase.GetMyUserData().id;
        // from_guild is true while the footer's Guild button is the current one. Member actions
        // require it, and name, title and icon changes require it to be false. Example: the
        // viewer's own profile opened from another tab shows the three change buttons and hides
        // every member button.
        bool from_guild = Menu_Footer.Instance.GetCurrentButton() == Menu_Footer.eButton.Guild;

        // メンバー表示の場合
        if (this.viewMode == ViewMode.guildMember)
        {
            // The viewer's own membership and guild, compared below with the shown guild by id.
            GuildMember myGuildMember = GuildBase.GetMyGuildMember();
            GuildBase myGuild = GuildBase.GetMyGuildInfo();

            // 自ギルドのメンバー
            if (this.viewGuildBase != null && myGuild != null && this.viewGuildBase.id == myGuild.id)
            {
                GuildRoleData myRole = null;
                GuildRoleData targetRole = null;
                if (myGuildMember != null)
                {
                    // 自ギルドロールと対象ギルドロールを取得
                    myRole = GuildBase.GetGuildRole(myGuildMember.guild_role_id);
                    // targetRole comes from viewMyMemberInfo, that is, from the member being
                    // shown.
                    targetRole = GuildBase.GetGuildRole(this.viewMyMemberInfo.guild_role_id);

                    // Raising or lowering needs both the general change-authority check and the
                    // direction-specific check; kicking needs only the expulsion check.
                    if (myRole != null && targetRole != null)
                    {
                        // Lv上げ許可確認
                        enableLvUpButton = myRole.HasAuth_ChangeMemberAuth(targetRole)
                            && myRole.IsEnable_ChangeMemberLvUp(targetRole);

                        // Lv下げ許可確認
                        enableLvDownButton = myRole.HasAuth_ChangeMemberAuth(targetRole)
                            && myRole.IsEnable_ChangeMemberLvDown(targetRole);

                        // 追放許可確認
                        enableExpulsionMemebr = myRole.HasAuth_MemberExpulsion(targetRole);
                    }
                }

                // Even with the authority, the buttons appear only when the dialog was opened
                // while the Guild footer tab is current.
                this.btn_MemberLvDown.gameObject.SetActive(enableLvDownButton && from_guild);
                this.btn_MemberLvUp.gameObject.SetActive(enableLvUpButton && from_guild);
                this.btn_MemberKick.gameObject.SetActive(enableExpulsionMemebr && from_guild);
            }
            // ギルドメンバーだが、ギルドが存在しない場合
            else
            {
                // The shown member belongs to a guild other than the viewer's, or the viewer has
                // none, so no member action is offered.
                this.btn_MemberLvDown.gameObject.SetActive(false);
                this.btn_MemberLvUp.gameObject.SetActive(false);
                this.btn_MemberKick.gameObject.SetActive(false);
            }
        }
        else
        {
            // Common mode never offers member actions.
            this.btn_MemberLvDown.gameObject.SetActive(false);
            this.btn_MemberLvUp.gameObject.SetActive(false);
            this.btn_MemberKick.gameObject.SetActive(false);
        }

        // 自分のプロフィール情報表示の場合
        this.btn_NameChange.gameObject.SetActive(isProfileByMe && !from_guild);
        // Both conditions must hold: the shown user id equals the viewer's id, and the Guild tab
        // is not current.
        this.btn_TitleChange.gameObject.SetActive(isProfileByMe && !from_guild);
        this.btn_IconChange.gameObject.SetActive(isProfileByMe && !from_guild);
    }

    // アリーナ情報表示
    private void InitMemberArenaView()
    {
        // アリーナアイコン
        this.areaIcon.Setup(this.viewUserData.arena_rank, false);
        
        // 陣地情報
        var user_exp_mData = UserExpMasterData.GetMasterByLevel(viewUserData.level);
        // Replaces the formatted texts from InitUserView with plain integers, so 12345 ends up
        // shown as "12345".
        this.txt_headquarters_hp.text = String.Empty + user_exp_mData.home_hp;
        this.txt_headquarters_atk.text = String.Empty + user_exp_mData.home_attack;
        this.txt_fort_hp.text = String.Empty + user_exp_mData.fort_hp;
        this.txt_fort_atk.text = String.Empty + user_exp_mData.fort_attack;

        // 城が攻撃する際の射程範囲を計算
        var unit_master_l = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UnitMasterData) as UnitMasterList;
        var attack_range_list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.AttackRangeMasterData) as AttackRangeMasterList;

        // Two unit master rows are looked up by fixed keys; the first feeds the headquarters texts
        // and the second feeds the fort texts.
        UnitMasterData unit_headquater = unit_master_l.GetData<UnitMasterData>(obj => obj.PrimaryKey == "910001");
        UnitMasterData unit_fort = unit_master_l.GetData<UnitMasterData>(obj => obj.PrimaryKey == "920001");

        // attack_motion_time is divided by 1000 and shown with one decimal, so 1500 becomes
        // "1.5秒". A missing unit shows "???" for both speed and radius.
        if (unit_headquater != null)
        {
            // 攻撃速度
            this.txt_headquarters_atkSpeed.text = String.Empty + (unit_headquater.attack_motion_time / 1000.0f).ToString("F1") + "秒";

            // 射程範囲
            AttackRangeMasterData attack_range_master_data = attack_range_list.GetData<AttackRangeMasterData>(obj => obj.PrimaryKey == unit_headquater.attack_range_id.ToString());
            // The range record is matched by the unit's attack_range_id converted to a string.
            // x_length1 is shown with one decimal and "m", so 3 becomes "3.0m"; a missing record
            // shows "???".
            if (attack_range_master_data != null)
            {
                this.txt_headquarters_atkRadius.text = String.Empty + attack_range_master_data.x_length1.ToString("F1") + "m";
            }
            else
            {
                this.txt_headquarters_atkRadius.text = "???";
            }
        }
        else
        {
            this.txt_headquarters_atkSpeed.text = "???";
            this.txt_headquarters_atkRadius.text = "???";
        }

        if (unit_fort != null)
        {
            // Same path as the headquarters, but with a space before each unit: 1500 becomes "1.5
            // 秒" and a radius of 3 becomes "3.0 m".
            this.txt_fort_atkSpeed.text = String.Empty + (unit_fort.attack_motion_time / 1000.0f).ToString("F1") + " 秒";

            // 射程範囲
            AttackRangeMasterData attack_range_master_data = attack_range_list.GetData<AttackRangeMasterData>(obj => obj.PrimaryKey == unit_fort.attack_range_id.ToString());
            if (attack_range_master_data != null)
            {
                this.txt_fort_atkRadius.text = String.Empty + attack_range_master_data.x_length1.ToString("F1") + " m";
            }
            else
            {
                this.txt_fort_atkRadius.text = "???";
            }
        }
        else
        {
            this.txt_fort_atkSpeed.text = "???";
            this.txt_fort_atkRadius.text = "???";
        }
    }

    // 編成情報表示
    private void InitMemberDeckView()
    {
        // Lordデータ
        this.InitLordData();

        // コルーチンの開始
        StartCoroutine(this.InitMemberDeckViewCR());
    }

    /// <summary>
    /// All the work happens before the single yield, and StartCoroutine runs a coroutine
    /// synchronously up to its first yield, so the cards are laid out during the InitMemberDeckView
    /// call itself.
    /// </summary>
    private IEnumerator InitMemberDeckViewCR()
    {
        // デッキセットのボタン
        if (this.viewUserData.id == UserData.GetData().id)
        {
            // Own profile is detected here through UserData.GetData(), which is a different source
            // from the GuildBase.GetMyUserData() used for the edit buttons.
            this.btn_deckCopy.gameObject.SetActive(false);
        }
        else
        {
            this.btn_deckCopy.gameObject.SetActive(true);
        }

        //編成カード
        if (this.viewUserActiveDeck != null && this.viewUserActiveDeck.Cards != null)
        {
            // Reached only with a deck whose Cards array is non-null; otherwise every card view
            // keeps the state it already had.
            CardMasterList card_master_list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData) as CardMasterList;

            // viewUserCardsData is copied into a list so Find can be used, so it must not be null
            // when the deck has cards.
            List<UserCardData> user_card_list = new List<UserCardData>(this.viewUserCardsData);

            // Example: with 8 views and a 6-card deck, views 0 to 5 try to show cards and views 6
            // and 7 are hidden.
            int activeCardCount = this.viewUserActiveDeck.Cards.Length;
            // There is one view per slot parent made in Awake. Slots beyond the deck length, and
            // cards whose user or master data cannot be found, are hidden. Views with a valid card
            // are activated again here.
            for (int i = 0; i < this.deckCardViewList.Count; i++)
            {
                CardView cardView = this.deckCardViewList[i];

                // 編成内のカード
                if (i < activeCardCount)
                {
                    // 編成カードに対応するユーザカードデータを検索
                    UserCardData user_data = user_card_list.Find(obj => obj.id == this.viewUserActiveDeck.Cards[i].user_card_id);
                    // A deck entry refers to a user card by user_card_id, matched against
                    // UserCardData.id; the card master is then found by that user card's card_id.
                    if (user_data != null)
                    {
                        // カードマスタデータ
                        int mCardId = user_data.card_id;
                        CardMasterData m_data = card_master_list.Search(mCardId.ToString()) as CardMasterData;

                        if (m_data != null)
                        {
                            // カードの設定
                            cardView.gameObject.SetActive(true);
                            cardView.Setup(user_data);

                            // 強化ゲージ、獲得ゲージ非表示
                            for (int j = cardView.cardParts.Count - 1; j >= 0; --j)
                            {
                                // Both the power-up gauge and the limit-break gauge are hidden,
                                // because this view shows another player's deck and not a card
                                // being upgraded.
                                if (cardView.cardParts[j] is PowerUpGauge)
                                {
                                    cardView.cardParts[j].gameObject.SetActive(false);
                                }
                                else if (cardView.cardParts[j] is Scramble.Game.Common.Card.Parts.LimitBreakGauge)
                                {
                                    cardView.cardParts[j].gameObject.SetActive(false);
                                }
                            }
                        }
                        else
                        {
                            cardView.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        cardView.gameObject.SetActive(false);
                    }
                }
                else
                {
                    this.deckCardViewList[i].gameObject.SetActive(false);
                }
            }
        }

        yield return null;
    }

    private UserCardData[] GetDeckUserCards(AbstractUserDeckData deckData)
    {
        UserCardData[] datas = new UserCardData[deckData.Cards.Length];

        for (int i = 0; i < deckData.Cards.Length; ++i)
        {
            datas[i] = new UserCardData();
            datas[i].card_id = deckData.Cards[i].user_card_id;
        }
        return datas;
    }

    // UIイベント初期化
    private void InitUIEvent()
    {
        // リスナー登録
        SetCloseBtnAction(string.Empty, string.Empty, null);

        // ギルド情報ボタン
        this.btn_GuildInfo.onClick.RemoveAllListeners();
        // Each button's listeners are removed before one is added, so repeated InitDataAndView
        // calls leave exactly one handler per button.
        this.btn_GuildInfo.onClick.AddListener(() => OnClickGuildInfo());

        // キック関連ボタン
        this.btn_MemberLvDown.onClick.RemoveAllListeners();
        this.btn_MemberLvDown.onClick.AddListener(() => OnClickMemberLvDown());
        this.btn_MemberLvUp.onClick.RemoveAllListeners();
        this.btn_MemberLvUp.onClick.AddListener(() => OnClickMemberLvUp());
        this.btn_MemberKick.onClick.RemoveAllListeners();
        this.btn_MemberKick.onClick.AddListener(() => OnClickMemberKick());

        this.btn_NameChange.onClick.RemoveAllListeners();
        this.btn_NameChange.onClick.AddListener(() => OnClickNameChange());
        this.btn_IconChange.onClick.RemoveAllListeners();
        this.btn_IconChange.onClick.AddListener(() => OnClickIconChange());
        this.btn_TitleChange.onClick.RemoveAllListeners();
        this.btn_TitleChange.onClick.AddListener(() => OnClickTitleChange());

        // デッキコピーボタン
        this.btn_deckCopy.onClick.RemoveAllListeners();
        this.btn_deckCopy.onClick.AddListener(this.OnClickDeckCopy);

        // ギルド情報の初期状況
        if (!viewUserData.IsJoinedGuild())
        {
            // Visible only when the shown user has joined a guild; OnClickGuildInfo repeats the
            // same check.
            this.btn_GuildInfo.gameObject.SetActive(false);
        }
        else
        {
            this.btn_GuildInfo.gameObject.SetActive(true);
        }
    }

    // ロードデータ初期化
    private void InitLordData()
    {
        // All lord pictures are hidden first so that only the one matching lord_id stays visible.
        // A lord_id outside the four cases leaves none shown, and m_LordPict needs at least four
        // entries in this order.
        foreach (var image in this.m_LordPict)
        {
            image.gameObject.SetActive(false);
        }

        switch (this.viewUserLordData.lord_id)
        {
            case LordDefine.LordID.YAE:
                this.m_LordPict[0].gameObject.SetActive(true);
                break;

            case LordDefine.LordID.ENMA:
                this.m_LordPict[1].gameObject.SetActive(true);
                break;

            case LordDefine.LordID.HIME:
                this.m_LordPict[2].gameObject.SetActive(true);
                break;

            case LordDefine.LordID.MIKO:
                this.m_LordPict[3].gameObject.SetActive(true);
                break;
        }

        // The lord level is written even when no picture matched.
        this.m_LordLevelText.text = this.viewUserLordData.level.ToString();
    }

    #region クリック操作

    // 閉じるボタン
    public void OnClose()
    {
        // The caller's callback runs before the base close, while the close button still exists.
        if (this.onClickCloseButton != null)
            this.onClickCloseButton(this.btnClose.gameObject);

        base.OnClose(this.btnClose.gameObject);
    }

    // 名前変更ボタン
    private void OnClickNameChange()
    {
        // After the name dialog finishes, the viewer's data is read again and only the name text
        // is refreshed; rich text is already off from InitUserView.
        ScrambleDialogUtil.ShowDialog_NameInput(() =>
        {
            var user = GuildBase.GetMyUserData();
            this.viewUserData = user;
            this.txt_userName.text = this.viewUserData.name;
        });
    }

    // 頭像変更ボタン
    private void OnClickIconChange()
    {
        ScrambleDialogUtil.ShowDialog_IconSetting((int selectedIconID) =>
        {
            // The header is reloaded so it shows the new icon too. The dialog's icon is set from
            // the selected id rather than from the data just read.
            Menu_Header.Instance.Reload(true);
            var user = GuildBase.GetMyUserData();
            this.viewUserData = user;
            this.userIcon.Setup(selectedIconID);
        });
    }

    // 称号変更ボタン
    private void OnClickTitleChange()
    {
        ScrambleDialogUtil.ShowDialog_TitleSetting((int selectedTitleIconID) =>
        {
            // Same flow as the icon change, but the selected id goes to the title plate.
            Menu_Header.Instance.Reload(true);
            var user = GuildBase.GetMyUserData();
            this.viewUserData = user;
            this.userTitlePlate.Setup(selectedTitleIconID);
        });
    }

    // ギルド情報
    private void OnClickGuildInfo()
    {
        // ギルド情報を持たない場合は、処理を行わない
        if (!this.viewUserData.IsJoinedGuild())
            return;

        // Without an opener a guild information dialog is opened for the user's guild; with one,
        // closing this dialog returns to it.
        if (this.openFromDialog == null)
        {
            RootUIManager.Instance.ShowGuildInfomationDialog(this.viewUserData.guild_id, this.viewUserData.guild_name);
        }
        else
        {
            this.OnClose();
        }
    }

    // ギルドメンバーレベル下げボタン
    private void OnClickMemberLvDown()
    {
        // If the member data changed since the dialog opened, the action is dropped and both
        // dialogs are closed.
        if (IsGuildMembersDataChanged())
        {
            this.UpdateUIOnDataChanged();
            return;
        }

        // A demotion goes to the role whose id is one higher than the shown member's, for example
        // role 2 to role 3. Both lookups must find a role because their names are read for the
        // confirmation.
        var roleList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildRoleData) as MultiDataList;
        var fromRole = roleList.GetData<GuildRoleData>(obj => (obj as GuildRoleData).id == this.viewMyMemberInfo.guild_role_id);
        var toRole = roleList.GetData<GuildRoleData>(obj => (obj as GuildRoleData).id == this.viewMyMemberInfo.guild_role_id + 1);

        // Only the confirm callback sends the request; the cancel callback has no effect.
        ScrambleDialogUtil.ShowDialog_ChangeGuildRoleConfirm("ギルドメンバー降格", "このメンバーを降格させますか？",
            fromRole.name, toRole.name,
            (GameObject obj) =>
            {
                if (obj)
                {
                }

                // コルーチンでサーバーから降格処理を受け取る
                StartCoroutine(this.HttpReqeustProcess_GuildMemberLevelDown(this.viewMyMemberInfo.id));
            },
            (GameObject obj) =>
            {
                if (obj)
                {
                }
            }
        );
    }

    // ギルドメンバーレベル上げボタン
    private void OnClickMemberLvUp()
    {
        if (IsGuildMembersDataChanged())
        {
            this.UpdateUIOnDataChanged();
            return;
        }

        var roleList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildRoleData) as MultiDataList;
        var fromRole = roleList.GetData<GuildRoleData>(obj => (obj as GuildRoleData).id == this.viewMyMemberInfo.guild_role_id);
        // A promotion goes to the role whose id is one lower, for example role 3 to role 2.
        var toRole = roleList.GetData<GuildRoleData>(obj => (obj as GuildRoleData).id == this.viewMyMemberInfo.guild_role_id - 1);

        ScrambleDialogUtil.ShowDialog_ChangeGuildRoleConfirm("ギルドメンバー昇格", "このメンバーを昇格させますか？",
            fromRole.name, toRole.name,
            (GameObject obj) =>
            {
                if (obj)
                {
                }

                // The request targets the shown member's guild member id, not the viewer's.
                StartCoroutine(this.HttpReqeustProcess_GuildMemberLevelup(this.viewMyMemberInfo.id));
            },
            (GameObject obj) =>
            {
                if (obj)
                {
                }
            }
        );
    }

    // ギルドメンバーキックボタン
    private void OnClickMemberKick()
    {
        if (IsGuildMembersDataChanged())
        {
            this.UpdateUIOnDataChanged();
            return;
        }

        // Kicking needs no role lookup. The confirm callback sends the request and the cancel
        // callback has no effect.
        ScrambleDialogUtil.ShowCommonDialog_Confirm("ギルドメンバー追放", "このメンバーを追放しますか？",
            "ОＫ",
            (GameObject obj) =>
            {
                if (obj)
                {
                }

                StartCoroutine(this.HttpReqeustProcess_GuildMemberKick(this.viewMyMemberInfo.id));
            },
            "キャンセル",
            (GameObject obj) =>
            {
                if (obj)
                {
                }
            }
        );
    }

    #region サーバ通信

    // ギルドメンバー情報の変更確認
    public bool IsGuildMembersDataChanged()
    {
        // メンバーダイアログを通っていなければ変更していないとみなす
        if (this.openFromDialog != null)
        {
            // 現在、シーン画面で保持している変数と比較
            return this.openFromDialog.IsGuildMembersDataChanged();
        }

        // Without an opener there is no saved member list to compare with, so the data counts as
        // unchanged.
        return false;
    }

    private bool[] GetMemberAuthButtonEnableFlags()
    {
        // メンバー追放ボタンを表示
        bool enableLvUpButton = false;
        bool enableLvDownButton = false;
        bool enableExpulsionMemebr = false;

        // ギルドメンバー表示の場合
        {
            GuildMember myGuildMember = GuildBase.GetMyGuildMember();
            GuildBase myGuild = GuildBase.GetMyGuildInfo();

            // 自ギルドのメンバー
            if (this.viewGuildBase != null && myGuild != null && this.viewGuildBase.id == myGuild.id)
            {
                GuildRoleData myRole = null;
                GuildRoleData targetRole = null;
                if (myGuildMember != null)
                {
                    // 自ギルドロールと対象ギルドロールを取得
                    myRole = GuildBase.GetGuildRole(myGuildMember.guild_role_id);
                    targetRole = GuildBase.GetGuildRole(this.viewMyMemberInfo.guild_role_id);

                    if (myRole != null && targetRole != null)
                    {
                        // Lv上げ許可確認
                        enableLvUpButton = myRole.HasAuth_ChangeMemberAuth(targetRole)
                            && myRole.IsEnable_ChangeMemberLvUp(targetRole);

                        // Lv下げ許可確認
                        enableLvDownButton = myRole.HasAuth_ChangeMemberAuth(targetRole)
                            && myRole.IsEnable_ChangeMemberLvDown(targetRole);

                        // 追放許可確認
                        enableExpulsionMemebr = myRole.HasAuth_MemberExpulsion(targetRole);
                    }
                }
            }
        }

        return new bool[] { enableLvUpButton, enableLvDownButton, enableExpulsionMemebr };
    }

    private void UpdateUIOnDataChanged()
    {
        // A notice is shown, then this dialog and its opener are closed through OnClose(null).
        // That call resolves to the one-argument base overload, not the parameterless OnClose
        // here, so onClickCloseButton is not invoked on this path.
        ScrambleDialogUtil.ShowCommonDialog_Simple("ギルド情報", "ギルドメンバーのデータが変わりました。", "閉じる", null);

        // 表示していたギルドメンバーダイアログを閉じる
        this.OnClose(null);

        // 表示していたギルド情報ダイアログを終了させる
        if (this.openFromDialog != null)
        {
            this.openFromDialog.OnClose(null);
        }
    }

    // デッキコピーボタン
    private void OnClickDeckCopy()
    {
        // Builds a deck with the shown player's lord and deck length. For each slot it finds the
        // shown player's card, then the first card the viewer owns with the same card_id. A slot
        // with no match stays null: a 6-card deck where the viewer lacks two cards yields 4 filled
        // and 2 null entries.
        UserMyDeckList user_my_deck_master_list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;
        var active_deck_id = user_my_deck_master_list.GetActiveDeckId();
        UserCardData[] cards = UserCardData.GetDataAll();

        UserMyDeckData new_deck = new UserMyDeckData();
        new_deck.lord_id = this.viewUserActiveDeck.lord_id;
        new_deck.cards = new UserDeckUserCardData[this.viewUserActiveDeck.Cards.Length];

        // 選択したユーザカードが持っていないカードかどうかの確認
        for (int i = 0; i < this.viewUserActiveDeck.Cards.Length; ++i)
        {
            UserDeckUserCardData otherCard = this.viewUserActiveDeck.Cards[i];

            // カードの照合
            UserCardData otherCardData = this.viewUserCardsData.Where(w => w.id == otherCard.user_card_id).FirstOrDefault();

            if (otherCardData == null)
                continue;

            // 自分のカードと比較
            UserCardData myCard = cards.Where(w => w.card_id == otherCardData.card_id).FirstOrDefault();

            if (myCard == null)
                continue;

            // コピー用のカードデータ作成
            UserDeckUserCardData card = new UserDeckUserCardData();
            // The copy refers to the viewer's own user card id, and it keeps the source slot index
            // and order.
            card.user_card_id = myCard.id;
            card.order = otherCard.order;

            // リストに代入
            new_deck.cards[i] = card;
        }

        // 選択したユーザカードが持っているカードだけでまとめて表示
        ScrambleDialogUtil.ShowDialog_DeckCopy(new_deck, active_deck_id, -1, null);
    }

    // ギルドメンバーレベルアップのサーバー通信
    private IEnumerator HttpReqeustProcess_GuildMemberLevelup(int guild_member_id)
    {
        // Waits for the server request to finish before refreshing the chat, so the refresh sees
        // the new role.
        yield return StartCoroutine(Apis.Api_Guild_Member_Promotion(guild_member_id));

        // 最新のチャットを持ってくる
        yield return this.StartCoroutine(this.GetRecentChatDataToChatListView());

        yield return null;
    }

    // ギルドメンバーレベルダウンのサーバー通信
    private IEnumerator HttpReqeustProcess_GuildMemberLevelDown(int guild_member_id)
    {
        // Same flow as the promotion, with the demotion request.
        yield return StartCoroutine(Apis.Api_Guild_Member_Relegation(guild_member_id));

        // 最新のチャットを持ってくる
        yield return this.StartCoroutine(this.GetRecentChatDataToChatListView());

        yield return null;
    }

    // ギルドメンバーキックのサーバー通信
    private IEnumerator HttpReqeustProcess_GuildMemberKick(int guild_member_id)
    {
        // Same flow as the promotion, with the kick request.
        yield return StartCoroutine(Apis.Api_Guild_Member_Reject(guild_member_id));

        // 最新のチャットを持ってくる
        yield return this.StartCoroutine(this.GetRecentChatDataToChatListView());

        yield return null;
    }

    // 最新のチャット取得が可能であれば、リストを更新して、ダイアログを閉じる
    private IEnumerator GetRecentChatDataToChatListView()
    {
        // Only with a guild scene attached is the chat refreshed and the opener and this dialog
        // closed; without one, the dialog stays open after the request.
        if (this.sceneRoot_GuildRef != null)
        {
            // リストを更新
            yield return this.StartCoroutine(
                this.sceneRoot_GuildRef.view_chat.GetRecentChatDataToChatListView(false, false, false));

            if (this.openFromDialog != null)
            {
                this.openFromDialog.OnClose(null);
            }

            // Like UpdateUIOnDataChanged, this closes through the base overload, so the stored
            // close callback is not called.
            this.OnClose(null);
            yield break;
        }

        yield return null;
    }

    #endregion

    #endregion
}
