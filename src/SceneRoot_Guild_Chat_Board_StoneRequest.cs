/*
 * Renders one guild chat board entry that asks members to donate power-up medals for a card, and
 * sends a donation when the viewer confirms. UpdateView sets the self-post mask, restores the info
 * panel's scale, fills the request side (card, donated versus requested) and then the viewer side
 * (owned medals, daily limits, input range, button state). The viewer pass reads
 * listItemViewData.donateDataRef, which the request pass fills, so that order matters. The donate
 * button sends the guild scene's donate request, whose callback reruns both passes. Tapping the
 * card opens a profile dialog, and the info button animates a collapsible panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Common;
using Scramble.Game.Common.Card;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using Scramble.SaveData;
using UnityEngine;

public class SceneRoot_Guild_Chat_Board_StoneRequest : SceneRoot_Guild_Chat_Board_Base
{
    //=============================================================================
    public UnityEngine.UI.Image header_self;
    public UnityEngine.UI.Image mySelfMask;
    public UnityEngine.UI.Text text_userJob;

    public UnityEngine.UI.Text text_requestCountInfo;
    public UnityEngine.UI.Slider slider_requestCountInfo;
    public CardView deckCardPrefabRef;
    public UnityEngine.UI.Text text_cardName;
    public UnityEngine.UI.Text text_myCardCountInfo;

    /// <summary>
    /// Donation amount input. Its range comes from the viewer's medals and the amount the request
    /// still accepts. It is 0..0 on the viewer's own post and 1..1 when nothing can be given.
    /// </summary>
    public CommonLib.UI.UGUILibrary.RangeNumberInput input_donateCount; 

    public UnityEngine.UI.Text text_myDonate_RestTime;
    public UnityEngine.UI.Text text_myDonate_Count;
    public UnityEngine.UI.Text text_userArenaName;
    public UnityEngine.UI.Text text_userDonateMaxCout;

    public UnityEngine.RectTransform myDonateInfoParent;
    public UnityEngine.UI.Button btn_DonateInfo;

    public MenuParts_ButtonSwitch switchBtn_Donate;

    public Transform deckCardViewParent;
    public CardView cardView { get; set; }

    public CommonLib.UI.UGUILibrary.UIComponent_JumpText jumpTextPrefabOnDonate;
    /// <summary>
    /// Passed, with the donate button's RectTransform, to the donate request.
    /// </summary>
    public Vector3 showJumpTextPosOffset = new Vector3(50f, 0f, 0f);
    /// <summary>
    /// Duration in seconds of the info panel's open and close animation.
    /// </summary>
    public float config_showDonateInfoTime = 0.2f;

    /// <summary>
    /// Stops a second panel animation from starting while one is running.
    /// </summary>
    private bool isShowingDonateAnim = false;
    /// <summary>
    /// Allows only one profile dialog to be opened at a time. It is cleared on each exit after
    /// being set.
    /// </summary>
    private bool isShowingPlayerProfileDialog = false;
    /// <summary>
    /// Gates donation. It is false when the request was posted by the viewer.
    /// UpdateUI_MyInputDonateCount recomputes it before setting the input range.
    /// </summary>
    private bool IsOtherDonate = true;

    /// <summary>
    /// The viewer's medal quantity for the requested card. UpdateUI_MyCardMaterialInfo and the
    /// no-request branch write it. The input range, the button state and the card grayscale read
    /// it.
    /// </summary>
    private int myCardMetalCount = 0;
    /// <summary>
    /// Medals needed for the viewer's next level of this card, or 0 when the viewer does not own
    /// the card.
    /// </summary>
    private int nextLevelNecessary_myCard = 0;

    /// <summary>
    /// How many more medals the request accepts, copied from allowd_donation_amount.
    /// </summary>
    private int myDonateEnableMetalCountT_Left_oday_thisCard = 0;

    /// <summary>
    /// Time.time of the last accepted donate click, used for the 2-second throttle.
    /// </summary>
    private float lastClickBtnDonateTime = 0;
    //=============================================================================
    private CardDonationMasterData _myCardDonationData;
    //=============================================================================
    public override void OnAwake()
    {
        base.OnAwake();

        // The card view is created only once, under deckCardViewParent. Its transform is reset so
        // it sits at the parent's origin, and its Button and ButtonSetSe components are turned
        // off.
        if (cardView == null) {
            cardView = Instantiate(deckCardPrefabRef);
            cardView.transform.SetParent(deckCardViewParent);
            cardView.transform.localEulerAngles = Vector3.zero;
            cardView.transform.localPosition = Vector3.zero;
            cardView.transform.localScale = Vector3.one;
            cardView.transform.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            cardView.transform.GetComponent<ButtonSetSe>().enabled = false;
            cardView.transform.GetComponent<UnityEngine.UI.Button>().enabled = false;
        }

        // Until the first UpdateView, the input allows only 1 and the info panel is collapsed (y
        // scale 0).
        input_donateCount.SetRange(1, 1);
        myDonateInfoParent.localScale = new Vector3(1, 0, 1);
        isShowingDonateAnim = false;
        isShowingPlayerProfileDialog = false;

        // Must come after the card view exists, because InitEvent assigns cardView.onClick.
        InitEvent();
    }


    [ContextMenu("Change to GrayMode")]
    public override void ChangeToGrayMode()
    {
        SetGrayMode( true );
    }

    [ContextMenu("Change to Color Mode")]
    public override void ChangeToColorMode()
    {
        SetGrayMode( false );
    }


    //=============================================================================

    public void InitEvent()
    {
        // AddListener adds handlers rather than replacing them, so calling InitEvent twice would
        // run each handler twice.
        btn_DonateInfo.onClick.AddListener(() => {
            OnClickButtonDonateInfo();
        });

        // Only the button returned for the true state gets the donate handler.
        switchBtn_Donate.GetButton( true ).onClick.AddListener( () => {
            OnClickButtonDonate();
        });

        cardView.onClick = OnClickCardView;

        input_donateCount.OnChangeValue = (float newVal, float oldVal) => {
            OnPlayValueChangeSe();
        };

    }

    //=============================================================================

    public void OnPlayValueChangeSe()
    {

        // The same sound is stopped first, so rapid value steps restart it.
        SoundSystem.instance.Stop( SoundNameList.GetResource( SoundNameList.SE.BUTTON_CHANGE_VALUE ) ,  true );
        SoundSystem.instance.Play( SoundNameList.GetResource( SoundNameList.SE.BUTTON_CHANGE_VALUE ) );
 
    }

    //=============================================================================
    public override void UpdateView(ListItemChatBoardViewData listItemViewData)
    {
        base.UpdateView(listItemViewData);

        // UpdateUI_MySelfMask sets isGrayMode, which the request pass then reads to choose the
        // card's grayscale.
        UpdateUI_MySelfMask();
        RecoverDonateInfoUI();

        // とりあえず更新条件はない。
        UpdateUI_ByRequestUserDataChanged(  );
        UpdateUI_ByMyUserDataChanged();
    }

    private void UpdateUI_MySelfMask()
    {
        // 自分自身の投稿に対するグレイアウト処理
        bool isShowHeaderSelf = false;
        // A faint grey overlay. isGrayMode is reset to false on every call and turned on only when
        // the post's author id equals the viewer's id.
        mySelfMask.color = new Color(0.5f, 0.5f, 0.5f, 0.125f);
        UserData myUserData = GuildBase.GetMyUserData();
        isGrayMode = false;
        if (listItemViewData != null && listItemViewData.memberDataRef != null && listItemViewData.memberDataRef.user != null && myUserData != null)
        {
            GuildMember memberData = listItemViewData.memberDataRef;
            if (myUserData.id == listItemViewData.memberDataRef.user.id)
            {
                isShowHeaderSelf = true;
                isGrayMode = true;
            }
        }
        header_self.gameObject.SetActive(isShowHeaderSelf);
        mySelfMask.enabled = true;
        // The mask ends up shown exactly when isGrayMode is true.
        mySelfMask.enabled = isGrayMode;
    }

    /// <summary>
    /// Looks for the donate record whose chat_id equals the board id, and the first match wins. If
    /// none matches, the donateDataRef already stored in the view data is kept.
    /// </summary>
    private void UpdateUI_ByRequestUserDataChanged()
    {
        GuildMember memberData = listItemViewData.memberDataRef;

        GuildBoard boardData = listItemViewData.boardDataRef;
        
        // 対象のカード取得返却情報を引き当てる。
        MultiDataList donateDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildDonateInfosData) as MultiDataList;
        if( donateDataList != null && donateDataList.GetCount() > 0 ){
            GuildDonateData[] donateDatas = donateDataList.GetDataAll<GuildDonateData>();
            foreach( GuildDonateData donateData in donateDatas ){
                if( donateData != null && donateData.chat_id == boardData.id )
                {
                    listItemViewData.donateDataRef = donateData;
                    break;
                }
            }
        }
        GuildDonateData donateDataRef = listItemViewData.donateDataRef;

        UserData myUserData = GuildBase.GetMyUserData();
 
        if (boardData != null )
        {
            // Names are written only when txt_userName is assigned. The job text shows the guild
            // role name, and is empty when there is no member user or no role.
            if (txt_userName) {
                txt_userName.text = boardData.user_name;
                if (memberData != null && memberData.user != null)
                {
                    // 知らせのときは memberData.user はいらない。　ここ幸いこの情報もいらないが、その時はnullなのでとりあえずここで対応する。
                    GuildRoleData grd = GuildBase.GetGuildRole(memberData.guild_role_id);
                    text_userJob.text = (grd == null) ? string.Empty : grd.name;
                }
                else
                {
                    text_userJob.text = string.Empty;
                }
            }

     
            if (donateDataRef != null )
            {
                if(donateDataRef.user_card != null){
                    // ユーザー選択時のカード情報を作る
                    int cardMasterId = donateDataRef.user_card.card_id;
                    CardMasterList cardMasterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData) as CardMasterList;
                    // Master cards are looked up by the id's string form.
                    CardMasterData cardMaster = cardMasterList.Search(cardMasterId.ToString()) as CardMasterData; 

                    if (cardView) {
                        cardView.Setup(cardMaster);
                    }
                    text_cardName.text = cardMaster.name + "のソウル";

                }

                // カード情報以外の情報
                text_requestCountInfo.text = string.Empty + donateDataRef.donation_amount + "/" + donateDataRef.request_amount;
                slider_requestCountInfo.value = donateDataRef.request_amount <= 0 ? 0 : (1.0f * donateDataRef.donation_amount) / donateDataRef.request_amount;
 
            }
            else
            {
                // それ以外にここには来る仕様はない。

                // ユーザー選択時のカード情報を作る
                CardMasterList cardMasterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData) as CardMasterList;
                // With no donate record, the first master card is shown and the viewer's medal
                // count is reset to 0.
                CardMasterData cardMaster = cardMasterList.GetAtIdx(0) as CardMasterData;       // とりあえず最初のカードで。

                if (cardView) {
                    cardView.Setup(cardMaster);
                }
                text_cardName.text = cardMaster.name;

                IsOtherDonate = true;
                myCardMetalCount = 0;
                text_myCardCountInfo.text = "0";
            }
 
            // カード情報以外のカラー変更
            if( cardView == null )
                return;

            // When myCardMetalCount is 0 the card image is always grayscale. Otherwise it is
            // grayscale only on the viewer's own post.
            if( myCardMetalCount == 0 ){   // 残念ですが投稿から取得するレアリティは不定なので駄目です。
                cardView.card.image.grayscaleMode = !isGrayMode ? true : true;
            }else{
                cardView.card.image.grayscaleMode = isGrayMode || false;
            }
            cardView.card.image.gameObject.SetActive( false );
            cardView.card.image.gameObject.SetActive( true );
            // cardView-> LimitBreakGauge等がはみ出でしまうので 消しゴムをかけて なくす。
            for( int i = cardView.cardParts.Count-1; i>=0; i--){
                if( cardView.cardParts[i] is Scramble.Game.Common.Card.Parts.PowerUpGauge || cardView.cardParts[i] is Scramble.Game.Common.Card.Parts.CardLevel || cardView.cardParts[i] is Scramble.Game.Common.Card.Parts.LimitBreakGauge ){
                    cardView.cardParts[i].gameObject.SetActive( false );
                }
            }


            }
        UpdateCardImage(listItemViewData, myUserData);
    }

    /// <summary>
    /// Material info runs first because the input range and button state read the myCardMetalCount
    /// it sets.
    /// </summary>
    private void UpdateUI_ByMyUserDataChanged()
    {
        // 表示更新
        UpdateUI_MyCardMaterialInfo(); 
        UpdateUI_MyInputDonateCount();
        UpdateUI_UtilResetTimeText();
    }
    
    /// <summary>
    /// When there is no request record, the viewer counts as owning 0 medals.
    /// </summary>
    private void UpdateUI_MyCardMaterialInfo( )
    {
        // 依頼ボードに表示のカード情報が無かったらスルーする。
        if( listItemViewData == null || listItemViewData.donateDataRef == null ){
            myCardMetalCount = 0;
            text_myCardCountInfo.text = "0";
            return;
        }

        int masterCardID = listItemViewData.donateDataRef.user_card.card_id;

        // 石の対象依頼カードの持ち情報を作る
        if( listItemViewData != null && listItemViewData.donateDataRef != null && listItemViewData.donateDataRef.user_card != null ){
            UserCardData myUseUSerCardData = GuildBase.GetMyUserCard(listItemViewData.donateDataRef.user_card.card_id);
            if(myUseUSerCardData != null ){
                // If the viewer's copy is level 4, the table is read for level 5 at the request
                // card's rarity, and that row's need_medal becomes the denominator shown.
                int nextLevel = myUseUSerCardData.level + 1;
                int rarity = (int)listItemViewData.donateDataRef.user_card.rarity;
                CardCompositeTablesMasterData nextLevelUpData = CardCompositeTablesMasterData.GetData( nextLevel, rarity );
                nextLevelNecessary_myCard = nextLevelUpData.need_medal;

            }else{
                nextLevelNecessary_myCard = 0;
            }



            // ============= 所持数から メダルだけ抽出する
            UserMaterialData[] hand_Withdrawal = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMaterialData).GetDataAll<UserMaterialData>();
            UserMaterialData myData = hand_Withdrawal.FirstOrDefault( item => item.card_id == masterCardID && item.type == UserMaterialData.eType.PowerupMaterial );
            if( myData != null && myData.quantity > 0 ){
                myCardMetalCount = myData.quantity;
            }else{
                myCardMetalCount = 0;
            }

            // Shown as owned over needed, for example 12/30.
            text_myCardCountInfo.text = "手持ち：" + myCardMetalCount + "/" + nextLevelNecessary_myCard;
        }
    }

    /// <summary>
    /// Counts down to the next daily reset at hour NEWDATE_CHECK_JAP_HOUR (H). Before H the target
    /// is today at H; at or after H the target is tomorrow at H. Only the hour is compared, so at
    /// exactly H:00 the target is already tomorrow.
    /// </summary>
    private void UpdateUI_UtilResetTimeText()
    {
        DateTime todayTime = UnixTime.DateTimeNow;
        DateTime nextTime = todayTime.Date.Date.AddHours(UnixTime.NEWDATE_CHECK_JAP_HOUR);
        if( todayTime.Hour >= UnixTime.NEWDATE_CHECK_JAP_HOUR ) // 更新時刻以降なので、日付を加算
            nextTime = nextTime.AddDays(1);

        text_myDonate_RestTime.text = UnixTime.compareTimeString( todayTime, nextTime );
    }

    public void UpdateUI_MyInputDonateCount()
    {
        UserData myUserData = GuildBase.GetMyUserData();
        GuildMember selfMember = GuildBase.GetMyGuildMember();
        GuildMember guildMember = listItemViewData.memberDataRef;

        // アリーナの名前
        ArenaRankDataList arenaRankDatas = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.ArenaRankData ) as ArenaRankDataList;
        // The arena rank name is the viewer's, not the request author's.
        ArenaRankData arenaRankData = arenaRankDatas.GetWithRank( myUserData.arena_rank );

        text_userArenaName.text = "<color=#00eaff>" + arenaRankData.name + "</color>で寄付可能な枚数";

        CardDonationMasterData donationData = this.GetMyCardDonationData();
        // 残り寄付可能数
        UserCardData myUseUSerCardData = listItemViewData.donateDataRef != null ? listItemViewData.donateDataRef.user_card : null;
        // The per-rarity cap comes from the viewer's arena-rank donation data: NORMAL or no card
        // uses rarity_1, RARE uses 2, SUPERRARE uses 3, ULTIMATERARE uses 4. It is only displayed;
        // the input range uses allowd_donation_amount instead.
        int useUserdonationMaxCout = donationData.rarity_1_donation_amount;
        if( myUseUSerCardData == null || myUseUSerCardData.rarity == CardMasterData.eRarity.NORMAL ){
            useUserdonationMaxCout = donationData.rarity_1_donation_amount;
        }else if( myUseUSerCardData.rarity == CardMasterData.eRarity.RARE ){
            useUserdonationMaxCout = donationData.rarity_2_donation_amount;
        }else if( myUseUSerCardData.rarity == CardMasterData.eRarity.SUPERRARE ){
            useUserdonationMaxCout = donationData.rarity_3_donation_amount;
        }else if( myUseUSerCardData.rarity == CardMasterData.eRarity.ULTIMATERARE ){
            useUserdonationMaxCout = donationData.rarity_4_donation_amount;
        }
        text_userDonateMaxCout.text = string.Empty + useUserdonationMaxCout + "枚" ;

        // 自分の試行形去回数
        int myDonationCount_restTime = selfMember.donation_amount_today; // 1日の試行回数
        GuildDonateResultData donateResultData = GuildBase.GuildDonateResultData(); 
        if(donateResultData != null ){
            myDonationCount_restTime = donateResultData.donation_amount_today;
        }

        int myDonationMaxCount = donationData.donation_daily_max_count;
        text_myDonate_Count.text = string.Empty + myDonationCount_restTime + "/" + myDonationMaxCount;

        // 押すボタン自体使用可不可
        if( guildMember != null && guildMember.user != null && myUserData.id == guildMember.user.id ){
            IsOtherDonate = false;
        }else{
            IsOtherDonate = true;
        }

        if( IsOtherDonate == false ){
            // Own post: the input is locked at 0.
            input_donateCount.SetRange(0, 0);
        }else{
            // 依頼の残りと持ち枚数を比較して、入力欄の設定を変える。
            if(listItemViewData.donateDataRef != null ){
                // The remaining allowance comes from the request record. Without a record, both
                // the owned and allowed counts become 0.
                myDonateEnableMetalCountT_Left_oday_thisCard = listItemViewData.donateDataRef.allowd_donation_amount;
            }else{
                myCardMetalCount = 0;
                myDonateEnableMetalCountT_Left_oday_thisCard = 0;
            }
 
            // With 7 medals owned and 5 still accepted, the range is 1..5 and the value starts at
            // 1.
            if(myCardMetalCount > 0 && myDonateEnableMetalCountT_Left_oday_thisCard > 0 ){
                input_donateCount.SetRange(1, Mathf.Min(myCardMetalCount, myDonateEnableMetalCountT_Left_oday_thisCard));
                input_donateCount.SetNumberValue(1);
            }else{
                input_donateCount.SetRange(1, 1); //メダルがない場合は0を設定とエラーになるので、ここでは1を設定。
            }
        }

        // The button is enabled only when the post is someone else's, medals are owned, the
        // request still accepts some, and today's count is below the daily maximum. The input is
        // enabled in the same cases.
        bool isEnableButtonDonate = IsOtherDonate && myCardMetalCount > 0 && (myDonateEnableMetalCountT_Left_oday_thisCard > 0) && myDonationCount_restTime < myDonationMaxCount;

        switchBtn_Donate.SwitchButton( isEnableButtonDonate );
        input_donateCount.SetEnable( isEnableButtonDonate );
    }

    public void UpdateCardImage(ListItemChatBoardViewData listItemViewData, UserData userData)
    {
    }

    public void OnClickButtonDonateInfo()
    {
        StartCoroutine( ChangeShowDonatePanelAnimCR( config_showDonateInfoTime )  );
    }

    /// <summary>
    /// The panel's open state is stored in the view data rather than in this view, and this
    /// restores the matching y scale of 1 or 0.
    /// </summary>
    public void RecoverDonateInfoUI()
    {
        float score_y = listItemViewData.isShowDonateInfoPanel ? 1 : 0;
        myDonateInfoParent.localScale = new Vector3(1, score_y, 1);
    }

    private IEnumerator ChangeShowDonatePanelAnimCR( float animTime = 0.2f )
    {
        // Clicks made while the panel is animating are ignored.
        if (isShowingDonateAnim)
            yield break;

        UpdateUI_UtilResetTimeText();

        isShowingDonateAnim = true;
        // The flag is flipped first, so the loop below knows which direction to animate.
        listItemViewData.isShowDonateInfoPanel = !listItemViewData.isShowDonateInfoPanel; // 表示非表示フラグの切り替え

        SoundNameList.SE btnInfoSE = listItemViewData.isShowDonateInfoPanel ? SoundNameList.SE.DECIDE : SoundNameList.SE.CANCEL;
        SoundSystem.instance.Play( SoundNameList.GetResource( btnInfoSE ) );
 
        myDonateInfoParent.gameObject.SetActive( true );
 
        // rate = elapsed / animTime, clamped to 0..1, and the y scale is sin(rate·π/2), or 1 minus
        // that when closing. With 0.2 s and 0.1 s elapsed, rate is 0.5 and y is about 0.707. The
        // last frame snaps to 0 or 1 through RecoverDonateInfoUI.
        float eclipsedTime = 0.0f;
        while (true)
        {
            float rate = Mathf.Clamp01(eclipsedTime / animTime);
            if (rate < 1.0f)
            {
                float normalized = Mathf.Sin(rate * Mathf.PI * 0.5f);   // Ease関数がないので代用
                float time_y = listItemViewData.isShowDonateInfoPanel ? normalized : (1.0f - normalized);
                myDonateInfoParent.localScale = new Vector3(1, time_y, 1);
            }
            else
            {
                // 最後の数値を保障しておく。
                RecoverDonateInfoUI();
                break;
            }

            // Time is added after the yield, so the first frame uses 0 elapsed: y is 0 when
            // opening and 1 when closing.
            yield return null;
            eclipsedTime += Time.deltaTime;
        }
 
        isShowingDonateAnim = false;
    }

    // 寄付ボタンアクション
    public void OnClickButtonDonate()
    {
        // On the viewer's own post, the click does nothing.
        if( !IsOtherDonate )
            return;

        // 文字判定
        if( input_donateCount.NumberValue <= 0 ){
            ScrambleDialogUtil.ShowCommonDialog_Simple("寄付", "寄付枚数に0以上の数字を入力してください。", "閉じる" );
            return;
        }


        // 連続クリックじゃまちゃんアクション
        if( Time.time - lastClickBtnDonateTime < 2.0f){// 2秒
            return;
        }else{
            lastClickBtnDonateTime = Time.time;
        }
        int chatID = listItemViewData.boardDataRef.id;
        int donateCount = input_donateCount.NumberValue;
        SceneRoot_Guild rootGuildRef = null;
        // Without the list item and chat view references, nothing is sent.
        if (listItemRef != null && listItemRef.chatViewRef != null) {
            rootGuildRef = listItemRef.chatViewRef.sceneRoot_GuildRef;
            StartCoroutine(rootGuildRef.HttpRequest_Donate( chatID, donateCount, switchBtn_Donate.GetComponent<UnityEngine.RectTransform>(),  showJumpTextPosOffset, rootGuildRef.uiCamera,
             ( UserData oldUserData, UserData newUserData, int goldChange, int etherChange, int vermillonChange ) =>{

                int myGoldChangeCount = newUserData.gold - oldUserData.gold;//goldChange 通信タイムが取れないのでこの計算式 
                int myEtherChangeCount = newUserData.ether - oldUserData.ether;

                // Both passes rerun so the new request totals and the viewer's counts are shown.
                UpdateUI_ByRequestUserDataChanged();
                UpdateUI_ByMyUserDataChanged();
            }));  
        }
    }

    public void OnClickCardView( Scramble.Game.Common.Card.CardView cardView )
    {
        StartCoroutine( ShowGuildMember_PlayerProfileDialog() );// プレイヤーの情報をダイアログ拡大する
    }

    public IEnumerator ShowGuildMember_PlayerProfileDialog()
    {
        // Only one profile dialog coroutine runs at a time.
        if (isShowingPlayerProfileDialog)
            yield break;

        // Posts with no member user open nothing.
        if (listItemViewData.memberDataRef == null || listItemViewData.memberDataRef.user == null)
            yield break;

        isShowingPlayerProfileDialog = true;

        SceneRoot_Guild rootGuildRef = null;
        if (listItemRef != null && listItemRef.chatViewRef != null) {
            rootGuildRef = listItemRef.chatViewRef.sceneRoot_GuildRef;
        }

        int memberUserID = listItemViewData.memberDataRef.user.id;
        // 自身の値を持ってきてるかチェック
        UserData myUserData = GuildBase.GetMyUserData();
        // Tapping the viewer's own post opens the viewer's own profile, with no request.
        if (myUserData.id == memberUserID)
        {
            // 自分のプロフィールを開く
            RootUIManager.Instance.ShowMyPlayerProfile();
            isShowingPlayerProfileDialog = false;
            yield break;
        }

        // 対象プレイヤーのプロフィールを開く
        yield return Apis.Api_Users_GetUser(memberUserID);

        // After the user request completes, entry 0 of this list is read. A null entry skips the
        // dialog.
        AbstractList dataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildMemberViewUserData);
        GuildMemberViewData viewData = dataList.GetAtIdx(0) as GuildMemberViewData;


        if (viewData != null)
        {
            ScrambleDialogUtil.ShowDialog_GuildMemberInformation
                 (GuildBase.GetMyGuildInfo(),
                     GuildBase.GetSelfGuildMembers(),
                     listItemViewData.memberDataRef,
                     viewData.user,
                     viewData.user_cards,
                     viewData.deck,
                     viewData.user_lord,
                     rootGuildRef, null
            );
        }
        isShowingPlayerProfileDialog = false;
    }

    // 初回一度だけマスター情報を取得し、レアリティから依頼数を引き当てる。
    private CardDonationMasterData GetMyCardDonationData()
    {
        // Uses the viewer's arena rank at the first call.
        if( _myCardDonationData == null ){
            int arenaRank = GuildBase.GetMyUserData().arena_rank;
            _myCardDonationData = Scramble.Game.Master.CardDonationMasterData.GetCardDonationMasterData( arenaRank );
        }
        return _myCardDonationData;
    }

}
