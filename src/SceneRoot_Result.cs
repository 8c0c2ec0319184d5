/*
 * Drives the screen shown after a quest or battle. OnSetArg reads the battle mode string and the
 * score values from the scene arguments. OnInit then preloads result sound effects, hides the
 * header and footer, and either runs ResultFlow or, for a replay return code, jumps straight to
 * Home or Guild. ResultFlow records KPI and rank changes and drops the Photon connection where
 * required. It either leaves at once (room and coliseum) or fetches world data and lets
 * Menu_Result call back into GotoNextScene, which picks the next scene from tutorial state,
 * maintenance and mode. OnTerm clears finish data, unloads assets and stops the BGM group.
 */
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Lib.Photon;
using Scramble.Lib.Sound;
using Scramble.SaveData;
using Scramble.Game.Battle.Matching;
using Scramble.Game.Battle.Room;
using Scramble.Game.Battle.Top;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Result;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Scramble.Game.World.Common;

public class SceneRoot_Result : Norberex.BaseSystem.Scene.AbstractSceneRoot
{
    /// <summary>
    /// The resultType getter never returns None. Rank, room, coliseum and unrecognised modes all
    /// come out as Battle.
    /// </summary>
    public enum eResultType
    {
        None,
        StoryQuest,
        SubQuest,
        EventQuest,
        Battle,
        EventQuestMatch,
        EventBattle,
    }

    [SerializeField]
    private Scramble.Game.Result.Menu_Result m_menuResult;

    /// <summary>
    /// Mode string from the "btlMode" argument, or empty when that key is absent. GotoNextScene
    /// overwrites it with "eventQuest" in the event quest branch, so every mode predicate below
    /// reflects the new value after that point.
    /// </summary>
    private string m_battleMode;
    private int m_endBattleCount;

    public int playerPoint
    { get; private set; }
    public int enemyPoint
    { get; private set; }
    public int crushCampCount
    { get; private set; }
    public int crushFortCount
    { get; private set; }
    /// <summary>
    /// Only the value 1 is treated as a win: ResultKPI gets winCode == 1, and the epilogue scenario
    /// plays only when winCode is 1.
    /// </summary>
    public int winCode
    { get; private set; }

    /// <summary>
    /// Each mode predicate compares m_battleMode with one literal, so at most one of them is true
    /// at a time. An empty or unknown mode makes all of them false.
    /// </summary>
    public bool isStoryQuest
    {
        get
        {
            return (this.m_battleMode == "storyQuest");
        }
    }
    public bool isSubQuest
    {
        get
        {
            return (this.m_battleMode == "subQuest");
        }
    }
    public bool isEventQuest
    {
        get
        {
            return (this.m_battleMode == "eventQuest");
        }
    }
    public bool isRankMatch
    {
        get
        {
            return (this.m_battleMode == "vs");
        }
    }
    public bool isRoomMatch
    {
        get
        {
            return (this.m_battleMode == "roomMatch");
        }
    }
    public bool isEventMatch
    {
        get
        {
            return (this.m_battleMode == "eventBattle");
        }
    }
    public bool isColiseumMatch
    {
        get
        {
            return (this.m_battleMode == "coliseumBattle");
        }
    }
    public bool isEventQuestMatch
    {
        get
        {
            return (this.m_battleMode == "eventQuestMatch");
        }
    }

    public int mimicBattleID
    { get; private set; }

    public bool isDispScenario
    { get; private set; }

    /// <summary>
    /// 0 runs the normal result flow. 1 and 3 go to Home with an isReplay or isBestBattle flag, and
    /// 2 goes to Guild with an empty argument map. Any other nonzero value starts GotoReplay, but
    /// no scene change follows.
    /// </summary>
    public int replayReturn
    {
        get;
        private set;
    }

