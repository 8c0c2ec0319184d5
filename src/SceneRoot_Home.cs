/*
 * Runs the home screen as a coroutine-driven state machine. OnInit preloads sounds and shows the
 * header and footer. It then fills a table that maps each eState to a coroutine and starts
 * GameFlow. GameFlow fetches user data and then runs the coroutine for the current m_state again
 * and again, until m_state becomes MAX. Each state coroutine opens a menu or dialog, or changes
 * scene, then polls while m_state still names it, and hands control back by writing a new m_state,
 * usually HomeTop. Home button clicks, footer clicks and close callbacks write the shared fields
 * these loops poll, and scene arguments from OnSetArg can redirect the first state or force the
 * replay views.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Device;

using Scramble.Game.Home;
using Scramble.Game.Master;

using Scramble.Lib.Api;
using Scramble.Lib.Device;

using Scramble.Game.Home.Gift;
using Scramble.Game.Home.Trophy;
using Scramble.Lib;
using Scramble.Game.Sound;
using Scramble.Game.Common;

public class SceneRoot_Home : AbstractSceneRoot
{
	/// <summary>
	/// Each value except MAX indexes m_stateFuncs. MAX sizes that array, and writing MAX to m_state
	/// ends GameFlow's loop.
	/// </summary>
	enum eState
	{
		Init,
		HomeTop,

		Battle,
		Info,
		GiftBox,
		Trophy,
		HomeMenu,
		BackBattle,
		LordSetup,
		BingoMission,
		Ranking,
		ArenaView,
		ItemList,
		Option,
		Help,
		Official,
		SeasonRankReward,
		Tournament,
		Friend,
		BestBattle,
		Replay,
		Quest,
		ForceInfo,

		MAX
	}
	
	/// <summary>
	/// Static, so its value carries over to the next home scene. It starts true and is cleared the
	/// first time State_Init fetches trophy data outside the tutorial. GameFlow uses it to reset
	/// temporarily hidden information only on that first entry.
	/// </summary>
	static bool m_isFirstAccess = true;

	[SerializeField]
	Menu_Home m_menuHome;

	[SerializeField]
	Menu_GiftBox m_menuGiftBox;

	[SerializeField]
	Menu_Trophy m_menuTrophy;

	[SerializeField]
	Menu_Info m_menuInfo;

	[SerializeField]
	bool IsViewInfoInEditor;

	[SerializeField]
	Animator m_homeAnimator;

	[SerializeField]
	BannerSpace m_bannerSpace;

	[SerializeField]
	MenuParts_EventButton m_eventButton;

	[SerializeField]
	Scramble.Game.Home.StoryView.StoryViewController m_storyView;

	[SerializeField]
	Menu_LordSelect m_LordSelect;

	[SerializeField]
	Transform m_LordModelTrans;

	[SerializeField]
	LoginBonus m_LoginBonus;
	
	[SerializeField]
	BingoMission m_BingoMission;

	[SerializeField]
	Scramble.Game.Home.ArenaView.Menu_ArenaView m_arenaView = null;
	
	[SerializeField]
	Menu_SeasonResetReward m_SeasonResetReward;

	[SerializeField]
	Scramble.Game.Home.Friend.Menu_Friend m_menuFriend;

	[SerializeField]
	Dialog_WorldReplay m_menuChannel;

	[SerializeField]
	Dialog_Replay m_menuReplay;


	[SerializeField]
	Menu_Other m_menuOther;

	/// <summary>
	/// Write-only setter, so other code can turn the first-access fetches and reset back on before
	/// the home scene is entered again.
	/// </summary>
	public static bool IsFirstAccess
	{
		set
		{
			m_isFirstAccess = value;
		}
	}

	/// <summary>
	/// MAX means no pending click. The Menu_Home callback stores the clicked button, and
	/// State_HomeTop reads it and resets it to MAX.
	/// </summary>
	Menu_Home.eButton m_lastClickHomeButton = Menu_Home.eButton.MAX;
	/// <summary>
	/// Filled in OnInit. GameFlow calls the entry for m_state, so a state without an entry would
	/// throw a NullReferenceException when it is invoked.
	/// </summary>
	System.Func<IEnumerator>[] m_stateFuncs = null;
	eState m_state = eState.Init;
	/// <summary>
	/// The last footer state seen by Update, so the In/Out triggers fire only when that state
	/// changes.
	/// </summary>
	bool m_isActiveFooter = false;

	/// <summary>
	/// Battle mode taken from the scene arguments and passed as "mode" by GotoBattleDeck. It stays
	/// 0 if no argument supplied one.
	/// </summary>
	int m_lastSelectBattleID = 0;
	
	/// <summary>
	/// Kept so State_Init can apply the shortcut target after setup has finished.
	/// </summary>
	Dictionary<string, object> m_sceneArg = null;
	
	/// <summary>
	/// True once the login bonus dialog closes, or when no dialog is shown. State_HomeTop waits on
	/// it before moving to another state or starting the tutorial.
	/// </summary>
	bool m_isEndLoginBonus = false;

	/// <summary>
	/// Stops State_OtherMenu from opening the menu a second time while it is already open.
	/// </summary>
	bool isMenuOpen = false;

	/// <summary>
	/// Set once trophy data has been fetched in this scene, so the trophy and bingo states skip
	/// fetching it again.
	/// </summary>
	bool m_isGetTrophyed = false;

	/// <summary>
	/// Makes the bingo sheet open automatically at most once per scene instance.
	/// </summary>
	bool m_AutoBingoOpened = false;

	/// <summary>
	/// Set from the "isReplay" scene argument. GameFlow forces the Replay state after every state
	/// while it is set, and State_Replay clears it once the dialog is open.
	/// </summary>
	bool m_isOpenReplay = false;

	/// <summary>
	/// Like m_isOpenReplay, but for the BestBattle state and the "isBestBattle" argument.
	/// </summary>
	bool m_isOpenBestBattle = false;

	ForceInformation m_forceInformation = null;

	public bool m_DbgSeasonReset;

	/// <summary>
	/// The state table is filled before GameFlow starts. StartCoroutine runs GameFlow straight away
	/// up to its first yield, and from then on GameFlow indexes the table by m_state.
	/// </summary>
	protected override void OnInit()
	{
		SoundNameList.Load(SoundNameList.BGM.OUTGAME_BGM_02_HOME);
		SoundNameList.Load(SoundNameList.SE.DECIDE);
		SoundNameList.Load(SoundNameList.SE.CANCEL);
		SoundNameList.Load(SoundNameList.SE.FLICK);

		Menu_Header.Instance.SetActive(true, true);
		Menu_Footer.Instance.SetActive(true, TickerNameList.TickerArea.NONE, true);
		Menu_Footer.Instance.SetCurrentButton(Menu_Footer.eButton.Home);

		this.m_stateFuncs = new System.Func<IEnumerator>[(int)eState.MAX];
		this.m_stateFuncs[(int)eState.Init] = State_Init;
		this.m_stateFuncs[(int)eState.Battle] = State_Battle;
		this.m_stateFuncs[(int)eState.HomeTop] = State_HomeTop;
		this.m_stateFuncs[(int)eState.Info] = State_Info;
		this.m_stateFuncs[(int)eState.GiftBox] = State_GiftBox;
		this.m_stateFuncs[(int)eState.Trophy] = State_Trophy;
		this.m_stateFuncs[(int)eState.HomeMenu] = State_OtherMenu;
		this.m_stateFuncs[(int)eState.BackBattle] = State_BackBattle;
		this.m_stateFuncs[(int)eState.LordSetup] = State_LordSetup;
		this.m_stateFuncs[(int)eState.BingoMission] = State_BingoMission;
		this.m_stateFuncs[(int)eState.Ranking] = State_Ranking;
		this.m_stateFuncs[(int)eState.ArenaView] = State_ArenaView;
		this.m_stateFuncs[(int)eState.ItemList] = State_ItemList;
		this.m_stateFuncs[(int)eState.Option] = State_Option;
		this.m_stateFuncs[(int)eState.Help] = State_Help;
		this.m_stateFuncs[(int)eState.Official] = State_Official;
		this.m_stateFuncs[(int)eState.SeasonRankReward] = State_SeasonRankReward;
		this.m_stateFuncs[(int)eState.Tournament] = State_Tournament;
		this.m_stateFuncs[(int)eState.Friend] = State_Friend;
		this.m_stateFuncs[(int)eState.BestBattle] = State_BestBattle;
		this.m_stateFuncs[(int)eState.Replay] = State_Replay;
		this.m_stateFuncs[(int)eState.Quest] = State_Quest;
		this.m_stateFuncs[(int)eState.ForceInfo] = State_ForceInfo;

		// Routes the device back key through OnClickBack. That closes an open trophy or gift box
		// menu, or otherwise returns to the Title scene.
		DeviceKeyListener.instance.onClickReturn = () => {
			this.OnClickBack();
		};

		StartCoroutine(GameFlow());

		StartCoroutine(ClearMemory());

		// Removing the handler before adding it keeps a single subscription when the home scene is
		// created again.
		QualitySettings.OnQualitySettingChanged -= OnQualitySettingChanged;
		QualitySettings.OnQualitySettingChanged += OnQualitySettingChanged;
		OptionSettings.SetImageQuality();
	}

	/// <summary>
	/// Clears cached asset bundles and waits one frame. It then polls each frame until
	/// Resources.UnloadUnusedAssets finishes, and only after that forces a garbage collection, so
	/// the objects just released can be collected.
	/// </summary>
	IEnumerator ClearMemory()
	{
		Norberex.BaseSystem.AB.AssetManager.Instance.ClearCacheAssets();
		yield return null;

		AsyncOperation async = Resources.UnloadUnusedAssets();
		while (!async.isDone)
			yield return null;

		System.GC.Collect();
	}

	/// <summary>
	/// Clears the back-key handler so it no longer calls into this scene, stops the footer ticker
	/// and prepares the loading screen for the next scene.
	/// </summary>
	protected override IEnumerator OnTerm()
	{
		DeviceKeyListener.instance.onClickReturn = null;
		Menu_Footer.Instance.StopTicker();
		Menu_NowLoading.Instance.Setup_NowLoading();
		yield break;
	}

	/// <summary>
	/// Stores the arguments for State_Init. The replay and best-battle flags are reset only when
	/// arg is not null; a null arg returns early and both flags keep their earlier values. Values
	/// of another type make the casts throw. For example, {"isReplay": true} makes GameFlow switch
	/// to Replay once Init has finished.
	/// </summary>
	protected override void OnSetArg(Dictionary<string, object> arg)
	{
		base.OnSetArg(arg);
		
		m_sceneArg = arg;
		
		if (arg == null)
		{
			return;
		}
		
		if (arg.ContainsKey("battleMode"))
		{
			m_lastSelectBattleID = (int)arg["battleMode"];
		}

		m_isOpenReplay = false;
		if (arg.ContainsKey("isReplay"))
		{
			m_isOpenReplay = (bool)arg["isReplay"];
		}

		m_isOpenBestBattle = false;
		if (arg.ContainsKey("isBestBattle"))
		{
			m_isOpenBestBattle = (bool)arg["isBestBattle"];
		}
	}
	
	/// <summary>
	/// Closes the home menu at once, then changes to SortieReady with the stored battle mode.
	/// </summary>
	void GotoBattleDeck()
	{
		var sceneArg = new Dictionary<string, object>(2);
		sceneArg.Add("mode", this.m_lastSelectBattleID);
		
		m_menuHome.CloseImmediate();
		SceneChanger.Instance.Change("SortieReady", sceneArg);
	}

	/// <summary>
	/// The base class gets the first chance to handle back. If it does not, CheckClose is started
	/// and true is returned in every case, so the back key is always consumed here.
	/// </summary>
	protected override bool OnClickBack()
	{
		if (base.OnClickBack())
		{
			return true;
		}

		StartCoroutine(CheckClose());
		return true;
	}

	/// <summary>
	/// Only Trophy and GiftBox have a child menu that back can close. If one is open, its Close is
	/// awaited and the state returns to HomeTop only when the menu reports isClose. In every other
	/// state, HomeTop included, back leaves the scene for Title.
	/// </summary>
	IEnumerator CheckClose()
	{
		Menu_AbstractHomeChild obj = null;
		switch (m_state)
		{
		case eState.Trophy:
			obj = m_menuTrophy;
			break;

		case eState.GiftBox:
			obj = m_menuGiftBox;
			break;
		}

		if (m_state != eState.HomeTop && obj != null)
		{
			yield return obj.Close();
			if (obj.isClose)
				m_state = eState.HomeTop;
			yield break;
		}

		m_menuHome.CloseImmediate();

		var sceneArg = new Dictionary<string, object>(1);
		sceneArg.Add("isNotFoundUser", false);

		SceneChanger.Instance.Change("Title", sceneArg);
	}

	IEnumerator GameFlow()
	{
		yield return Apis.Api_GetUserInfo();
		yield return Apis.Api_MissionCompletedCount();

		// Forced information is fetched only when the previous scene was Download. The
		// ForceInformation object is created in every case.
		if (SceneChanger.Instance.PrevActiveScene == "Download")
		{
			yield return Apis.Api_ForceInformationGet();
		}

		m_forceInformation = new ForceInformation();
		if (m_isFirstAccess)
		{
			m_forceInformation.ResetTemporaryView();	// 初回起動時のみ一時非表示をリセット
		}

		// The birthday is requested only when no local value is stored. A non-empty reply, read
		// from index 0 of the pool list filled by Api_GetBirthday, is saved so later entries skip
		// the request.
		DeviceManager.LoadBirthDayData();
		if (string.IsNullOrEmpty(DeviceManager.birthdayData.m_birthday))
		{
			yield return Apis.Api_GetBirthday();
			BirthdayData birthday =  ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserBirthdayData).GetAtIdx(0) as BirthdayData;
			if (!string.IsNullOrEmpty(birthday.birthday))
			{
				DeviceManager.birthdayData.m_birthday = birthday.birthday;
				DeviceManager.SaveBirthDayData();
			}
		}

		Menu_Footer.Instance.UpdateAttentionBadge();

		// Each pass runs one state's coroutine to completion, and the m_state it leaves behind
		// picks the next pass. The replay and best-battle flags then override that choice, and
		// BestBattle is checked second, so it wins when both are set. One frame is yielded between
		// states.
		m_state = eState.Init;
		for (;;)
		{
			yield return this.m_stateFuncs[(int)this.m_state]();

			if(m_isOpenReplay)
			{
				m_state = eState.Replay;
				m_menuHome.SetupArenaInfo();
			}
			if(m_isOpenBestBattle)
			{
				m_state = eState.BestBattle;
				m_menuHome.SetupArenaInfo();
			}

			if (m_state == eState.MAX)
				break;

			yield return null;
		}
	}

	/// <summary>
	/// Returns true whenever a "shortCutTarget" key exists, even if its value matches no case.
	/// Callers then skip hiding the loading screen. The "info" and "storyView" cases hide it here.
	/// "storyView" opens the story view without changing m_state, so the state set before the call
	/// stays.
	/// </summary>
	bool SetStateBySceneArgCore(Dictionary<string, object> sceneArgs) 
	{
		object shortCutTarget = System.String.Empty;
		if (null != sceneArgs && sceneArgs.TryGetValue("shortCutTarget", out shortCutTarget)) {
			switch ((string)shortCutTarget) {
			case "backBattle":
				m_state = eState.BackBattle;
				break;
			case "battleTop":
				m_state = eState.Battle;
				break;
			case "info":
				m_state = eState.Info;
				Menu_NowLoading.Instance.Deactive();
				break;
			case "storyView":
			{
				// The id and position are unboxed into the types that StoryViewController.Entry
				// takes.
				object storyViewId = -1;
				sceneArgs.TryGetValue("storyViewId", out storyViewId);
				object storyViewPosition;
				sceneArgs.TryGetValue("storyViewPosition", out storyViewPosition);
				m_storyView.Entry((int)storyViewId, (Dictionary<Scramble.Game.Home.StoryView.StoryViewModel.StoryHierarchy, Vector2>)storyViewPosition);
				Menu_NowLoading.Instance.Deactive();
				break;
			}
			case "bingo":
				m_state = eState.BingoMission;
				break;
			default:
				break;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Passed as the callback for banners and the event button. When the arguments carry no
	/// shortcut, it hides the loading screen instead.
	/// </summary>
	void SetStateBySceneArg(Dictionary<string, object> sceneArgs)
	{
		if (!SetStateBySceneArgCore(sceneArgs))
		{
			Menu_NowLoading.Instance.Deactive();
		}
	}

	IEnumerator State_Init()
	{
		Menu_Header.Instance.Reload(true);

		m_lastClickHomeButton = Menu_Home.eButton.MAX;
		// The stored click is only read by the polling loop in State_HomeTop. The callback itself
		// never changes m_state.
		m_menuHome.Setup((Menu_Home.eButton clickButton) => {
			m_lastClickHomeButton = clickButton;
		});
		if (TutorialManager.Instance.isTutorialing())
		{
			// 広告を消す。
			m_menuHome.SetBannerView(false);
		}
		else
		{
			// With no bingo data, the banner shows only non-recommend entries and the event button
			// is set up. With bingo data, all banner types are shown and the event button is
			// hidden. ScrollRock stays true until State_HomeTop shows the home top.
			UserBingoMissionData bingomissionData = UserBingoMissionData.GetUserData();
			if( bingomissionData == null)
			{
				yield return m_bannerSpace.Init( SetStateBySceneArg, BannerSpace.DisplayRecommendType.OnlyNotRecommend );
				m_eventButton.Init(SetStateBySceneArg);
			}
			else
			{
				yield return m_bannerSpace.Init( SetStateBySceneArg, BannerSpace.DisplayRecommendType.All );
				m_eventButton.gameObject.SetActive(false);
			}
			m_bannerSpace.ScrollRock = true;
		}
		
		// Runs once per app session: trophies and the mission count are fetched, trophies are
		// marked as loaded, and the static flag is cleared so later home entries skip this step.
		if (m_isFirstAccess && !TutorialManager.Instance.isTutorialing())
		{
			yield return Apis.Api_UserTrophyData();
			yield return Apis.Api_MissionCompletedCount();
			m_isGetTrophyed = true;
			m_isFirstAccess = false;
		}

		UserLordsData userLordData = UserLordsData.GetData();
		// Loads the model of the active lord. SetLordModel does nothing if that id is already
		// shown.
		yield return SetLordModel(userLordData.ActiveLoadData.lord_id);

		// Seconds until the first idle animation, counted down by ActionRandomModelAnimation.
		RandomAnimeTime = Random.Range(5.0f, 20.0f);

		if (!TutorialManager.Instance.isTutorialing())
		{
			LoginBonusData loginbonusData = LoginBonusData.GetNormalLoginBonusData();
			// Parsed as (bonus exists and is_gain) or the LoginBonus debug flag. When either
			// holds, the shop badge is lit and stored locally. m_isEndLoginBonus stays false until
			// the dialog's callback runs, so State_HomeTop waits for it to close.
			if (loginbonusData != null && loginbonusData.is_gain
				|| m_LoginBonus.m_DbgLoginBonus)
			{
				// ショップメニューボタンバッジ更新
				Menu_Footer.Instance.SetBadge(Menu_Footer.eButton.Shop, true);
				DeviceManager.LoadShopBadgeData();
				DeviceManager.shopBadgeData.m_isSoulShopEffect = true;
				DeviceManager.SaveShopBadgeData();
				
				yield return null;
				m_isEndLoginBonus = false;
				m_LoginBonus.Setup(() => {
					m_isEndLoginBonus = true;
				});
				yield return null;
			}
			else
			{
				m_isEndLoginBonus = true;
			}
		}
		else
		{
			m_isEndLoginBonus = true;
		}

		// Resets the footer flag to match the "In" trigger played here, so Update does not fire a
		// second "In".
		m_isActiveFooter = false;
		this.m_homeAnimator.SetTrigger("In");

		// HomeTop is the default and a shortcut may replace it. The loading screen is hidden here
		// only when there is no shortcut and no forced replay or best battle. The two forced
		// states hide it themselves once their dialog is open.
		m_state = eState.HomeTop;
		if (!SetStateBySceneArgCore(m_sceneArg) && !m_isOpenBestBattle && !m_isOpenReplay)
		{
			Menu_NowLoading.Instance.Deactive();
		}

		// Forced replay or best battle skips State_HomeTop, which is where UpdateInfo normally
		// runs, so the home data is refreshed here instead.
		if(m_isOpenBestBattle || m_isOpenReplay)
		{
			UpdateInfo();
		}
	}

	/// <summary>
	/// Clears the gift, trophy and info badges and refreshes the arena and daily mission data. The
	/// event button is set up again only when SetBingoMissionData returns false.
	/// </summary>
	void UpdateInfo()
	{
		// バッジ消去
		m_menuHome.SetBadgeCount(Menu_Home.eButton.Gift, 0);
		m_menuHome.SetBadgeCount(Menu_Home.eButton.Trophy, 0);
		m_menuHome.SetBadgeCount(Menu_Home.eButton.Info, 0);
		m_menuHome.SetupArenaInfo();
		if( !m_menuHome.SetBingoMissionData()){
			m_eventButton.Init(SetStateBySceneArg);
		}
		m_menuHome.SetDailyMissionData();
	}

	/// <summary>
	/// Picks an automatic state in priority order: the bingo sheet (once per scene), then the
	/// season reward if bingo was not chosen, then forced information only if the state is still
	/// HomeTop. Each waits for the login bonus to end first. After that the button polling loop
	/// runs.
	/// </summary>
	IEnumerator State_HomeTop()
	{
		// ビンゴ中のたまごがあるかどうか
		if (m_menuHome.CheckBingoSheet() && !m_AutoBingoOpened) {
			while (!m_isEndLoginBonus)
			{
				yield return null;
			}
			m_state = eState.BingoMission;
			m_AutoBingoOpened = true;

			// Shows the connecting indicator while the home tutorial is unfinished and trophies
			// are not yet loaded. State_BingoMission hides it after fetching them.
			if( !TutorialManager.Instance.IsEndFirstTutorial(TutorialManager.eTips.HOME) && !m_isGetTrophyed)
			{
				Menu_NowLoading.Instance.Setup_Connecting();
			}
		}

		// シーズンリセット中なら、報酬獲得ダイアログ表示
		if (m_state != eState.BingoMission && UserData.is_season_reset)
		{
			m_DbgSeasonReset = false;

			while (!m_isEndLoginBonus)
				yield return null;

			m_state = eState.SeasonRankReward;
		}

		// お知らせ表示するかどうか
		if (m_state == eState.HomeTop && m_forceInformation.ExistDispInformation())
		{
			while (!m_isEndLoginBonus)
			{
				yield return null;
			}
			m_state = eState.ForceInfo;
		}

		// The banner may scroll only while the home top is showing. It is locked again when this
		// state ends.
		m_bannerSpace.ScrollRock = false;

		UpdateInfo();
		while (!m_isEndLoginBonus)
		{
			yield return null;
		}

		// The home tutorial starts only when no automatic state was chosen.
		if( m_state == eState.HomeTop )
			TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.HOME);

		// Polls once per frame until a button click or a callback moves m_state away from HomeTop.
		while (m_state == eState.HomeTop)
		{
			ActionRandomModelAnimation();
			if (m_lastClickHomeButton != Menu_Home.eButton.MAX)
			{
				m_homeAnimator.SetBool("MenuOpen", false);

				switch (m_lastClickHomeButton)
				{
				case Menu_Home.eButton.Battle:
					m_state = eState.Battle;
					break;
				case Menu_Home.eButton.Quest:
					m_state = eState.Quest;
					break;
				case Menu_Home.eButton.Gift:
					m_state = eState.GiftBox;
					break;
				case Menu_Home.eButton.Info:
					m_state = eState.Info;
					break;
				// Trophy and DailyMission both open the trophy state, which State_Trophy opens on
				// the Daily category.
				case Menu_Home.eButton.Trophy:
				case Menu_Home.eButton.DailyMission:
					m_state = eState.Trophy;
					break;
				case Menu_Home.eButton.Menu:
					m_state = eState.HomeMenu;
					break;
				case Menu_Home.eButton.LordSetup:
					m_state = eState.LordSetup;
					break;
				case Menu_Home.eButton.Ranking:
					m_state = eState.Ranking;
					break;
				case Menu_Home.eButton.ArenaView:
					m_state = eState.ArenaView;
					break;
				case Menu_Home.eButton.BingoMission:
					m_state = eState.BingoMission;
					break;
				case Menu_Home.eButton.ItemList:
					m_state = eState.ItemList;
					break;
				case Menu_Home.eButton.Option:
					m_state = eState.Option;
					break;
				case Menu_Home.eButton.Help:
					m_state = eState.Help;
					break;
				case Menu_Home.eButton.Official:
					m_state = eState.Official;
					break;
				case Menu_Home.eButton.Tournament:
					m_state = eState.Tournament;
					break;
				case Menu_Home.eButton.Friend:
					m_state = eState.Friend;
					break;
				case Menu_Home.eButton.BestBattle:
					m_state = eState.BestBattle;
					break;
				case Menu_Home.eButton.Replay:
					m_state = eState.Replay;
					break;
				}
				// Cleared after every click. A button with no case here leaves the state at
				// HomeTop, and the loop keeps polling.
				m_lastClickHomeButton = Menu_Home.eButton.MAX;
			}
			yield return null;
		}

		m_bannerSpace.ScrollRock = true;
	}

	/// <summary>
	/// Shows the connecting indicator after a 0.1 second delay.
	/// </summary>
	IEnumerator Connecting()
	{
		yield return new WaitForSeconds(0.1f);
		Menu_NowLoading.Instance.Setup_Connecting();
	}

	/// <summary>
	/// Leaves the home scene for the battle top.
	/// </summary>
	IEnumerator State_Battle()
	{
		SceneChanger.Instance.Change("Battle/Top");
		yield break;
	}

	IEnumerator State_Quest()
	{
		SceneChanger.Instance.Change("World/Top");
		yield break;

	}

	/// <summary>
	/// Sets the state to Battle and then runs the same scene change as a normal battle click.
	/// </summary>
	IEnumerator State_BackBattle()
	{
		m_state = eState.Battle;
		yield return this.State_Battle();
	}

	/// <summary>
	/// Any footer click other than MAX closes the info window. Once VisibleWindow completes, the
	/// Info badge is cleared and control returns to the home top.
	/// </summary>
	IEnumerator State_Info()
	{
		m_menuInfo.Setup();
		
		Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btnCode) => 
		                                      {
			if (btnCode != Menu_Footer.eButton.MAX)
			{
				m_menuInfo.CloseWindow();
			}
		}
		);

		yield return m_menuInfo.VisibleWindow();

		m_menuHome.SetBadge(Menu_Home.eButton.Info, false, "!");
		m_state = eState.HomeTop;
	}

	/// <summary>
	/// Skipped during the tutorial. Otherwise it shows pending items one after another until
	/// GetNextDispInformation returns -1. After each window closes, the item id and the window's
	/// IsChecked value are passed to SetViewInformation.
	/// </summary>
	IEnumerator State_ForceInfo()
	{
		if( TutorialManager.Instance.isTutorialing())
		{
			m_state = eState.HomeTop;
			yield break;
		}

		for(;;)
		{
			string url;
			int id = m_forceInformation.GetNextDispInformation(out url);
			if( id == -1)
			{
				break;
			}

			m_menuInfo.Setup();
			Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btnCode) => 
			{
				if (btnCode != Menu_Footer.eButton.MAX)
				{
					m_menuInfo.CloseWindow();
				}
			});

			yield return m_menuInfo.VisibleWindow(url);
			m_forceInformation.SetViewInformation(id, m_menuInfo.IsChecked);
		}

		m_state = eState.HomeTop;
	}

	/// <summary>
	/// Fetches gifts under the connecting indicator, opens the box and polls. A footer click
	/// returns home if that footer button is active. Otherwise the click is dropped and the
	/// callback is registered again one frame later. The box's close callback, or CheckClose
	/// setting HomeTop, also ends the loop. The box is then closed, deactivated, and the ticker
	/// stopped.
	/// </summary>
	IEnumerator State_GiftBox()
	{
		// 帯域追加
		Menu_Footer.Instance.SetTickerArea(TickerNameList.TickerArea.HOME_GIFT);

		Menu_Footer.eButton footerBtn = Menu_Footer.eButton.MAX;
		Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) => {
			footerBtn = btn;
		});
		
		bool isClose = false;
		
		Menu_NowLoading.Instance.Setup_Connecting();
		yield return Apis.Api_UserGiftData();
		Menu_NowLoading.Instance.Deactive_Connecting();
		
		m_menuGiftBox.gameObject.SetActive(true);
		
		m_menuGiftBox.Setup(() => 
		{
			isClose = true;
		}
		);
		
		yield return m_menuGiftBox.Open();
		
		while (m_state == eState.GiftBox)
		{
			if (footerBtn != Menu_Footer.eButton.MAX)
			{
				if (Menu_Footer.Instance.IsActiveButton(footerBtn))
				{
					m_state = eState.HomeTop;
				}
				else
				{
					footerBtn = Menu_Footer.eButton.MAX;
					yield return null;
					Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) => {
						footerBtn = btn;
					});
				}
			}
			
			if (isClose)
			{
				m_state = eState.HomeTop;
			}
			yield return null;
		}
		
		yield return m_menuGiftBox.Close(true);
		m_menuGiftBox.gameObject.SetActive(false);
		
		Menu_Footer.Instance.StopTicker();
	}
	
	/// <summary>
	/// Like State_GiftBox, but trophies are fetched only if not already loaded. If anything was
	/// received, gifts and the mission count are refreshed. Categories opened in the menu are
	/// reported through Api_ReadTrophy after the menu closes, together with the current category.
	/// </summary>
	IEnumerator State_Trophy()
	{
		// 帯域追加
		Menu_Footer.Instance.SetTickerArea(TickerNameList.TickerArea.HOME_TROPHY);

		Menu_Footer.eButton footerBtn = Menu_Footer.eButton.MAX;
		Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) => {
			footerBtn = btn;
		});
		
		bool isClose = false;

		Menu_NowLoading.Instance.Setup_Connecting();

		if (!m_isGetTrophyed)
			yield return Apis.Api_UserTrophyData();

		m_isGetTrophyed = true;

		Menu_NowLoading.Instance.Deactive_Connecting();
		
		m_menuTrophy.gameObject.SetActive(true);

		m_menuTrophy.Setup(TrophyMasterData.eCategoryType.Daily, () =>
		{
			isClose = true;
		}
		);
		
		yield return m_menuTrophy.Open();
		
		while (m_state == eState.Trophy)
		{
			if (footerBtn != Menu_Footer.eButton.MAX)
			{
				if (Menu_Footer.Instance.IsActiveButton(footerBtn))
				{
					m_state = eState.HomeTop;
				}
				else
				{
					footerBtn = Menu_Footer.eButton.MAX;
					yield return null;
					Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) => {
						footerBtn = btn;
					});
				}
			}
			
			if (isClose)
			{
				m_state = eState.HomeTop;
			}
			yield return null;
		}

		if (m_menuTrophy.GetIsReceived())
		{
			yield return Apis.Api_UserGiftData();
			yield return Apis.Api_MissionCompletedCount();
		}
		
		yield return m_menuTrophy.Close(true);
		m_menuTrophy.gameObject.SetActive(false);
		
		Menu_Footer.Instance.StopTicker();
		
		int[] openCategory = m_menuTrophy.GetOpenCategory();
		if (openCategory != null && openCategory.Length > 0)
		{
			yield return Apis.Api_ReadTrophy(m_menuTrophy.GetNowCategory(), openCategory);
		}
	}

	/// <summary>
	/// The selection callback stores the chosen lord and returns home. On a change, the lord's
	/// entry is read from index 0 of the pool list, and that entry's id (not the lord id) is sent
	/// to Api_ChangeActiveLord before the model is replaced.
	/// </summary>
	IEnumerator State_LordSetup()
	{
		bool isClose = false;
		int selectLord = m_NowLordId;
		m_LordSelect.Open((int i) =>
		{
			selectLord = i;
			m_state = eState.HomeTop;
		}, m_NowLordId);
		while (m_state == eState.LordSetup)
		{
			if (isClose)
			{
				m_state = eState.HomeTop;
			}

			yield return null;
		}

		if (selectLord != m_NowLordId)
		{
			UserLordsData userLordData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserLordData).GetAtIdx(0) as UserLordsData;
			LordSetData aftetChara = userLordData.GetUserLoadData(selectLord);
			yield return Apis.Api_ChangeActiveLord(aftetChara.id);

			yield return SetLordModel(selectLord);
		}
	}
						   
	/// <summary>
	/// Fetches trophies if they are not loaded. While the home tutorial is unfinished, it hides the
	/// indicator that State_HomeTop showed. When the sheet closes with true, user, gift and trophy
	/// data are refreshed. The next state is ForceInfo if information is pending; otherwise the
	/// home tutorial starts and HomeTop follows. The mission count is refreshed either way before
	/// the loop ends.
	/// </summary>
	IEnumerator State_BingoMission()
	{
		bool isClose = false;
		bool isApiUpdate = false;

		if (!m_isGetTrophyed)
		{
			yield return Apis.Api_UserTrophyData();
			if( !TutorialManager.Instance.IsEndFirstTutorial(TutorialManager.eTips.HOME))
			{
				Menu_NowLoading.Instance.Deactive( false );
			}

		}
		m_isGetTrophyed = true;

		m_BingoMission.Setup((bool x) =>
		{
			isClose = true;
			isApiUpdate = x;
			if (isApiUpdate)
			{
				Menu_NowLoading.Instance.Setup_Connecting();
			}
		});

		while (m_state == eState.BingoMission)
		{
			if (isClose)
			{
				if (isApiUpdate)
				{
					yield return Apis.Api_GetUserInfo();
					yield return Apis.Api_UserGiftData();
					yield return Apis.Api_UserTrophyData();
					Menu_NowLoading.Instance.Deactive(false);
				}
				// お知らせ表示するかどうか
				if (m_forceInformation.ExistDispInformation())
				{
					m_state = eState.ForceInfo;
				}
				else
				{
					TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.HOME, null);
					m_state = eState.HomeTop;
				}
				yield return Apis.Api_MissionCompletedCount();
			}
			yield return null;
		}
	}

	/// <summary>
	/// Opens the ranking dialog with the argument 0. Its close callback, or an active footer
	/// button, returns home. The footer handling is the same as in State_GiftBox.
	/// </summary>
	IEnumerator State_Ranking()
	{
		bool isClose = false;
		Menu_Footer.eButton footerBtn = Menu_Footer.eButton.MAX;
		Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
		{
			footerBtn = btn;
		});

		ScrambleDialogUtil.ShowDialog_Ranking(() => {
			isClose = true;
		}, 0);
		while (m_state == eState.Ranking)
		{
			if (footerBtn != Menu_Footer.eButton.MAX)
			{
				if (Menu_Footer.Instance.IsActiveButton(footerBtn))
				{
					m_state = eState.HomeTop;
				}
				else
				{
					footerBtn = Menu_Footer.eButton.MAX;
					yield return null;
					Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
					{
						footerBtn = btn;
					});
				}
			}

			if (isClose)
			{
				m_state = eState.HomeTop;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Clears the arena badge and stores the displayed guild id, then awaits Setup with a callback
	/// that returns home. The view is deactivated when the state ends.
	/// </summary>
	IEnumerator State_ArenaView()
	{
		Menu_Footer.eButton footerBtn = Menu_Footer.eButton.MAX;
		Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
		{
			footerBtn = btn;
		});

		m_arenaView.gameObject.SetActive(true);
		m_menuHome.UpdateDispArenaBadgeGuildId();
		m_menuHome.SetArenaBadge(false);

		yield return m_arenaView.Setup(()=>{ m_state = eState.HomeTop; });

		while (m_state == eState.ArenaView)
		{
			if (footerBtn != Menu_Footer.eButton.MAX)
			{
				if (Menu_Footer.Instance.IsActiveButton(footerBtn))
				{
					m_state = eState.HomeTop;
				}
				else
				{
					footerBtn = Menu_Footer.eButton.MAX;
					yield return null;
					Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
					{
						footerBtn = btn;
					});
				}
			}

			yield return null;
		}

		m_arenaView.gameObject.SetActive(false);
	}

	/// <summary>
	/// Setup and Open are awaited before the close callback is assigned. After the loop, the menu
	/// is closed only if it is still active, and the state is forced to HomeTop. While this state
	/// is current, Update plays the "Out" animation.
	/// </summary>
	IEnumerator State_OtherMenu()
	{
		if( isMenuOpen ) yield break;
		isMenuOpen = true;

		yield return m_menuOther.Setup();
		yield return m_menuOther.Open();

		m_menuOther.SetCallBack = () => { m_state = eState.HomeTop; };

		Menu_Footer.eButton footerBtn = Menu_Footer.eButton.MAX;
		Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) => 
		{
			footerBtn = btn;
		});

		while (m_state == eState.HomeMenu)
		{
			if (footerBtn != Menu_Footer.eButton.MAX)
			{
				if (Menu_Footer.Instance.IsActiveButton(footerBtn))
				{
					m_state = eState.HomeTop;
				}
				else
				{
					footerBtn = Menu_Footer.eButton.MAX;
					yield return null;
					Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) => 
					{
						footerBtn = btn;
					});
				}
			}

			yield return null;
		}

		if (m_menuOther.IsActive())
		{
			yield return m_menuOther.Close();
		}

		m_state = eState.HomeTop;
		isMenuOpen = false;
	}

	/// <summary>
	/// Fetches items and gacha master data, then lists the user's items in a dialog. When the
	/// dialog finishes closing, the state returns to HomeTop.
	/// </summary>
	IEnumerator State_ItemList()
	{
		Menu_NowLoading.Instance.Setup_Connecting();
		yield return Apis.Api_GetItem();
		yield return Apis.Api_GachaMasterData();
		Menu_NowLoading.Instance.Deactive_Connecting();
		
		ServerDataPool sPool = ServerDataPool.Instance;
		var itemList = sPool.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();

		var dlg = ScrambleDialogUtil.ShowDialog_PossessionItems(itemList);
		dlg.OnCloseCompleteCallback = () => { m_state = eState.HomeTop; };

		Menu_Footer.eButton footerBtn = Menu_Footer.eButton.MAX;
		Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
		{
			footerBtn = btn;
		});
		while (m_state == eState.ItemList)
		{
			if (footerBtn != Menu_Footer.eButton.MAX)
			{
				if (Menu_Footer.Instance.IsActiveButton(footerBtn))
				{
					m_state = eState.HomeTop;
				}
				else
				{
					footerBtn = Menu_Footer.eButton.MAX;
					yield return null;
					Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
					{
						footerBtn = btn;
					});
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// The option dialog returns home once closing completes, or when an active footer button is
	/// clicked.
	/// </summary>
	IEnumerator State_Option()
	{
		var dlg = ScrambleDialogUtil.ShowDialog_OutGameOption();
		dlg.OnCloseCompleteCallback = () => { m_state = eState.HomeTop; };
		
		Menu_Footer.eButton footerBtn = Menu_Footer.eButton.MAX;
		Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
		{
			footerBtn = btn;
		});
		while (m_state == eState.Option)
		{
			if (footerBtn != Menu_Footer.eButton.MAX)
			{
				if (Menu_Footer.Instance.IsActiveButton(footerBtn))
				{
					m_state = eState.HomeTop;
				}
				else
				{
					footerBtn = Menu_Footer.eButton.MAX;
					yield return null;
					Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
					{
						footerBtn = btn;
					});
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Waits until the help web view finishes, then returns home. Footer clicks do not end this
	/// state.
	/// </summary>
	IEnumerator State_Help()
	{
		Menu_Footer.eButton footerBtn = Menu_Footer.eButton.MAX;
		Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
		{
			footerBtn = btn;
		});

		WebViewWindow.Instance.Setup();
		yield return WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.Help);
       
		m_state = eState.HomeTop;
	}

	/// <summary>
	/// Same dialog pattern as State_Option, but for the official content dialog.
	/// </summary>
	IEnumerator State_Official()
	{
		var dlg = ScrambleDialogUtil.ShowDialog_OfficialContent();
		dlg.OnCloseCompleteCallback = () => { m_state = eState.HomeTop; };
		
		Menu_Footer.eButton footerBtn = Menu_Footer.eButton.MAX;
		Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
		{
			footerBtn = btn;
		});
		while (m_state == eState.Official)
		{
			if (footerBtn != Menu_Footer.eButton.MAX)
			{
				if (Menu_Footer.Instance.IsActiveButton(footerBtn))
				{
					m_state = eState.HomeTop;
				}
				else
				{
					footerBtn = Menu_Footer.eButton.MAX;
					yield return null;
					Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
					{
						footerBtn = btn;
					});
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Shows the reward for the previous season's arena rank and polls until its callback returns
	/// home.
	/// </summary>
	IEnumerator State_SeasonRankReward()
	{
		// 被らないように先にリセット
		UserData.is_season_reset = false;

		m_SeasonResetReward.Setup(UserData.prev_season_arena_rank, () =>
			{
				m_state = eState.HomeTop;
			});

		while (m_state == eState.SeasonRankReward)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Leaves the home scene for the tournament scene.
	/// </summary>
	IEnumerator State_Tournament()
	{
		SceneChanger.Instance.Change("Battle/Tournament");
		yield break;
	}

	/// <summary>
	/// Fetches friend data and hides the loading screen after the menu is set up. The menu is
	/// deactivated when the state ends.
	/// </summary>
	IEnumerator State_Friend()
	{
		Menu_NowLoading.Instance.Setup_Connecting();
		yield return Apis.Api_GetFriendData();

		Menu_Footer.eButton footerBtn = Menu_Footer.eButton.MAX;
		Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
		{
			footerBtn = btn;
		});

		m_menuFriend.gameObject.SetActive(true);
		m_menuFriend.Setup(()=>{ m_state = eState.HomeTop; });

		Menu_NowLoading.Instance.Deactive();

		while (m_state == eState.Friend)
		{
			if (footerBtn != Menu_Footer.eButton.MAX)
			{
				if (Menu_Footer.Instance.IsActiveButton(footerBtn))
				{
					m_state = eState.HomeTop;
				}
				else
				{
					footerBtn = Menu_Footer.eButton.MAX;
					yield return null;
					Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
					{
						footerBtn = btn;
					});
				}
			}

			yield return null;
		}

		m_menuFriend.gameObject.SetActive(false);
	}

	/// <summary>
	/// The pickup list is fetched again when it is empty or when LeftTimeBool returns true for the
	/// stored update time. The connecting indicator is shown only for a user click. When the state
	/// is forced, the loading screen from the scene change stays up until the dialog reports
	/// isOpened.
	/// </summary>
	IEnumerator State_BestBattle()
	{
		DeviceManager.LoadReplayViewData();
		
		PickupReplayData[] replayDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.PickupReplayData).GetDataAll<PickupReplayData>();
		
		// データが空の場合または1時間経過後か
		if(replayDataList == null || replayDataList.Length == 0 || RealTimeManager.LeftTimeBool((ulong)DeviceManager.replayViewData.m_updateTime))
		{
			// 通信中表示
			if (!m_isOpenBestBattle)
			{
				Menu_NowLoading.Instance.Setup_Connecting();
			}
			yield return Apis.Api_GetPickupReplayData();
			if (!m_isOpenBestBattle)
			{
				Menu_NowLoading.Instance.Deactive();
			}

			replayDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.PickupReplayData).GetDataAll<PickupReplayData>();

		}
		

		m_menuChannel.Open(replayDataList, ()=>
		{
			m_state = eState.HomeTop;
		});
		if(m_isOpenBestBattle)
		{
			while(!m_menuChannel.isOpened)
			{
				yield return null;
			}
			Menu_NowLoading.Instance.Deactive();
			m_isOpenBestBattle = false;
		}


		Menu_Footer.eButton footerBtn = Menu_Footer.eButton.MAX;
		Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
		{
			footerBtn = btn;
		});

		// バッジ非表示にする
		m_menuHome.SetBadge(Menu_Home.eButton.BestBattle, false, "!");

		while (m_state == eState.BestBattle)
		{
			if (footerBtn != Menu_Footer.eButton.MAX)
			{
				if (Menu_Footer.Instance.IsActiveButton(footerBtn))
				{
					m_state = eState.HomeTop;
				}
				else
				{
					footerBtn = Menu_Footer.eButton.MAX;
					yield return null;
					Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
					{
						footerBtn = btn;
					});
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Always fetches the user's replays. When forced, it waits until the dialog reports isOpened
	/// and then clears the flag. The loading screen is hidden after that in both cases.
	/// </summary>
	IEnumerator State_Replay()
	{
		if(!m_isOpenReplay)
		{
			Menu_NowLoading.Instance.Setup_Connecting();
		}
		yield return Apis.Api_GetReplayData();

		Menu_Footer.eButton footerBtn = Menu_Footer.eButton.MAX;
		Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
		{
			footerBtn = btn;
		});
		
		UserReplayData[] replayDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserReplayData).GetDataAll<UserReplayData>();

		m_menuReplay.Open(replayDataList, ()=>
		{
			m_state = eState.HomeTop;
		});
		if(m_isOpenReplay)
		{
			while(!m_menuReplay.isOpened)
			{
				yield return null;
			}
			m_isOpenReplay = false;
		}
		Menu_NowLoading.Instance.Deactive();

		while (m_state == eState.Replay)
		{
			if (footerBtn != Menu_Footer.eButton.MAX)
			{
				if (Menu_Footer.Instance.IsActiveButton(footerBtn))
				{
					m_state = eState.HomeTop;
				}
				else
				{
					footerBtn = Menu_Footer.eButton.MAX;
					yield return null;
					Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
					{
						footerBtn = btn;
					});
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Id of the lord currently shown. Together with m_NowLordModel it lets SetLordModel skip
	/// reloading the same lord.
	/// </summary>
	int m_NowLordId = 0;
	GameObject m_NowLordModel = null;
	Animator m_NowLordModelAnimator = null;
	/// <summary>
	/// Seconds left before the next idle animation.
	/// </summary>
	float RandomAnimeTime = 10.0f;
	/// <summary>
	/// Returns early when the same lord is already shown. Otherwise the old model is destroyed and
	/// a new one is generated. If generation gives null, nothing further is set up. A new model is
	/// parented without keeping its world position, placed at zero with unit scale, and adjusted if
	/// it has a LordHomePositionAdjuster.
	/// </summary>
	IEnumerator SetLordModel(int lordId)
	{
		if (m_NowLordId == lordId && m_NowLordModel != null)
		{
			yield break;
		}
		m_NowLordId = lordId;

		if (m_NowLordModel != null)
		{
			GameObject delObj = m_NowLordModel;
			Destroy(delObj);
		}

		m_NowLordModel = LordModelLoader.Instance.GenerateLordModel(lordId);

		if(m_NowLordModel == null)
		{
			yield break;
		}
		
		m_NowLordModel.transform.SetParent(m_LordModelTrans, false);
		m_NowLordModel.transform.localPosition = Vector3.zero;
		m_NowLordModel.transform.localScale = Vector3.one;

		if( m_NowLordModel.GetComponent<LordHomePositionAdjuster>() != null )
		{
			m_NowLordModel.GetComponent<LordHomePositionAdjuster>().AdjustPosition();
		}
		
		m_NowLordModelAnimator = m_NowLordModel.GetComponent<Animator>();
	}

	/// <summary>
	/// Finds the child named "CalCamera" under the lord transform. If it has a Camera, an FXAA
	/// component is added when missing and enabled to match QualitySettings.UseFXAA.
	/// </summary>
	void OnQualitySettingChanged(QualitySettings.QualityList _qualiy)
	{
		if (m_LordModelTrans == null)
			return;

		Transform camera = m_LordModelTrans.Find("CalCamera");
		if (camera != null)
		{
			Camera cm = camera.GetComponent<Camera>();
			if (cm != null)
			{
				FXAA fxaa = camera.gameObject.GetComponent<FXAA>();
				if (fxaa == null)
					fxaa = camera.gameObject.AddComponent<FXAA>();
				fxaa.enabled = QualitySettings.UseFXAA;
			}
		}
	}

	/// <summary>
	/// Called only from State_HomeTop's loop, so the countdown runs only while the home top is
	/// shown. Below zero, with home_idle false, it sets home_idle and draws a new delay of 5 to 20
	/// seconds. While home_idle stays true, the timer keeps falling.
	/// </summary>
	private void  ActionRandomModelAnimation()
	{

		if (m_NowLordModelAnimator != null)
		{
			RandomAnimeTime -= Time.deltaTime;
			if (RandomAnimeTime < 0 && !m_NowLordModelAnimator.GetBool("home_idle"))
			{
				m_NowLordModelAnimator.SetBool("home_idle", true);
				RandomAnimeTime = Random.Range(5.0f, 20.0f);
			}
		}

	}
	
	/// <summary>
	/// Fires "Out" when the footer state becomes active and "In" when it ends. Frames with no
	/// change fire nothing.
	/// </summary>
	void Update()
	{
		bool isActiveFooter = this.IsActiveFooter();
		if (this.m_isActiveFooter != isActiveFooter)
		{
			this.m_isActiveFooter = isActiveFooter;
			if (this.m_isActiveFooter)
			{
				this.m_homeAnimator.SetTrigger("Out");
			}
			else
			{
				this.m_homeAnimator.SetTrigger("In");
			}
		}
	}

	/// <summary>
	/// The footer counts as active only in the HomeMenu state.
	/// </summary>
	bool IsActiveFooter()
	{
		bool isActive = m_state == eState.HomeMenu;
		return isActive;
	}
}
