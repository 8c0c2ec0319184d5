/*
 * Fills a scrollable ranking of guild members for an event from
 * GuildEventInfo.guild_member_ranks_All. List items are pooled in MemberRankList. The first access
 * creates ten inactive copies of the prefab, and more copies are created on demand when the
 * ranking holds more rows. InitMemberItemList activates one item per ranked member, passes it the
 * row and its index, and resizes the scroll content to fit.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using System.Collections.Generic;
using Scramble.Lib.Api;
using Scramble.Lib;

public class Dialog_GuildEvent_MembersRanking : DialogBase {
	
	public ScrollRect scrollRect;

	public Text title;

	public Button btnClose;
	
	private Action<GameObject> onClickCloseButton;
	
	#region プロパティ
	
	private List<GuildEventMemberListItem> _memberRankList;
	
	public SceneRoot_Guild sceneRoot_GuildRef {
		get;
		set;
	}
	

	private List<GuildEventMemberListItem> MemberRankList {
		get {
			// The field is set before the loop because AddListItemInstance adds through this same
			// property; the inner reads then see a non-null list instead of starting creation
			// again.
			if( null == this._memberRankList ) {
				this._memberRankList = new List<GuildEventMemberListItem>();
				
				for( int i = 0; i < 10; ++i ) {
					this.AddListItemInstance( i );
				}
			}
			return this._memberRankList;
		}
	}
	#endregion
	
	private GuildEventInfo guildEventInfo;
	
	public GuildEventMemberListItem listItem_prefabRef;
	public Transform			listItemParent;
	public GridLayoutGroup		listitemParentGridLayoutGroup;
	
	

	public void InitDataAndView(GuildEventInfo guildEventInfoRef, GuildBase guilBaseRef ) {
		
		this.guildEventInfo = guildEventInfoRef;

		this.SetCloseBtnAction( null );
		
		this.InitMemberItemList();
	}

	private void AddListItemInstance( int index ) {
		
		GuildEventMemberListItem thisInstance = GameObject.Instantiate( this.listItem_prefabRef );
		thisInstance.transform.SetParent( this.listItemParent );
		thisInstance.transform.localEulerAngles = Vector3.zero;
		thisInstance.transform.localScale = Vector3.one;
		// Index 0 sits at -55 and index 2 at -55 + 240 = 185.
		float listItemPosY = -55 + 120 * index;
		thisInstance.transform.localPosition = new Vector3( 0f, listItemPosY );
		// Items start hidden and are shown only when a ranking row is assigned to them.
		thisInstance.gameObject.SetActive( false );
		
		this.MemberRankList.Add( thisInstance );
	}

	private float listItemHeight = 105f;
	private float headerSpace = 5f;
	
	private void InitMemberItemList() {
		
		this.listitemParentGridLayoutGroup.cellSize = this.listItem_prefabRef.itemSize;
		this.listItemHeight = this.listItem_prefabRef.itemSize.y;
		
		if( this.guildEventInfo != null) {
			if((this.guildEventInfo.guild_member_ranks_All != null) && ( 0 < this.guildEventInfo.guild_member_ranks_All.Length) ) {

				int memberCount = this.guildEventInfo.guild_member_ranks_All.Length;
				
				for( int i = 0; i < memberCount; ++i) {
					
					// Rows are visited in order, so this fires only when i equals the pool size,
					// adding exactly one item per extra member.
					if( i > this.MemberRankList.Count-1 ) {
						this.AddListItemInstance( i );
					}
					
					GuildEventMemberListItem thisListItem = this.MemberRankList[i];
					thisListItem.gameObject.SetActive( true );
					thisListItem.UpdateViewEx( this.guildEventInfo.guild_member_ranks_All[i], i );
					
				}

				// The height is the row count times the item height plus header space on both
				// sides; 12 members at 105 give 1260 + 10 = 1270.
				this.scrollRect.content.sizeDelta = new Vector2( this.scrollRect.content.sizeDelta.x, ( memberCount * this.listItemHeight ) + ( this.headerSpace * 2) );
				
				GuildEventMemberListItem[] activeItems = this.listItemParent.GetComponentsInChildren<GuildEventMemberListItem>(false);

			}
		}
	}

	#region Handler
	public void SetCloseBtnAction( Action<GameObject> pOnClickCloseButton ) {
		this.onClickCloseButton = pOnClickCloseButton;

		this.btnClose.gameObject.SetActive( true );
		this.btnClose.onClick.AddListener(()=>{
			this.OnClose();
		});
	}

	public void OnClose() {
		if( null != this.onClickCloseButton ) {
			this.onClickCloseButton(this.btnClose.gameObject);
		}
		this.OnClose(null);
	}
	#endregion
	
}
