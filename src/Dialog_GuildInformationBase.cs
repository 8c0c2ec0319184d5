/*
 * Shows a guild's profile, its active members and the join, leave and edit buttons that apply to
 * the current user. InitDataAndView stores the guild and member array and fills the labels. It
 * then builds the member scroll view with a click callback back into this dialog, chooses which
 * buttons are visible, and finally wires the button listeners. Awake snapshots GuildBase's static
 * change times so that a member click can detect that member data changed after the dialog opened.
 * In that case the dialog shows a notice and closes instead of opening the member's details.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using Scramble.Game;
using System;
using System.Collections.Generic;
using Scramble.Lib.Api;
using Scramble.Lib;

public class Dialog_GuildInformationBase : DialogBase {

	public SceneRoot_Guild sceneRoot_GuildRef;

	//UIの要素のプロパティ用
	protected Text title;
	protected Text message;
	
	public Button btnClose;

	public Text lbl_guildName;			//ギルド名
	public Text lbl_guildMemberInfo;	//ギルドメンバー数

	public ScrambleImage img_guildIcon;	//ギルドアイコン

	public Text lbl_guildneedLowerPoint;//必要ランキングポイント
	public Text lbl_guildDescption;		//ギルド説明
	public Text lbl_guildType;			//ギルド族
	public Text lbl_guildLocation;		//ギルド地域
	public Text lbl_guildTag;			//ギルドTAG
	public Text lbl_guildApproval;		//加入手続き

	public Text lbl_guildBattlePoint;//ギルドバトルポイント合計
	public Text lbl_donateNumber;	//週間個人寄付数	

	public Button btn_guildLeave;		//脱退ボタン	
	public Button btn_guildEdit;		//編集ボタン
	public Button btn_guildJoin;		//加入ボタン

	public SceneRoot_Guild_ScrollView_GuildMember scrollView_Memeber;	//ギルドメンバーのスクロールゾーン。
	private Action<GameObject> onClickCloseButton;

	#region プロパティ

	//ギルド情報
	private GuildBase viewGuildBase 
	{
		get;
		set;
	}
	//ギルドメンバー
	private GuildMember[] viewGuildMembers
	{
		get;
		set;
	}
	//ギルドメンバーの変更
	public float GuildMembersDataChangedTime
	{
		get;
		set;
	}
	
	//ギルド情報の変更
	public float GuildBaseDataChangedTime
	{
		get;
		set;
	}
	
	#endregion
	#region 状態検知

	public bool IsGuildMembersDataChanged()
	{
		// Any difference from the value copied in Awake counts as a change, whether the static
		// time moved forward or back.
		return GuildMembersDataChangedTime != GuildBase.lastGuildMembersChangedTime;
	}
	
	public bool IsGuildBaseDataChanged()
	{
		return GuildBaseDataChangedTime != GuildBase.lastGuildBaseChangedTime;
	}
	
	private void UpdateUIOnDataChanged()
	{
		// The notice is shown first and this dialog closes right after, so member details are not
		// opened from data that has changed.
		ScrambleDialogUtil.ShowCommonDialog_Simple("ギルド情報", "ギルドメンバーのデータが変わりました。", "閉じる",
		                                           null, 400f);
		
		OnClose(null);
	}
	#endregion
	
	#region unity関係
	
	void Awake() {
		// Because the snapshot is taken here, changes made before the dialog was created are not
		// treated as changes.
		this.GuildBaseDataChangedTime = GuildBase.lastGuildBaseChangedTime;
		this.GuildMembersDataChangedTime = GuildBase.lastGuildMembersChangedTime;
	}

	// メンバーを選択した時の処理
	public void OnClickMemberListItem( GuildBase guildBase, GuildMember[] guildMembers, GuildMember guildMember ) {
		
		if (this.IsGuildBaseDataChanged())
		{
		}
		
		if (this.IsGuildMembersDataChanged())
		{
			// The early return skips opening the member dialog once the member data is out of
			// date.
			this.UpdateUIOnDataChanged();
			return;
		}

		// Members without a user record are ignored, since the coroutine needs user.id.
		if (guildBase != null && guildMember != null && guildMember.user != null) {
			StartCoroutine ( ShowDialog_GuildInformationBaseCR( guildBase, guildMembers, guildMember ) );
		}
	}
	
	private IEnumerator ShowDialog_GuildInformationBaseCR( GuildBase guildBase, GuildMember[] guildMembers, GuildMember guildMember ) {
		
		if( guildMember != null && guildMember.user != null) {
			
			int memberUserID = guildMember.user.id;

			GuildMemberViewData viewData = null;
			
			UserData userData = GuildBase.GetMyUserData();

			// For the current user, the local deck, card and lord data are used and no request is
			// sent.
			if( memberUserID == userData.id ) {
				//自分なので自分の情報を表示
				UserMyDeckList deckList = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;
				UserCardData[] myUserCard = deckList.GetDeck( userData.active_deck_no ).GetCardList();
				UserMyDeckData myDeck = deckList.Search( "deck_no", userData.active_deck_no ) as UserMyDeckData;
				LordSetData myLord = GuildBase.GetMyActiveDeckLordData();

				ScrambleDialogUtil.ShowDialog_GuildMemberInformation( guildBase, guildMembers, guildMember,
				                                                     userData, myUserCard, myDeck, myLord,
				                                                     this.sceneRoot_GuildRef, this );
				
				//通信がいらない時はいらない。
				yield break;
			} else {
				
				// The loading overlay covers the request and is removed after it finishes, before
				// the pool is read.
				Menu_NowLoading.Instance.Setup_Connecting ();
				yield return Apis.Api_Users_GetUser( guildMember.user.id );
				Menu_NowLoading.Instance.Deactive (true);
				
				//入手したユーザ名からデータを取り出して、ギルド画面へ表示する。
				viewData = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.GuildMemberViewUserData ).GetAtIdx(0) as GuildMemberViewData;
				if (viewData != null )
				{
					ScrambleDialogUtil.ShowDialog_GuildMemberInformation( guildBase, 
					                                                     guildMembers, guildMember, viewData.user, viewData.user_cards, viewData.deck, viewData.user_lord, 
					                                                     this.sceneRoot_GuildRef, this );

				}
			}
		}
		yield break;
	}
	
	#endregion

	#region Handler
	public void SetTitle( string title ) {
		// A null title leaves the current text unchanged; SetMessage below does the same.
		if( null == title ) {
			return;
		}
		this.title.text = title;
	}
	public void SetMessage( string message ) {
		if( null == message ) {
			return;
		}
		this.message.text = message;
	}

	public void SetCloseBtnAction( string pBtnText1, string pMessage, Action<GameObject> pOnClickCloseButton ) {
		this.onClickCloseButton = pOnClickCloseButton;
	
		this.btnClose.gameObject.SetActive( true );
		this.btnClose.onClick.AddListener(()=>{
			this.OnClose();
		});
	}

	// クローズボタンを押した時の処理
	public void OnClose() {
		if( null != this.onClickCloseButton ) {
			this.onClickCloseButton(this.btnClose.gameObject);
		}

		this.OnClose(this.btnClose.gameObject);
	}
	#endregion

		#region 初期化関係
	public void InitDataAndView( GuildBase viewGuildBase, GuildMember[] viewGuildMembers )
	{
		this.viewGuildBase = viewGuildBase;
		this.viewGuildMembers = viewGuildMembers;

		// The member list is built before the buttons, and the listeners are added last, after
		// InitButtonView has decided which buttons show.
		InitBaseData( viewGuildBase, viewGuildMembers );
		
		InitMemberListData( viewGuildBase, viewGuildMembers );
		
		InitButtonView( viewGuildBase, viewGuildMembers );

		this.InitUIEvent();
	}
	
	//データ初期化関係
	public void InitBaseData( GuildBase viewGuildBase, GuildMember[] viewGuildMembers ) {
		this.lbl_guildName.text = viewGuildBase.GetName_WithCharLimit();
		// Shows the count as current/max, for example 12/30.
		this.lbl_guildMemberInfo.text = "" + viewGuildBase.member_count + "/" + viewGuildBase.max_member_count;
		this.img_guildIcon.useAlphaTexture = true;
		img_guildIcon.SetSprite (ListItemGuildIconSelect.GetGuildIcon_Sprite(viewGuildBase.emblem_id));

		this.lbl_guildneedLowerPoint.text = "" + viewGuildBase.need_lower_ranking_point;
		this.lbl_guildDescption.text = viewGuildBase.description;
		this.lbl_guildTag.text = "" + viewGuildBase.tag;

		// Tags longer than nine characters are cut to the first nine, so ABCDEFGHIJKL shows as
		// ABCDEFGHI.
		if( this.lbl_guildTag.text.Length > 9 ) {
			this.lbl_guildTag.text = this.lbl_guildTag.text.Substring( 0, 9 );
		}

		this.lbl_guildApproval.text = "" + viewGuildBase.GetApproveTypeStr(true);
		GuildLocationData guildLocation = GuildBase.GetGuildLocation( viewGuildBase.guild_location_id );
		// When the location id has no entry, a fixed fallback text is shown.
		if( guildLocation != null ) {
			this.lbl_guildLocation.text = guildLocation.name;
		}else{
			this.lbl_guildLocation.text = "不明";
		}

		// An activity_type outside the typeStrs range leaves the type label with its previous
		// text.
		if( 0 <= viewGuildBase.activity_type && viewGuildBase.activity_type < GuildBase.typeStrs.Length ) {
			this.lbl_guildType.text = GuildBase.typeStrs[viewGuildBase.activity_type];
		}
		
		int totalBattlePoint = 0;
		int totalDonateNumber = 0;
		// The sums run over the array as passed, which can still hold members that have left; only
		// the list view below filters those out.
		if( viewGuildMembers != null ) {
			for( int i = 0; i < viewGuildMembers.Length; ++i ) {
				totalBattlePoint += viewGuildMembers[i].ranking_point;
				totalDonateNumber += viewGuildMembers[i].donation_amount_weekly;
			}
		}
		
		this.lbl_guildBattlePoint.text = "" + viewGuildBase.total_arena_point;
		this.lbl_donateNumber.text = "" + totalDonateNumber;
	}
	
	
	//ボタン初期化
	private void InitButtonView( GuildBase viewGuildBase, GuildMember[] viewGuildMembers ) {
		
		// Button visibility is decided in order: no scene root hides all three, a user outside any
		// guild sees only join, and a joined user without a resolvable role again sees none.
		UserData userData = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
		bool joinedGuild = userData.IsJoinedGuild();
		if (this.sceneRoot_GuildRef == null) {
			this.btn_guildJoin.gameObject.SetActive(false);
			this.btn_guildLeave.gameObject.SetActive(false);
			this.btn_guildEdit.gameObject.SetActive(false);
		}else if( !joinedGuild ) {
			//ギルドに加入していないなら
			this.btn_guildJoin.gameObject.SetActive(true);
			this.btn_guildLeave.gameObject.SetActive(false);
			this.btn_guildEdit.gameObject.SetActive(false);
		} else {
			//ギルドに加入しているなら
			GuildBase myGuild = GuildBase.GetMyGuildInfo();

			// Join starts visible here and is hidden below only when the viewed guild is the
			// user's own.
			this.btn_guildJoin.gameObject.SetActive(true);

			bool isLeaveShow	= true;
			bool isEditShow		= false;			
			
			GuildMember myGuildMember = GuildBase.GetMyGuildMember();
			GuildRoleData myGuildRole = null;
			if( null != myGuildMember ) {
				myGuildRole = GuildBase.GetGuildRole( myGuildMember.guild_role_id );
			}

			if( null == myGuildRole ) {
				this.btn_guildJoin.gameObject.SetActive(false);
				this.btn_guildLeave.gameObject.SetActive(false);
				this.btn_guildEdit.gameObject.SetActive(false);
				return;
			}

			// A null own guild makes every viewed guild count as another guild.
			bool isOwnGuild = ( null != myGuild && myGuild.id == viewGuildBase.id );
			if( isOwnGuild ) {
				this.btn_guildJoin.gameObject.SetActive(false); //自ギルドなら表示必要ねぇから消す
			}
			isEditShow = false;
			
			//自分のギルドを表示してるなら 
			if( isOwnGuild && myGuildRole.HasAuth_EditGuild() ) {
				isEditShow = true;
			}
			
			this.btn_guildEdit.gameObject.SetActive( isEditShow );
			
			if( isOwnGuild ) {
				//ギルドマスターかつギルトに自分しか居ない場合だけの文言で対応

				if( 0 == myGuildRole.id) {
					isLeaveShow = myGuild.member_count == 1;
					
				} else {
					//ギルドマスター以外なら必ず脱退処理は通さないとダメ
					isLeaveShow = true;
				}
			}else{
				//ギルドに入っていない場合は必ず非表示
				isLeaveShow = false;
			}
			this.btn_guildLeave.gameObject.SetActive( isLeaveShow );
		}
	}
	
	//ギルドメンバーのスクロールビュー初期化
	private void InitMemberListData( GuildBase viewGuildBase, GuildMember[] viewGuildMembers ) {
		this.scrollView_Memeber.viewGuildBase = viewGuildBase;
		// The List constructor needs a non-null array, so viewGuildMembers must not be null here.
		List<GuildMember> gmListTemp = new List<GuildMember>(viewGuildMembers);
		
		//削除（脱退）したギルドメンバーがギルド情報に残っている場合
		//リストに残るが、削除されているため、表示しない。
		gmListTemp = gmListTemp.FindAll(delegate(GuildMember obj){ 
			// Only members with leaved_at equal to 0 are shown; any non-zero value drops the entry
			// from the list.
			return obj.leaved_at == 0; 
		});
		this.scrollView_Memeber.viewGuildMembers = gmListTemp.ToArray();
		// The callback is set before InitializeList is called, and member clicks go through
		// OnClickMemberListItem, which checks for data changes first.
		this.scrollView_Memeber.OnClickMemberListItem = ( GuildBase a, GuildMember[] b, GuildMember c ) => {
			this.OnClickMemberListItem( a, b, c );
		};
		this.scrollView_Memeber.InitializeList();
	}
	
	
	//ボタンスクリプトのイベント追加
	private void InitUIEvent() {
		SetCloseBtnAction( string.Empty, string.Empty, null );
		
		UnityEngine.UI.Text btnJoinText = this.btn_guildJoin.GetComponentInChildren<UnityEngine.UI.Text>();
		// The text is set only when the join button has a child Text component.
		if( btnJoinText ) {
			btnJoinText.text = "加入";
		}
		this.btn_guildJoin.onClick.AddListener(()=>{
			// The join and leave listeners use sceneRoot_GuildRef; InitButtonView hides both
			// buttons when it is null.
			this.sceneRoot_GuildRef.ShowDialog_GuildJoinRequest( this.viewGuildBase, this );
		});
		
		this.btn_guildLeave.onClick.AddListener(()=>{
			this.sceneRoot_GuildRef.ShowDialog_GuildLeaveRequest( this );
		});
		
		this.btn_guildEdit.onClick.AddListener(()=>{
			this.ShowDialog_GuildEditRequest();
		});
		
	}

	#endregion
	
	#region メンバーを操作する
	//ギルド編集ダイアログ
	private void ShowDialog_GuildEditRequest() {
		ScrambleDialogUtil.ShowDialog_GuildEdit( this.sceneRoot_GuildRef, this );
	}
	#endregion	
}
