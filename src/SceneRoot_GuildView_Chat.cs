/*
 * Runs the guild chat tab, which has a header with guild name, emblem, battle points and
 * online/member count, an infinite-scroll chat list, a chat input, a card-request button with a
 * countdown, and a battle-simulation button. Update refreshes the scroll buttons every frame and
 * throttles the other header parts, but pauses while the parent guild scene is showing a tab.
 * Sending chat, posting a card request and a lapsed request all call
 * GetRecentChatDataToChatListView without the broadcast flag, which only posts an event through
 * guildFireBase. Reload and refresh-button calls fetch, merge and scroll directly, guarded by
 * isProcessingGetRecentChatData.
 */
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.AB;
using Scramble.Game.Common;
using Scramble.Game.Common.Card;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneRoot_GuildView_Chat : GuildTabPanel
{
	public MenuParts_ButtonSwitch btnSwitch_Sim;

	public Button btn_guildProfile;

	public Text lbl_guildName;

	public Text lbl_guildBattlePoint;

	public Text lbl_guildMemberInfo;

	public ScrambleImage img_guildIcon;

	public Button btn_refreshIcon;

	public MenuParts_ButtonSwitch btnSwitch_Donate;

	public Button btn_newMessage;

	public GameObject newMessageObject;

	public Button btn_ScrollToBottom;

	public Button btn_ScrollToTop;

	public InputField chatMsgInput;

	public Text lbl_notice;

	public Text lbl_donate;

	public SceneRoot_Guild_InfinityScrollView_Chat infinityScrollView_chat;

	public SceneRoot_GuildView_EventInfoItem item_eventInfo;

	public int lastChatBoardId;

	/// <summary>
	/// Cache from icon ID to chat sprite, filled by GetCharaImageBattle; key -1 holds the shared
	/// fallback sprite.
	/// </summary>
	private Dictionary<int, Sprite> _charaImageBattleDict;

	/// <summary>
	/// Static, so the card-request cooldown in IsEnableDonate is shared by every instance of this
	/// panel.
	/// </summary>
	private static float lastCardRquestTime;

	private int newMessageCount;

	private float lastPressTime_BattleSimBtn;

	private float lastUpdateTime_Online;

	private float lastUpdateTime_Donate;

	/// <summary>
	/// True while the user's card request has not yet expired; the first check after expiry clears
	/// it and triggers a single chat refresh.
	/// </summary>
	private bool isWaitingNextCardRequest;

	private float OnClickRefreshTime;

	/// <summary>
	/// Guards the broadcast fetch against overlapping runs; the force flag and the refresh button
	/// clear it before starting.
	/// </summary>
	private bool isProcessingGetRecentChatData;

	/// <summary>
	/// Settings for the dialog shown when the refresh button finds no new chat; it closes itself
	/// after dilaogTime_refreh_noNewChat seconds.
	/// </summary>
	public bool showDilaog_refreh_noNewChat = true;

	public string dilaogTitle_refreh_noNewChat = "更新完了";

	public string dilaogMessage_refreh_noNewChat = "チャットは最新です。";

	public float dilaogTime_refreh_noNewChat = 1.5f;

	/// <summary>
	/// Minimum seconds of Time.time between two card requests, checked in IsEnableDonate.
	/// </summary>
	public float CardRequestTimeInterval = 2f;

	/// <summary>
	/// Seconds after a press before UpdateUI_SimBtnInfo turns the battle-simulation button back on.
	/// </summary>
	private float Time_Reactive_BattleSimBtn = 5f;

	private float UpdateInterval_Online = 1f;

	[HideInNormalInspector]
	public float UpdateInterval_Donate = 1f;

	/// <summary>
	/// Substrings stripped from rejected chat input by GetTextNGWordRemoved.
	/// </summary>
	private string[] NGWords = new string[2] { "XXX", "080" };

	public bool useData_fromGuildCreate { get; set; }

	private Dictionary<int, Sprite> charaImageBattleDict
	{
		get
		{
			if (_charaImageBattleDict == null)
			{
				_charaImageBattleDict = new Dictionary<int, Sprite>();
			}
			return _charaImageBattleDict;
		}
	}

	/// <summary>
	/// Looks up the cache first, then the master's guild_chat_image_name asset, then image_name
	/// with "icon_player_" replaced by "guild_imitation_". For example, "icon_player_1002" becomes
	/// "singleassets/guild_imitation_1002". Whatever it finds, even null, is cached under the ID,
	/// so a missing asset is not retried. Any null result, including an ID with no master entry,
	/// returns the fallback sprite cached under -1.
	/// </summary>
	public Sprite GetCharaImageBattle(int charIconID)
	{
		Sprite value = null;
		IconMasterData master = IconMasterData.GetMaster(charIconID);
		if (charaImageBattleDict.ContainsKey(charIconID))
		{
			value = charaImageBattleDict[charIconID];
		}
		else if (master != null)
		{
			value = AssetManager.Instance.GetAsset("singleassets/" + master.guild_chat_image_name, typeof(Sprite)) as Sprite;
			if (value == null)
			{
				value = AssetManager.Instance.GetAsset("singleassets/" + master.image_name.Replace("icon_player_", "guild_imitation_"), typeof(Sprite)) as Sprite;
			}
			// A null entry here makes every later call for this ID go straight to the fallback
			// branch.
			charaImageBattleDict.Add(charIconID, value);
		}
		if (value == null)
		{
			if (charaImageBattleDict.ContainsKey(-1))
			{
				return charaImageBattleDict[-1];
			}
			value = AssetManager.Instance.GetAsset("singleassets/guild_imitation_1001", typeof(Sprite)) as Sprite;
			charaImageBattleDict.Add(-1, value);
		}
		return value;
	}

	/// <summary>
	/// Never returns less than 1: it uses 1 when the guild scene or guildFireBase is absent, and
	/// raises a zero or negative count to 1.
	/// </summary>
	private int GetOnlineMemberCount()
	{
		int onlineCount = 1;
		if (sceneRoot_GuildRef != null && sceneRoot_GuildRef.guildFireBase != null)
		{
			onlineCount = sceneRoot_GuildRef.guildFireBase.GetActiveUserCount();
		}
		return (onlineCount <= 0) ? 1 : onlineCount;
	}

	private void Start()
	{
		// Rich text is off so that markup typed by the user is shown literally.
		chatMsgInput.textComponent.supportRichText = false;
		InitUIButtonEvent();
	}

	/// <summary>
	/// Reload runs with force and broadcast set, so it bypasses the overlap guard and fetches
	/// directly. The flag is cleared first so the reload happens only once per request.
	/// </summary>
	private IEnumerator UpdateChatViewCR()
	{
		if (sceneRoot_GuildRef.IsNeedReloadRecentChat)
		{
			sceneRoot_GuildRef.IsNeedReloadRecentChat = false;
			yield return StartCoroutine(GetRecentChatDataToChatListView(true, true));
		}
		GuildBase guildInfo = GuildBase.GetMyGuildInfo();
		if (guildInfo != null)
		{
			infinityScrollView_chat.InitializeList();
			UpdateUI_GuildInfo();
		}
		yield return null;
	}

	public void UpdateUI_GuildInfo()
	{
		GuildBase myGuildInfo = GuildBase.GetMyGuildInfo();
		if (myGuildInfo != null)
		{
			lbl_guildName.text = myGuildInfo.GetName_WithCharLimit();
			// Passing false skips the one-second throttle so the count shows at once.
			UpdateOnlineUserCount(false);
			img_guildIcon.useAlphaTexture = true;
			img_guildIcon.SetSprite(ListItemGuildIconSelect.GetGuildIcon_Sprite(myGuildInfo.emblem_id), null);
			lbl_guildBattlePoint.text = string.Empty + myGuildInfo.total_arena_point;
		}
	}

	private void Update()
	{
		if (sceneRoot_GuildRef != null && !sceneRoot_GuildRef.isProessingShowTabView)
		{
			UpdateUI_ScrollBtn();
			UpdateOnlineUserCount();
			UpdateUI_DonateBtnInfo();
		}
	}

	/// <summary>
	/// Shows "online/members", and when more users are online than the member count it shows the
	/// online count on both sides. For example, 3 online of 10 members gives "3/10", while 5 online
	/// of 4 members gives "5/5".
	/// </summary>
	private void UpdateOnlineUserCount(bool isCheckTime = true)
	{
		if (isCheckTime && Time.time - lastUpdateTime_Online < UpdateInterval_Online)
		{
			return;
		}
		// The timestamp advances even when no guild info exists, so the next try still waits a
		// full interval.
		lastUpdateTime_Online = Time.time;
		GuildBase myGuildInfo = GuildBase.GetMyGuildInfo();
		if (myGuildInfo != null)
		{
			int onlineMemberCount = GetOnlineMemberCount();
			if (onlineMemberCount > myGuildInfo.member_count)
			{
				lbl_guildMemberInfo.text = string.Empty + onlineMemberCount + "/" + onlineMemberCount;
			}
			else
			{
				lbl_guildMemberInfo.text = string.Empty + onlineMemberCount + "/" + myGuildInfo.member_count;
			}
		}
	}

	private void UpdateUI_ScrollBtn()
	{
		bool showScrollToTop = infinityScrollView_chat.IsVaildData() && !infinityScrollView_chat.IsTop();
		// SetActive is called only when the wanted state differs, not on every frame.
		if (btn_ScrollToTop.gameObject.activeSelf != showScrollToTop)
		{
			btn_ScrollToTop.gameObject.SetActive(showScrollToTop);
		}
		bool showScrollToBottom = infinityScrollView_chat.IsVaildData() && !infinityScrollView_chat.IsBottom();
		if (btn_ScrollToBottom.gameObject.activeSelf != showScrollToBottom)
		{
			btn_ScrollToBottom.gameObject.SetActive(showScrollToBottom);
		}
	}

	private void UpdateUI_SimBtnInfo()
	{
		if (!btnSwitch_Sim.IsActiveButton && Time.time - lastPressTime_BattleSimBtn > Time_Reactive_BattleSimBtn)
		{
			btnSwitch_Sim.SwitchButton(true);
		}
	}

	private void UpdateUI_DonateBtnInfo()
	{
		if (Time.time - lastUpdateTime_Donate < UpdateInterval_Donate)
		{
			return;
		}
		lastUpdateTime_Donate = Time.time;
		TimeSpan timeSpan = default(TimeSpan);
		bool canRequest = true;
		UserData data = GuildBase.GetMyUserData();
		if (data == null)
		{
			return;
		}
		// The expiry is scaled by 1000 to match ServerSyncTimeUtil, and dividing by 1000 below
		// restores it for UnixTime.FromUnixTime.
		ulong requestExpireAt = (ulong)(data.last_card_request_expire_at * 1000);
		// Zero means the user data holds no expiry, so the user's own entry in the donate info
		// list is used instead.
		if (requestExpireAt == 0L)
		{
			MultiDataList multiDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildDonateInfosData) as MultiDataList;
			if (multiDataList != null)
			{
				GuildDonateData myDonateData = multiDataList.GetData<GuildDonateData>((AbstractData obj) => (obj as GuildDonateData).user_id == GuildBase.GetMyUserData().id);
				if (myDonateData != null)
				{
					requestExpireAt = (ulong)(myDonateData.expire_at * 1000);
				}
			}
		}
		ulong nowUtcTime_Server = ServerSyncTimeUtil.GetNowUtcTime_Server();
		timeSpan = ServerSyncTimeUtil.ChangeDateTime(requestExpireAt) - ServerSyncTimeUtil.ChangeDateTime(nowUtcTime_Server);
		// A non-negative span means the request is still running. For example, an expiry 90
		// seconds ahead disables the button and shows "あと1分30秒".
		if (timeSpan.Ticks >= 0L)
		{
			canRequest = false;
			isWaitingNextCardRequest = true;
		}
		else if (isWaitingNextCardRequest)
		{
			// The request has just lapsed after a waiting period. The default arguments make this
			// call only post an event, not fetch.
			StartCoroutine(GetRecentChatDataToChatListView());
			isWaitingNextCardRequest = false;
		}

		if (canRequest)
		{
			GuildMember[] selfGuildMembers = GuildBase.GetSelfGuildMembers();
			// The button stays off when the member list holds at most one member; a null list
			// turns it on.
			if (selfGuildMembers != null && selfGuildMembers.Length <= 1)
			{
				btnSwitch_Donate.SwitchButton(false);
			}
			else
			{
				btnSwitch_Donate.SwitchButton(true);
			}
			lbl_donate.enabled = false;
			return;
		}
		btnSwitch_Donate.SwitchButton(false);
		lbl_donate.enabled = true;

		// Without server sync the label compares local time with the expiry; otherwise at most two
		// units are shown, or days alone (1 day 5 hours gives "あと1日間").
		if (!ServerSyncTimeUtil.UseServerSyncTime)
		{
			lbl_donate.text = UnixTime.compareTimeString(UnixTime.DateTimeNow, UnixTime.FromUnixTime((long)(requestExpireAt / 1000)));
		}
		else
		{
			if (timeSpan.Days > 0)
			{
				lbl_donate.text = "あと" + timeSpan.Days + "日間";
			}
			else if (timeSpan.Hours > 0)
			{
				lbl_donate.text = "あと" + timeSpan.Hours + "時間" + timeSpan.Minutes + "分";
			}
			else if (timeSpan.Minutes > 0)
			{
				lbl_donate.text = "あと" + timeSpan.Minutes + "分" + timeSpan.Seconds + "秒";
			}
			else if (timeSpan.Seconds > 0)
			{
				lbl_donate.text = "あと" + timeSpan.Seconds + "秒";
			}
			else
			{
				lbl_donate.text = string.Empty;
			}
		}
	}

	private void InitUIButtonEvent()
	{
		btnSwitch_Sim.GetButton(true).onClick.AddListener(delegate
		{
			OnClickBatteSim();
		});
		btn_guildProfile.onClick.AddListener(delegate
		{
			OnClickGuildProfile();
		});
		lbl_donate.text = string.Empty;
		btnSwitch_Donate.GetButton(true).onClick.AddListener(delegate
		{
			OnClickCardRequest();
		});
		newMessageObject.gameObject.SetActive(false);
		btn_newMessage.onClick.AddListener(delegate
		{
			OnClickBtnScrollToBottom();
		});
		btn_ScrollToBottom.onClick.AddListener(delegate
		{
			OnClickBtnScrollToBottom();
		});
		btn_ScrollToTop.onClick.AddListener(delegate
		{
			OnClickBtnScrollToTop();
		});
		chatMsgInput.onValueChanged.AddListener(delegate
		{
		});
		// onEndEdit hands over the final text when editing ends, which is where chat is sent.
		chatMsgInput.onEndEdit.AddListener(delegate(string inputText)
		{
			OnChatMsgInputEnd(inputText);
		});
		btn_refreshIcon.onClick.AddListener(delegate
		{
			OnClickRefreshChatList();
		});
		// The input is resized and moved, and its placeholder and typed text are drawn fully
		// transparent.
		CommonLib.UI.UGUILibrary.RectTransformExtensions.SetHeight(chatMsgInput.GetComponent<RectTransform>(), 50f);
		chatMsgInput.GetComponent<RectTransform>().anchoredPosition = new Vector2(260f, 20f);
		chatMsgInput.placeholder.color = Color.clear;
		chatMsgInput.textComponent.color = Color.clear;
		// The scroll view calls these when the user reaches either end; reaching the bottom clears
		// the new-message indicator.
		infinityScrollView_chat.OnReachBottom = OnScrollToBottom;
		infinityScrollView_chat.OnReachTop = OnScrollToTop;
	}

	private void OnScrollToBottom()
	{
		newMessageCount = 0;
		newMessageObject.gameObject.SetActive(false);
	}

	private void OnScrollToTop()
	{
	}

	private void OnClickCardRequest()
	{
		// Opens the card picker only after CardRequestTimeInterval has passed since the last
		// selection.
		if (IsEnableDonate())
		{
			Dialog_UserCardSelect dialog_UserCardSelect = ScrambleDialogUtil.ShowDialog_UserCardSelect();
			dialog_UserCardSelect.SetOnSelectCardEvent(delegate(CardView cardView)
			{
				OnSelectUserCard(cardView);
			});
		}
	}

	private void OnSelectUserCard(CardView cardView)
	{
		// The cooldown starts when a card is chosen, not when the server request completes.
		lastCardRquestTime = Time.time;
		HttpRequest_PostCardRequest(cardView);
	}

	private void OnClickBatteSim()
	{
		lastPressTime_BattleSimBtn = Time.time;
		sceneRoot_GuildRef.RecruitMimicBattle();
	}

	private void OnClickJoinBatteSim(GuildBoard chatBoard)
	{
		sceneRoot_GuildRef.JoinBattleRoom(chatBoard);
	}

	public void OnClickGuildProfile()
	{
		SingleDataList singleDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildSelfData) as SingleDataList;
		// Takes the first entry of the own-guild list together with every stored member for the
		// profile dialog.
		GuildBase guildBase = singleDataList.GetAtIdx(0) as GuildBase;
		MultiDataList multiDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildMembersData) as MultiDataList;
		GuildMember[] data = multiDataList.GetDataAll<GuildMember>();
		ScrambleDialogUtil.ShowDialog_GuildInformationBase(guildBase, data, sceneRoot_GuildRef);
	}

	private void OnClickBtnScrollToBottom()
	{
		MoveToBottom();
		OnScrollToBottom();
	}

	private void OnClickBtnScrollToTop()
	{
		MoveToTop();
		OnScrollToTop();
	}

	private void OnClickNewMessage()
	{
		MoveToBottom();
		OnScrollToBottom();
	}

	private void MoveToBottom()
	{
		// Each move sets isProcessingMoveScrollPos before asking the scroll view to move.
		infinityScrollView_chat.isProcessingMoveScrollPos = true;
		infinityScrollView_chat.CheckMoveToBottom();
	}

	private void MoveToTop()
	{
		infinityScrollView_chat.isProcessingMoveScrollPos = true;
		infinityScrollView_chat.CheckMoveToTop();
	}

	private void MoveToAssignIndex(int lastMyBoardIndex)
	{
		infinityScrollView_chat.isProcessingMoveScrollPos = true;
		infinityScrollView_chat.AutoMoveToAssignIndexPos(lastMyBoardIndex);
	}

	/// <summary>
	/// Empty input is ignored. Input that passes CheckChatMsgInput is cut to 100 characters (130
	/// typed characters send the first 100), then posted, and the field is cleared. Otherwise a
	/// dialog appears, and when it closes the field is refilled with the text minus NGWords.
	/// </summary>
	private void OnChatMsgInputEnd(string inputText)
	{
		if (string.IsNullOrEmpty(inputText))
		{
			return;
		}
		if (CheckChatMsgInput(inputText))
		{
			if (inputText.Length > 100)
			{
				inputText = inputText.Substring(0, 100);
			}
			StartCoroutine(HttpReqeustProcess_GuildPostChat(inputText));
			// The field is cleared right away, before the post coroutine finishes.
			chatMsgInput.text = string.Empty;
			return;
		}
		ScrambleDialogUtil.ShowCommonDialog_Simple("チャット入力", "NGワードが検出されました", "閉じる", delegate
		{
			chatMsgInput.text = GetTextNGWordRemoved(inputText);
		});
	}

	/// <summary>
	/// Presses less than 2 seconds apart are ignored; for example, presses at 10.0 and 11.5 run
	/// once, and a third at 12.0 runs again. The guard is cleared so a manual refresh is never
	/// blocked by an unfinished fetch. The broadcast and refresh flags make it fetch directly, show
	/// the loading overlay, and show the no-new-chat dialog.
	/// </summary>
	private void OnClickRefreshChatList()
	{
		if (!(Time.time - OnClickRefreshTime < 2f))
		{
			OnClickRefreshTime = Time.time;
			isProcessingGetRecentChatData = false;
			StartCoroutine(GetRecentChatDataToChatListView(false, true, true));
		}
	}

	private bool CheckChatMsgInput(string inputText)
	{
		return true;
	}

	/// <summary>
	/// Removes every occurrence of each NGWords entry, applying them in array order.
	/// </summary>
	private string GetTextNGWordRemoved(string inputText)
	{
		string text = inputText;
		for (int i = 0; i < NGWords.Length; i++)
		{
			text = text.Replace(NGWords[i], string.Empty);
		}
		return text;
	}

	public override void UpdateView()
	{
		base.UpdateView();
		// Checked because a coroutine cannot be started on an inactive GameObject.
		if (base.gameObject.activeSelf)
		{
			StartCoroutine(UpdateChatViewCR());
		}
	}

	private IEnumerator HttpReqeustProcess_GuildPostChat(string pChatMessage)
	{
		yield return StartCoroutine(Apis.Api_Guild_PostChat(pChatMessage));
		// After the post, one frame passes; a non-empty ChatMyLastPostData is then cleared and
		// triggers a refresh event.
		yield return null;
		MultiDataList chatBoardDatas_userAdd = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ChatMyLastPostData) as MultiDataList;
		if (chatBoardDatas_userAdd != null && chatBoardDatas_userAdd.GetCount() > 0)
		{
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ChatMyLastPostData);
			yield return StartCoroutine(GetRecentChatDataToChatListView());
		}
	}

	/// <summary>
	/// isForceUpdate clears the overlap guard, isByBroadcast allows a real fetch instead of only
	/// posting an event, and isByRefreshButton adds the loading overlay and the no-new-chat dialog.
	/// </summary>
	public IEnumerator GetRecentChatDataToChatListView(bool isForceUpdate = false, bool isByBroadcast = false, bool isByRefreshButton = false)
	{
		if (!isByBroadcast)
		{
			sceneRoot_GuildRef.guildFireBase.PostEvent();
			yield break;
		}
		if (isForceUpdate)
		{
			isProcessingGetRecentChatData = false;
		}
		if (isProcessingGetRecentChatData)
		{
			// Returning here leaves the guard set, because the other run still owns it.
			yield break;
		}
		isProcessingGetRecentChatData = true;
		// Tab index 0 is treated as the chat tab being visible, which decides between updating the
		// list in place and rebuilding the tab view.
		bool isCurrentChatViewNow = sceneRoot_GuildRef.tabView.activeTabIndex == 0;
		MultiDataList chatBoardDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ChatBoardData) as MultiDataList;
		// Finds the lowest and highest board IDs held, skipping null entries. firstId starts from
		// the last element and lastId from 0, so IDs [5, 7, 3] give firstId 3 and lastId 7. An
		// empty pool sends 0 for both.
		int chatBoardDatasCount = chatBoardDatas.GetCount();
		int firstId = 0;
		int lastId = 0;
		if (chatBoardDatasCount > 0)
		{
			GuildBoard lastBoard = chatBoardDatas.GetAtIdx(chatBoardDatasCount - 1) as GuildBoard;
			GuildBoard firstBoard = chatBoardDatas.GetAtIdx(chatBoardDatasCount - 1) as GuildBoard;
			firstId = firstBoard.id;
			for (int i = 0; i < chatBoardDatasCount; i++)
			{
				GuildBoard chatBoardTemp = chatBoardDatas.GetAtIdx(i) as GuildBoard;
				if (chatBoardTemp == null)
				{
					continue;
				}
				if (lastId < chatBoardTemp.id)
				{
					lastBoard = chatBoardTemp;
					lastId = lastBoard.id;
				}
				if (firstId > chatBoardTemp.id)
				{
					firstBoard = chatBoardTemp;
					firstId = firstBoard.id;
				}
			}
		}
		if (isByRefreshButton)
		{
			Menu_NowLoading.Instance.Setup_Connecting();
		}
		yield return StartCoroutine(Apis.Api_Guild_GetRecentChat(lastId, firstId));
		if (isByRefreshButton)
		{
			Menu_NowLoading.Instance.Deactive_Connecting(true);
		}
		UpdateUI_GuildInfo();
		int myUserID = GuildBase.GetMyUserData().id;
		MultiDataList guild_card_requests = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildDonateInfosData) as MultiDataList;
		// If the user has an open card request, the stored PowerupMaterial quantity for the
		// requested card is set to the server's medal_quantity. When no such material is stored
		// locally, the whole material list is reloaded instead.
		GuildDonateData myUserDonate = guild_card_requests.GetData<GuildDonateData>((AbstractData obj) => (obj as GuildDonateData).user_id == myUserID);
		if (myUserDonate != null)
		{
			MultiDataList myCardMaterialDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMaterialData) as MultiDataList;
			UserMaterialData myCardMaterialData = myCardMaterialDatas.GetData<UserMaterialData>((AbstractData obj) => (obj as UserMaterialData).card_id == myUserDonate.user_card.card_id && (obj as UserMaterialData).type == UserMaterialData.eType.PowerupMaterial);
			if (myCardMaterialData != null)
			{
				if (myCardMaterialData.quantity != myUserDonate.medal_quantity)
				{
					myCardMaterialData.quantity = myUserDonate.medal_quantity;
				}
			}
			else
			{
				yield return StartCoroutine(Apis.Api_GetMaterials());
			}
		}
		if (isCurrentChatViewNow)
		{
			// A board counts as expired when its expire_at is non-zero and not later than the
			// local clock; expired boards are hidden only while the chat tab is visible.
			List<GuildBoard> chatBoardDatas_expire = chatBoardDatas.GetDataAll<GuildBoard>((AbstractData obj) => !((obj as GuildBoard).expire_at == 0L || (obj as GuildBoard).expire_at > UnixTime.FromDateTime(DateTime.Now)));
			if (chatBoardDatas_expire != null && chatBoardDatas_expire.Count > 0)
			{
				yield return StartCoroutine(sceneRoot_GuildRef.view_chat.infinityScrollView_chat.OnHiddenListCR(chatBoardDatas_expire.ToArray(), 0.2f, isForceUpdate));
			}
		}
		MultiDataList chatBoardDatas_notShowed = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ChatNotShowedBoardData) as MultiDataList;
		// All unshown boards are appended to ChatBoardData and their pool is emptied. If one of
		// them is the user's own, only the boards from the user's latest post onward count as new;
		// for example, 5 new boards with the own post at index 2 count 3.
		newMessageCount = 0;
		int newBoardCount = 0;
		int myNewBoardIndex = -1;
		if (chatBoardDatas_notShowed != null && chatBoardDatas_notShowed.GetCount() > 0)
		{
			GuildBoard[] newDatas = chatBoardDatas_notShowed.GetDataAll<GuildBoard>();
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ChatBoardData, newDatas);
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ChatNotShowedBoardData);
			newBoardCount = newDatas.Length;
			newMessageCount = newBoardCount;
			for (int j = newBoardCount - 1; j >= 0; j--)
			{
				if (newDatas[j].user_id == myUserID)
				{
					newMessageCount = newBoardCount - j;
					myNewBoardIndex = j;
					break;
				}
			}
			// A visible chat tab gets the boards appended in place; otherwise the tab view is
			// rebuilt with Chat as the last open tab.
			if (isCurrentChatViewNow)
			{
				MultiDataList members = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildMembersData) as MultiDataList;
				sceneRoot_GuildRef.view_chat.infinityScrollView_chat.AddViewDataToList(newDatas, members);
			}
			else
			{
				SceneRoot_Guild_InitData initData = sceneRoot_GuildRef.initData;
				sceneRoot_GuildRef.view_chat.useData_fromGuildCreate = false;
				initData.lastOpenTab = SceneRoot_Guild.TabState.Chat;
				sceneRoot_GuildRef.view_chat.infinityScrollView_chat.isProcessingMoveScrollPos = true;
				sceneRoot_GuildRef.InitTabView(initData, false);
			}
		}
		else if (isByRefreshButton && showDilaog_refreh_noNewChat)
		{
			DialogBase dlg = ScrambleDialogUtil.ShowCommonDialog_Simple(dilaogTitle_refreh_noNewChat, dilaogMessage_refreh_noNewChat, "閉じる");
			yield return new WaitForSeconds(dilaogTime_refreh_noNewChat);
			// The implicit bool check skips closing a dialog that was already destroyed during the
			// wait.
			if (dlg)
			{
				dlg.OnClose();
			}
		}
		yield return null;
		RefeshChatList();
		newMessageObject.gameObject.SetActive(newMessageCount > 0);
		// If the user's own post is the newest, the view jumps to the bottom. Otherwise it scrolls
		// to the pre-merge count plus the post's offset; for example, 20 stored boards and the own
		// post at offset 2 gives index 22.
		if (newBoardCount > 0 && myNewBoardIndex >= 0)
		{
			if (myNewBoardIndex == newBoardCount - 1)
			{
				OnClickNewMessage();
			}
			else
			{
				myNewBoardIndex = chatBoardDatasCount + myNewBoardIndex;
				MoveToAssignIndex(myNewBoardIndex);
			}
		}
		// Only this line, the force flag and the refresh button release the guard, so a run that
		// stops before here blocks later broadcast fetches until one of those runs.
		isProcessingGetRecentChatData = false;
	}

	[ContextMenu("RefeshChatList")]
	public void RefeshChatList()
	{
		infinityScrollView_chat.RefreshVisibleListItems();
	}

	public void HttpRequest_PostCardRequest(CardView cardView)
	{
		StartCoroutine(HttpRequest_PostCardRequest_CR(cardView));
	}

	public IEnumerator HttpRequest_PostCardRequest_CR(CardView cardView)
	{
		int cardmasterID = cardView.cardMasterData.id;
		int userCardID = cardView.userCardData.id;
		// The request enumerator is yielded directly and runs nested. A non-empty
		// ChatMyCardRequestData then triggers a refresh event.
		yield return Apis.Api_Guild_PostCardRequest(userCardID);
		SingleDataList cardRequestData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ChatMyCardRequestData) as SingleDataList;
		if (cardRequestData != null && cardRequestData.GetCount() > 0)
		{
			yield return StartCoroutine(GetRecentChatDataToChatListView());
		}
	}

	private bool IsEnableDonate()
	{
		// The check is strictly greater than. With the default interval of 2, a request at 10.0
		// blocks the next until Time.time passes 12.0. Because the static starts at 0, the first
		// request also waits until Time.time passes the interval.
		return Time.time - lastCardRquestTime > CardRequestTimeInterval;
	}

	private void OnDestroy()
	{
		// Only the cached sprite references are dropped; nothing is unloaded here.
		charaImageBattleDict.Clear();
	}
}
