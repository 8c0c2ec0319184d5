/*
 * Renders a guild chat board entry that shares a battle replay, and handles its buttons. Each
 * UpdateView looks up the pooled replay record whose chat_id matches the entry's id and fills the
 * left and right panels, the score, view count and time from it. That record is kept in
 * _boardReplayDataRef, and every click handler wired in OnAwake reads it, so they do nothing while
 * no match was found. The play button goes gray when the record's master_version differs from the
 * first pooled CheckMasterVersionData version.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Util;

/// <summary>
/// Widgets for one side of the match; serializable so both sides can be assigned as nested groups
/// of fields on the component.
/// </summary>
[System.Serializable]
public class UserBattleReplayInfo
{
    public UserIcon userIcon;
    public Image battleResult;
    public Image guildEmblem;
    public Text userName;
    public Text userLv;
    public Text userBattleRate;
    public Text guildName;
    public Button btnShowUserProflie;
    public Button btn_UserIcon;
}

//シェアされたリプレイのデータを表示
public class SceneRoot_Guild_Chat_Board_ShareReplay: SceneRoot_Guild_Chat_Board_Base
{
    public Image header_self;
    public Sprite sprite_result_Win;
    public Sprite sprite_result_Draw;
    public Sprite sprite_result_Lose;
    public UserBattleReplayInfo userReplayInfo_L;
    public UserBattleReplayInfo userReplayInfo_R;
    public Text txt_viewCount;
    public Text txt_battleResult;
    public Text txt_postTime;
    public Button btn_PlayReplay;
    public Button btn_showBattleResult;

    /// <summary>
    /// Record found by the last UpdateView, or null when none matched; the profile, detail and
    /// replay handlers all depend on it.
    /// </summary>
    private GuildBoardReplayData _boardReplayDataRef;
    /// <summary>
    /// True when the current user's id matches either side's user_id; it drives header_self's
    /// visibility.
    /// </summary>
    private bool isMyReplay = false;
    private BattleUserData m_playerBattleData;
    private BattleUserData m_opponentBattleData;
    private bool isProcessingReplay = false;

	public SceneRoot_Guild_Chat_Board_ShareReplay():base()
	{
	}

	public override void OnAwake(){
		base.OnAwake();
        btn_showBattleResult.onClick.AddListener(() =>
        {
            OnClickButton_ShowBattleResult();
        });
        // Both the profile button and the icon button of a side are optional and open the same
        // profile.
        if (userReplayInfo_L.btnShowUserProflie != null)
		userReplayInfo_L.btnShowUserProflie.onClick.AddListener(()=>{
			ShowLeftUserProfile();
		});
        if (userReplayInfo_L.btn_UserIcon != null)
            userReplayInfo_L.btn_UserIcon.onClick.AddListener(() => {
                ShowLeftUserProfile();
            });

		if(userReplayInfo_R.btnShowUserProflie!=null)
		userReplayInfo_R.btnShowUserProflie.onClick.AddListener(()=>{
			ShowRightProfile();
		});
        if (userReplayInfo_R.btn_UserIcon != null)
            userReplayInfo_R.btn_UserIcon.onClick.AddListener(() => {
                ShowRightProfile();
            });
        
        btn_PlayReplay.onClick.AddListener(() =>
        {
            OnClickReplay();
        });

	}

	/// <summary>
	/// The base call runs first, then the replay fields are refilled from listItemViewData.
	/// </summary>
	public override void UpdateView(ListItemChatBoardViewData listItemViewData){
		base.UpdateView(listItemViewData);
		UpdateUI_GuildBoardReplayData();
	}



	/// <summary>
	/// ギルドボードのリプレイ情報を表示更新
	/// </summary>
	private void UpdateUI_GuildBoardReplayData(){
		// State is reset first so values from an earlier call do not survive when this call finds
		// no record.
		isMyReplay = false;
		_boardReplayDataRef = null;
		txt_userName.text = string.Empty;
		// Stays false unless a record is found and its master version matches; the final grayscale
		// step reads it.
		bool canReplay = false;//リプレイ可能状態

		if(listItemViewData != null) {
			if (listItemViewData.boardDataRef != null) {

				if (txt_userName) {
					txt_userName.text = listItemViewData.boardDataRef.user_name;	
				}

				_boardReplayDataRef = GetGuildBoardReplayData();
				if(_boardReplayDataRef!= null && IsReplayEnable(_boardReplayDataRef)){
					canReplay = true;//リプレイ可能状態
				}

				if (_boardReplayDataRef != null && _boardReplayDataRef.user_battle_history != null && _boardReplayDataRef.enemy_battle_history != null) {
					
					//ギルド情報取得
					UserData myUserData = GuildBase.GetMyUserData();

					// The current user counts as taking part whether they are on the user side or
					// the enemy side of the record.
					isMyReplay = myUserData.id == _boardReplayDataRef.user_battle_history.user_id || myUserData.id == _boardReplayDataRef.enemy_battle_history.user_id;

					//enemy に自分がいた
					bool isLeft =_boardReplayDataRef.enemy_battle_history.is_host;// = !isHost

					// When the enemy history is the host it goes on the left; otherwise the user
					// history does. The guild names and emblem ids below follow the same choice,
					// so each panel stays consistent.
					BattleHistoryData leftBattleResultData = !isLeft ? _boardReplayDataRef.user_battle_history : _boardReplayDataRef.enemy_battle_history;
					BattleHistoryData rightBattleResultData = !isLeft ? _boardReplayDataRef.enemy_battle_history : _boardReplayDataRef.user_battle_history;

					string leftGuildName = !isLeft ? _boardReplayDataRef.user_guild_name : _boardReplayDataRef.enemy_guild_name;
					string rightGuildName = !isLeft ? _boardReplayDataRef.enemy_guild_name : _boardReplayDataRef.user_guild_name;

					int leftGuildIconID = !isLeft ? _boardReplayDataRef.user_guild_emblem_id : _boardReplayDataRef.enemy_guild_emblem_id;
					int rightGuildIconID = !isLeft ? _boardReplayDataRef.enemy_guild_emblem_id : _boardReplayDataRef.user_guild_emblem_id;

					// Win, lose and draw come from comparing scores: left 3 against right 1 gives
					// left Win and right Lose, and 2 against 2 gives Draw on both.
					if (leftBattleResultData.BattleResultScore > rightBattleResultData.BattleResultScore) {
					userReplayInfo_L.battleResult.sprite = sprite_result_Win;
					userReplayInfo_R.battleResult.sprite = sprite_result_Lose;
					} else if (leftBattleResultData.BattleResultScore == rightBattleResultData.BattleResultScore) {
						userReplayInfo_L.battleResult.sprite = sprite_result_Draw;
						userReplayInfo_R.battleResult.sprite = sprite_result_Draw;
					} else {
						userReplayInfo_L.battleResult.sprite = sprite_result_Lose;
						userReplayInfo_R.battleResult.sprite = sprite_result_Win;
					}
			//-------------------------------------
			userReplayInfo_L.userIcon.Setup(leftBattleResultData.user_icon_id);

					userReplayInfo_L.guildName.text = leftGuildName;
					userReplayInfo_L.guildEmblem.sprite = ListItemGuildIconSelect.GetGuildIcon_Sprite(leftGuildIconID,0);
					userReplayInfo_L.userName.text = "" + leftBattleResultData.user_name;
					userReplayInfo_L.userLv.text = "" + leftBattleResultData.user_level;
					userReplayInfo_L.userBattleRate.text = "" + leftBattleResultData.user_arena_point;

			//-------------------------------------
			userReplayInfo_R.userIcon.Setup(rightBattleResultData.user_icon_id);

					userReplayInfo_R.guildName.text = rightGuildName;
					userReplayInfo_R.guildEmblem.sprite = ListItemGuildIconSelect.GetGuildIcon_Sprite(rightGuildIconID,0);
					userReplayInfo_R.userName.text = "" + rightBattleResultData.user_name;
					userReplayInfo_R.userLv.text = "" + rightBattleResultData.user_level;
					userReplayInfo_R.userBattleRate.text = "" + rightBattleResultData.user_arena_point;

					// Only the first entry of the pooled version list is compared.
					CheckMasterVersionData checkMasterVersionData = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.CheckMasterVersionData ).GetAtIdx(0) as CheckMasterVersionData;
					if (_boardReplayDataRef.master_version != checkMasterVersionData.version)
					{
						//マスタが違うのでグレー表示
						ScrambleImage selectable = btn_PlayReplay.targetGraphic as ScrambleImage;
						if (selectable)
						{
							selectable.grayscaleMode = true;
						}
					}
					// Shown left score first, so 3 and 1 give "3 - 1".
					txt_battleResult.text = leftBattleResultData.BattleResultScore + " - " + rightBattleResultData.BattleResultScore;
					txt_viewCount.text = "" + _boardReplayDataRef.view_count + " Views";
					// Minutes are zero-padded by hand while month, day and hour are not, so 9
					// hours 5 minutes on April 7 shows as "4/7 9:05".
					System.DateTime serverTime = UnixTime.FromUnixTime(_boardReplayDataRef.battle_start_at);
					string minute = serverTime.Minute.ToString();
					if (serverTime.Minute < 10) {
						minute = "0" + serverTime.Minute;
					}
					txt_postTime.text = serverTime.Month + "/" + serverTime.Day + " " + serverTime.Hour + ":" + minute;
				}
			}
		}
		

		// Without a record isMyReplay stays false, so the header is hidden.
		if (header_self != null) {
			header_self.gameObject.SetActive(isMyReplay);
		
		}
        // Runs even when no record was found, which leaves the button gray; it also sets the final
        // grayscale state, clearing it when the versions match, which the earlier branch never
        // does.
        btn_PlayReplay.targetGraphic.GetComponent<ScrambleImage>().grayscaleMode = !canReplay;
	}

    /// <summary>
    /// データプールから、シェアされたリプレイデータ取得
    /// </summary>
    /// <returns></returns>
    private GuildBoardReplayData GetGuildBoardReplayData()
    {
        // Returns null when the entry, its board data or the pooled list is missing.
        GuildBoardReplayData data = null;
        if(listItemViewData != null && listItemViewData.boardDataRef != null)
        {
            GuildBoardReplayData[] datas = GuildBase.GetGuildBoardReplayDatas();
            if(datas != null)
            {
                // Find returns the first record whose chat_id equals the entry id, or null if none
                // does.
                data = new System.Collections.Generic.List<GuildBoardReplayData>(datas).Find(obj => obj.chat_id == listItemViewData.boardDataRef.id);
            } 
        }

        return data;
    }


	/// <summary>
	/// 左側のユーザーのプロフィール表示
	/// </summary>
	public void ShowLeftUserProfile(){
		
		// Uses the same host rule as the display, so the profile opened is that of the player
		// drawn on the left.
		if (_boardReplayDataRef != null && _boardReplayDataRef.user_battle_history != null && _boardReplayDataRef.enemy_battle_history != null) {
			//自分のデータ
			UserData myUserData = GuildBase.GetMyUserData();

			bool isLeft =_boardReplayDataRef.enemy_battle_history.is_host;// = !isHost
			int replayUserId = !isLeft ? _boardReplayDataRef.user_battle_history.user_id : _boardReplayDataRef.enemy_battle_history.user_id;

			ShowGuildMemberProfile(replayUserId);
		}
	}


	/// <summary>
	/// 右側のユーザーのプロフィール表示
	/// </summary>
	public void ShowRightProfile(){
		
		if (_boardReplayDataRef != null && _boardReplayDataRef.user_battle_history != null && _boardReplayDataRef.enemy_battle_history != null) {
			//自分のデータ
			UserData myUserData = GuildBase.GetMyUserData();
			bool isLeft = _boardReplayDataRef.enemy_battle_history.is_host;// = !isHost
			// The inverse of the left-side choice, picking the history not shown on the left.
			int replayUserId = isLeft ? _boardReplayDataRef.user_battle_history.user_id : _boardReplayDataRef.enemy_battle_history.user_id;

			ShowGuildMemberProfile(replayUserId);
		}
	}

    private bool IsReplayEnable(UserReplayData m_serverData)
    {
        // Same comparison as the grayscale check during display, taking the first pooled version
        // entry.
        CheckMasterVersionData checkMasterVersionData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CheckMasterVersionData).GetAtIdx(0) as CheckMasterVersionData;
        return (m_serverData.master_version == checkMasterVersionData.version);
    }

    private void OnClickButton_ShowBattleResult()
    {
        // Does nothing when no record was found.
        if (_boardReplayDataRef != null)
        {
            ScrambleDialogUtil.ShowDialog_ReplayDetail(_boardReplayDataRef, true);
        }
    }
    private void OnClickReplay ()
    {
        //リプレイの再生
        if ( _boardReplayDataRef != null && 
             _boardReplayDataRef.user_battle_history != null && 
             _boardReplayDataRef.enemy_battle_history != null )
        {
            // Both histories must exist because SetPlayerData and SetOpponentData read fields from
            // them without checks.
            isProcessingReplay = true;

            // The player data always comes from user_battle_history and the opponent from
            // enemy_battle_history, whichever panel each was drawn in.
            SetPlayerData(_boardReplayDataRef);
            SetOpponentData(_boardReplayDataRef);
            RootUIManager.Instance.ShowReplay(_boardReplayDataRef, m_playerBattleData, m_opponentBattleData, ReplayReturnPage.GUILD);
        }
    }

    
    //=============================================================
    /// <summary>
    /// 対戦相手のデータ構築
    /// </summary>
    private void SetOpponentData(GuildBoardReplayData data)
    {
        // Copies the enemy side's name, id, level and deck into a new BattleUserData, replacing
        // any earlier one.
        BattleUserData _enemyData = new BattleUserData();

        _enemyData.name = data.enemy_battle_history.user_name;
        _enemyData.userId = data.enemy_battle_history.user_id;
        _enemyData.level = data.enemy_battle_history.user_level;

        _enemyData.SetDeck(data.enemy_battle_history.user_deck_detail);
        m_opponentBattleData = _enemyData;
    }

    /// <summary>
    /// 自分のデータ構築
    /// </summary>
    private void SetPlayerData(GuildBoardReplayData data)
    {
        // Same copy as SetOpponentData but from the user side's history.
        BattleUserData myData = new BattleUserData();
        myData.name = data.user_battle_history.user_name;
        myData.userId = data.user_battle_history.user_id;
        myData.level = data.user_battle_history.user_level;

        myData.SetDeck(data.user_battle_history.user_deck_detail);
        m_playerBattleData = myData;
    }
}
