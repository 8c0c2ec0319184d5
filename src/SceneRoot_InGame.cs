/*
 * Scene root for the in-game battle: OnSetArg copies the launch arguments into fields, such as
 * user data, battle mode, battle master, replay pack and flags, and the getters expose them to
 * in-game code. OnInit clears cached assets, preloads the battle sounds, marks the scene ready and
 * starts an asynchronous memory cleanup. OnTerm releases assets and pooled sounds, then waits
 * until isFinishReady is true again, unless error handling is active. A replay argument also seeds
 * InGameRand and picks the battle master, so a replay draws from the seed stored with the
 * recording.
 */
using Norberex.BaseSystem.Scene;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.Replay;
using Scramble.InGame.Util;
using Scramble.Lib.Sound;
using Scramble.Stub.MasterAccessor;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.AB;
using UnityEngine;

using _Ins = SceneRoot_InGame;

public class SceneRoot_InGame : AbstractSceneRoot
{
	/// クエストユーザーデータ
	private BattleUserData			m_questUserData;
	/// バトルマスターデータ
	private BattleMasterData		m_battleMaster;
	/// <summary>
	/// Replay recording from the "replayData" argument; stays null unless that key was passed.
	/// </summary>
	private ReplayDataPack			m_replayData;
	/// <summary>
	/// Becomes true only when a "replayData" argument is given; this class never sets it back to
	/// false.
	/// </summary>
	private bool					m_replayMode;
	/// <summary>
	/// Copied from the "isAIBattle" argument and returned by IsOnlineFakeAI.
	/// </summary>
	private bool					m_isFaceAI;
	/// <summary>
	/// Starts true, so OnTerm waits only if a caller has set isFinishReady to false.
	/// </summary>
	private bool					m_isFinishReady = true;
	private bool					m_isDispScenario;
	/// <summary>
	/// Starts empty, so every mode check returns false when no "btlMode" argument was passed.
	/// </summary>
	private string					m_battleMode = string.Empty;
	/// <summary>
	/// From the "replayReturn" argument; stays 0 when the key is absent.
	/// </summary>
	private int						m_replayReturn;
	/// <summary>
	/// Set at the end of OnInit and read through IsReady.
	/// </summary>
	private  bool					m_ready;
	/// <summary>
	/// 0 when "mimicBattleID" is absent; a value above 0 together with an online mode makes
	/// IsMimicBattleModeOnline true.
	/// </summary>
	private int						m_mimicBattleID;



	/// <summary>
	/// Write-only flag that OnTerm polls each frame.
	/// </summary>
	public bool isFinishReady {set {m_isFinishReady = value;}}
	/// コンストラクタ
	public SceneRoot_InGame(){}
	/// シナリオ表示指示

	public bool IsDispScenario
	{
		get{ return m_isDispScenario; }
	}
	public int replayReturn
	{
		get{ return m_replayReturn; }
	}


	public bool IsOnlineFakeAI(){

		return m_isFaceAI;
	}

	public bool IsReplayMode(){
		return m_replayMode;
	}
	public ReplayDataPack GetReplayDataList(){
		return m_replayData;
	}

	
	/// 初期化
	protected override void OnInit()
	{
		// Assets cached by the previous scene are dropped before the battle sounds are loaded.
		AssetManager.Instance.ClearCacheAssets();

		// Loads the battle BGM, every in-game sound effect and the quick-drive voice up front, all
		// with the same false flag.
		SoundNameList.Load(SoundNameList.BGM.INGAME_BGM_11_BF_RUINS,false);
		SoundNameList.Load(SoundNameList.SE.START,false);
		SoundNameList.Load(SoundNameList.SE.MANA_BONUS,false);
		SoundNameList.Load(SoundNameList.SE.SUDDEN_DEATH,false);
		SoundNameList.Load(SoundNameList.SE.TIMEUP_COUNT_DOWN,false);
		SoundNameList.Load(SoundNameList.SE.CARD_TOUCH,false);
		SoundNameList.Load(SoundNameList.SE.STAMP_MENU,false);
		SoundNameList.Load(SoundNameList.SE.POINT_UP,false);
		SoundNameList.Load(SoundNameList.SE.MANA_MAX,false);
		SoundNameList.Load(SoundNameList.SE.LORD_SPELL_RECAST,false);
		SoundNameList.Load(SoundNameList.SE.CAMP_BREAK,false);
		SoundNameList.Load(SoundNameList.SE.FORT_BREAK,false);
		SoundNameList.Load(SoundNameList.SE.IN_RIVER_S,false);
		SoundNameList.Load(SoundNameList.SE.IN_RIVER_M,false);
		SoundNameList.Load(SoundNameList.SE.IN_RIVER_L,false);
		SoundNameList.Load(SoundNameList.SE.USE_CARD,false);
		SoundNameList.Load(SoundNameList.SE.STATUS_UP,false);
		SoundNameList.Load(SoundNameList.SE.STATUS_DOWN,false);
		SoundNameList.Load(SoundNameList.SE.INVOKE_US,false);
		SoundNameList.Load(SoundNameList.SE.THE_INVOCATION_US,false);
		SoundNameList.Load(SoundNameList.SE.MANA_POPUP,false);
		SoundNameList.Load(SoundNameList.VOICE.SYSTEM_QUICKDRIVE,false);
		// Ready is flagged before the cleanup finishes, because ClearMemory runs over later
		// frames.
		m_ready = true;
		CleanMemoryScene();
	}