    /// <summary>
    /// Checks run in a fixed order and the first match wins. For example, "eventQuestMatch" gives
    /// EventQuestMatch, "eventBattle" gives EventBattle, and "vs", "roomMatch" or "coliseumBattle"
    /// fall through to Battle.
    /// </summary>
    public eResultType resultType
    {
        get
        {
            if (isStoryQuest)
            {
                return eResultType.StoryQuest;
            }
            if (isSubQuest)
            {
                return eResultType.SubQuest;
            }
            if (isEventQuest)
            {
                return eResultType.EventQuest;
            }
            if (isEventQuestMatch)
            {
                return eResultType.EventQuestMatch;
            }
            if (isEventMatch)
            {
                return eResultType.EventBattle;
            }

            return eResultType.Battle;
        }
    }

    /// <summary>
    /// A null argument map returns early and keeps every previous value. Otherwise each missing key
    /// resets its property to 0 or empty, except dispScenario. The casts unbox directly, so a value
    /// of another type throws InvalidCastException.
    /// </summary>
    protected override void OnSetArg(System.Collections.Generic.Dictionary<string, object> arg)
    {
        base.OnSetArg(arg);

        if (arg == null) return;

        m_battleMode = string.Empty;
        if (arg.ContainsKey("btlMode"))
        {
            m_battleMode = (string)arg["btlMode"];
        }

        winCode = 0;
        if (arg.ContainsKey("WinCode"))
        {
            winCode = (int)arg["WinCode"];
        }

        playerPoint = 0;
        if (arg.ContainsKey("MyPoint"))
        {
            playerPoint = (int)arg["MyPoint"];
        }
        enemyPoint = 0;
        if (arg.ContainsKey("RivalPoint"))
        {
            enemyPoint = (int)arg["RivalPoint"];
        }

        // 本拠地破壊カウント
        crushCampCount = 0;
        if (arg.ContainsKey("clushCampCount"))
        {
            crushCampCount = (int)arg["clushCampCount"];
        }

        // とりで破壊カウント
        crushFortCount = 0;
        if (arg.ContainsKey("clushFortCount"))
        {
            crushFortCount = (int)arg["clushFortCount"];
        }

        // 模擬戦フラグ
        mimicBattleID = 0;
        if (arg.ContainsKey("mimicBattleID"))
        {
            mimicBattleID = (int)arg["mimicBattleID"];
        }

        // Unlike the other values, isDispScenario is not reset when the key is absent, so it keeps
        // its previous value.
        if (arg.ContainsKey("dispScenario"))
        {
            isDispScenario = (bool)arg["dispScenario"];
        }

        // リプレイの戻り値
        replayReturn = 0;
        if (arg.ContainsKey("replayReturn"))
        {
            replayReturn = (int)arg["replayReturn"];
        }
    }

    /// <summary>
    /// Both quest finish pools are cleared for every mode, but BattleFinishData is cleared only for
    /// the four modes listed below. Event battle and coliseum results read BattleFinishData in
    /// GotoNextScene.
    /// </summary>
    protected override IEnumerator OnTerm()
    {
        ServerDataPool sPool = ServerDataPool.Instance;
        sPool.Clear(ServerDataPool.eDataType.QuestFinishData);
        sPool.Clear(ServerDataPool.eDataType.EventQuestFinishData);

        // シナリオなどの後に必ず行うのでバトル終了後の情報が残っていると２回に処理が入ってしまう
        if (isStoryQuest || isSubQuest || isEventQuest || isRoomMatch)
        {
            sPool.Clear(ServerDataPool.eDataType.BattleFinishData);
        }

        SoundPool.instance.Unload();
        // Polls the unload operation each frame and only then runs GC.Collect. The BGM group is
        // stopped last, after the unload and collection have finished.
        var async = Resources.UnloadUnusedAssets();
        while (!async.isDone)
        {
            yield return null;
        }
        GC.Collect();

        // バトルのBGMをバトルリザルト画面でも鳴らしっぱなしにしていると、
        // シーン遷移が走ったら遷移先シーンの読み込みロードと連動して止まってしまう
        Norberex.BaseSystem.Sound.SoundSystem.instance.StopGroup("bgm", true);
    }

