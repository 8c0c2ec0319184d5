/*
 * Shows the current guild event's description, note and bonus panels in a dialog. InitDataAndView
 * fetches the event data once through GuildBase.GetGuildEventInfo and keeps it in guildEventInfo.
 * It then fills the two message views and hands the same object to the three bonus views. The
 * close button runs any stored callback before the dialog closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using Scramble.Lib;
using Scramble.Lib.Api;

public class Dialog_GuildEventInfo : DialogBase {
	
	public Button btnClose;

	public GuildEventInfo_MessageView				messageView_eventDescription;
	public GuildEventInfo_MessageView				messageView_eventNote;
	
	public GuildEventInfo_BonusView_Ranking	bonusView_ranking;
	public GuildEventInfo_BonusView_Guild		bonusView_Guild;
	public GuildEventInfo_BonusView_Self		bonusView_Self;
	
	private Action<GameObject> onClickCloseButton;
	
	# region 外からの参照プロパティ

	public SceneRoot_Guild sceneRoot_GuildRef {
		get;
		set;
	}

	#endregion
	
	private GuildEventInfo guildEventInfo;

	public void SetCloseBtnAction( Action<GameObject> pOnClickCloseButton ) {
		this.onClickCloseButton = pOnClickCloseButton;
		this.btnClose.gameObject.SetActive( true );
		this.btnClose.onClick.AddListener(()=>{
			this.OnClose();
		});
	}
	
	public void InitDataAndView() {

		// Passing null makes the close button only close the dialog, with no extra callback.
		this.SetCloseBtnAction( null );
		
		guildEventInfo = GuildBase.GetGuildEventInfo();
		
		int guildEventId = guildEventInfo.guild_event.id;

		InitGuildInfo();
		
		InitGuildBonus();
	}
		
	private void InitGuildInfo() {
		
		messageView_eventDescription.SetUpAll( guildEventInfo.guild_event.description );
		
		messageView_eventNote.SetUpAll( guildEventInfo.guild_event.note );
	}
	
	private void InitGuildBonus() {
		
		bonusView_ranking.SetUpAll( guildEventInfo );
		
		bonusView_Guild.SetUpAll( guildEventInfo );
		
		bonusView_Self.SetUpAll( guildEventInfo );
	}
		
	// クローズボタンを押した時の処理
	public void OnClose() {
		// The callback gets the close button's GameObject and runs before the base close.
		if( null != this.onClickCloseButton ) {
			this.onClickCloseButton(this.btnClose.gameObject);
		}
		
		this.OnClose(this.btnClose.gameObject);
	}
}
