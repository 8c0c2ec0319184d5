/*
 * Row for a guild event member ranking. UpdateViewEx takes a GuildMemberRank and the row's list
 * index. It fills the name, event ranking points, role, weekly donation, rank badge, lord image
 * and user icon, and marks the local user's row with a pulsing glow. A click, debounced through
 * the inherited preClickTime, raises OnClickMemberItem and then opens the member information
 * dialog. For the local user the dialog uses pooled deck data; for anyone else it runs in a
 * coroutine after fetching that user from the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using Scramble.Game.Master;
using Scramble.Lib.Api;

public class GuildEventMemberListItem : GuildMemberListItem {
	/// <summary>
	/// The rank entry this row shows; UpdateViewEx sets it and the click handling reads it.
	/// </summary>
	GuildMemberRank viewDataEx;

	[SerializeField] UserIcon m_UserIcon;

	void Start()
	{
		if ( btn_ShowMemberInfo )
		{
			// The listener calls this class's OnClickListItem, which reads viewDataEx instead of
			// the base row's data.
			btn_ShowMemberInfo.onClick.AddListener( () => { OnClickListItem(); } );
		}
	}

	public void UpdateViewEx( object pViewData , int index )
	{
		if ( pViewData == null ) return;
		// Only an exact GuildMemberRank passes this check; derived types are rejected too.
		if ( pViewData.GetType() != typeof( GuildMemberRank ) ) return;
		viewDataEx = ( pViewData as GuildMemberRank );
		
		if ( viewDataEx == null ) return;
		if ( viewDataEx.guild_member == null ) return;
		if ( viewDataEx.guild_member.user == null ) return;
		
		
		
		// Rich text is off so any markup in a user name shows exactly as typed.
		this.lbl_Name.supportRichText = false;
		this.lbl_Name.text            = viewDataEx.guild_member.user.name;
		// Shows the event ranking point from the rank entry, whereas the base row shows arena
		// points.
		this.lbl_RankingPoint.text    = string.Empty + viewDataEx.ranking_point;
		
		
		
		MultiDataList guildRoleDatas = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.GuildRoleData ) as MultiDataList;
		if ( guildRoleDatas != null )
		{
			GuildRoleData roleItem = guildRoleDatas.Search( viewDataEx.guild_member.guild_role_id.ToString() ) as GuildRoleData;
			if ( roleItem != null )
			{
				// If the role id is not found, the previous job text stays, which matters when
				// rows are reused.
				lbl_Job.text = roleItem.name;
			}
		}
		
		
		lbl_DonateNumber.text = string.Empty + viewDataEx.guild_member.donation_amount_weekly;

		
		// The rank badge comes from the list index passed in, not from the rank entry.
		this.UpdateView_RankingNo( index );
		this.UpdateView_Bg();
		this.UpdateUserLordImage( viewDataEx.guild_member );
		if( m_UserIcon != null)
		{
			m_UserIcon.Setup(viewDataEx.guild_member.user.icon_id);
		}
	}

	void UpdateView_Bg()
	{
		bool isShowSelf = false;
		int memberId = viewDataEx.guild_member.id; 
		// Unlike the base row, which compares member ids, this row detects the local user by user
		// id. A missing user gives -1.
		int userId   = viewDataEx.guild_member.user != null ? viewDataEx.guild_member.user.id : -1; 
		
		GuildMember myGuildMember = GuildBase.GetMyGuildMember();
		if ( myGuildMember != null &&
			myGuildMember.user != null &&
			myGuildMember.user.id == userId )
		{
			isShowSelf = true;
		}
		
		// The active state changes only when it differs from the one wanted.
		if ( bg_other.gameObject.activeSelf != (!isShowSelf) )
		{
			bg_other.gameObject.SetActive( !isShowSelf );	
		}
		if ( bg_self.gameObject.activeSelf != (isShowSelf) )
		{
			bg_self.gameObject.SetActive( isShowSelf );	
		}
		
		if ( isShowSelf == true )
		{
			if ( bg_self_glow_tween == null )
			{
				bg_self_glow.color = Color.white;
				bg_self_glow_tween =
					DOTween.To
						(
							() => bg_self_glow.color,
							(color) => bg_self_glow.color = color, 
							Color.clear, 
							1.5f
						    )
						.SetDelay( 0.0f )
						.SetLoops( -1, LoopType.Yoyo )
						.SetEase( Ease.Linear );
			}
			else
			{
				bg_self_glow_tween.Play();
			}
		}
		else
		{
			if ( bg_self_glow_tween != null )
			{
				bg_self_glow_tween.Pause();
			}
		}
	}

	void OnClickListItem()
	{
		// Any click within 0.3 seconds of the last accepted one is ignored.
		if ( Time.time - preClickTime < 0.3f) return;
		preClickTime = Time.time;
		
		if ( OnClickMemberItem != null )
		{
			// The callback runs before the guards below, so it fires even when no dialog can open.
			OnClickMemberItem( viewDataEx.guild_member );
		}
		
		
		GuildBase guildBase = GuildBase.GetMyGuildInfo();
		GuildMember[] guildMembers = GuildBase.GetSelfGuildMembers();
		GuildMember guildMember = viewDataEx.guild_member;
		
		if ( guildBase == null ) return;
		if ( guildMembers == null ) return;
		if ( guildMember == null ) return;
		if ( guildMember.user == null ) return;
		// The dialog opens only when the local guild, its member list and the clicked member's
		// user are all available.
		StartCoroutine( ShowDialog_GuildInformationBaseCR( guildBase, guildMembers, viewDataEx.guild_member ) );
	}

	IEnumerator ShowDialog_GuildInformationBaseCR( GuildBase guildBase, GuildMember[] guildMembers, GuildMember guildMember )
	{
		if ( guildMember == null ) { yield break; }
		if ( guildMember.user == null ) { yield break; }
		

		int memberUserID = guildMember.user.id;
		GuildMemberViewData viewData = null;
		UserData myUserData = GuildBase.GetMyUserData();

		
		// The local user's own details come from local data: the active deck's cards, its deck
		// entry and the lord set.
		if ( memberUserID == myUserData.id )
		{
			UserMyDeckList userMyDeckList = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserMyDeckData ) as UserMyDeckList;
			UserCardData[] userCardDatas = userMyDeckList.GetDeck( myUserData.active_deck_no ).GetCardList(); 
			AbstractUserDeckData activeDeckData = ( userMyDeckList.Search( "deck_no", myUserData.active_deck_no ) as UserMyDeckData );
			
			LordSetData lordSetData = GuildBase.GetMyActiveDeckLordData();
			
			
			ScrambleDialogUtil.ShowDialog_GuildMemberInformation( 
				guildBase, 
				guildMembers, 
				guildMember , 
				myUserData , 
				userCardDatas , 
				activeDeckData , 
				lordSetData,
				null,
				null );
		}
		else
		{
			Menu_NowLoading.Instance.Setup_Connecting();
			// Other users are fetched by user id while the loading indicator shows; the indicator
			// is hidden once the request returns.
			yield return Apis.Api_Users_GetUser( guildMember.user.id );
			Menu_NowLoading.Instance.Deactive(true);
			
			
			// The dialog reads the first GuildMemberViewUserData entry. It is skipped if that
			// entry is missing or is of another type.
			viewData = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.GuildMemberViewUserData ).GetAtIdx( 0 ) as GuildMemberViewData;
			if ( viewData != null )
			{
				ScrambleDialogUtil.ShowDialog_GuildMemberInformation( 
					guildBase, 
					guildMembers, 
					guildMember , 
					viewData.user , 
					viewData.user_cards , 
					viewData.deck , 
					viewData.user_lord,
					null,
					null );
			}
		}
	}
}