    /// <summary>
    /// The result sound effects are loaded before either branch starts, so they are requested even
    /// when the scene immediately leaves for a replay destination.
    /// </summary>
    protected override void OnInit()
    {
        Scramble.Game.Sound.SoundNameList.Load(Scramble.Game.Sound.SoundNameList.SE.DECIDE, false);
        Scramble.Game.Sound.SoundNameList.Load(Scramble.Game.Sound.SoundNameList.SE.CANCEL, false);
        Scramble.Game.Sound.SoundNameList.Load(Scramble.Game.Sound.SoundNameList.SE.RESULT_POINT, false);
        Scramble.Game.Sound.SoundNameList.Load(Scramble.Game.Sound.SoundNameList.SE.RESULT_LEVEL_UP, false);
        Scramble.Game.Sound.SoundNameList.Load(Scramble.Game.Sound.SoundNameList.SE.RESULT_GET_ITEM, false);
        Scramble.Game.Sound.SoundNameList.Load(Scramble.Game.Sound.SoundNameList.SE.RESULT_ARENA_RANK_UP, false);
        Scramble.Game.Sound.SoundNameList.Load(Scramble.Game.Sound.SoundNameList.SE.RESULT_CROWN_CLEAR, false);
        Scramble.Game.Sound.SoundNameList.Load(Scramble.Game.Sound.SoundNameList.SE.RESULT_CROWN_COMPLETE, false);
        Scramble.Game.Sound.SoundNameList.Load(Scramble.Game.Sound.SoundNameList.SE.RESULT_SMALL_TREASURE_BOX, false);
        Scramble.Game.Sound.SoundNameList.Load(Scramble.Game.Sound.SoundNameList.SE.RESULT_MIDDLE_TREASURE_BOX, false);
        Scramble.Game.Sound.SoundNameList.Load(Scramble.Game.Sound.SoundNameList.SE.RESULT_LEARGE_TREASURE_BOX, false);
        Scramble.Game.Sound.SoundNameList.Load(Scramble.Game.Sound.SoundNameList.SE.RESULT_EVENT_TREASURE_BOX, false);
        Scramble.Game.Sound.SoundNameList.Load(Scramble.Game.Sound.SoundNameList.SE.RESULT_OPEN_TREASURE_BOX, false);

        Menu_Header.Instance.SetActive(false);
        Menu_Footer.Instance.SetActive(false, TickerNameList.TickerArea.NONE);

        if (replayReturn == 0)
        {
            StartCoroutine(ResultFlow());
        }
        else
        {
            // For replayReturn 2, no key is added and the argument map passed to GotoReplay stays
            // empty.
            var arg = new Dictionary<string, object>();
            if (replayReturn == 1)
            {
                arg.Add("isReplay", true);
            }
            else if (replayReturn == 3)
            {
                arg.Add("isBestBattle", true);
            }

            StartCoroutine(GotoReplay(arg));
        }
    }

    private IEnumerator GotoReplay(Dictionary<string, object> arg)
    {
        // A zero-second WaitForSeconds still yields, so the scene change happens in a later frame
        // instead of inside OnInit.
        yield return new WaitForSeconds(0.0f);

        if (replayReturn == 1 || replayReturn == 3) Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Home", arg);
        else if (replayReturn == 2) Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Guild", arg);
    }

