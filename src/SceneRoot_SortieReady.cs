/*
 * Runs a pre-battle screen. OnSetArg keeps the scene argument dictionary and maps its "battleType"
 * string to eBattleType. Init then starts the BGM, hands that dictionary and type to the upper
 * plate, deck selector and under plate, and wires their buttons back to handlers in this class.
 * Sortie branches on the type: quest types run QuestStart, which calls a start API and may pass
 * through a scenario scene before InGame, while battle types write deck choices into m_Arg and
 * move to Battle/Matching. Both paths first wait for a maintenance check that answers through a
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Game.SortieReady.Top;
using Scramble.Game.SelectDeck;
using Scramble.InGame.Util;
using Scramble.Lib.Api;

/// <summary>
/// 出撃準備画面
/// </summary>
public class SceneRoot_SortieReady : AbstractSceneRoot
{
	/// <summary>
	/// Keeps its default value 0 (SingleQuest) when "battleType" is missing or matches none of the
	/// strings in OnSetArg, so every switch then treats the scene as a story quest.
	/// </summary>
	private eBattleType m_eBattleType;
	/// <summary>
	/// Kept by reference, so keys written later ("deck", "staticDeck", "shortCutTarget", "btlMode")
	/// change the caller's dictionary and reach the next scene.
	/// </summary>
	private Dictionary<string, object> m_Arg;
	[SerializeField]
	private SortieReadyTop m_UpperPlate;
	[SerializeField]
	private DeckSelectPlate m_DeckSelect;
	[SerializeField]
	private UnderPlate m_UnderPlate;
	[SerializeField]
	private MenuParts_TreasureOpen m_treasureOpenPopup;
	/// <summary>
	/// Set only for the three quest types in SetTipsData; stays 0 for battle types.
	/// </summary>
	private int m_PlayTipsId;
	/// <summary>
	/// Fixed deck currently chosen, or null if none; SelectedStaticDeckId reports null as 0.
	/// </summary>
	private StaticDeckData m_staticDeckData;
	/// <summary>
	/// Candidate fixed decks from the "staticDecks" argument; null when that key was absent.
	/// </summary>
	private StaticDeckData[] m_staticDecks;
	/// <summary>
	/// Set before the treasure box coroutine starts, so taps while it is true are ignored.
	/// </summary>
	private bool m_nowTreasureBoxOpenAnimation;

	/// <summary>
	/// These accessors index m_Arg directly, so a missing key throws KeyNotFoundException and a
	/// value of another type throws InvalidCastException; use each one only for the battle type
	/// that supplies its key.
	/// </summary>
	private string SceneArgBattleMode {
		get { return (string)m_Arg["btlMode"]; }
	}

	private QuestMasterData SceneArgQuestData {
		get { return (QuestMasterData)m_Arg["questData"]; }
	}

	private QuestDetailMasterData SceneArgQuestDetailData {
		get { return (QuestDetailMasterData)m_Arg["questDetailData"]; }
	}

	private EventQuestMasterData SceneArgEventQuestData {
		get { return (EventQuestMasterData)m_Arg["eventQuestData"]; }
	}

	private EventQuestDetailMasterData SceneArgEventQuestDetailData {
		get { return (EventQuestDetailMasterData)m_Arg["eventQuestDetailData"]; }
	}

	private SubQuestMasterData SceneArgSubQuestData {
		get { return (SubQuestMasterData)m_Arg["subQuestData"]; }
	}

	private SubQuestDetailMasterData SceneArgSubQuestDetailData {
		get { return (SubQuestDetailMasterData)m_Arg["subQuestDetailData"]; }
	}

	/// <summary>
	/// Unboxes "eventType"; SetTournamentBattleArg stores this enum's name as "btlMode".
	/// </summary>
	private BattleMasterData.eEventType SceneArgEventType {
		get { return (BattleMasterData.eEventType)m_Arg["eventType"]; }
	}

	/// <summary>
	/// 0 stands for no fixed deck and is sent as is to the sub quest and event quest start APIs.
	/// </summary>
	private int SelectedStaticDeckId {
		get { return m_staticDeckData != null ? m_staticDeckData.static_deck_id : 0; }
	}

	/// <summary>
	/// Init later reads the m_Arg and m_eBattleType set here.
	/// </summary>
	protected override void OnSetArg (Dictionary<string, object> arg) {
		base.OnSetArg ( arg );
		m_Arg = arg;
		object value = null;
		if ( arg.TryGetValue ( "battleType", out value ) ) {
			// Rate battles are promoted to PromotionBattle here when the arena status is
			// Promotion; no later code rechecks the status.
			if ( (string)value == "rateBattle" ) {
				m_eBattleType = eBattleType.RateBattle;
				ArenaStatusData arenaStatus = ArenaStatusData.GetData ();
				if ( arenaStatus.arena_status_enum == ArenaStatusData.eArenaStatus.Promotion ) {
					m_eBattleType = eBattleType.PromotionBattle;
				}
			} else if ( (string)value == "guildEvent" ) {
				m_eBattleType = eBattleType.GuildEventBattle;
			} else if ( (string)value == "eventBattle" ) {
				m_eBattleType = eBattleType.EventBattle;
			} else if ( (string)value == "coliseumBattle" ) {
				m_eBattleType = eBattleType.ColiseumBattle;
			} else if ( (string)value == "storyQuest" ) {
				m_eBattleType = eBattleType.SingleQuest;
			} else if ( (string)value == "subQuest" ) {
				m_eBattleType = eBattleType.SubQuest;
			} else if ( (string)value == "eventQuest" ) {
				m_eBattleType = eBattleType.EventQuest;
			}
		}
		// When the key is absent, m_staticDecks stays null and StaticDeckSetup skips fixed-deck
		// selection.
		if ( arg.TryGetValue ( "staticDecks", out value ) ) {
			m_staticDecks = (StaticDeckData[])value;
		}
	}

	/// <summary>
	/// Init is a coroutine so it can wait a frame after starting the BGM.
	/// </summary>
	protected override void OnInit () {
		StartCoroutine ( Init () );
	}

	/// <summary>
	/// Sets isLoop on the coliseum increment SE resource before passing it to Stop.
	/// </summary>
	protected override IEnumerator OnTerm () {
		SoundResource res = SoundNameList.GetResource ( SoundNameList.SE.COLISEUM_INCREMENT );
		res.isLoop = true;
		SoundSystem.instance.Stop ( res, true, 0f );
		yield return null;
	}

	private IEnumerator Init () {
		SoundNameList.Load ( SoundNameList.BGM.OUTGAME_BGM_03_SET_FORMATION, false );
		SoundSystem.instance.Play ( SoundNameList.GetResource ( SoundNameList.BGM.OUTGAME_BGM_03_SET_FORMATION ), null, 0f );
		// The plates are set up one frame after the BGM starts playing.
		yield return null;
		m_UpperPlate.Setup ( m_Arg, m_eBattleType );
		// Removed after the upper plate has read m_Arg but before the deck selector and under
		// plate see it; since m_Arg is shared, the key also no longer reaches later scenes.
		if ( m_Arg.ContainsKey ( "winCode" ) ) {
			m_Arg.Remove ( "winCode" );
		}
		m_DeckSelect.Setup ( m_Arg, m_eBattleType, OnDeckChange, OnStaticDeckChange );
		m_UnderPlate.Setup ( m_Arg, m_eBattleType );
		// Callback order: sortie, back, tips, coliseum start, treasure box open.
		m_UnderPlate.SetButtonCallBack ( OnClickSortie, OnClickBackButton, OnClickTips, OnClickColiseumStartButton, OnClickTreasureBoxOpenButton );
		SetTipsData ();
		// Runs after the deck selector's Setup, so a saved fixed deck is applied after the plate
		// has been initialised.
		StaticDeckSetup ();
		Menu_Header.Instance.SetActive ( true, true );
		Menu_Footer.Instance.SetActive ( true, TickerNameList.TickerArea.NONE, true );
		Menu_Footer.Instance.SetCurrentButton ( Menu_Footer.eButton.MAX );
		Menu_NowLoading.Instance.Deactive ( true );
		FadeManager.Instance.FadeIn ( -1f, null );
	}

	/// <summary>
	/// Shows the deck selector's error text in place of starting when the current deck is invalid.
	/// </summary>
	private void OnClickSortie () {
		if ( !m_DeckSelect.IsDeckError ) {
			ActionSortie ();
		} else {
			AlertMessage.Instance.PlayAlert ( m_DeckSelect.DeckErrorText );
		}
	}

	private void OnClickBackButton () {
		BackScene ();
	}

	private void OnClickTips () {
		// A null result means the tip id has no tips, and the tap does nothing.
		int[] tipsIds = TipsMasterData.GetTipsIDs ( m_PlayTipsId );
		if ( tipsIds == null ) {
			return;
		}
		TutorialTipsManager.Open ( tipsIds );
	}

	/// <summary>
	/// A stone dialog opens only when the first challenge is not free, no tickets are held and
	/// stones are below cost; e.g. cost 5, 3 stones, 0 tickets blocks entry, while holding 1 ticket
	/// lets it proceed.
	/// </summary>
	private void OnClickColiseumStartButton () {
		if ( m_DeckSelect.IsDeckError ) {
			AlertMessage.Instance.PlayAlert ( m_DeckSelect.DeckErrorText );
			return;
		}
		// "mode" carries the event battle id for coliseum entry and for the treasure box.
		int battleId = (int)m_Arg["mode"];
		EventBattleData battleData = EventBattleData.GetWithId ( battleId );
		UserData userData = UserData.GetData ();
		bool isFree = battleData.IsFirstCharengeFree;
		int ticketCount = UserItemData.GetQuantityWithItemId ( battleData.ticket_id );
		if ( !isFree && ticketCount == 0 && userData.vermillion_stone < battleData.cost ) {
			Menu_Header.Instance.OpenStoneDialog ();
			return;
		}
		StartCoroutine ( EnterColiseum ( battleId ) );
	}

	/// <summary>
	/// Once the enter API finishes, OnClickSortie checks the deck error again and continues through
	/// ActionSortie into BattleStart.
	/// </summary>
	private IEnumerator EnterColiseum (int battleId) {
		yield return Apis.Api_EnterColiseum ( battleId );
		OnClickSortie ();
	}

	private void OnClickTreasureBoxOpenButton () {
		if ( m_nowTreasureBoxOpenAnimation ) {
			return;
		}
		m_nowTreasureBoxOpenAnimation = true;
		StartCoroutine ( OpenColiseumTreasureBox () );
	}

	private IEnumerator OpenColiseumTreasureBox () {
		int battleId = (int)m_Arg["mode"];
		EventBattleData battleData = EventBattleData.GetWithId ( battleId );
		UserColiseumData userColiseumData = UserColiseumData.GetWithBattleId ( battleId );
		// The reward tier is chosen from the current win count before the open API call runs.
		BattleEventAchievementRewardData rewardData = BattleEventAchievementRewardData.GetReward ( battleData.event_data.event_reward_id, userColiseumData.win_count );
		yield return Apis.Api_ColiseumOpenTreasureBox ( userColiseumData.id );
		ServerDataPool sPool = ServerDataPool.Instance;
		// Opened box contents are read from the server data pool list that the open API call is
		// expected to fill.
		TreasureBoxData[] treasures = sPool.GetList ( ServerDataPool.eDataType.RewardStaminaBoxOpenData ).GetDataAll<TreasureBoxData> ();
		// Closing the popup fades out and then returns through BackScene.
		m_treasureOpenPopup.Setup ( rewardData.treasure_box_id, treasures, () => {
			FadeManager.Instance.FadeOut ( -1f, BackScene );
		}, false, 0f, false );
	}

	private void OnDeckChange () {
		// Keeps the sortie button enabled only while the selected deck is valid.
		m_UnderPlate.SetSortieButtonEnable ( !m_DeckSelect.IsDeckError );
	}

	private void OnStaticDeckChange (StaticDeckData staticDeckData) {
		// When nothing is chosen yet, the first candidate becomes the default, so a null argument
		// still leaves m_staticDecks[0] selected; e.g. a saved id 12 missing from the list gives
		// null from StaticDeckSetup and keeps the first deck.
		if ( m_staticDeckData == null && m_staticDecks != null && m_staticDecks.Length > 0 ) {
			m_staticDeckData = m_staticDecks[0];
		}
		if ( staticDeckData == null ) {
			return;
		}
		m_staticDeckData = staticDeckData;
	}

	private void ActionSortie () {
		switch ( m_eBattleType ) {
		case eBattleType.SingleQuest:
		case eBattleType.EventQuest:
		case eBattleType.SubQuest:
			StartCoroutine ( QuestStart () );
			break;
		case eBattleType.RateBattle:
		case eBattleType.PromotionBattle:
		case eBattleType.GuildEventBattle:
		case eBattleType.EventBattle:
		case eBattleType.ColiseumBattle:
			StartCoroutine ( BattleStart () );
			break;
		}
	}

	/// <summary>
	/// Quest types return to World/Top with "shortCutTarget" set to the original battleType string;
	/// the other types return to fixed scenes, and the guild scene opens on its event tab.
	/// </summary>
	private void BackScene () {
		switch ( m_eBattleType ) {
		case eBattleType.SingleQuest:
		case eBattleType.EventQuest:
		case eBattleType.SubQuest:
			m_Arg["shortCutTarget"] = m_Arg["battleType"];
			SceneChanger.Instance.Change ( "World/Top", m_Arg );
			break;
		case eBattleType.RateBattle:
		case eBattleType.PromotionBattle:
			SceneChanger.Instance.Change ( "Battle/Top", null );
			break;
		case eBattleType.GuildEventBattle:
			var guildArg = new Dictionary<string, object> ();
			guildArg.Add ( SceneRoot_Guild.SceneArgKey_ActiveTabIndex, (int)SceneRoot_Guild.TabState.Event );
			SceneChanger.Instance.Change ( "Guild", guildArg );
			break;
		case eBattleType.EventBattle:
		case eBattleType.ColiseumBattle:
			SceneChanger.Instance.Change ( "Battle/Tournament", null );
			break;
		}
	}

	/// <summary>
	/// selectNo stays -1 until the maintenance callback fires (at once or from a dialog), and the
	/// loop checks it once per frame; 0 aborts the start.
	/// </summary>
	private IEnumerator QuestStart () {
		int selectNo = -1;
		CheckBattleMaintenance ( no => {
			selectNo = no;
		} );
		while ( selectNo == -1 ) {
			yield return null;
		}
		if ( selectNo == 0 ) {
			yield break;
		}
		// Called before the battle data is built and its deck shuffled.
		InGameRand.StartRandAuto ();
		var sceneArg = new Dictionary<string, object> ();
		int questId = (int)m_Arg["questId"];
		int questDetailId = (int)m_Arg["questDetailId"];
		int fixedUserLevel = 0;
		// fixedUserLevel 0 means the player's own level is used, because CreateQuestBattleData
		// applies the value only when it is above 0.
		if ( m_Arg.ContainsKey ( "fixedUserLevel" ) ) {
			fixedUserLevel = (int)m_Arg["fixedUserLevel"];
		}
		BattleUserData battleData = CreateQuestBattleData ( questId, questDetailId, fixedUserLevel, m_DeckSelect.EnableLevelLimited );
		int deckNo = m_DeckSelect.DeckNo;
		string btlMode = (string)m_Arg["battleType"];
		sceneArg.Add ( "battleUserData", battleData );
		sceneArg.Add ( "deck", deckNo );
		sceneArg.Add ( "btlMode", btlMode );
		// The battle data goes into the server pool before the start API is called.
		ServerDataPool.Instance.AddData ( battleData );
		string scenarioName = string.Empty;
		string epilogueName = string.Empty;
		bool isDispScenario = false;
		bool isAlreadyClear = false;
		TipsMasterData.TipsConditionType tipsType = TipsMasterData.TipsConditionType.MainQuest;
		// Each branch calls its start API and then reads master and user records; a quest counts
		// as cleared when a user record exists and its status is 3, and main quests show the
		// scenario only on Normal difficulty.
		if ( m_eBattleType == eBattleType.SingleQuest ) {
			yield return Apis.Api_QuestStart ( questDetailId, deckNo, 0 );
			QuestMasterData questMasterData = QuestMasterData.GetWithId ( questId );
			QuestDetailMasterData questDetailData = QuestDetailMasterData.GetWithId ( questDetailId );
			UserQuestDetailData userQuestDetailData = UserQuestDetailData.GetWithDetailId ( questDetailId );
			scenarioName = questMasterData.scenario_name_reference;
			epilogueName = questMasterData.epilogue_name_reference;
			isDispScenario = questDetailData.difficulty_enum == QuestDetailMasterData.eDifficulty.Normal;
			isAlreadyClear = userQuestDetailData != null && userQuestDetailData.status == 3;
			tipsType = TipsMasterData.TipsConditionType.MainQuest;
		} else if ( m_eBattleType == eBattleType.SubQuest ) {
			yield return Apis.Api_SubQuestStart ( questId, deckNo, 0, SelectedStaticDeckId );
			SubQuestMasterData subQuestData = SubQuestMasterData.GetWithId ( questId );
			UserSubQuestDetailData userSubQuestData = UserSubQuestDetailData.GetWithQuestId ( questId );
			scenarioName = subQuestData.scenario_name;
			epilogueName = subQuestData.epilogue_name;
			isDispScenario = true;
			isAlreadyClear = userSubQuestData != null && userSubQuestData.status == 3;
			tipsType = TipsMasterData.TipsConditionType.SubQuest;
		} else if ( m_eBattleType == eBattleType.EventQuest ) {
			yield return Apis.Api_EventQuestStart ( questId, deckNo, 0, SelectedStaticDeckId );
			EventQuestMasterData eventQuestData = EventQuestMasterData.GetWithId ( questId );
			UserEventQuestDetailData userEventQuestData = UserEventQuestDetailData.GetWithQuestId ( questId );
			scenarioName = eventQuestData.scenario_name;
			epilogueName = eventQuestData.epilogue_name;
			isDispScenario = true;
			isAlreadyClear = userEventQuestData != null && userEventQuestData.status == 3;
			tipsType = TipsMasterData.TipsConditionType.EventQuest;
		}
		// The sentinel is reset so the same wait loop can be reused for the scenario answer.
		selectNo = -1;
		CheckDispScenario ( isAlreadyClear, isDispScenario, scenarioName, epilogueName, no => {
			selectNo = no;
		} );
		while ( selectNo == -1 ) {
			yield return null;
		}
		// Only 1 means skip; any other answer shows the scenario.
		bool dispScenario = selectNo != 1;
		sceneArg.Add ( "dispScenario", dispScenario );
		SoundSystem.instance.StopGroup ( "bgm", true, 1f );
		// Goes straight to InGame on skip or when there is no prologue name; e.g. an empty
		// scenario name with an epilogue set still asks about the scenario but lands here with
		// dispScenario true.
		if ( !dispScenario || string.IsNullOrEmpty ( scenarioName ) ) {
			SceneChanger.Instance.Change ( "InGame", sceneArg );
			Menu_NowLoading.Instance.Setup_Tips ( TipsMasterData.TipsArea.BeforeQuest, tipsType, questDetailId );
			yield break;
		}
		// "scene" gives the scenario scene its next destination and "filename" the prologue to
		// play.
		sceneArg.Add ( "scene", "InGame" );
		sceneArg.Add ( "filename", scenarioName );
		SceneChanger.Instance.Change ( "ScenarioUtage", sceneArg );
		Menu_NowLoading.Instance.Setup_NowLoading ();
		yield return null;
	}

	/// <summary>
	/// シナリオを表示するかを確認する (0:表示 1:スキップ)
	/// </summary>
	private void CheckDispScenario (bool isClear, bool isDisp, string scenarioName, string epilogueName, Action<int> dispCallback) {
		// && binds tighter than ||, so the answer is skip when display is off or when both names
		// are empty.
		if ( !isDisp || scenarioName == string.Empty && epilogueName == string.Empty ) {
			dispCallback.Invoke ( 1 );
			return;
		}
		// A quest that has not been cleared always shows its scenario without asking.
		if ( !isClear ) {
			dispCallback.Invoke ( 0 );
			return;
		}
		// The chosen dialog index is passed through unchanged as the display answer.
		var dialog = Menu_CommonDialog.CreateInstance.Setup_YesNo ( "シナリオをスキップしますか？", (int no, AbstractDialog obj) => {
			dispCallback.Invoke ( no );
			obj.CloseSelf ();
		}, TextAnchor.MiddleCenter, string.Empty ) as Menu_CommonDialog;
		dialog.SetTitle ( "スキップ確認" );
	}

	/// <summary>
	/// isTournamentRule receives the deck selector's EnableLevelLimited flag; if UserData is null,
	/// the player fields keep their defaults.
	/// </summary>
	private BattleUserData CreateQuestBattleData (int questId, int questDetailId, int fixedUserLevel, bool isTournamentRule) {
		var battleData = new BattleUserData ();
		UserData userData = UserData.GetData ();
		battleData.SetDeck ( m_DeckSelect.NowSelectDeck, isTournamentRule );
		battleData.Shuffle ();
		if ( userData != null ) {
			battleData.level = fixedUserLevel > 0 ? fixedUserLevel : userData.level;
			battleData.name = userData.name;
			battleData.userId = userData.id;
			battleData.exp = userData.exp;
			battleData.iconId = userData.icon_id;
			battleData.isPromotion = userData.is_promotion;
		}
		battleData.questId = questId;
		battleData.questDetailId = questDetailId;
		return battleData;
	}

	/// <summary>
	/// Uses the same maintenance wait as QuestStart, then passes m_Arg itself, with the deck keys
	/// written, to the matching scene.
	/// </summary>
	private IEnumerator BattleStart () {
		int selectNo = -1;
		CheckBattleMaintenance ( no => {
			selectNo = no;
		} );
		while ( selectNo == -1 ) {
			yield return null;
		}
		if ( selectNo == 0 ) {
			yield break;
		}
		switch ( m_eBattleType ) {
		case eBattleType.RateBattle:
		case eBattleType.PromotionBattle:
		case eBattleType.GuildEventBattle:
			SetBattleArg ();
			break;
		case eBattleType.EventBattle:
		case eBattleType.ColiseumBattle:
			SetTournamentBattleArg ();
			break;
		}
		SceneChanger.Instance.Change ( "Battle/Matching", m_Arg );
	}

	/// <summary>
	/// Writes the deck number, the fixed deck id and the fixed deck that the matching scene reads
	/// from m_Arg.
	/// </summary>
	private void SetBattleArg () {
		m_Arg["deck"] = m_DeckSelect.DeckNo;
		m_Arg["staticDeckId"] = SelectedStaticDeckId;
		if ( m_staticDeckData != null ) {
			m_Arg["staticDeck"] = m_staticDeckData;
			string key = GetSelectedStaticDeckKey ();
			if ( key != string.Empty ) {
				StaticDeckData.SaveSelectedStaticDeckId ( key, m_staticDeckData.static_deck_id );
			}
		}
	}

	/// <summary>
	/// Same as SetBattleArg, and also replaces "btlMode" with the event type name.
	/// </summary>
	private void SetTournamentBattleArg () {
		m_Arg["deck"] = m_DeckSelect.DeckNo;
		m_Arg["staticDeckId"] = SelectedStaticDeckId;
		m_Arg["btlMode"] = SceneArgEventType.ToString ();
		if ( m_staticDeckData != null ) {
			m_Arg["staticDeck"] = m_staticDeckData;
			string key = GetSelectedStaticDeckKey ();
			if ( key != string.Empty ) {
				StaticDeckData.SaveSelectedStaticDeckId ( key, m_staticDeckData.static_deck_id );
			}
		}
	}

	/// <summary>
	/// メンテナンス予定を確認する (0:中止 1:続行)
	/// </summary>
	private void CheckBattleMaintenance (Action<int> callback) {
		// Only the maintenance with the earliest started_at is considered, and minute counts are
		// truncated toward zero.
		BattleMaintenanceData[] maintenances = BattleMaintenanceData.GetDataAll ();
		if ( maintenances == null || maintenances.Length == 0 ) {
			callback.Invoke ( 1 );
			return;
		}
		BattleMaintenanceData maintenance = maintenances.OrderBy ( item => item.started_at ).First ();
		TimeSpan startLeft = RealTimeManager.LeftTimeSpan ( (ulong)maintenance.started_at );
		int startMinutes = (int)startLeft.TotalMinutes;
		TimeSpan finishLeft = RealTimeManager.LeftTimeSpan ( (ulong)maintenance.finished_at );
		int finishMinutes = (int)finishLeft.TotalMinutes;
		TimeSpan alertLeft = RealTimeManager.LeftTimeSpan ( (ulong)maintenance.alerted_at );
		int alertMinutes = (int)alertLeft.TotalMinutes;
		// The player can continue while the alert time is still ahead or the maintenance has
		// already finished.
		if ( 0 <= alertMinutes ) {
			callback.Invoke ( 1 );
			return;
		}
		if ( finishMinutes < 0 ) {
			callback.Invoke ( 1 );
			return;
		}
		// When maintenance has started, a dialog leads to Title and the callback is not invoked,
		// so a waiting caller keeps polling.
		if ( startMinutes < 0 ) {
			var startedDialog = Menu_CommonDialog.CreateInstance.Setup_Return ( "メンテナンスが開始されました。", (AbstractDialog obj) => {
				obj.CloseSelf ();
				SceneChanger.Instance.Change ( "Title", null );
			}, TextAnchor.MiddleCenter, string.Empty ) as Menu_CommonDialog;
			startedDialog.SetTitle ( "注意" );
			return;
		}
		// Rounds the minutes up for display; e.g. 4.7 minutes left truncates to 4 and shows 5,
		// inserted into description_disp as {0}.
		int dispMinutes = startMinutes + 1;
		string title = maintenance.title_disp;
		string description = string.Format ( maintenance.description_disp, dispMinutes );
		// The Yes/No index goes straight to the caller, where 0 aborts.
		var dialog = Menu_CommonDialog.CreateInstance.Setup_YesNo ( description, (int no, AbstractDialog obj) => {
			callback.Invoke ( no );
			obj.CloseSelf ();
		}, TextAnchor.MiddleCenter, string.Empty ) as Menu_CommonDialog;
		dialog.SetTitle ( title );
	}

	/// <summary>
	/// Builds the type name, "-" and the quest id or event battle id; other types get an empty key,
	/// and a "battleMasterData" that is not an EventBattleData makes the id lookup throw.
	/// </summary>
	private string GetSelectedStaticDeckKey () {
		string key = string.Empty;
		switch ( m_eBattleType ) {
		case eBattleType.SingleQuest:
		case eBattleType.EventQuest:
		case eBattleType.SubQuest:
			key = m_eBattleType.ToString () + "-" + m_Arg["questId"];
			break;
		case eBattleType.EventBattle:
		case eBattleType.ColiseumBattle:
			EventBattleData battleData = m_Arg["battleMasterData"] as EventBattleData;
			key = m_eBattleType.ToString () + "-" + battleData.id;
			break;
		}
		return key;
	}

	private void StaticDeckSetup () {
		// The saved id is looked up even when the key is empty; a match is searched for only when
		// candidates exist.
		int staticDeckId = StaticDeckData.GetSelectedStaticDeckId ( GetSelectedStaticDeckKey () );
		if ( m_staticDecks != null && m_staticDecks.Length > 0 ) {
			StaticDeckData selected = m_staticDecks.FirstOrDefault ( f => f.static_deck_id == staticDeckId );
			OnStaticDeckChange ( selected );
		}
	}

	private void SetTipsData () {
		// The tips button is shown only when the quest's tip id has tips; battle types always hide
		// it.
		switch ( m_eBattleType ) {
		case eBattleType.SingleQuest:
			m_PlayTipsId = SceneArgQuestDetailData.tip_id;
			m_UnderPlate.SetTipsButtonActive ( TipsMasterData.GetTipsIDs ( m_PlayTipsId ) != null );
			break;
		case eBattleType.EventQuest:
			m_PlayTipsId = SceneArgEventQuestDetailData.tip_id;
			m_UnderPlate.SetTipsButtonActive ( TipsMasterData.GetTipsIDs ( m_PlayTipsId ) != null );
			break;
		case eBattleType.SubQuest:
			m_PlayTipsId = SceneArgSubQuestDetailData.tip_id;
			m_UnderPlate.SetTipsButtonActive ( TipsMasterData.GetTipsIDs ( m_PlayTipsId ) != null );
			break;
		case eBattleType.RateBattle:
		case eBattleType.PromotionBattle:
		case eBattleType.GuildEventBattle:
		case eBattleType.EventBattle:
		case eBattleType.ColiseumBattle:
		default:
			m_UnderPlate.SetTipsButtonActive ( false );
			break;
		}
	}

	/// <summary>
	/// The values are explicit; any type not listed falls into the default branch of SetTipsData.
	/// </summary>
	public enum eBattleType
	{
		SingleQuest = 0,
		EventQuest = 1,
		SubQuest = 2,
		RateBattle = 3,
		PromotionBattle = 4,
		GuildEventBattle = 5,
		EventBattle = 6,
		ColiseumBattle = 7,
	}
}
