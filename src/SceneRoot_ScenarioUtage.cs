/*
 * Plays one scenario in the Utage engine and then hands control to the next scene. OnSetArg copies
 * the incoming arguments into fields. OnInit hides the header and footer and starts InitAsync,
 * which initializes the starter with the stored file name and plays it. When the drama ends,
 * OnEndDrama only raises a flag. The next Update then runs GoToNextScene, which ends the scenario
 * and builds the next scene's arguments from the stored fields. OnTerm prepares loading tips for
 * quest modes, then frees pooled objects, the cache and unused assets before a garbage collection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utage;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Norberex.BaseSystem.Scene; 
using Scramble;

public class SceneRoot_ScenarioUtage : AbstractSceneRoot
{
  [SerializeField]
  AdvScrambleEngineStarter m_starter;

  public Image FadeImage => m_fadeImage;
  public AnimationCurve FadeinCurve => m_fadeinCurve;
  public AnimationCurve FadeoutCurve => m_fadeoutCurve;
  public AnimationCurve ColorAnimationCurve => m_colorAnimationCurve;
  public ScenarioColorHandle ScenarioColorHandle => m_colorCharacterHandle;
  public FadeHandle FadeHandle => m_fadeHandle;

  /// <summary>
  /// Target of GoToNextScene; a null value falls back to "Title".
  /// </summary>
  private string m_sceneName;
  /// <summary>
  /// GetSceneArgs adds its keys into this same dictionary rather than into a new one. OnSetArg sets
  /// it to null when "nextArg" is not a dictionary.
  /// </summary>
  private Dictionary<string, object> m_nextArg = new Dictionary<string, object>();
  private BattleUserData m_lastSelectBattleUserData;
  private int m_lastSelectWorldId;
  private int m_lastSelectAreaId;
  private int m_lastSelectChapterId;
  private string m_btlMode;
  /// <summary>
  /// Passed to InitEngineAsync; it keeps its initial value unless a "filename" argument arrives.
  /// </summary>
  private string m_fileName = string.Empty;
  private string m_shortCutTarget;
  int m_storyViewId = 0;
  object m_storyViewPosition = null;
  object m_scenarioPlayMakerEvent = null;

  [SerializeField]
  private Image m_fadeImage;

  [SerializeField]
  private AnimationCurve m_fadeinCurve;

  [SerializeField]
  private AnimationCurve m_fadeoutCurve;

  [SerializeField]
  private ScenarioColorHandle m_colorCharacterHandle;

  [SerializeField]
  private AnimationCurve m_colorAnimationCurve;
  
  [SerializeField]
  private FadeHandle m_fadeHandle;

  [SerializeField]
  private AdvEngine m_engine;

  /// <summary>
  /// Set by OnEndDrama and consumed by Update, so the scene change runs from Update on a later
  /// frame rather than inside the caller.
  /// </summary>
  bool m_isFinish = false;
  /// <summary>
  /// Set only when a "playMakerEvent" argument is given; it suppresses the tips setup in OnTerm.
  /// </summary>
  bool m_isTutorial = false;
  bool m_dispScenario = false;

  protected override void OnInit()
  {
    SoundSystem.instance.StopAll(false, 0.3f);
    
    Menu_Footer.Instance.SetActive(false, TickerNameList.TickerArea.NONE, true);
    Menu_Header.Instance.SetActive(false, false);
    // The loading screen is deactivated only after the engine has been initialized and playback
    // has started.
    StartCoroutine(InitAsync());
    TutorialManager.Instance.EnableBackKey = true;
  }

  IEnumerator InitAsync()
  {

    // Reads m_fileName at this point, so OnSetArg must have stored it before this coroutine
    // resumes.
    yield return m_starter.InitEngineAsync(m_fileName);
    m_starter.PlayEngine();
    Menu_NowLoading.Instance.Deactive(true);
  }

  protected override IEnumerator OnTerm()
  {
    TutorialManager.Instance.EnableBackKey = false;
    // A scene that was reached from "Result" shows no quest tips.
    bool isEpilogue = SceneChanger.Instance.latestScenePath == "Result";
    if (!isEpilogue && !m_isTutorial)
    {
      TipsMasterData.TipsConditionType type = TipsMasterData.TipsConditionType.None;

      // Only these three modes map to a tip category; any other value, null included, leaves None
      // and no tips are set up.
      if (m_btlMode == "storyQuest") type = TipsMasterData.TipsConditionType.MainQuest;
      else if (m_btlMode == "subQuest") type = TipsMasterData.TipsConditionType.SubQuest;
      else if (m_btlMode == "eventQuest") type = TipsMasterData.TipsConditionType.EventQuest;

      if (type != TipsMasterData.TipsConditionType.None)
      {
        // When btlMode is one of the quest modes, m_lastSelectBattleUserData must be set, because
        // its questDetailId is read without a null check.
        Menu_NowLoading.Instance.Setup_Tips(
          Scramble.Game.Master.TipsMasterData.TipsArea.BeforeQuest,
          type,
          m_lastSelectBattleUserData.questDetailId);
      }
    }

    // Each cleanup step runs on a later frame than the one before it.
    yield return null;
    ScenarioManager.Instance.ObjectPool.DestroyObjectAll();

    yield return null;
    AdvScrambleCacheManager.Instance.ClearCache();

    var asyncOperation = Resources.UnloadUnusedAssets();

    // Polls the unload operation once per frame and only forces a collection after every unused
    // asset has been released.
    while (!asyncOperation.isDone)
    {
      yield return null;
    }

    System.GC.Collect();
    yield break;
  }

  protected override void OnSetArg(Dictionary<string, object> arg)
  {
    // A null argument is treated like an empty one: the ids fall back to -1 and the other fields
    // keep their current values.
    if (arg == null)
    {
      arg = new Dictionary<string, object>();
    }

    object battleUserData;

    if (arg.TryGetValue("battleUserData", out battleUserData))
    {
      // The casts are direct, so a value of the wrong type throws InvalidCastException.
      m_lastSelectBattleUserData = (BattleUserData)battleUserData;
    }

    object worldId;

    if (arg.TryGetValue("worldId", out worldId))
    {
      m_lastSelectWorldId = (int)worldId;
    }
    else
    {
      // Each absent id becomes -1, and that value is forwarded unchanged to "InGame" or
      // "World/Top".
      m_lastSelectWorldId = -1;
    }

    object areaId;

    if (arg.TryGetValue("areaId", out areaId))
    {
      m_lastSelectAreaId = (int)areaId;
    }
    else
    {
      m_lastSelectAreaId = -1;
    }

    object chapterId;

    if (arg.TryGetValue("chapterId", out chapterId))
    {
      m_lastSelectChapterId = (int)chapterId;
    }
    else
    {
      m_lastSelectChapterId = -1;
    }

    object sceneName = string.Empty;

    // TryGetValue overwrites the out variable, so the field changes only when the key exists.
    if (arg.TryGetValue("scene", out sceneName))
    {
      m_sceneName = (string)sceneName;
    }

    object btlMode = string.Empty;

    if (arg.TryGetValue("btlMode", out btlMode))
    {
      m_btlMode = (string)btlMode;
    }
    
    object fileName = string.Empty;

    if (arg.TryGetValue("filename", out fileName))
    {
      m_fileName = (string)fileName;
    }

    object nextArg = string.Empty;

    if (arg.TryGetValue("nextArg", out nextArg))
    {
      // The "as" cast yields null for a non-dictionary; GetSceneArgs then starts from a fresh
      // dictionary.
      m_nextArg = nextArg as Dictionary<string, object>;
    }

    object shortCutTarget;

    if (arg.TryGetValue("shortCutTarget", out shortCutTarget))
    {
      m_shortCutTarget = (string)shortCutTarget;
    }

    object storyViewId;

    if (arg.TryGetValue("storyViewId", out storyViewId))
    {
      m_storyViewId = (int)storyViewId;
    }

    object storyViewPosition;

    if (arg.TryGetValue("storyViewPosition", out storyViewPosition))
    {
      m_storyViewPosition = storyViewPosition;
    }

    object playMakerEvent;

    if (arg.TryGetValue("playMakerEvent", out playMakerEvent))
    {
      m_scenarioPlayMakerEvent = (string)playMakerEvent;
      // Any playMakerEvent marks the run as a tutorial; its value is forwarded only in the default
      // branch of GetSceneArgs.
      m_isTutorial = true;
    }

    object dispScenario;

    if (arg.TryGetValue("dispScenario", out dispScenario))
    {
      m_dispScenario = (bool)dispScenario;
    }
  }

  void Update()
  {
    if (m_isFinish)
    {
      // Cleared before the call, so each OnEndDrama leads to exactly one scene change.
      m_isFinish = false;
      GoToNextScene();
    }
  }

  public void OnEndDrama()
  {
    m_isFinish = true;
  }

  void GoToNextScene()
  {
    m_engine.EndScenario();

    if (m_sceneName == null)
    {
      m_sceneName = "Title";
    }
    Dictionary<string, object> obj;
    GetSceneArgs(out obj);
    SceneChanger.Instance.Change(m_sceneName, obj);
  }

  void GetSceneArgs(out Dictionary<string, object> dic)
  {
    // Keys already present in m_nextArg win over the values added below, because AddToDictionary
    // never overwrites. Example: if nextArg holds "btlMode" = "subQuest" and m_btlMode is
    // "storyQuest", InGame receives "subQuest".
    dic = m_nextArg == null ? new Dictionary<string, object>() : m_nextArg;

    switch (m_sceneName)
    {
      case "InGame": // シナリオからバトルシーンへ行く場合
        AddToDictionary(dic, "battleUserData", m_lastSelectBattleUserData);
        AddToDictionary(dic, "worldId", m_lastSelectWorldId);
        AddToDictionary(dic, "areaId", m_lastSelectAreaId);
        AddToDictionary(dic, "chapterId", m_lastSelectChapterId);
        AddToDictionary(dic, "btlMode", m_btlMode);
        AddToDictionary(dic, "dispScenario", m_dispScenario);
        break;

      case "World/Top": // リザルトからシナリオを経由してWorldに戻る場合
        AddToDictionary(dic, "shortCutTarget", "fromResult");
        AddToDictionary(dic, "selectWorldNo", m_lastSelectWorldId);
        AddToDictionary(dic, "selectAreaNo", m_lastSelectAreaId);
        AddToDictionary(dic, "selectChapterNo", m_lastSelectChapterId);
        break;

      case "Home":
        AddToDictionary(dic, "shortCutTarget", m_shortCutTarget);
        AddToDictionary(dic, "storyViewId", m_storyViewId);
        AddToDictionary(dic, "storyViewPosition", m_storyViewPosition);
        break;

      // Every other scene, including the "Title" fallback, receives only playMakerEvent, which
      // stays null unless a tutorial argument was given.
      default:
        AddToDictionary(dic, "playMakerEvent", m_scenarioPlayMakerEvent);
        break;
    }
  }

  static void AddToDictionary(Dictionary<string, object> dic, string key, object obj)
  {
    // Skipping an existing key keeps Dictionary.Add from throwing ArgumentException and lets the
    // first writer win.
    if (dic.ContainsKey(key) == true)
    {
      return;
    }

    dic.Add(key, obj);
  }

  public void OnTapSkip()
  {
    // The movie stays paused while the dialog is open. OK ends the drama through the Update path,
    // and Cancel resumes playback.
    m_engine.MovieManager.Pause(true);
    ScrambleDialogUtil.ShowCommonDialog_Confirm(
      "確認",
      $"シナリオをスキップしますか？", "ＯＫ", 
      (GameObject obj) =>
      {
        OnEndDrama();
      },
      "キャンセル",
      (GameObject obj) =>
      {
        m_engine.MovieManager.Pause(false);
      },
      400f);
  }
}