    // 結果のメイン処理
    private IEnumerator ResultFlow()
    {
        // The KPI setup receives the raw mode string and a win flag, where win means winCode
        // equals 1.
        ResultKPI.Setup(m_battleMode, winCode == 1);

        // Rank tracking runs only for Battle and EventBattle result types. It compares
        // max_arena_rank from the start and finish data. For example, 4 before and 5 after sends
        // "5", while equal values send nothing.
        if (resultType == eResultType.Battle || resultType == eResultType.EventBattle)
        {
            // ランクレベル
            var start = BattleStartData.GetData();
            var finish = BattleFinishData.GetData();
            int beforeRankLevel = start.max_arena_rank;
            int afterRankLevel = finish.max_arena_rank;
            if (beforeRankLevel != afterRankLevel)
            {
                MetapsAnalyticsScript.TrackEvent("rank_level", afterRankLevel.ToString());
            }
        }

        // 回線切断
        if (!isRoomMatch || mimicBattleID > 0)
        {
            yield return this.PhotonDisconnect();
        }

        //ルームマッチの場合遷移で終了
        if (isRoomMatch || isColiseumMatch)
        {

            // Room and coliseum matches skip Menu_Result and the world data fetch. They wait until
            // no scene transition is running, then choose the next scene at once.
            while (Norberex.BaseSystem.Scene.SceneChanger.Instance.IsTransition)
            {
                yield return null;
            }
            GotoNextScene();
            yield break;
        }

        // 本体通信
        if (isStoryQuest || isSubQuest)
        {
            yield return WorldNewOpen.GetData();
        }
        else if (!isEventQuest && !isEventQuestMatch && !isRoomMatch)
        {
            yield return WorldNewOpen.GetOnlySubQuestData();
        }

        // Menu_Result gets this scene root and a callback. The next scene is chosen only when the
        // menu invokes that callback.
        m_menuResult.Setup(this, () =>
        {
            GotoNextScene();
        });
    }

    /// <summary>
    /// Disconnects Photon if a manager instance exists, then yields each frame until HttpManager
    /// reports that no request is in progress.
    /// </summary>
    private IEnumerator PhotonDisconnect()
    {
        var photonMng = PhotonManager.Instance;
        if (photonMng != null)
        {
            photonMng.Disconnect();
        }

        var httpMng = HttpManager.Instance;
        while (httpMng.IsConnectingNow())
        {
            yield return null;
        }
    }