	/// <summary>
	/// Waits one frame, starts Unity's unload of unused assets, polls that operation once per frame
	/// until isDone, then forces a garbage collection so memory the unload released is reclaimed.
	/// </summary>
	private IEnumerator ClearMemory()
	{
		yield return null;
		var async = Resources.UnloadUnusedAssets();

		while (async.isDone == false) {
			yield return null;
		}

		System.GC.Collect();

		yield break;
	}

	/// <summary>
	/// Starts ClearMemory as a coroutine and returns at once; callers do not wait for the cleanup.
	/// </summary>
	public void CleanMemoryScene()
	{
		StartCoroutine(ClearMemory());
	}



	public bool IsReady()
	{
		return m_ready;
	}

	public bool IsBattleModeOnline()
	{
		// Only these five exact, case-sensitive strings count as online; any other value,
		// including empty, "subQuest" or "eventQuest", counts as offline.
		return m_battleMode == "vs"
		|| m_battleMode == "roomMatch"
		|| m_battleMode == "eventQuestMatch"
		|| m_battleMode == "eventBattle"
		|| m_battleMode == "coliseumBattle"
		;
	}

	/// <summary>
	/// mimic対戦をやっているかどうか.
	/// </summary>
	/// <returns><c>true</c>, if mimic battle mode online was ised, <c>false</c> otherwise.</returns>
	public bool IsMimicBattleModeOnline ()
	{
		// Example: mode "vs" with mimicBattleID 3 gives true; mode "subQuest" with ID 3, or "vs"
		// with ID 0, gives false.
		return IsBattleModeOnline () && m_mimicBattleID > 0;
	}

	/// <summary>
	///EvnetModeか。
	/// </summary>
	/// <returns><c>true</c>, if battle mode event quest was ised, <c>false</c> otherwise.</returns>
	public bool IsBattleModeEventQuestOnline ()
	{
		return m_battleMode == "eventQuestMatch";
	}

	public bool IsBattleModeSubQuest()
	{
		return m_battleMode == "subQuest";
	}

	public bool IsBattleModeEventQuest()
	{
		return m_battleMode == "eventQuest";
	}

	public string GetBattleModeString()
	{
		return m_battleMode;
	}

	public int GetMimicBattleID()
	{
		return m_mimicBattleID;
	}

	public BattleUserData GetQuestBattleUserData()
	{
		return m_questUserData;
	}

	public QuestDetailsRecord GetQuestDetailRecord()
	{
		// Fixed detail id used when no battle user data was set; the lookup also receives the
		// current battle mode string.
		int detaildID = 1010101;
		if(m_questUserData != null)
		{
			detaildID = m_questUserData.questDetailId;
		}
		QuestDetailsRecord record = MasterDataAccessor.GetQuestDetailRecord(detaildID,m_battleMode);
		return record;
	}

	public BattleMasterData GetBattleMasterData()
	{
		return m_battleMaster;
	}
	
	/**
	 * 引数セット
	 */
	protected override void OnSetArg(Dictionary<string,object> arg)
	{
		// A null argument leaves every field as it was.
		if(arg == null) return;
		
		object oQuestUserData = null;
		// Every key is optional; a missing key leaves its field unchanged, except mimicBattleID,
		// which is reset to 0.
		if(arg.TryGetValue("battleUserData",out oQuestUserData))
		{
			// The "as" cast yields null when the value is not a BattleUserData.
			m_questUserData = oQuestUserData as BattleUserData;
		}
		
		object mode = null;
		if(arg.TryGetValue("btlMode",out mode))
		{
			m_battleMode = (string)mode;
		}
		
		object oBattleId = null;
		if(arg.TryGetValue("battleId",out oBattleId))
		{
			// The unboxing casts need the value boxed as exactly int or bool; any other boxed type
			// throws InvalidCastException.
			int battleID = (int)oBattleId;
			m_battleMaster = BattleMasterData.GetMaster(battleID);
		}
		object oIsAI = null;
		if(arg .TryGetValue("isAIBattle" , out oIsAI))
		{
			m_isFaceAI = (bool)oIsAI;
		}

		object oMimicBattleID = null;
		if(arg.TryGetValue("mimicBattleID", out oMimicBattleID))
		{
			m_mimicBattleID = (int)oMimicBattleID;
		}
		else
		{
			// Resetting here makes a missing key mean no mimic battle, even if an earlier call set
			// an ID.
			m_mimicBattleID = 0;
		}

		object oReply = null;
		if(arg.TryGetValue("replayData",out oReply))
		{
			// This runs after the "battleId" key, so in replay mode the pack's battleId replaces
			// any battle master chosen there.
			m_replayMode = true;
			m_replayData = oReply as ReplayDataPack;

			// Seeds the in-game random generator with the recorded seed, so random draws in the
			// replay follow the recorded sequence.
			InGameRand.StartWithSeedInt(m_replayData.randSeed);

			m_battleMaster = BattleMasterData.GetMaster(m_replayData.battleId);
		}

		object oReplayReturn = null;
		if(arg.TryGetValue("replayReturn",out oReplayReturn))
		{
			m_replayReturn = (int)oReplayReturn;
		}

		object olDispScenario = null;
		if( arg.TryGetValue("dispScenario", out olDispScenario))
		{
			m_isDispScenario = (bool)olDispScenario;
		}
	}
	
	/// 破棄
	protected override IEnumerator OnTerm()
	{
		// Assets and pooled sounds are released before any waiting.
		AssetManager.Instance.ClearCacheAssets();
		SoundPool.instance.Unload();

		// エラーガード
		if(Main.IsErrorHandling) yield break;

		// Waits one frame at a time until isFinishReady is true.
		while(!m_isFinishReady)
		{
			yield return null;
		}
	}
}
