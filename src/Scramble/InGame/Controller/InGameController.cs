/*
 * Runs one battle scene and is the hub that the in-game state objects, views and network commands
 * call into. After Start wires the scene root and view manager, Update runs the current
 * InGameStateBase once per frame while the scene is ready, and passes this controller to each
 * state. Card plays and animation triggers become orders: Send methods hand them straight to
 * ReceiveOrder, which queues them in OrderManager, and UpdateOrder replays each one once the board
 * clock reaches its time, leading to UseCard, ProcUnitSpawn and the spawner. Rule times, sound set
 * and field ID come from the battle master in online battle and replay, and from the quest record
 * otherwise, so SetupQuestRecord or SetupBattleMaster must run first. At the end FinishAPI sends
 * the result once, and GoToResult or GoToHome changes scene.
 */
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Device;
using Norberex.BaseSystem.Http;
using Norberex.BaseSystem.Scene;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Api;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.Model;
using Scramble.InGame.Order;
using Scramble.InGame.PhotonCommand;
using Scramble.InGame.Replay;
using Scramble.InGame.Util;
using Scramble.InGame.View;
using Scramble.Lib.Util;
using Scramble.Stub.MasterAccessor;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scramble.InGame.Controller
{
  /// <summary>
  /// Each state object gets this instance in StateInitialize, StateUpdate, StateTerminate and
  /// GetNextState, and reads or sets the public flags below to steer the battle.
  /// </summary>
  public class InGameController : Photon.MonoBehaviour
  {
    public PlayMakerFSM tutorialSequenceFSM { get; set; }
    public bool tutorialWinVoiceOff { get; set; }

    /// <summary>
    /// Set to true only as the last step of MakeCachesCore, so callers can poll IsFinishMakeCaches
    /// to learn that the whole coroutine has finished.
    /// </summary>
    private bool m_finishMakeCaches;
    public bool IsFinishMakeCaches()
    {
      return m_finishMakeCaches;
    }

    /// <summary>
    /// Makes FinishAPI send its result request at most once for each controller instance, even if
    /// the finishing state calls it on several frames.
    /// </summary>
    bool m_apiCalled;
    /// <summary>
    /// FinishAPI sets 1 for a win, 2 for a draw and 3 for a loss. The value starts at 3 and keeps
    /// its earlier value when none of the three rule checks matches, and GoToResult passes it on as
    /// WinCode.
    /// </summary>
    int m_winCode = 3;
    bool m_isPlayLordResultMovie = true; // レッドインパクト・ゲート破壊時のムービーを流すか

    // 漂流城出現アニメ
    private int m_fallenCastleUnitId;
    /// <summary>
    /// Holds a pooled object. DeleteBossDisplayUnit gives it back through objectPool.DestroyObject
    /// and then clears the reference, so a second call does nothing.
    /// </summary>
    private UnityEngine.GameObject m_bossDisplayUnit;

    public bool isPlayLordResultMovie
    {
      get { return m_isPlayLordResultMovie; }
      set { m_isPlayLordResultMovie = value; }
    }

    /// <summary>
    /// When true, OpenEmotion drops stamps that come from the enemy team. Stamps from your own team
    /// are still shown.
    /// </summary>
    bool m_isMuteStamp;
    // スタンプ通信のミュート切り替え
    public void SwitchStampMute()
    {
      // Each call flips the flag and shows or hides the mute mask to match, so the button image
      // always follows the current mute state.
      if (m_isMuteStamp)
      {
        m_viewManager.emoMuteButtonMask.gameObject.SetActive(false);
        m_isMuteStamp = false;
      }
      else
      {
        m_isMuteStamp = true;
        m_viewManager.emoMuteButtonMask.gameObject.SetActive(true);
      }
    }

    bool m_finishSkip;
    public bool finishSkip { get { return m_finishSkip; } set { m_finishSkip = value; } }

    /// <summary>
    /// Used by IsSyncCardOrderVaridateCheck and IsEnableSyncBattle to turn off both mana checks on
    /// received card orders and per-frame command updates when the opponent is the randomly chosen
    /// AI.
    /// </summary>
    public bool IsOnlineFakeAI()
    {
      return scene.IsOnlineFakeAI();
    }

    /// <summary>
    /// Maps the current m_waveIndex to a wave ID through the quest record, then looks up the master
    /// row. It needs SetupQuestRecord to have run, and its result changes after CountUpWaveIndex.
    /// </summary>
    public WavesRecord GetWaveRecord()
    {
      int waveID = questDetailRecord.GetWaveID(m_waveIndex);
      WavesRecord waveRecord = MasterDataAccessor.GetWaveRecord(waveID);
      return waveRecord;
    }

    bool m_battleSyncChaseMode;
    public bool battleSyncChaseMode { get { return m_battleSyncChaseMode; } set { m_battleSyncChaseMode = value; } }
    public int GetFallenCastleUnitID()
    {
      return m_fallenCastleUnitId;
    }
    public void SetFallenCastleUnitID(int id)
    {
      m_fallenCastleUnitId = id;
    }
    public bool IsFinishStateFallenCastle()
    {
      // リプレイ以外で漂流城出現アニメ
      if (IsReplayMode()) return false;
      // 漂流城IDが0だったらアニメしない
      if (GetFallenCastleUnitID() == 0) return false;
      return true;
    }

    public void SetBossDisplayUnit(UnityEngine.GameObject obj)
    {
      m_bossDisplayUnit = obj;
    }
    public void DeleteBossDisplayUnit()
    {
      // The null check makes repeated or early calls harmless when no boss unit was set.
      if (m_bossDisplayUnit != null)
      {
        viewManager.objectPool.DestroyObject(m_bossDisplayUnit);
        m_bossDisplayUnit = null;
      }
    }

    // --- core define ---
    private bool m_isPause = true;
    /// <summary>
    /// Created in Start as InGameStateInitialize and replaced only in UpdateInGame by whatever the
    /// finished state returns from GetNextState.
    /// </summary>
    InGameStateBase m_state;
    /// <summary>
    /// Filled by SetupDefine. Because of the as cast, it is null when the asset at the path is not
    /// an InGameDefine.
    /// </summary>
    InGameDefine m_define;

    public InGameDefine define { get { return m_define; } }

    // --- command ---
    PhotonCommandManager m_photonCommand = new PhotonCommandManager();

    public PhotonCommandManager photonCommand { get { return m_photonCommand; } }

    // --- rule ---
    BattleMasterData m_battleMaster = null;

    // 対戦時のゲームの制限時間(秒)
    int GetGameTime()
    {
      // Picks the source in this order: online event quest uses the quest record, any other online
      // battle and replay use the battle master, and everything else uses the quest record. The
      // battle-master paths need SetupBattleMaster to have been called.
      if (Utility.IsOnlineBattleMode())
      {
        if (scene.IsBattleModeEventQuestOnline())
        {
          return questDetailRecord.GetGameTime();
        }
        else
        {
          return m_battleMaster.game_time;
        }
      }
      if (IsReplayMode())
      {
        return m_battleMaster.game_time;
      }
      return questDetailRecord.GetGameTime();
    }

    // ゲームが終了しない
    bool m_unlimitedTime;
    /// <summary>
    /// Only EnableUnlimitedTime sets this, and nothing in this class sets it back to false, so it
    /// stays on for the rest of the battle.
    /// </summary>
    public bool unlimitedTime { get { return m_unlimitedTime; } }

    public void EnableUnlimitedTime()
    {
      m_unlimitedTime = true;
    }

    // 手札を出せるかのフラグ
    bool m_enablePutCard = true;

    public void EnablePutCard()
    {
      m_enablePutCard = true;
    }

    public void DisablePutCard()
    {
      m_enablePutCard = false;
    }

    /// <summary>
    /// Plain flag for other code to read. Enable and Disable only write it and trigger no view
    /// change here.
    /// </summary>
    public bool IsEnablePutCard()
    {
      return m_enablePutCard;
    }

    // カード展開の操作をサーバへ送る
    public bool IsSyncCardOrderVaridateCheck()
    {
      // ランダム選出のAIは送らない
      if (IsOnlineFakeAI())
      {
        return false;
      }
      // True only for a real online battle. In that case UseCard deducts mana itself for cards
      // played by other devices and checks that they could afford them.
      if (Utility.IsOnlineBattleMode())
      {
        return true;
      }
      return false;
    }

    // カード選択を強制キャンセルする
    bool m_forceCardCancel = false;

    public void EnableForceCardCancel()
    {
      m_forceCardCancel = true;
    }

    public void DisableForceCardCancel()
    {
      m_forceCardCancel = false;
    }

    /// <summary>
    /// Only stored here; the Enable and Disable calls around card selection decide how long a
    /// forced cancel stays in effect.
    /// </summary>
    public bool IsForceCardCancel()
    {
      return m_forceCardCancel;
    }

    // ボードの情報を更新する
    // OFFにしないと同期ズレを起こす
    bool m_enableBoardUpdate = true;

    // インゲーム中にボード情報の更新を許可する
    public void EnableBoardUpdate()
    {
      m_enableBoardUpdate = true;
    }

    // インゲーム中のボード情報の更新を停止する
    // 同期ズレを抑制する常套手段
    public void DisableBoardUpdate()
    {
      m_enableBoardUpdate = false;
    }

    // ボードの更新が許可されているかどうか
    public bool IsEnableBoardUpdate()
    {
      return m_enableBoardUpdate;
    }

    // マナの情報を更新する
    // OFFにしないと同期ズレを起こす
    bool m_enableManaUpdate = true;

    // インゲーム中にマナ情報の更新を許可する
    public void EnableManaUpdate()
    {
      m_enableManaUpdate = true;
    }

    // インゲーム中のマナ情報の更新を停止する
    // 同期ズレを抑制する常套手段
    public void DisableManaUpdate()
    {
      m_enableManaUpdate = false;
    }

    // マナの更新が許可されているかどうか
    public bool IsEnableManaUpdate()
    {
      return m_enableManaUpdate;
    }

    // 対戦なら同期する
    bool m_syncBattle = false;

    public void EnableSyncBattle()
    {
      m_syncBattle = true;
    }

    public void DisableSyncBattle()
    {
    }

    /// <summary>
    /// The result comes only from the mode checks: true for an online battle that is not against
    /// the fake AI. Update uses it to decide whether photonCommand.Update runs each frame.
    /// </summary>
    public bool IsEnableSyncBattle()
    {
      if (IsOnlineFakeAI())
      {
        return false;
      }
      if (!Utility.IsOnlineBattleMode()) return false;
      return true;
    }

    // ゲームスピード
    float m_gameSpeed = 1.0f;
    /// <summary>
    /// SetGameSpeed writes both this field and InGameDebug.boardGameSpeed. The replay speed and
    /// pause buttons write only the debug value, so during a replay this property can differ from
    /// the speed the board actually runs at.
    /// </summary>
    public float gameSpeed { get { return m_gameSpeed; } }

    // クエストアビリティが発動したか
    bool m_isActiveQuestAbility = false;
    public bool isActiveQuestAbility { get { return m_isActiveQuestAbility; } set { m_isActiveQuestAbility = value; } }

    // チュートリアルのモード
    int m_tutorialMode = 0;
    /// <summary>
    /// Any nonzero progress counts, and SetupQuestRecord only ever sets 1, 2 or 3, so one of the
    /// tutorial quest IDs must have been passed in.
    /// </summary>
    public bool IsTutorial()
    {
      int progress = GetTutorialProgress();
      if (progress == 0) return false;
      return true;
    }
    // 0：通常クエスト　1：チュートリアル１　2：チュートリアル２
    public int GetTutorialProgress()
    {
      return m_tutorialMode;
    }

    // 序盤クエストのモード
    int m_beginnerQuestIndex = 0;
    public bool IsBeginnerQuest()
    {
      // Values 1 to 4 come from the beginner quest IDs in SetupQuestRecord, and any of them makes
      // this true.
      return m_beginnerQuestIndex > 0;
    }

    // 序盤クエストチュートリアルのモード
    // 0：通常クエスト
    // 1：チュートリアル１　移動
    // 2：チュートリアル２　攻撃からの戦利品
    // 3：チュートリアル３　城の装備
    // 4：チュートリアル４　召喚
    public int GetBeginnerQuestIndex()
    {
      return m_beginnerQuestIndex;
    }

    // チュートリアルで特定の場所の召喚を許可する
    bool m_specifySummonLocation;
    public bool specifySummonLocation { get { return m_specifySummonLocation; } }

    public void EnableTutorialSummonRange(Vector3 pos, float rad, bool visible = true)
    {
      // The collider object is positioned in local space and then scaled to a diameter on X and Z.
      // For example, rad 1.5 gives a scale of 3 × 0.15 × 3, with a fixed flat height of 0.15.
      var sprite = m_footerView.tutorialSummonSignCollider;
      sprite.transform.localPosition = pos;
      sprite.transform.localScale = new Vector3(rad * 2, 0.15f, rad * 2);
      // The first child is the visible marking. visible=false keeps the range in place but hides
      // its image.
      sprite.transform.GetChild(0).gameObject.SetActive(visible);
      m_specifySummonLocation = true;
    }

    public void DisableTutirialSummonRange()
    {
      // Turns off the whole collider object, not just the visible child that
      // EnableTutorialSummonRange toggles, and clears the flag that other code reads as
      // specifySummonLocation.
      m_footerView.tutorialSummonSignCollider.SetActive(false);
      m_specifySummonLocation = false;
    }

    // マナボーナス開始時間を取得する
    int GetManaBonusStartTime()
    {
      // Uses the same source order as GetGameTime: the quest record for online event quests and
      // offline quests, and the battle master's mana_twice_start_time for other online battles and
      // for replays.
      if (Utility.IsOnlineBattleMode())
      {
        if (scene.IsBattleModeEventQuestOnline())
        {
          return questDetailRecord.GetManaBonusStartTime();
        }
        else
        {
          return m_battleMaster.mana_twice_start_time;
        }
      }
      if (IsReplayMode())
      {
        return m_battleMaster.mana_twice_start_time;
      }
      return questDetailRecord.GetManaBonusStartTime();
    }

    // サドデンデス開始時間を取得する
    int GetSuddenDeathTime()
    {
      // Fixed at 60 for online event quests and for offline quests. Only other online battles and
      // replays read sudden_death_time from the battle master.
      if (Utility.IsOnlineBattleMode())
      {
        if (scene.IsBattleModeEventQuestOnline())
        {
          return 60;
        }
        else
        {
          return m_battleMaster.sudden_death_time;
        }
      }
      if (IsReplayMode())
      {
        return m_battleMaster.sudden_death_time;
      }
      return 60;
    }

    // --- unit ---
    int m_waveIndex;
    public int waveIndex { get { return m_waveIndex; } }
    public void CountUpWaveIndex()
    {
      // There is no check against the wave count here. Callers use IsLastWave first to learn
      // whether a next wave exists.
      m_waveIndex++;
    }

    /// <summary>
    /// Looks one wave ahead and treats an ID of 0 as "no more waves". For example, with m_waveIndex
    /// 2, the wave is the last one when GetWaveID(3) returns 0.
    /// </summary>
    public bool IsLastWave()
    {
      // 次が無いならLastWave
      if (m_questDetailRecord.GetWaveID(m_waveIndex + 1) == 0) return true;
      return false;
    }

    public int GetMaxWaveCount()
    {
      return m_questDetailRecord.GetWaveCount();
    }

    public bool IsReplayMode()
    {
      // Forwards to the scene root that Start found, so it cannot be used before Start has run.
      return m_scene.IsReplayMode();
    }

    // --- scene ---
    SceneRoot_InGame m_scene;
    public SceneRoot_InGame scene { get { return m_scene; } }

    /// <summary>
    /// Created in CreateMembers. Its boardTime.milliSec is the clock used to schedule orders, time
    /// unit spawns and measure the battle in FinishAPI.
    /// </summary>
    TimeManager m_time;
    public TimeManager time { get { return m_time; } }

    RuleBase m_rule;
    public RuleBase rule { get { return m_rule; } }

    Board m_board;
    public Board board { get { return m_board; } }

    FooterView m_footerView;
    public FooterView footerView { get { return m_footerView; } }

    bool m_tapPauseButton;
    public bool tapPauseButton { get { return m_tapPauseButton; } set { m_tapPauseButton = value; } }


    /// <summary>
    /// Queue of scheduled board orders. ReceiveOrder adds to it and UpdateOrder drains the orders
    /// that are due.
    /// </summary>
    OrderManager m_order;
    public OrderManager orderManager { get { return m_order; } }

    QuestDetailsRecord m_questDetailRecord;
    public QuestDetailsRecord questDetailRecord { get { return m_questDetailRecord; } }

    public void SetupQuestRecord(QuestDetailsRecord questDetail)
    {
      // The record is stored before the ID checks, so every quest keeps its record even when it
      // matches none of the IDs below.
      m_questDetailRecord = questDetail;

      // The tutorial IDs are checked first and each match returns at once, so a call sets at most
      // one of m_tutorialMode or m_beginnerQuestIndex. Any other ID leaves both at their current
      // values.
      int questId = questDetail.GetID();
      if (questId == GameDefines.TUTORIAL_QUEST_ID_1)
      {
        // チュートリアル１
        m_tutorialMode = 1;
        return;
      }
      if (questId == GameDefines.TUTORIAL_QUEST_ID_2)
      {
        // チュートリアル２
        m_tutorialMode = 2;
        return;
      }
      if (questId == GameDefines.TUTORIAL_QUEST_ID_3)
      {
        // チュートリアル３
        m_tutorialMode = 3;
        return;
      }

      // 序盤IDだったら序盤チュートリアルモード
      if (questId == GameDefines.BEGINNER_QUEST_ID_1)
      {
        // チュートリアル１
        m_beginnerQuestIndex = 1;
        return;
      }
      if (questId == GameDefines.BEGINNER_QUEST_ID_2)
      {
        // チュートリアル２
        m_beginnerQuestIndex = 2;
        return;
      }
      if (questId == GameDefines.BEGINNER_QUEST_ID_3)
      {
        // チュートリアル３
        m_beginnerQuestIndex = 3;
        return;
      }
      if (questId == GameDefines.BEGINNER_QUEST_ID_4)
      {
        // チュートリアル４
        m_beginnerQuestIndex = 4;
        return;
      }

    }

    public void SetupBattleMaster(BattleMasterData battleMaster)
    {
      // Must be set before SetupRule, SetupBgSoundSet or GetBattleFieldID whenever the mode reads
      // from the battle master, meaning online battles that are not event quests, and replays.
      m_battleMaster = battleMaster;
    }

    /// <summary>
    /// The spawner, cut-in manager and view manager are filled by CreateMembers and Start. The
    /// matching read-only properties further down expose them to the state objects.
    /// </summary>
    UnitSpawner m_unitSpawner;
    CutinManager m_cutinManager;
    ViewManager m_viewManager;

    public void SetupDefine(string path)
    {
      // Loads the define asset through AssetManager by path and keeps it for the define property.
      m_define = AssetManager.Instance.GetAsset(path, typeof(ScriptableObject)) as InGameDefine;
    }

    public int GetBgSoundSetID()
    {
      // Uses the same source order as the rule times: the quest record for online event quests and
      // offline quests, and the battle master for other online battles and replays.
      int getID = 0;
      if (Utility.IsOnlineBattleMode())
      {
        if (scene.IsBattleModeEventQuestOnline())
        {
          getID = m_questDetailRecord.GetBgSoundSetID();
        }
        else
        {
          getID = m_battleMaster.bg_sound_set_id;
        }
      }
      else if (IsReplayMode())
      {
        getID = m_battleMaster.bg_sound_set_id;
      }
      else
      {
        getID = m_questDetailRecord.GetBgSoundSetID();
      }
      return getID;
    }

    public int GetBattleFieldID()
    {
      // The quest paths go through the current wave record, so the field can differ from wave to
      // wave. The battle-master paths give one field for the whole battle.
      int battleFieldID = 0;

      if (Utility.IsOnlineBattleMode())
      {
        if (scene.IsBattleModeEventQuestOnline())
        {
          WavesRecord waveRecord = GetWaveRecord();
          battleFieldID = waveRecord.GetBattleFieldID();
        }
        else
        {
          battleFieldID = m_battleMaster.battle_field_id;
        }
      }
      else if (IsReplayMode())
      {
        battleFieldID = m_battleMaster.battle_field_id;
      }
      else
      {
        WavesRecord waveRecord = GetWaveRecord();
        battleFieldID = waveRecord.GetBattleFieldID();
      }

      return battleFieldID;
    }

    BgSoundSetRecord m_bgSoundSetRecord;
    /// <summary>
    /// Must run before SetupBGMManager, which builds the BGM manager from the record stored here.
    /// </summary>
    public void SetupBgSoundSet()
    {
      int getID = GetBgSoundSetID();
      m_bgSoundSetRecord = MasterDataAccessor.GetBgSoundSetRecord(getID);
    }

    public BgSoundSetRecord bgSoundSetRecord { get { return m_bgSoundSetRecord; } }

    /// <summary>
    /// True when the option setting's play-mode flag is off, meaning the game should stop while a
    /// card is being chosen.
    /// </summary>
    public bool IsCardSelectGameStop()
    {
      return !OptionSettings.Data.m_playModeActive;
    }

    BGMManager m_bgmManager;
    FirstPlayJingleManager m_firstPlayJingleManager;

    /// <summary>
    /// Needs CreateMembers (for m_board) and SetupBgSoundSet to have run first. Outside online
    /// battles no title is looked up, and null is passed to BGMManager.Create.
    /// </summary>
    public void SetupBGMManager()
    {
      TitleMasterData title = null;

      // 自分の称号情報を取っておく
      if (Utility.IsOnlineBattleMode())
      {
        int myTitleId = m_board.GetMyPlayer().userData.titleId;
        title = TitleMasterData.GetMaster(myTitleId);
      }

      m_bgmManager = BGMManager.Create(m_bgSoundSetRecord, title);
    }

    /// <summary>
    /// Builds a new jingle manager; the firstPlayJingleManager property returns whatever this call
    /// last stored.
    /// </summary>
    public void SetupFirstPlayJingleManager()
    {
      m_firstPlayJingleManager = new FirstPlayJingleManager();
    }

    public UnitSpawner spawner { get { return m_unitSpawner; } }

    public CutinManager cutinManager { get { return m_cutinManager; } }

    public ViewManager viewManager { get { return m_viewManager; } }

    /// <summary>
    /// Assigned in the Unity inspector. Start turns off the outline on both at the beginning of
    /// each battle.
    /// </summary>
    [SerializeField]
    Scramble.Game.Lord.LordOutlineSwitcher m_lordOutlineSwitcher1p = null;
    [SerializeField]
    Scramble.Game.Lord.LordOutlineSwitcher m_lordOutlineSwitcher2p = null;

    void Start()
    {
      // Finds the scene root by the GameObject name "InGameScene". The view manager must sit on
      // the same GameObject as this controller.
      GameObject controller = GameObject.Find("InGameScene");
      m_scene = controller.GetComponent<SceneRoot_InGame>();
      m_viewManager = this.gameObject.GetComponent<ViewManager>();

      m_lordOutlineSwitcher1p.DisableOutline();
      m_lordOutlineSwitcher2p.DisableOutline();

      // 端末の戻るボタンを押された処理の登録
      DeviceKeyListener.instance.onClickReturn = () =>
      {
        m_viewManager.pauseButton.GetComponent<PauseButton>().OnBackButton();
      };

      // The command manager is initialized with this controller before any state runs, so Update
      // can safely call photonCommand.Update from the first frame on which sync is enabled.
      m_photonCommand.Initialize(this);

      // The state starts uninitialized, and UpdateInGame calls its StateInitialize on the first
      // frame the scene reports ready.
      m_state = new InGameStateInitialize();
    }
    public void CreateMembers()
    {
      // Builds new battle objects. Call this before InitializeView, SetupBGMManager or MakeCaches,
      // which all read the board or spawner. ResetCreateID is run together with these new members.
      m_time = new TimeManager();
      m_board = new Board();
      m_cutinManager = new CutinManager();
      m_unitSpawner = new UnitSpawner();
      m_order = new OrderManager();
      UnitCreateInfo.ResetCreateID();
    }

    public void InitializeView()
    {
      // A replay shows two footers, one for home and one for visitor 1. m_footerView then points
      // at the home footer and the visitor footer is set up but not kept in a field.
      if (IsReplayMode())
      {
        var playerHome = m_board.GetHomePlayer();
        m_footerView = m_viewManager.replayFooterViewHome;
        m_footerView.FooterSetUp(m_viewManager.cameraField, m_board, this, playerHome);
        var playerVis = m_board.GetVisitor1Player();
        var footerVis = m_viewManager.replayFooterViewVisitor;
        footerVis.FooterSetUp(m_viewManager.cameraField, m_board, this, playerVis);
        return;
      }

      // Outside replays only the local device's player gets a footer.
      var player = m_board.GetMyPlayer();
      // フッターのセットアップ
      m_footerView = m_viewManager.footerView;
      m_footerView.FooterSetUp(m_viewManager.cameraField, m_board, this, player);
    }

    void Update()
    {
      // The debug switch stops both the state machine and network command processing. Commands are
      // processed even before the scene is ready, as long as sync is enabled.
      if (!InGameDebug.Instance.enableUpdate) return;
      if (m_scene.IsReady())
      {
        UpdateInGame();
      }

      if (IsEnableSyncBattle())
      {
        m_photonCommand.Update();
      }
    }

    private void UpdateInGame()
    {
      // States are initialized lazily on their first update.
      if (!m_state.initialized)
      {
        m_state.StateInitialize(this);
        m_state.initialized = true;
      }

      m_state.StateUpdate(this);

      // On a switch, the old state is terminated before GetNextState runs, and the new state is
      // initialized on the next frame's call. GetNextState must therefore return a state, because
      // the next frame reads m_state.initialized.
      if (m_state.stateFinish)
      {
        m_state.StateTerminate(this);
        var state = m_state.GetNextState(this);
        m_state = state;
      }
    }

    /// <summary>
    /// m_isPause starts out true, so the battle does not advance until ResumeBoardUpdate is called,
    /// for example by CloseTutorialWindowCallback.
    /// </summary>
    public bool IsUpdateBattle()
    {
      return !m_isPause;
    }

    /// <summary>
    /// m_replayPause is toggled by the replay pause button, and m_replayExit is set by the replay
    /// exit button and cleared by ResetExitReplay.
    /// </summary>
    bool m_replayPause = false;
    bool m_replayExit = false;

    /// <summary>
    /// Only the animation trigger 101 in ProcAnimEventOrder sets this to true.
    /// </summary>
    bool m_isReadyUI;

    public bool IsExitReplay()
    {
      return m_replayExit;
    }

    public void ResetExitReplay()
    {
      m_replayExit = false;
    }

    public bool IsReadyUI()
    {
      return m_isReadyUI;
    }

    // インゲーム処理を停止する
    public void PauseBoardUpdate()
    {
      m_isPause = true;
    }

    // インゲーム処理を再開する
    public void ResumeBoardUpdate()
    {
      m_isPause = false;
    }


    // チュートリアルがクローズされたか
    bool m_tutorialWindowClosed = false;

    // チュートリアルクローズ用コールバック登録
    public void CloseTutorialWindowCallback()
    {
      // Resumes the board first, so closing a tutorial window also ends the pause started when it
      // opened.
      ResumeBoardUpdate();
      m_tutorialWindowClosed = true;
    }

    public BGMManager bgmManager { get { return m_bgmManager; } }

    public FirstPlayJingleManager firstPlayJingleManager { get { return m_firstPlayJingleManager; } }

    public void UpdateOrder()
    {
      OrderBase order;
      // Keeps asking for the next due order at the current board time until none is left, so every
      // order due this frame runs in one call.
      while ((order = m_order.GetNextOrder(m_time.boardTime)) != null)
      {
        ProcBoardOrder(order);
      }
    }

    private void ProcBoardOrder(OrderBase order)
    {
      // Only the three known order types do anything. Any other type is taken from the queue and
      // ignored.
      switch (order.orderType)
      {
        case OrderType.USE_CARD:
          ProcUseCardOrder(order);
          break;
        case OrderType.SELECT_CARD:
          ProcSelectCardOrder(order);
          break;
        case OrderType.ANIM_EVENT_TRIGGER:
          ProcAnimEventOrder(order);
          break;
      }
    }

    void ProcSelectCardOrder(OrderBase order)
    {
      // The order type has already been matched in ProcBoardOrder, so the cast matches the order
      // type and only selects the card in that player's deck view.
      var orderUse = order as SelectCardOrder;
      var player = m_board.GetPlayer(orderUse.ownerType);
      player.deck.deckView.SelectCard(orderUse.deckIndex);
    }

    void ProcUseCardOrder(OrderBase order)
    {
      // Level, skill level, master record and skin unit ID all come from the owner's deck card at
      // the given index, not from the order itself.
      var orderUse = order as UseCardOrder;
      var spawnPosition = orderUse.spawnPosition;
      var player = m_board.GetPlayer(orderUse.ownerType);
      var card = player.deck.GetDeckCard(orderUse.deckIndex);
      var level = card.level;
      var singleAbilityLevel = card.single_ability_level;
      var cardRecord = card.master;

      // In a replay there is no local input, so the card is removed from the hand here. A negative
      // hand index means the card is not in hand: the removal is skipped, but the unit still
      // spawns below.
      if (IsReplayMode())
      {

        int index = player.deck.DeckIndexToHandIndex(orderUse.deckIndex);
        if (index >= 0)
        {
          player.deck.deckView.DeselectCard();
          var handCard = player.deck.deckView.GetHandCard(index);
          handCard.DeleteCard(m_viewManager.objectPool);
          player.deck.UseCardProcedure(index);
        }
        // Playing a lord-spell card in a replay also resets that player's recast timer, so the
        // replayed UI shows the same recast.
        if(card.IsLSCard())
        {
          player.ResetLordSpellRecastTime();
        }
      }

      UseCard(spawnPosition, orderUse.ownerType, cardRecord, level, singleAbilityLevel, false, 0, card.unitId);
    }

    public void UseCard(F32Vector3 spawnBasePos, Player.ConnectionType ownerType, CardRecord cardRecord, int level, int singleAbilityLevel, bool bossFlag, int replaceHp, int skinUnitId = 0)
    {
      // Cost is a whole number from the card record, and each branch below turns it into FFloat32
      // before deducting it.
      int cost = cardRecord.GetCost();
      var player = m_board.GetPlayer(ownerType);

      // Cards from other devices in a validated online battle pay their cost here, with one point
      // of slack. For example, with cost 4, mana 2.5 is below 3, so the cost is still deducted but
      // the method returns with no popup or spawn. Mana 3.2 passes and the card plays.
      if (IsSyncCardOrderVaridateCheck() && ownerType != Utility.GetMyDeviceConnectionType())
      {
        if (player.mana.manaValue.FloatValue < cost - 1f)
        {
          // 同期ズレ対策
          player.mana.UseMana(new FFloat32(cost));
          return;
        }
        player.mana.UseMana(new FFloat32(cost));
      }
      // クライアントだけ同期する
      if (IsReplayMode())
      {
        player.mana.UseMana(new FFloat32(cost));
      }

      // 敵の使用マナをポップアップ
      PopupEnemyCardCost((Vector3)spawnBasePos, cost, ownerType);

      // カードポップ演出
      m_viewManager.CreateUseCardPopup(player.teamSide, cardRecord.master, spawnBasePos.FloatVector);

      // The unit spawns before any sound or lord animation, so the lord-spell branch below runs
      // after the unit has been requested.
      ProcUnitSpawn(spawnBasePos, ownerType, cardRecord, level, singleAbilityLevel, bossFlag, replaceHp, skinUnitId);

      // カード使用時のSE
      if (cardRecord.GetCardType() == CardMasterData.eCardType.SERVANT)
      {
        Utility.PlaySE(SoundNameList.SE.USE_CARD);
      }

      // カード使用時のSE
      if (cardRecord.GetUnitRecord().GetUnitType() == UnitMasterData.UnitType.LORDSPELL)
      {
        player.PlayLordAnimUseLS();
        // Sound and voice depend on whether the owner is on the player side or the enemy side, not
        // on which device played the card.
        if (Utility.GetBoardSide(ownerType) == Board.Side.PLAYER_TEAM)
        {
          Utility.PlaySE(SoundNameList.SE.INVOKE_US);
          board.GetPlayer(ownerType).PlayVoiceLordSpellFriend();
        }
        else
        { 
          Utility.PlaySE(SoundNameList.SE.THE_INVOCATION_US);
          board.GetPlayer(ownerType).PlayVoiceLordSpellEnemy();
        }

        // レッドインパクト発動回数カウント
        player.AddLSUseCount();

        // 追加効果を再生
        player.PlayLordAnimUseLS();

        // The enemy's lord-spell movie always plays. The player team's movie plays only in
        // replays.
        if (Utility.GetBoardSide(ownerType) == Board.Side.ENEMY_TEAM)
        {
          m_viewManager.PlayLordSpellMovie(Board.Side.ENEMY_TEAM, player);
        }
        if(IsReplayMode() && Utility.GetBoardSide(ownerType) == Board.Side.PLAYER_TEAM)
        {
          m_viewManager.PlayLordSpellMovie(Board.Side.PLAYER_TEAM, player);
        }
      }
      else
      {
        // Cards that are not lord spells only play the lord's card-use animation.
        player.PlayLordAnimUseCard();
      }
    }


    private void ProcUnitSpawn(F32Vector3 spawnBasePos, Player.ConnectionType ownerType, CardRecord cardRecord, int level, int singleAbilityLevel, bool bossFlag, int replaceHp, int skinUnitId)
    {
      var player = m_board.GetPlayer(ownerType);

      var unitRecord = cardRecord.GetUnitRecord();
      // A nonzero skinUnitId replaces the record's unit ID, and 0 falls back to the record's own
      // unit.
      int unitMasterId = skinUnitId;
      if (unitMasterId == 0)
      {
        unitMasterId = unitRecord.GetUnitId();
      }
      int cost = cardRecord.GetCost();
      int sortiCount = cardRecord.GetSortiCount();
      // Each unit in a group carries an equal share of the cost, scaled by the master ratio. For
      // example, cost 6 with 3 units gives 2 per unit, then times reduction_mana_ratio.
      FFloat32 reductionMana = new FFloat32(cost) / sortiCount;
      FFloat32 ratio = new FFloat32(ConstantMasterData.GetFloat("reduction_mana_ratio"));
      reductionMana *= ratio;//コストをGBATTLE4ばいしてるのに全部足すとマナ10戻ってきちゃうから
      int spawnDelay = 0;
      // All units share the same base time, so each unit's spawn time is the base time plus its
      // delay.
      int currentTime = m_time.boardTime.milliSec;
      for (int i = 0; i < sortiCount; i++)
      {
        // Offsets depend on group size, index, unit record and team, and are added to the base
        // position on X and Z only. Y is kept.
        F32Vector2 offset = SortieUnitPosition.GetSortiePositionOffset(sortiCount, i, unitRecord, player.IsFriendTeam());
        F32Vector3 sortiePositionOffset = new F32Vector3(offset.x, new FFloat32(0), offset.y);
        F32Vector3 spawnPos = spawnBasePos + sortiePositionOffset;
        var arg = new UnitArgBase();
        arg.reductionMana = reductionMana;
        arg.nowLevel = level;
        arg.singleAbilityLevel = singleAbilityLevel;
        arg.SetCardID(cardRecord.GetID());
        arg.isBoss = bossFlag;
        arg.isHerd = (sortiCount > 1);
        arg.groupsIndex = i;
        // A positive replaceHp sets both current and max HP. Zero or less keeps the unit's own
        // values.
        if (replaceHp > 0)
        {
          arg.SetHp(replaceHp);
          arg.SetMaxHp(replaceHp);
        }
        // 一体の時だけ
        if (i == 0)
        {
          arg.isAttackRangeActive = true;
          arg.isTimerActive = true;
          arg.isPlaySpawnVoice = true;
        }
        else
        {
          arg.isPlaySpawnVoice = false;
        }
        arg.spawnDelay = spawnDelay;
        var request = new UnitSpawnRequest(spawnPos, unitMasterId, ownerType, arg, currentTime + spawnDelay);
        m_unitSpawner.RequestSpawn(request);
        // The units are spaced 35 ms apart. Three units spawn at the base time, +35 ms and +70 ms.
        spawnDelay += 35;
      }
    }

    private void ProcAnimEventOrder(OrderBase order)
    {
      var orderUse = order as AnimEventOrder;

      // Trigger numbers chain into each other. 50 and 51 queue 52 or 53 and also 249, and each of
      // those runs when UpdateOrder reaches it at the same board time.
      switch (orderUse.triggerNo)
      {
        case 50:
          {
            // 自分自身スタート
            var player = board.GetMyPlayer();
            player.PlayLordAnimStart();
            SendAnimEventOrder(52);
            SendAnimEventOrder(249); // lord start voice
          }
          break;
        case 51:
          {
            // 敵スタート
            var opPlayers = board.GetRivalTeamPlayers();
            // An empty rival array skips the start animation and its follow-up orders without
            // error.
            if (opPlayers.Length >= 1)
            {
              opPlayers[0].PlayLordAnimStart();
              SendAnimEventOrder(53);
              SendAnimEventOrder(249); // lord start voice
            }
          }
          break;
        case 52:
          {
            // 味方スタート
            var friendPlayers = board.GetFriendPlayers();
            if (friendPlayers.Length > 0)
            {
              foreach (var friendPlayer in friendPlayers)
              {
                friendPlayer.PlayLordAnimStart();
              }
              SendAnimEventOrder(249); // lord start voice
            }

            // とりあえずローカル対戦のみフレンドの起動
            if (!Utility.IsOnlineBattleMode() && !IsReplayMode())
            {
              var opPlayers = board.GetRivalTeamPlayers();
              foreach(var opPlayer in opPlayers)
              {
                opPlayer.PlayLordAnimStart();
              }
            }
          }
          break;
        case 53:
          {
            // 敵２スタート
            var opPlayers = board.GetRivalTeamPlayers();
            // Needs a second rival, so in a one-on-one battle this trigger does nothing.
            if (opPlayers.Length >= 2)
            {
              opPlayers[1].PlayLordAnimStart();
              SendAnimEventOrder(249); // lord start voice
            }
          }
          break;
        case 100:
          StartGameCutin();
          break;
        case 101:
          m_isReadyUI = true;
          break;
        case 120:
          // Unit UI and mana setup run together. A replay starts mana on both footers because it
          // set up two in InitializeView.
          m_board.InitializeUnitUI(viewManager);
          if (IsReplayMode())
          {
            viewManager.replayFooterViewHome.manaView.StartManaSetup();
            viewManager.replayFooterViewVisitor.manaView.StartManaSetup();
          }
          else
          {
            viewManager.footerView.manaView.StartManaSetup();
          }
          break;
        case 249:
          {
            // Each 249 order moves one step. From 0 the local player speaks, then goes to 1 in a
            // tag match or skips to 2 otherwise. Step 1 is allies, then 2 and 3 are the first and
            // second rivals with ID 3. In a tag match the order is self, allies, rival 1, rival 2.
            // From 4 on, nothing happens.
            switch (m_playedMyPlayerVoice)
            {
              case 0:
                {
                  var myplayer = board.GetMyPlayer();
                  int lordVoiceId = m_bgmManager.GetStartLordVoiceId();
                  myplayer.PlayStartVoice(lordVoiceId);
                  // 対戦の時は同期されてくるので同期しない
                  // タッグマッチの時は自分の同期を受け取ったら味方の同期はしない
                  m_playedMyPlayerVoice = (Utility.IsTagMatchMode()) ? 1 : 2;
                }
                break;
              case 1:
                {
                  var allyPlayers = board.GetFriendPlayers();
                  int lordVoiceId = m_bgmManager.GetStartLordVoiceId();
                  foreach (var ally in allyPlayers)
                  {
                    ally.PlayStartVoice(lordVoiceId);
                  }
                  m_playedMyPlayerVoice = 2;
                }
                break;
              case 2:
                {
                  var players = board.GetRivalTeamPlayers();
                  if (players.Length >= 1)
                  {
                    // 対戦だとパートナー？が２人いるかもしれないので分ける
                    players[0].PlayStartVoice(3);
                  }
                  m_playedMyPlayerVoice = 3;
                }
                break;
              case 3:
                {
                  var players = board.GetRivalTeamPlayers();
                  if (players.Length >= 2)
                  {
                    // 対戦だとパートナー？が２人いるかもしれないので分ける
                    players[1].PlayStartVoice(3);
                  }
                  m_playedMyPlayerVoice = 4;
                }
                break;
            }
          }
          break;
        case 300:
          {
            var myPlayer = m_board.GetMyPlayer();
            // In a replay the visitor 1 hand is dealt as well, so both replay footers show cards.
            myPlayer.deck.deckView.DealHandCard();
            if (IsReplayMode())
            {
              var home = m_board.GetVisitor1Player();
              home.deck.deckView.DealHandCard();
            }
          }
          break;
      }
    }

    public void StartGameCutin()
    {
      // Requests the start cut-in and plays the start sound effect with 2.0f as its extra
      // argument.
      m_cutinManager.RequestGameStartCutin();
      Utility.PlaySE(SoundNameList.SE.START, 2.0f);
    }

    /// <summary>
    /// Step counter for trigger 249. It starts at 0 and only increases, up to 4.
    /// </summary>
    private int m_playedMyPlayerVoice;
    bool m_isOnlineBattleTimeUp;

    public bool isOnlineBattleTimeUp
    {
      get
      {
        return m_isOnlineBattleTimeUp;
      }
      set
      {
        m_isOnlineBattleTimeUp = value;
      }
    }

    public void FinishAPI()
    {
      // Replays never report results. After the first call m_apiCalled blocks any further
      // requests.
      if (IsReplayMode()) return;
      if (m_apiCalled) return;
      m_apiCalled = true;
      var player = m_board.GetMyPlayer();

      if (m_rule.IsPlayerWin(player))
      {
        m_winCode = 1;
      }
      else if (m_rule.IsPlayerLose(player))
      {
        m_winCode = 3;
      }
      else if (m_rule.IsPlayerDraw(player))
      {
        m_winCode = 2;
      }

      // Spend time uses whole seconds after integer division. For example, with a limit of 180 and
      // the board at 95500 ms, 95500/1000 is 95, so spendSecond is 85.
      int spendLordSpellCount = player.GetUseLSCount();
      int endSecond = m_time.boardTime.milliSec;
      int spendSecond = rule.GetOriginLimitTime() - (endSecond / 1000);
      int useLSId = player.GetFinisherUnitID();
      int brokenFortCount = board.GetEncampmentInfo(player).brokenMyFortCount;
      int isCampBroken = (board.GetEncampmentInfo(player).isCampBroken) ? 1 : 0;

      // There are always two slots, filled with the HP of the first two FORT units in pool order.
      // With only one fort left, the second slot stays 0.
      int[] fortHpGroup = new int[2];
      int[] newReceivedFortHpGroup = player.unitPool.units.Where(w => w.unitCreateInfo.unitType == UnitMasterData.UnitType.FORT).Select(s => s.unitHelth.hp).ToArray();
      for (int i = 0; i < fortHpGroup.Length; i++)
      {
        if (i < newReceivedFortHpGroup.Length)
        {
          fortHpGroup[i] = newReceivedFortHpGroup[i];
        }
      }

      int lastCampHp = 0;
      // The HP of the first CAMP unit in the pool, or 0 when none is found.
      var unit = player.unitPool.units.FirstOrDefault(w => w.unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP);
      if (unit != null)
      {
        lastCampHp = unit.unitHelth.hp;
      }

      //魔法による敵の討伐数
      int finalEnemyKillCountByMagic = player.enemyKillCountByMagic;
      //クエスト内の城破壊回数
      int finalClushFortCount = player.clushFortCount;
      //クエスト内の要塞破壊回数
      int finalClushCampCount = player.clushCampCount;
      //クエスト内で使用したカード一覧
      int[] finalUsedCards = player.GetUsedCardData();
      //クエスト内で倒した敵の情報 ownerUnitId:{ unitId:KillCount }
      Dictionary<int, Dictionary<int, int>> finalKilledUnits = player.killedUnits;

      Achievement achievement = new Achievement(spendSecond, spendLordSpellCount, useLSId, brokenFortCount, isCampBroken, finalClushFortCount, finalClushCampCount, fortHpGroup, lastCampHp, finalEnemyKillCountByMagic, finalUsedCards, finalKilledUnits);

      // The request coroutines run on HttpManager's object, not this one, so Unity keeps them
      // running even after this controller is disabled or destroyed.
      if (Utility.IsOnlineBattleMode())
      {
        HttpManager.Instance.StartCoroutine(CallApi_BattleFinish(m_winCode, endSecond, InGameRand.GetSeed(), achievement));
      }
      else
      {
        // Offline modes are checked as event quest, then sub quest, then normal quest. Only the
        // online path also sends the random seed.
        var isEvent = m_scene.IsBattleModeEventQuest();
        var isSub = m_scene.IsBattleModeSubQuest();

        if (isEvent)
        {
          HttpManager.Instance.StartCoroutine(CallApi_EventQuestFinish(m_winCode, achievement));
          return;
        }
        else if (isSub)
        {
          HttpManager.Instance.StartCoroutine(CallApi_SubQuestFinish(m_winCode, achievement));
          return;
        }
        else
        {
          HttpManager.Instance.StartCoroutine(CallApi_QuestFinish(m_winCode, achievement));
        }
      }

    }

    /// <summary>
    /// 魔法でトドメを刺した際の魔法使用回数増加
    /// </summary>
    public void AddUnitKillCountByMagic(Player.ConnectionType ownerConnectionType)
    {
      // A connection type with no player is ignored.
      var player = m_board.GetPlayer(ownerConnectionType);
      if (player != null)
      {
        player.AddUnitKillCountByMagic();
      }
    }
    /// <summary>
    /// トドメを刺した際の魔法使用回数増加
    /// </summary>
    public void AddUnitKillCount(Player.ConnectionType ownerConnectionType, int ownerUnitMasterId, int unitMasterId)
    {
      var player = m_board.GetPlayer(ownerConnectionType);
      if (player != null)
      {
        player.AddUnitKillCount(ownerUnitMasterId, unitMasterId);
      }
    }
    /// <summary>
    /// 城破壊
    /// </summary>
    public void AddFortKillCount(Player.ConnectionType ownerConnectionType)
    {
      // The score view updates even when no player matches, because the update depends only on the
      // side.
      var player = m_board.GetPlayer(ownerConnectionType);
      if (player != null)
      {
        player.AddFortKillCount();
      }
      UpdateScoreView(Utility.GetBoardSide(ownerConnectionType));
    }
    /// <summary>
    /// 要塞破壊
    /// </summary>
    public void AddCampKillCount(Player.ConnectionType ownerConnectionType)
    {
      var player = m_board.GetPlayer(ownerConnectionType);
      if (player != null)
      {
        player.AddCampKillCount();
      }
      UpdateScoreView(Utility.GetBoardSide(ownerConnectionType));
    }
    /// <summary>
    /// スコア計算
    /// </summary>
    public int CalculateScore(Board.Side side)
    {
      // As soon as any player on the side has a camp kill, the result is 3. Otherwise fort kills
      // are summed. For example, forts 1 and 1 give 2, but if either player also broke a camp the
      // result is 3. A null set gives 0.
      int score = 0;
      var set = board.GetPlayers(side);
      if (set != null)
      {
        foreach (var player in set)
        {
          if (player.clushCampCount > 0)
          {
            return 3;
          }
          else
          {
            score += player.clushFortCount;
          }
        }
      }

      return score;
    }

    /// <summary>
    /// スコア画面更新
    /// </summary>
    public void UpdateScoreView(Board.Side side)
    {
      // Only the two team sides are shown. Any other side value changes nothing.
      if (side == Board.Side.PLAYER_TEAM)
      {
        m_viewManager.scoreView.SetMyScore(CalculateScore(side));
      }
      else if (side == Board.Side.ENEMY_TEAM)
      {
        m_viewManager.scoreView.SetRivalScore(CalculateScore(side));
      }
    }

    IEnumerator CallApi_BattleFinish(int winCode, int boardProcTime, int randSeed, Scramble.Game.Api.Achievement achievement)
    {
      // isFinishReady stays false until the request coroutine returns, so code waiting on the
      // scene's finish flag holds until the result is stored. The three branches choose event
      // quest, imitation battle or regular battle.
      scene.isFinishReady = false;
      if (scene.IsBattleModeEventQuestOnline())
      {
        yield return Apis.Api_EventQuestBattleFinish(winCode, boardProcTime, achievement);
      }
      else if (scene.IsMimicBattleModeOnline())
      {
        yield return Apis.Api_BattleFinish_Mimic(scene.GetMimicBattleID(), winCode, boardProcTime, achievement);
      }
      else
      {
        yield return Apis.Api_BattleFinish(winCode, boardProcTime, randSeed, achievement);
      }

      // 同期ズレ防止
      scene.isFinishReady = true;
    }

    IEnumerator CallApi_EventQuestFinish(int result, Achievement achievement)
    {
      // Same pattern as the online finish: the scene's finish flag is false for the whole request.
      scene.isFinishReady = false;
      yield return Apis.Api_EventQuestFinish(result, achievement);
      scene.isFinishReady = true;
    }

    IEnumerator CallApi_SubQuestFinish(int result, Achievement achievement)
    {
      // Same finish-flag pattern, for sub quests.
      scene.isFinishReady = false;
      yield return Apis.Api_SubQuestFinish(result, achievement);
      scene.isFinishReady = true;
    }

    IEnumerator CallApi_QuestFinish(int result, Achievement achievement)
    {
      // Same finish-flag pattern, for normal quests.
      scene.isFinishReady = false;
      yield return Apis.Api_QuestFinish(result, achievement);
      scene.isFinishReady = true;
    }

    void CommonFinishProccess()
    {
      // Both scene exits run this, so command handling stops and tap effects show again on the
      // next scene.
      m_photonCommand.Terminate();
      TapEffectManager.Visible();
    }

    public void GoToResult()
    {
      // The back-button handler from Start is cleared before the scene change.
      Menu_NowLoading.Instance.Setup_NowLoading();

      DeviceKeyListener.instance.onClickReturn = null;
      CommonFinishProccess();

      //　ローカル対戦でも負けたときは止める
      if (!Utility.IsOnlineBattleMode() && m_winCode == 3)
      {
        m_bgmManager.StopResultME();
      }

      // Tutorial quests go back to the Tutorial scene with the InGameEnd event and never build
      // result data.
      if (IsTutorial())
      {
        Dictionary<string, object> info = new Dictionary<string, object>();
        info.Add("playMakerEvent", "InGameEnd");
        SceneChanger.Instance.Change("Tutorial", info);
        return;
      }

      if (IsBeginnerQuest())
      {
        // 序盤バナーを念の為閉じておく
        TutorialManager.Instance.Close();
      }

      int score = CalculateScore(Board.Side.PLAYER_TEAM);
      int enemyScore = CalculateScore(Board.Side.ENEMY_TEAM);
      var player = board.GetMyPlayer();
      int maxFortCount = player.clushFortCount;

      // A broken camp makes the reported fort count 2 whatever clushFortCount is. For example,
      // fort 1 with camp 1 reports 2.
      if (player.clushCampCount != 0)
      {
        maxFortCount = 2;
      }

      // The capacity of 9 matches the nine keys added below, and the result scene reads them by
      // these names.
      Dictionary<string, object> data = new Dictionary<string, object>(9);
      data.Add("WinCode", m_winCode);
      data.Add("btlMode", m_scene.GetBattleModeString());
      data.Add("MyPoint", score);
      data.Add("RivalPoint", enemyScore);
      data.Add("clushCampCount", player.clushCampCount);
      data.Add("clushFortCount", maxFortCount);
      data.Add("mimicBattleID", m_scene.GetMimicBattleID());

      // デモクエストから始めたときにデモリザルトに強制送りする
      // isDispScenarioと同じデータだが別で保存している
      data.Add("dispScenario", m_scene.IsDispScenario);
      // リプレイからの来訪
      data.Add("replayReturn", m_scene.replayReturn);
      
      SceneChanger.Instance.Change("Result", data);
    }

    public void GoToHome()
    {
      CommonFinishProccess();
      // The BGM is stopped with 0.0f before the scene change to home.
      m_bgmManager.StopBGM(0.0f);
      SceneChanger.Instance.Change("Home", null);
    }

    // --- order ---
    public void SendSelectCardOrder(int useCardOwner, int deckIndex, int scheduledTime)
    {
      // Orders never leave this device through this path: SendOrder calls ReceiveOrder directly.
      // For a select order, arg1 carries the deck index.
      int orderId = m_order.GetNewOrderId();
      int type = (int)GameDefines.PhotonOrderType.SELECT_CARD;
      SendOrder(orderId, useCardOwner, type, scheduledTime, deckIndex, 0, 0, 0, 0);
    }

    public void SendUseCardOrder(int useCardOwner, int deckIndex, int x, int z, int scheduledTime)
    {
      // The use order is written to the replay log before it is queued. arg1 is the deck index,
      // and arg3 and arg4 carry x and z.
      int orderId = m_order.GetNewOrderId();
      int type = (int)GameDefines.PhotonOrderType.USE_CARD;
      InGameDebugLog.PutReplayLog(orderId, useCardOwner, scheduledTime, deckIndex, x, z);
      SendOrder(orderId, useCardOwner, type, scheduledTime, deckIndex, 0, x, z, 0);
    }

    private void SendOrder(int orderId, int orderOwner, int orderType, int scheduledTime, int arg1, int arg2, int arg3, int arg4, int arg5)
    {
      // 受信メソッドを直接叩く
      ReceiveOrder(orderId, orderOwner, orderType, scheduledTime, arg1, arg2, arg3, arg4, arg5);
    }

    private void ReceiveOrder(int orderId, int orderOwner, int orderType, int scheduledTime, int arg1, int arg2, int arg3, int arg4, int arg5)
    {
      OrderBase orderBase = null;
      // arg1 is the deck index or the trigger number. arg3 and arg4 are the raw x and z values for
      // card use. arg2 and arg5 are not read here.
      switch (orderType)
      {
        case (int)GameDefines.PhotonOrderType.SELECT_CARD:
          orderBase = new SelectCardOrder(orderId, arg1, (Player.ConnectionType)orderOwner,
                                          new BoardTime(scheduledTime));
          break;

        case (int)GameDefines.PhotonOrderType.USE_CARD:
          F32Vector3 spawnBasePos;
          spawnBasePos = new F32Vector3();
          // The raw integers are loaded into the fixed-point parts through SetValue, and the
          // height is always 0.
          spawnBasePos.x.SetValue(arg3);
          spawnBasePos.y.SetValue(0);
          spawnBasePos.z.SetValue(arg4);
          orderBase = new UseCardOrder(orderId, arg1, (Player.ConnectionType)orderOwner,
                                       new BoardTime(scheduledTime), spawnBasePos);
                                       
          // The card-use count goes up when the order is received, not when it runs later in
          // UpdateOrder.
          var player = board.GetPlayer((Player.ConnectionType)orderOwner);
          player.UseCardCountUp();

          // Orders from this device also set the placement preview's lifetime up to the time they
          // are scheduled to run.
          if(orderOwner == (int)Utility.GetMyDeviceConnectionType())
          {
            var myPlayer = m_board.GetMyPlayer();
            myPlayer.useCardReservation.SetPreviewLifeTime(arg1, scheduledTime);
          }

          break;

        case (int)GameDefines.PhotonOrderType.ANIM_EVENT_TRIGGER:
          orderBase = new AnimEventOrder(orderId, arg1);
          break;
      }

      m_order.AddOrder(orderBase);
    }

    public void SendAnimEventOrder(int no)
    {
      int orderId = m_order.GetNewOrderId();
      // カードは使用時にOwnerを積むがこちらは再生時に積むので見る側の色が積まれる
      int player = (int)Utility.GetMyDeviceConnectionType();
      int type = (int)GameDefines.PhotonOrderType.ANIM_EVENT_TRIGGER;

      // The order is due at the current board time, so the next UpdateOrder pass runs it.
      int schduled = m_time.boardTime.milliSec;

      ReceiveOrder(orderId, player, type, schduled, no, 0, 0, 0, 0);
    }

    /// <summary>
    /// Reads all three times through the mode-based getters, so SetupQuestRecord or
    /// SetupBattleMaster must come first.
    /// </summary>
    public void SetupRule()
    {
      int gameTime = GetGameTime();
      int manaTicketTime = GetManaBonusStartTime();
      int suddonDeathTime = GetSuddenDeathTime();
      m_rule = new StandardRule(gameTime, manaTicketTime, suddonDeathTime);
    }

    public void DoPauseButton()
    {
      // Records that the pause came from the button, then stops board updates.
      m_tapPauseButton = true;
      PauseBoardUpdate();
    }

    public void SetGameSpeed(float speed)
    {
      // Also changes the debug board speed, which is the value the replay controls write as well.
      m_gameSpeed = speed;
      InGameDebug.Instance.boardGameSpeed = speed;
    }

    void PopupEnemyCardCost(Vector3 pos, int cost, Player.ConnectionType ownerType)
    {
      ObjectPoolManager op = m_viewManager.objectPool;
      // Only enemy-team cards show a cost popup. The world position is turned into a HUD position
      // and the cost is shown as a negative number, so cost 4 shows -4.
      if (Utility.GetBoardSide(ownerType) == Board.Side.ENEMY_TEAM)
      {
        var popManaobj = op.InstantiatePrefab(this.viewManager.useManaValuePopupVIew.gameObject, m_viewManager.hudCanvas.transform);
        UseManaValuePopupView popMana = popManaobj.GetComponent<UseManaValuePopupView>();
        Vector2 screenPos = Scramble.InGame.Model.InputChecker.Cast3dPositionToUIView(pos);
        popMana.SetStatusStartTween(-cost, screenPos, op);
        popMana.EnemyMode();
      }
    }

    SummonOption m_summonOption;

    /// <summary>
    /// Stored and returned as set; this class only holds the value for other code.
    /// </summary>
    public SummonOption summonOption
    {
      get { return m_summonOption; }
      set { m_summonOption = value; }
    }

    public void OpenStampWindow()
    {
      // Works as a toggle. Opening also deselects the card in the footer, and the menu sound plays
      // on both open and close.
      if (m_viewManager.stampWindow.IsOpened())
      {
        m_viewManager.stampWindow.CloseWindow();
      }
      else
      {
        m_viewManager.stampWindow.OpenWindow();
        m_viewManager.footerView.DeselectCard(true);
      }

      Utility.PlaySE(SoundNameList.SE.STAMP_MENU);
    }

    /// <summary>
    /// Each SendStamp method sends its fixed emotion number through the command manager and closes
    /// the stamp window.
    /// </summary>
    public void SendStamp1()
    {
      m_photonCommand.PhotonRequestEmotion(1);
      m_viewManager.stampWindow.CloseWindow();
    }
    public void SendStamp2()
    {
      m_photonCommand.PhotonRequestEmotion(2);
      m_viewManager.stampWindow.CloseWindow();
    }
    public void SendStamp3()
    {
      m_photonCommand.PhotonRequestEmotion(3);
      m_viewManager.stampWindow.CloseWindow();
    }
    public void SendStamp4()
    {
      m_photonCommand.PhotonRequestEmotion(4);
      m_viewManager.stampWindow.CloseWindow();
    }
    public void SendStamp5()
    {
      m_photonCommand.PhotonRequestEmotion(5);
      m_viewManager.stampWindow.CloseWindow();
    }
    public void SendStamp6()
    {
      m_photonCommand.PhotonRequestEmotion(6);
      m_viewManager.stampWindow.CloseWindow();
    }

    public void OpenEmotion(Player.ConnectionType connectionType, int emotionId)
    {
      // An enemy stamp opens on every rival player unless muted. A stamp from your own side opens
      // on every player of your team, and mute has no effect there.
      if (Utility.GetBoardSide(connectionType) == Board.Side.ENEMY_TEAM)
      {
        if (!m_isMuteStamp)
        {
          var rivalPlayers = m_board.GetRivalTeamPlayers();
          foreach (var rivalPlayer in rivalPlayers)
          {
            m_viewManager.rivalStamp.Open(rivalPlayer, emotionId);
          }
        }
      }
      else
      {
        var myTeamPlayers = m_board.GetMyTeamPlayers();
        foreach (var myPlayer in myTeamPlayers)
        {
          m_viewManager.myStamp.Open(myPlayer, emotionId);
        }
      }
    }

    public void SetupReplayData()
    {
      // Each log entry makes a select order 1000 ms before its use order. For example, a use at
      // 15000 selects at 14000. Both go through the normal Send methods, so the replay log call
      // and the card-use count run again.
      var newReplayData = m_scene.GetReplayDataList();
      foreach (var log in newReplayData.list)
      {
        SendSelectCardOrder(log.m_userId, log.m_cardIdx, log.m_useTime - 1000);
        SendUseCardOrder(log.m_userId, log.m_cardIdx, log.m_x, log.m_z, log.m_useTime);
      }
    }

    #region cache

    public void MakeCaches()
    {
      // Runs on this MonoBehaviour, so it stops if this object is disabled. Callers poll
      // IsFinishMakeCaches to see when it is done.
      StartCoroutine(MakeCachesCore());
    }

    /// <summary>
    /// Each yield returns null, which spreads the work over frames, one cache step per frame.
    /// </summary>
    public IEnumerator MakeCachesCore()
    {
      var igc = this;
      var homePlayer = igc.board.GetHomePlayer();
      var visitor1Player = igc.board.GetVisitor1Player();
      var visitor2Player = igc.board.GetVisitor2Player();
      var visitor3Player = igc.board.GetVisitor3Player();
      var spawner = igc.spawner;
      var viewManager = igc.viewManager;
      var objectPool = viewManager.objectPool;

      // Online, the caches come from each present player's deck, and the second and third visitor
      // players are skipped when null.
      if (Utility.IsOnlineBattleMode())
      {
        spawner.CreateUnitsCacheFromDeck(homePlayer.deck, homePlayer.connectionType, igc);
        yield return null;
        spawner.CreateUnitsCacheFromDeck(visitor1Player.deck, visitor1Player.connectionType, igc);
        yield return null;
        if (visitor2Player != null)
        {
          spawner.CreateUnitsCacheFromDeck(visitor2Player.deck, visitor2Player.connectionType, igc);
          yield return null;
        }
        if (visitor3Player != null)
        {
          spawner.CreateUnitsCacheFromDeck(visitor3Player.deck, visitor3Player.connectionType, igc);
          yield return null;
        }
      }
      else
      {
        // Offline, the home deck is cached, and then every wave is cached once for each enemy
        // connection type. In a tag match with 3 waves that is 9 wave steps, one frame each.
        spawner.CreateUnitsCacheFromDeck(homePlayer.deck, homePlayer.connectionType, igc);

        Player.ConnectionType[] connectionTypes = { Player.ConnectionType.VISITOR_1 };

        // タッグの時は味方も作る
        if (Utility.IsTagMatchMode())
        {
          connectionTypes = new Player.ConnectionType[] { Player.ConnectionType.VISITOR_1, Player.ConnectionType.VISITOR_2, Player.ConnectionType.VISITOR_3 };
        }
        
        foreach (var connectionType in connectionTypes)
        {
          // 全ウェーブの敵を出してキャッシュする
          for (int i = 0; i < igc.questDetailRecord.GetWaveCount(); i++)
          {
            // ローカルでは敵をウェーブに沿って召喚する
            int waveId = igc.questDetailRecord.GetWaveID(i);
            WavesRecord waveRecrod = MasterDataAccessor.GetWaveRecord(waveId);
            spawner.CreateUnitsCasheFromWave(waveRecrod, connectionType, igc);
            yield return null;
          }

        }
      }


      // 強制的にキャッシュする
      {
        // Prefabs are registered in fixed amounts, such as 20 gauges, 50 range managers and 40
        // area meshes, so the first uses in battle come from the pool.
        var pUnitGauge = viewManager.GetPrefab("P_un_gauge", ViewManager.AssetPrefabFolder.INGAME_HUD);
        objectPool.RegistryPrefab(pUnitGauge, 20);
        yield return null;
        var eUnitGauge = viewManager.GetPrefab("E_un_gauge", ViewManager.AssetPrefabFolder.INGAME_HUD);
        objectPool.RegistryPrefab(eUnitGauge, 20);
        yield return null;

        var effSwimS = viewManager.GetPrefab("fx_ing_sv_swim_s", ViewManager.AssetPrefabFolder.EFFECT);
        objectPool.RegistryPrefab(effSwimS, 20);
        yield return null;

        var effSwimM = viewManager.GetPrefab("fx_ing_sv_swim_m", ViewManager.AssetPrefabFolder.EFFECT);
        objectPool.RegistryPrefab(effSwimM, 20);
        yield return null;

        var effSwimL = viewManager.GetPrefab("fx_ing_sv_swim_l", ViewManager.AssetPrefabFolder.EFFECT);
        objectPool.RegistryPrefab(effSwimL, 20);
        yield return null;

        var effSwimLL = viewManager.GetPrefab("fx_ing_sv_swim_ll", ViewManager.AssetPrefabFolder.EFFECT);
        objectPool.RegistryPrefab(effSwimLL, 20);
        yield return null;

        // ミラクルシーフ
        var signRed = viewManager.GetPrefab("target_sign_red", ViewManager.AssetPrefabFolder.INGAME_HUD);
        objectPool.RegistryPrefab(signRed, 20);
        yield return null;
        var signBlue = viewManager.GetPrefab("target_sign_blue", ViewManager.AssetPrefabFolder.INGAME_HUD);
        objectPool.RegistryPrefab(signBlue, 20);
        yield return null;

        var attackRange = viewManager.GetPrefab("AttackRangeViewManager", ViewManager.AssetPrefabFolder.INGAME_PROP);
        objectPool.RegistryPrefab(attackRange, 50);
        yield return null;
        var rangeCircle = viewManager.GetPrefab("sk_area_mesh_circle", ViewManager.AssetPrefabFolder.INGAME_PROP);
        objectPool.RegistryPrefab(rangeCircle, 40);
        yield return null;
        var rangeQuad = viewManager.GetPrefab("sk_area_mesh_quad", ViewManager.AssetPrefabFolder.INGAME_PROP);
        objectPool.RegistryPrefab(rangeQuad, 40);
      }
      yield return null;

      // 火柱クラウドのキャッシュ生成
      {
        // 対戦だとパートナー？が２人いるかもしれないので分ける
        Player.ConnectionType[] connectionTypes = { Player.ConnectionType.HOME, Player.ConnectionType.VISITOR_1 };

        // タッグの時は味方も作る
        if (Utility.IsTagMatchMode())
        {
          connectionTypes = new Player.ConnectionType[] { Player.ConnectionType.HOME, Player.ConnectionType.VISITOR_1,
          Player.ConnectionType.VISITOR_2, Player.ConnectionType.VISITOR_3 };
        }

        foreach (var connectionType in connectionTypes)
        {
          // For every connection type, two unit caches are made, with 20 and 8 instances.
          spawner.CreateUnitCache(920003, connectionType, igc, 20);
          yield return null;
          spawner.CreateUnitCache(910003, connectionType, igc, 8);  //ミラクルシーフ
          yield return null;
        }
      }

      viewManager.MakeCacheUnitDebugView();
      yield return null;
      viewManager.MakeCacheUnitNameView();
      yield return null;
      viewManager.MakeCacheStandByGaugeView();
      yield return null;
      viewManager.MakeCacheManaValuePopupView();
      yield return null;
      viewManager.MakeCacheCardPopup();
      yield return null;
      UnitView.MakeCacheLoopBuffEffects(viewManager);
      yield return null;
      UnitView.MakeCacheOnceBuffEffects(viewManager);
      yield return null;
      UnitView.MakeCacheForceDeadEffects(viewManager, 15);
      yield return null;
      UnitView.MakeCacheBarrierEffects(viewManager, 15);
      yield return null;

      // The flag is set only after every step above has finished.
      m_finishMakeCaches = true;
      yield return null;
    }
    #endregion
    #region replay method

    public void OnReplayMenuSwitchPause()
    {
      // Pausing sets the board speed straight to 0. Resuming reapplies the stored speed index, so
      // the replay returns to the speed chosen before the pause.
      if (m_replayPause)
      {
        m_replayPause = false;
        SetupBoardSpeedByIndex(m_replaySpeedIndex);
      }
      else
      {
        m_replayPause = true;
        InGameDebug.Instance.boardGameSpeed = 0f;
      }
      m_viewManager.SwitchReplayPlayPause();
    }

    /// <summary>
    /// Index into the replay speed table in SetupBoardSpeedByIndex. It starts at 1, which is 1.0x.
    /// </summary>
    int m_replaySpeedIndex = 1;
    public void OnReplayMenuChangeSpeed()
    {
      // The index cycles through 1, 2, 3, 0 and back to 1, which gives 1x, 2x, 4x, 0.5x and 1x
      // again.
      m_replaySpeedIndex++;
      m_replaySpeedIndex = m_replaySpeedIndex % 4;
      SetupBoardSpeedByIndex(m_replaySpeedIndex);
    }

    public void OnReplayMenuExit()
    {
      // Only sets the exit flag and pauses the board. The state objects read IsExitReplay and
      // clear it with ResetExitReplay.
      m_replayExit = true;
      PauseBoardUpdate();
    }

    void SetupBoardSpeedByIndex(int speedIndex)
    {
      // The speed shown in the view changes even while paused, but the board speed is applied only
      // when not paused. Changing speed during a pause therefore takes effect when play resumes.
      m_viewManager.SwitchReplayGameSpeed(speedIndex);
      if (m_replayPause) { return; }

      switch (speedIndex)
      {
        case 0:
          InGameDebug.Instance.boardGameSpeed = 0.5f;
          break;
        case 1:
          InGameDebug.Instance.boardGameSpeed = 1.0f;
          break;
        case 2:
          InGameDebug.Instance.boardGameSpeed = 2.0f;
          break;
        case 3:
          InGameDebug.Instance.boardGameSpeed = 4.0f;
          break;
        // Any index outside 0 to 3 gets 0.1.
        default:
          InGameDebug.Instance.boardGameSpeed = 0.1f;
          break;
      }
    }

    #endregion

  }
}