    /// <summary>
    /// 次の画面遷移
    /// </summary>
    private void GotoNextScene()
    {
        //すべてのサウンドの停止(なんかバトル画面抜けた時ににサウンド鳴るときある
        Norberex.BaseSystem.Sound.SoundSystem.instance.StopAll(false);

        // Only the quest branch below fills this map. The other branches build their own argument
        // maps.
        var arg = new System.Collections.Generic.Dictionary<string, object>();

        // Precedence: tutorial first, then maintenance (which room matches ignore), then the mode
        // branches. Both of the first two cases send the player to Home with no arguments.
        if (TutorialManager.Instance.isTutorialing())
        {
            Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Home");
        }
        else if (IsMaintenance() && !isRoomMatch)
        {
            ///メンテチェック メンテなら戻る
            Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Home");
        }
        else if (isStoryQuest || isSubQuest || isEventQuest || isEventQuestMatch)
        {
            ServerDataPool sPool = ServerDataPool.Instance;

            // The -1 and 0 defaults stay for every field the chosen branch does not set. For
            // example, a sub quest passes world, area and chapter as -1 and eventPoint as -1.
            string epilogue_name_reference = string.Empty;
            int selectWorldNo = -1;
            int selectAreaNo = -1;
            int selectChapterNo = -1;
            int selectSubQuestClusterNo = 0;
            int selectSubQuestNo = 0;
            int selectEventQuestClusterNo = 0;
            int selectEventQuestNo = 0;
            int eventPoint = -1;

            if (isStoryQuest)
            {
                // Walks the first story quest finish record up through quest detail, quest,
                // chapter, area and world. Each Search uses the previous record's id, converted to
                // a string where needed.
                QuestFinishData qfd = (QuestFinishData)sPool.GetList(ServerDataPool.eDataType.QuestFinishData).GetAtIdx(0);
                QuestDetailMasterData qdmd = (QuestDetailMasterData)sPool.GetList(ServerDataPool.eDataType.QuestDetailMasterData).Search(qfd.quest_detail_id);
                QuestMasterData qmd = (QuestMasterData)sPool.GetList(ServerDataPool.eDataType.QuestMasterData).Search(qdmd.quest_id.ToString());
                ChapterMasterData cmd = (ChapterMasterData)sPool.GetList(ServerDataPool.eDataType.ChapterMasterData).Search(qmd.chapter_id.ToString());
                AreaMasterData amd = (AreaMasterData)sPool.GetList(ServerDataPool.eDataType.AreaMasterData).Search(cmd.area_id.ToString());
                WorldMasterData wmd = (WorldMasterData)sPool.GetList(ServerDataPool.eDataType.WorldMasterData).Search(amd.world_id.ToString());

                selectWorldNo = wmd.id;
                selectAreaNo = amd.id;
                selectChapterNo = cmd.id;
                epilogue_name_reference = qmd.epilogue_name_reference;
            }
            else if (isSubQuest)
            {
                SubQuestFinishData sqfd = (SubQuestFinishData)sPool.GetList(ServerDataPool.eDataType.SubQuestFinishData).GetAtIdx(0);
                SubQuestMasterData sqmd = (SubQuestMasterData)sPool.GetList(ServerDataPool.eDataType.SubQuestMasterData).Search(sqfd.event_quest_id);

                selectSubQuestClusterNo = sqmd.event_quest_cluster_id;
                selectSubQuestNo = sqmd.id;
                epilogue_name_reference = sqmd.epilogue_name;
            }
            else if (isEventQuest || isEventQuestMatch)
            {
                // The mode is rewritten so that an event quest match passes "eventQuest" as
                // shortCutTarget. From here on, isEventQuest is true and isEventQuestMatch is
                // false.
                m_battleMode = "eventQuest";

                EventQuestFinishData eqfd = (EventQuestFinishData)sPool.GetList(ServerDataPool.eDataType.EventQuestFinishData).GetAtIdx(0);
                EventQuestMasterData eqmd = (EventQuestMasterData)sPool.GetList(ServerDataPool.eDataType.EventQuestMasterData).Search(eqfd.event_quest_id);
                Scramble.Game.Master.EventQuestClusterData eqcd = Scramble.Game.Master.EventQuestClusterData.GetWithId (eqmd.event_quest_cluster_id);

                selectEventQuestClusterNo = eqmd.event_quest_cluster_id;
                selectEventQuestNo = eqmd.id;
                eventPoint = eqcd.event_point;
                epilogue_name_reference = eqmd.epilogue_name;
            }

            arg.Add(WorldTopUI.eSceneArgKey.shortCutTarget.ToString(), m_battleMode);
            arg.Add(WorldTopUI.eSceneArgKey.fromResult.ToString(), true);
            arg.Add(TopWorldMenu.eSceneArgKey.selectWorldNo.ToString(), selectWorldNo);
            arg.Add(TopWorldMenu.eSceneArgKey.selectAreaNo.ToString(), selectAreaNo);
            arg.Add(TopWorldMenu.eSceneArgKey.selectChapterNo.ToString(), selectChapterNo);
            arg.Add(TopWorldMenu.eSceneArgKey.selectSubQuestClusterNo.ToString(), selectSubQuestClusterNo);
            arg.Add(TopWorldMenu.eSceneArgKey.selectSubQuestNo.ToString(), selectSubQuestNo);
            arg.Add(TopWorldMenu.eSceneArgKey.selectEventQuestClusterNo.ToString(), selectEventQuestClusterNo);
            arg.Add(TopWorldMenu.eSceneArgKey.selectEventQuestNo.ToString(), selectEventQuestNo);
            arg.Add(TopWorldMenu.eSceneArgKey.eventPoint.ToString(), eventPoint);

            // The epilogue plays only with dispScenario set, a win (winCode 1) and a non-empty
            // epilogue name. The scenario scene receives World/Top and the same argument map as
            // nextArg.
            if (isDispScenario && winCode == 1 && !string.IsNullOrEmpty(epilogue_name_reference))
            {
                var scenarioArg = new Dictionary<string, object>();
                scenarioArg["nextArg"] = arg;
                scenarioArg["filename"] = epilogue_name_reference;
                scenarioArg["scene"] = "World/Top";

                Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("ScenarioUtage", scenarioArg);
            }
            else
            {
                Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("World/Top", arg);
            }
        }
        else if (isRoomMatch)
        {
            // A mimic battle (ID above 0) returns to Guild in the mimic-battle-cancel mode.
            // Otherwise the player goes back to Battle/Room with continue arguments.
            if (mimicBattleID > 0)
            {
                Dictionary<string, object> sceneArg = new Dictionary<string, object>();
                sceneArg.Add("InitMode", SceneRoot_Guild.InitMode.mimicBattleCancel);
                Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Guild", sceneArg);
            }
            else
            {
                Dictionary<string, object> sceneArg = SceneRoot_BattleRoom.ArgData.CreateArgForContinue();
                Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Battle/Room", sceneArg);
            }
        }
        else if (isEventMatch)
        {
            BattleFinishData data = BattleFinishData.GetData();
            // battle_id is a string and is parsed with int.Parse, so a non-numeric value throws
            // FormatException.
            EventBattleData eventBattleData = EventBattleData.GetWithId(int.Parse(data.battle_id));

            // Goes to Battle/Tournament when the lookup returns id 0 or the server time has
            // reached closed_at. Otherwise it reopens SortieReady for the same event battle.
            if (eventBattleData.id == 0 || RealTimeManager.NowServerUtcTime >= (ulong)eventBattleData.closed_at)
            {
                Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Battle/Tournament");
            }
            else
            {
                // The capacity of 1 is only an initial size; the dictionary grows as the keys
                // below are added.
                Dictionary<string, object> param = new Dictionary<string, object>(1);
                param.Add("mode", eventBattleData.id);
                param.Add("battleType", "eventBattle");
                // The event type is always EventQuest here, while the coliseum branch passes the
                // battle's own event_type_enum.
                param.Add("eventType", BattleMasterData.eEventType.EventQuest);
                param.Add("battleMasterData", eventBattleData);
                param.Add("staticDeckGroupId", eventBattleData.static_deck_group_id);

                // Static decks and bonus card ids are added only when non-null and non-empty, but
                // treasure_box_ids is always added.
                if (eventBattleData.static_decks != null && eventBattleData.static_decks.Length > 0)
                {
                    param.Add("staticDecks", eventBattleData.static_decks);
                }

                {
                    param.Add("treasure_box_ids", eventBattleData.event_data.GetTreasureBoxIds());
                }

                // ボーナスカード
                {
                    var bonusCardIds = eventBattleData.event_data.campaign_card_ids;

                    if (bonusCardIds != null && bonusCardIds.Length > 0)
                    {
                        param.Add("bonus_card_ids", bonusCardIds);
                    }
                }

                Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("SortieReady", param);
            }
        }
        else if (isColiseumMatch)
        {
            BattleFinishData data = BattleFinishData.GetData();
            EventBattleData eventBattleData = EventBattleData.GetWithId(int.Parse(data.battle_id));

            // Coliseum availability is checked against the daily schedule windows in
            // IsOpenColiseum, not against closed_at.
            if (eventBattleData.id == 0 || !IsOpenColiseum(eventBattleData, RealTimeManager.NowServerUtcTime))
            {
                Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Battle/Tournament");
            }
            else
            {

                Dictionary<string, object> param = new Dictionary<string, object>(1);
                param.Add("mode", eventBattleData.id);
                param.Add("battleType", "coliseumBattle");
                param.Add("eventType", eventBattleData.event_type_enum);
                param.Add("battleMasterData", eventBattleData);
                // Unlike the event battle branch, the coliseum passes the last battle's win code
                // and crush counts on to SortieReady.
                param.Add("winCode", winCode);
                param.Add("crushCampCount", crushCampCount);
                param.Add("crushFortCount", crushFortCount);
                param.Add("staticDeckGroupId", eventBattleData.static_deck_group_id);

                if (eventBattleData.static_decks != null && eventBattleData.static_decks.Length > 0)
                {
                    param.Add("staticDecks", eventBattleData.static_decks);
                }

                {
                    param.Add("treasure_box_ids", eventBattleData.event_data.GetTreasureBoxIds());
                }

                // ボーナスカード
                {
                    var bonusCardIds = eventBattleData.event_data.campaign_card_ids;

                    if (bonusCardIds != null && bonusCardIds.Length > 0)
                    {
                        param.Add("bonus_card_ids", bonusCardIds);
                    }
                }

                Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("SortieReady", param);
            }
        }
        else
        {
            // Rank matches and any unrecognised mode land here. Stored guild event battle info is
            // cleared, and the Guild scene opens on its Event tab; otherwise the player goes to
            // Battle/Top.
            if (Scramble.SaveData.UserSaveDataUtil.userTempSaveData.guild.HasData_PlayerBattleInfo_GuildEvent())
            {
                ///情報ある場合クリアしてゴールド連盟に戻る
                Scramble.SaveData.UserSaveDataUtil.userTempSaveData.guild.ClearPlayerBattleInfo_GuildEvent();
                var newarg = new Dictionary<string, object>();
                newarg.Add(SceneRoot_Guild.SceneArgKey_ActiveTabIndex, (int)SceneRoot_Guild.TabState.Event);
                Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Guild", newarg);
            }
            else
            {
                Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Battle/Top");
            }
        }

    }

