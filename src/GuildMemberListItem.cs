/*
 * Scroll row for a guild member list. UpdateView takes a ViewData_GuildMemberListItem and fills
 * the name, arena points, role name, weekly donation, rank badge, background and lord image. A
 * button click, debounced to one per 0.3 seconds, passes the member to OnClickMemberItem. The
 * event ranking row reuses the protected rank-badge and lord-image helpers and the shared fields.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

using Scramble.Game.Master;
using Scramble.Lib.Api;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.AB;


/// <summary>
/// index is the 0-based position in the list and drives the rank badge.
/// </summary>
public class ViewData_GuildMemberListItem
{
	public int index;
	public GuildMember     guildMemberRef;
	public GuildMemberRank guildMemberRankRef;
}

public class GuildMemberListItem : ScrollItem
{
	ViewData_GuildMemberListItem viewData;
	
	public Image   lordImage;
	public Image   bg_other;
	public Image   bg_self;
	public Image   bg_self_glow;
	/// <summary>
	/// Indexed in step with rankinIcons, so it needs at least as many entries.
	/// </summary>
	public Image[] background;
	public Image[] rankinIcons;
	public Text    lbl_Name;
	public Text    lbl_DonateNumber;
	public Text    lbl_RankingPoint;
	public Text    lbl_Job;
	public Text    lbl_Rank;
	public Button  btn_ShowMemberInfo;
	
	/// <summary>
	/// Glow tween on bg_self_glow; only the event ranking row creates and drives it.
	/// </summary>
	protected Tween bg_self_glow_tween;
	
	public Action<GuildMember> OnClickMemberItem { get; set; }
	
	
	/// <summary>
	/// Time of the last accepted click, used to drop clicks that come too soon after it.
	/// </summary>
	protected float preClickTime;

	void Start()
	{
		if ( btn_ShowMemberInfo )
		{
			btn_ShowMemberInfo.onClick.AddListener( () => { OnClickListItem(); } );
		}
	}

	public override void UpdateView( object pViewData )
	{
		if ( pViewData == null ) return;
		// Only an exact ViewData_GuildMemberListItem is accepted; any other data leaves the row
		// unchanged.
		if ( pViewData.GetType() != typeof( ViewData_GuildMemberListItem ) ) return;

		viewData = ( pViewData as ViewData_GuildMemberListItem );
		
		if ( viewData == null ) return;
		if ( viewData.guildMemberRef == null ) return;
		if ( viewData.guildMemberRef.user == null ) return;
		
		
		this.lbl_Name.supportRichText = false;
		this.lbl_Name.text            = viewData.guildMemberRef.user.name;
		this.lbl_RankingPoint.text    = string.Empty + viewData.guildMemberRef.user.arena_point;
		
		
		MultiDataList guildRoleDatas = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.GuildRoleData ) as MultiDataList;
		if ( guildRoleDatas != null )
		{
			GuildRoleData roleItem = guildRoleDatas.Search( viewData.guildMemberRef.guild_role_id.ToString() ) as GuildRoleData;
			if ( roleItem != null )
			{
				lbl_Job.text = roleItem.name;
			}
		}
		
		
		lbl_DonateNumber.text = string.Empty + viewData.guildMemberRef.donation_amount_weekly;

		
		this.UpdateView_RankingNo( viewData.index );
		this.UpdateView_Bg();
		this.UpdateUserLordImage( viewData.guildMemberRef );

	}

	protected void UpdateView_RankingNo( int pDataIndex )
	{
		int rankinIconId = -1;
		
		// Indexes 0 to 2 each have their own badge and no number. Indexes 3 to 9 share badge 3 and
		// index 10 onward uses badge 4, both with the 1-based rank, so index 5 shows "6" with
		// badge 3. A negative index turns every badge off.
		if ( pDataIndex <= 2 )
		{
			lbl_Rank.text = string.Empty;
			rankinIconId  = pDataIndex;
		}
		else if ( pDataIndex < 10 )
		{
			lbl_Rank.text = string.Empty + ( pDataIndex + 1 );
			rankinIconId  = 3;
		}
		else
		{
			rankinIconId  = 4;
			lbl_Rank.text = string.Empty + ( pDataIndex + 1 );
		}
		
		for ( int i = 0; i < rankinIcons.Length; i++ )
		{
			rankinIcons[ i ].enabled = ( i == rankinIconId ) ? true : false;
			background[ i ].enabled = ( i == rankinIconId ) ? true : false;
		}
	}

	void UpdateView_Bg()
	{
		bool isShowSelf = false;
		int memberId = viewData.guildMemberRef.id; 
		
		GuildMember myGuildMember = GuildBase.GetMyGuildMember();
		// The local member is matched by member id.
		if ( myGuildMember != null &&
		    myGuildMember.id == memberId )
		{
			isShowSelf = true;
		}
		
		bg_other.gameObject.SetActive( !isShowSelf );	
		bg_self.gameObject.SetActive( isShowSelf );	
	}


	protected void UpdateUserLordImage( GuildMember pGuildMember )
	{
		IconMasterData iconMasterData = IconMasterData.GetMaster( pGuildMember.user.icon_id );
		if ( iconMasterData != null )
		{
			// The chat image name is tried first. Otherwise the icon's image name is used with
			// "icon_player_" replaced by "guild_imitation_", so "icon_player_3" becomes
			// "guild_imitation_3". If both lookups fail the sprite is cleared; an unknown icon id
			// leaves it unchanged.
			Sprite lordImageSprite = AssetManager.Instance.GetAsset( "singleassets/" + iconMasterData.guild_chat_image_name, typeof( Sprite ) ) as Sprite;
			if ( lordImageSprite == null )
			{
				lordImageSprite = AssetManager.Instance.GetAsset( "singleassets/" + iconMasterData.image_name.Replace( "icon_player_", "guild_imitation_" ), typeof( Sprite ) ) as Sprite;
			}
			this.lordImage.sprite = lordImageSprite;
		}
	}




	void OnClickListItem()
	{
		if ( Time.time - preClickTime < 0.3f) return;
		preClickTime = Time.time;
		
		if ( OnClickMemberItem != null )
		{
			OnClickMemberItem( viewData.guildMemberRef );
		}
	}


}