    /// <summary>
    /// Each schedule's time of day is projected onto today's date and checked as a half-open range,
    /// opened inclusive and closed exclusive. A window that crosses midnight, such as 23:00 to
    /// 01:00, matches from its opening to midnight and from midnight to its close.
    /// </summary>
    private bool IsOpenColiseum(EventBattleData eventBattleData, ulong date)
    {
        // An empty schedule list counts as closed before any time conversion happens.
        if (eventBattleData.schedules.Length == 0)
        {
            return false;
        }

        var nowTime = ServerSyncTimeUtil.ChangeDateTime(date);
        foreach (var schedule in eventBattleData.schedules)
        {
            // DateTime.Parse uses the current culture and may throw on an unparsable string. Only
            // the hour, minute and second are kept; the parsed date is replaced by today's.
            var opened = DateTime.Parse(schedule.opened_time);
            var closed = DateTime.Parse(schedule.closed_time);
            opened = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, opened.Hour, opened.Minute, opened.Second);
            closed = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, closed.Hour, closed.Minute, closed.Second);

            // With opened equal to closed, the non-crossing test needs opened <= now < opened,
            // which is impossible, so that schedule never matches. For 10:00 to 12:00, 11:59
            // matches and 12:00 does not.
            if (closed < opened ? (opened <= nowTime || closed > nowTime) : (opened <= nowTime && closed > nowTime))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// メンテナンスが入っているかを返却(戻るときに使用 遷移先はトップ)
    /// </summary>
    /// <returns></returns>
    private bool IsMaintenance()
    {
        var datas = Scramble.Game.Master.BattleMaintenanceData.GetDataAll();

        if (datas == null || datas.Length == 0)
        {
            ///なにもない入ってない
            return false;
        }
        // Only the entry with the earliest started_at is checked, so a later entry never makes
        // this return true.
        var minDatetimeData = datas.OrderBy(item => item.started_at).First();

        var leftFromStart = RealTimeManager.LeftTimeSpan((ulong)minDatetimeData.started_at);
        // Casting TotalMinutes to int truncates toward zero, so any span under one minute becomes
        // 0. At 0, the start test passes and the end test fails.
        int fromStartMin = (int)leftFromStart.TotalMinutes;

        var leftFromEnd = RealTimeManager.LeftTimeSpan((ulong)minDatetimeData.finished_at);
        int fromEndMin = (int)leftFromEnd.TotalMinutes;

        //開始予定時刻 <= 今 < 終了予定時刻
        if (fromStartMin <= 0 && 0 < fromEndMin)
        {
            return true;
        }

        return false;
    }
}
