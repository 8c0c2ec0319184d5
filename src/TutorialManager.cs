/*
 * A scene singleton that drives the tutorial through the PlayMaker FSM on the same GameObject. FSM
 * actions call the FSM_ methods, which run downloads, dialogs and scene changes and then send
 * events such as "Next" back to that FSM. Tutorial progress is the higher of the serialized
 * m_NowTutorialState and the user data's state, and the main tutorial counts as running below
 * TUTORIAL_ALLEND. After that, StartFirstTutorial shows one-time tips or instantiates one-time FSM
 * prefabs per eTips and records each shown entry as JSON in the "TUTORIAL" local setting. Close
 * tears down whatever is open and undoes the play-mode option change made by SetPlayMode.
 */
using Norberex.BaseSystem;
using Norberex.BaseSystem.AB;
using Scramble.Game.LocalSetting;
using Scramble.Game.Master;
using Scramble.InGame.Model;
using Scramble.InGame.View;
using Scramble.Lib.Api;
using Scramble.Lib.Device;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// チュートリアルの管理クラス.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    // @Add Ver1.1.0
    /// <summary>
    /// 保存するデータ.
    /// </summary>
    [System.Serializable]
    public struct StrageSaveDataFirstView
    {
        /// <summary>
        /// Holds the integer values of the eTips entries already shown. JsonUtility writes it under
        /// this field name, so renaming the field would stop previously saved data from loading
        /// into it.
        /// </summary>
        public List<int> m_isViewTutorialList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="capacity">配列長</param>
        public StrageSaveDataFirstView(int capacity)
        {
            // The capacity only preallocates space; the list always starts empty.
            m_isViewTutorialList = new List<int>(capacity);
        }
    }

    // @Add Ver1.1.0
    /// <summary>
    /// 初回チュートリアルのデータ.
    /// </summary>
    private class FirstTutorialData
    {
        /// <summary>
        /// This is the prefab name under "multiassets/" that StartFirstTutorial loads and
        /// instantiates below fsmRootTrans.
        /// </summary>
        public string m_fsmName;
        /// <summary>
        /// When true, StartFirstTutorial covers the screen with a fully transparent color mask
        /// right after it instantiates the prefab.
        /// </summary>
        public bool m_startingMask;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fsmName">fsmの名前</param>
        /// <param name="startingMask">最初はMaskを掛けるか</param>
        public FirstTutorialData(string fsmName, bool startingMask)
        {
            m_fsmName = fsmName;
            m_startingMask = startingMask;
        }
    }

    // @Add Ver1.1.0
    /// <summary>
    /// チュートリアル状態一覧.
    /// </summary>
    public enum eTutorialState
    {
        /// <summary>
        /// FIRST_START is 0. GetNowTutorialState and isTutorialing compare states numerically, so
        /// any new state must get a value that places it in progress order.
        /// </summary>
        FIRST_START,            //!< チュートリアル開始時
        GACHA_END = 100,        //!< ガチャが終わった時
        INGAME01_END = 200,     //!< 序盤の対戦終了
        POWERUP_END = 300,      //!< パワーアップ終了
        INGAME02_END = 400,     //!< 一回目の勝利条件表示後の対戦終了
        INGAME03_END = 500,     //!< 二回目の勝利条件表示後の対戦終了
        /// <summary>
        /// isTutorialing treats any state at or above 999 as a finished tutorial.
        /// </summary>
        TUTORIAL_ALLEND = 999   //!< チュートリアル終了判定
    };

    // @Add Ver1.1.0
    public enum eTips
    {
        /// <summary>
        /// These values are saved in StrageSaveDataFirstView and used as dictionary keys. The
        /// entries after SUB_QUEST take implicit values (KAKERA_QUEST is 2, HOME is 17, TOURNAMENT
        /// is 25), so inserting or reordering members would change which saved entries match.
        /// </summary>
        QUEST = 0,      //! 冒険の間開始時
        SUB_QUEST = 1,  //! 休憩の間開始時
        KAKERA_QUEST,   //! 破片の間開始時
        KOURIN_QUEST,   //! 神輪の間開始時
        COLLAB_QUEST,   //! コラボフィルダー開始時
        RANK_MATCH,     //! ランクマッチ開始時
        ROOM_MATCH,     //! ルーム対戦開始時
        DECK,           //! デッキ開始時

        /// <summary>
        /// POWER_UP, further down, is a key in neither first-time table, so StartFirstTutorial
        /// returns for it without showing or recording anything.
        /// </summary>
        SHOP,   //! 闇市開始時
        GACHA,  //! 召喚の間開始時
        GUILD,  //! 王国開始時
        MISSION,    //! ミッション開始時
        IF_RANK_MATCH,  //! イフランキング開始時
        POWER_UP,       //! 鍛錬の庭開始時
        RESULT,         //! リザルト表示時
        LIMIT_BREAK,    //! 鍛錬の間詳細開始時
        LORD_POWER_UP,  //! 王の間初回開始時
        HOME,   //! ホーム
        POWER_UP_SOUL,  //! 鍛錬の庭魂初回
        POWER_UP_ETHER,     //! 鍛錬の庭神授初回
        CHANGE_ETHER,       //! 奉納初回
        SINGLE_ABILITY,     //! スキル開始時
        QUEST_RELEASE, //! 冒険の間開放時
        TREASURE_OPEN, //! 戦利品の間開始時
        ARENA_VIEW,     //! 対戦相手を閲覧時
        TOURNAMENT,     //! 闘技場初回
    }

    /// <summary>
    /// インスタンス.
    /// </summary>
    private static TutorialManager m_inst = null;

    /// <summary>
    /// 一度しか見れないチュートリアル.
    /// </summary>
    private readonly Dictionary<int, int[]> m_firstTutoriaTipsIdDic = new Dictionary<int, int[]>() {
        { (int)eTips.QUEST, new int[] { 90010, 90011 }},
        { (int)eTips.SUB_QUEST, new int[] { 90020, 90021 }},
        { (int)eTips.KAKERA_QUEST, new int[] { 90030 }},
        { (int)eTips.KOURIN_QUEST, new int[] { 90040 }},
        { (int)eTips.COLLAB_QUEST, new int[] { 90050 }},
        { (int)eTips.ROOM_MATCH, new int[] { 90070 }},
        { (int)eTips.DECK, new int[] { 90080 }},
        { (int)eTips.SHOP, new int[] { 90090 }},
        { (int)eTips.GACHA, new int[] { 90100, 90101, 90102, 90103 }},
        { (int)eTips.GUILD, new int[] { 90110 }},
        { (int)eTips.MISSION, new int[] { 90120 }},
        { (int)eTips.IF_RANK_MATCH, new int[] { 90130 }},
        { (int)eTips.RESULT, new int[] { 90150 }},
        { (int)eTips.LIMIT_BREAK, new int[] { 20005 }},
        { (int)eTips.QUEST_RELEASE, new int[] { 90180 }},
        { (int)eTips.TREASURE_OPEN, new int[] { 90190 }},
        { (int)eTips.ARENA_VIEW, new int[] { 90200 }},
    };

    /// <summary>
    /// 一度しか出さないfsmの名前.
    /// </summary>
    private readonly Dictionary<int, FirstTutorialData> m_firstTutorialFsmNameDic = new Dictionary<int, FirstTutorialData>() {
        { (int)eTips.HOME, new FirstTutorialData("TutorialRootFirstHome"   , true) },
        { (int)eTips.LORD_POWER_UP, new FirstTutorialData("TutorialRootLordPowerUp", false) },
        { (int)eTips.POWER_UP_SOUL, new FirstTutorialData("TutorialRootSoulPU", false) },
        { (int)eTips.POWER_UP_ETHER, new FirstTutorialData("TutorialRootEtherPU", false) },
        { (int)eTips.CHANGE_ETHER, new FirstTutorialData("TutorialRootEtherChange", false) },
        { (int)eTips.SINGLE_ABILITY, new FirstTutorialData("TutorialRootSingleAbility", false) },
        { (int)eTips.RANK_MATCH, new FirstTutorialData("TutorialRootRateBattle", true) },
        { (int)eTips.TOURNAMENT, new FirstTutorialData("TutorialRootTournament", true) },
    };

    /// <summary>
    /// Playmodeを設定したか
    /// </summary>
    private bool m_playmodeSet;

    /// <summary>
    /// Playmodeのアクティブ
    /// </summary>
    private bool m_playmodeActive;

    /// <summary>
    /// 画面を出させるチュートリアル状態.
    /// </summary>
    [SerializeField]
    private eTutorialState m_NowTutorialState = eTutorialState.FIRST_START;

    // @Add Ver1.1.0
    /// <summary>
    /// 初回チュートリアルのSaveData.
    /// </summary>
    private StrageSaveDataFirstView m_FirstViewData;

    /// <summary>
    /// プレハブプレーヤー.
    /// </summary>
    [SerializeField]
    GameObject m_tutorialUIObj;

    /// <summary>
    /// TutorialCanvas.
    /// </summary>
    [SerializeField]
    Canvas m_tutorialCanvas;

    /// <summary>
    /// エフェクトのRoot.
    /// </summary>
    [SerializeField]
    private Transform m_effectRootTrans;

    /// <summary>
    /// fsmを出すRoot.
    /// </summary>
    [SerializeField]
    private Transform m_fsmRootTrans;

    /// <summary>
    /// バックイベントのObject.
    /// </summary>
    [SerializeField]
    private GameObject m_backEventObject;

    /// <summary>
    /// 初回チュートリアルか.
    /// </summary>
    bool m_firstTutorial = false;

    /// <summary>
    /// 初回チュートリアルのfsmのObject.
    /// </summary>
    GameObject m_firstTutorialObj = null;

    /// <summary>
    /// TutorialのFSM.
    /// </summary>
    private PlayMakerFSM m_FSM
    {
        // GetComponent runs on every access and is not cached, so the FSM must sit on this same
        // GameObject.
        get { return GetComponent<PlayMakerFSM>(); }
    }

    /// <summary>
    /// インスタンス取得.
    /// </summary>
    public static TutorialManager Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed instance as null, which makes
            // the next access repeat the lookup.
            if (m_inst == null)
            {
                // The lookup runs lazily on first access, relative to Main.RootTrans. Instance can
                // therefore be read before this object's Awake, as long as a TutorialManager sits
                // at that path.
                m_inst = Main.RootTrans.Find("Other/TutorialRoot").GetComponent<TutorialManager>();
                return m_inst;
            }
            return m_inst;
        }
    }

    /// <summary>
    /// チュートリアルのUIView.
    /// </summary>
    public Scramble.InGame.View.TutorialUIView tutorialUIView { get; private set; }

    /// <summary>
    /// Tipsを出すCanvas.
    /// </summary>
    public Canvas tutorialCanvas
    {
        get { return m_tutorialCanvas; }
    }

    /// <summary>
    /// エフェクトのRoot.
    /// </summary>
    public Transform EffectRootTrans
    {
        get { return m_effectRootTrans; }
    }

    /// <summary>
    /// fsmを出すRoot.
    /// </summary>
    public Transform fsmRootTrans
    {
        get { return m_fsmRootTrans; }
    }

    /// <summary>
    /// バックイベントのObject.
    /// </summary>
    public GameObject backEventObject
    {
        get { return m_backEventObject; }
    }
    /// <summary>
    /// 起動時の処理.
    /// </summary>
    private void Awake()
    {
        // Registers this object as the singleton before building the view. The tips UI prefab is
        // instantiated under the canvas, and its TutorialUIView is later used by
        // StartFirstTutorial and Close.
        CheckInstance();

        // Viewの初期化
        GameObject tutorialUI = Instantiate(m_tutorialUIObj, tutorialCanvas.transform);
        // This is null if the prefab has no TutorialUIView component, and Close checks for that.
        tutorialUIView = tutorialUI.GetComponent<TutorialUIView>();
    }

    /// <summary>
    /// 削除する時の処理.
    /// </summary>
    void OnDestroy()
    {
        // The static reference is cleared only when it points at this object, so destroying a
        // duplicate leaves the registered instance in place.
        if (m_inst == this)
        {
            m_inst = null;
        }
    }

    /// <summary>
    /// アプリケーションの終了時の処理.
    /// </summary>
    void OnApplicationQuit()
    {
        // On quit this undoes a play-mode option change made through SetPlayMode, so the saved
        // option is not left at the tutorial's value.
        WritebackPlayMode();
    }

    /// <summary>
    /// チュートリアル開始.
    /// </summary>
    public void StartTutorial()
    {
        // The object is activated and the FSM re-enabled before the start event is sent.
        // StartFirstTutorial and StartBeginnerQuest disable the FSM, and a disabled FSM would not
        // act on the event.
        gameObject.SetActive(true);
        m_FSM.enabled = true;
        m_FSM.SendEvent("StartTutorial");
    }

    /// <summary>
    /// FSMにイベント送信.
    /// </summary>
    /// <param name="eventName">イベント名</param>
    public void SendFSMEvent(string eventName)
    {
        // A null or empty name is ignored; SceneRoot_Tutorial passes an empty name when its scene
        // got no event argument.
        if (string.IsNullOrEmpty(eventName) == false)
        {
            m_FSM.SendEvent(eventName);
        }
    }

    // <FSM関数>----------------------------------------------

    // @Change v1.1.0
    /// <summary>
    /// セットアップ時にチュートリアル状態を取得.
    /// </summary>
    public void FSM_Setup()
    {
        // 現在のチュートリアル状態を指定タイミングでのみ更新
        m_NowTutorialState = GetNowTutorialState();
    }

    /// <summary>
    /// チュートリアル進行状態を確認して、該当のFSMを起動.
    /// </summary>
    public void FSM_TutorialCheck()
    {
        // isTutorialing can also raise m_NowTutorialState from the user data through
        // GetNowTutorialState, so the switch below sees the refreshed state.
        if (isTutorialing() == false)
        {
            // チュートリアル終了
            m_FSM.SendEvent("EndTutorial");
            // Returning here keeps a step event from following the end event.
            return;
        }

        // @Change v1.1.0
        switch (m_NowTutorialState)
        {
            // Each stored milestone starts the next step. For example, a stored INGAME01_END (200)
            // sends "Tutorial03". TUTORIAL_ALLEND never gets this far because isTutorialing
            // returned false for it.
            case eTutorialState.FIRST_START:
                // 最初＝ガチャに誘導
                m_FSM.SendEvent("Tutorial01");
                break;
            case eTutorialState.GACHA_END:
                // ガチャ終了＝インゲームへ誘導
                m_FSM.SendEvent("Tutorial02");
                break;
            case eTutorialState.INGAME01_END:
                // 最初のインゲーム終了＝強化画面へ誘導
                m_FSM.SendEvent("Tutorial03");
                break;
            case eTutorialState.POWERUP_END:
                // 強化終了＝インゲーム（作戦/進化出し）
                m_FSM.SendEvent("Tutorial04");
                break;
            case eTutorialState.INGAME02_END:
                // インゲーム２終了＝インゲーム（城/強者/撤退出し）
                m_FSM.SendEvent("Tutorial05");
                break;
            case eTutorialState.INGAME03_END:
                // インゲーム３終了＝城ゲージ０出し
                m_FSM.SendEvent("Tutorial06");
                break;
        }
    }

    /// <summary>
    /// 名前登録FSM送信.
    /// </summary>
    public void FSM_NameInput()
    {
        // This runs as a coroutine because the dialog opens only after a delay.
        StartCoroutine(NameInputRoutine());
    }

    // @Change Ver1.1.0
    /// <summary>
    /// 名前登録処理.
    /// </summary>
    /// <returns>処理のコルーチン</returns>
    private IEnumerator NameInputRoutine()
    {
        Menu_NowLoading.Instance.Deactive(true);
        // The half-second wait comes after the loading overlay is hidden and before the name
        // dialog opens.
        yield return new WaitForSeconds(0.5f);
        // The callback runs when the dialog finishes. It sends the "finish" analytics event and
        // then advances the FSM with "Next".
        DialogNameInput dialog = ScrambleDialogUtil.ShowDialog_NameInput(() =>
        {
            // Metapsに通知
            MetapsAnalyticsScript.TrackEvent("tutorial", "finish");
            m_FSM.SendEvent("Next");
        });
        // The flag is set on the dialog that ShowDialog_NameInput has already returned.
        dialog.isTutorialMode = true;
    }

    /// <summary>
    /// ダウンロードを行う前のホーム移動.
    /// </summary>
    public void FSM_DownloadAndGoHome()
    {
        // Both scene changes pass no argument dictionary; this one goes to "Download", the next
        // one to "Home".
        Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Download", null);
    }
    
    /// <summary>
    /// ホームへ移動.
    /// </summary>
    public void FSM_GoHome()
    {
        Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Home", null);
    }

    /// <summary>
    /// アセットダウンロード一段階目.
    /// </summary>
    public void FSM_AssetsDownlordFirst()
    {
        // 開始を示すMetapsイベント
        MetapsAnalyticsScript.TrackEvent("tutorial", "start");
        // Phase one gets this MonoBehaviour and no asset lists. In its completion callback the
        // take-over data is loaded, flagged and saved before "Next", so the flag is written before
        // the FSM moves on.
        DownloadPattern.StartDownloadPhaseFirst(this,null, null, () => {
            DeviceManager.LoadTakeOverData();
            DeviceManager.takeOverData.IsTakeOverCheck = true;
            DeviceManager.SaveTakeOverData();
            m_FSM.SendEvent("Next");
        });
    }

    /// <summary>
    /// アセットダウンロード２段階目.
    /// </summary>
    public void FSM_AssetsDownlordSecond()
    {
        // The second phase is a coroutine because its asset list depends on API calls that must
        // finish first.
        StartCoroutine(DownloadSecond());
    }

    /// <summary>
    /// ダウンロードリストに追加.
    /// </summary>
    /// <param name="list">リスト</param>
    /// <param name="folder">フォルダ名</param>
    /// <param name="data">データベースの値</param>
    private void AddToDownloadList(HashSet<string> list, string folder, string data)
    {
        // Null or empty values are skipped, so a bare folder prefix is never added.
        if (string.IsNullOrEmpty(data) == false)
        {
            // For example, folder "singleassets/" and data "abc" give "singleassets/abc".
            // CreateAssetList later turns these names into paths.
            string path = folder + data;
            if (list.Contains(path) == false)
            {
                list.Add(path);
            }
        }
    }

    /// <summary>
    /// 必要なロードアセットリストを作成(Lord).
    /// </summary>
    /// <param name="lordId">Lordデータ</param>
    /// <param name="assetBundle">アセットバンドルリスト</param>
    /// <param name="notAssetBundle">アセットバンドルでないリスト</param>
    /// <returns>結果</returns>
    bool CreateNeedLordAssetList(int lordId, HashSet<string> assetBundle, HashSet<string> notAssetBundle)
    {
        // The lord master row is searched with the id converted to a string.
        LordMasterData data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LordMasterData).Search(lordId.ToString()) as LordMasterData;

        if (data != null)
        {
            // Only the lord prefab comes from "avater/"; every voice clip after it comes from
            // "singleassets/". Empty voice fields are skipped by AddToDownloadList.
            AddToDownloadList(assetBundle, "avater/", data.prefab_name);

            AddToDownloadList(assetBundle, "singleassets/", data.battle_start_voice_1);
            AddToDownloadList(assetBundle, "singleassets/", data.battle_start_voice_2);
            AddToDownloadList(assetBundle, "singleassets/", data.battle_start_voice_3);
            AddToDownloadList(assetBundle, "singleassets/", data.battle_start_voice_4);
            AddToDownloadList(assetBundle, "singleassets/", data.battle_start_voice_5);
            AddToDownloadList(assetBundle, "singleassets/", data.battle_start_voice_6);
            AddToDownloadList(assetBundle, "singleassets/", data.battle_start_voice_7);
            AddToDownloadList(assetBundle, "singleassets/", data.battle_win_voice_1);
            AddToDownloadList(assetBundle, "singleassets/", data.battle_win_voice_2);
            AddToDownloadList(assetBundle, "singleassets/", data.battle_draw_voice_1);
            AddToDownloadList(assetBundle, "singleassets/", data.battle_draw_voice_2);
            AddToDownloadList(assetBundle, "singleassets/", data.battle_lose_voice_1);
            AddToDownloadList(assetBundle, "singleassets/", data.battle_lose_voice_2);
            AddToDownloadList(assetBundle, "singleassets/", data.battle_retire_voice_1);
            AddToDownloadList(assetBundle, "singleassets/", data.battle_retire_voice_2);
            AddToDownloadList(assetBundle, "singleassets/", data.camp_break_voice_1);
            AddToDownloadList(assetBundle, "singleassets/", data.camp_break_voice_2);
            AddToDownloadList(assetBundle, "singleassets/", data.fort_break_voice_1);
            AddToDownloadList(assetBundle, "singleassets/", data.fort_break_voice_2);
            AddToDownloadList(assetBundle, "singleassets/", data.lord_spell_recast_voice_1);
            AddToDownloadList(assetBundle, "singleassets/", data.lord_spell_recast_voice_2);
            AddToDownloadList(assetBundle, "singleassets/", data.lord_spell_voice_1);
            AddToDownloadList(assetBundle, "singleassets/", data.lord_spell_voice_2);
            AddToDownloadList(assetBundle, "singleassets/", data.lord_spell_voice_3);
            AddToDownloadList(assetBundle, "singleassets/", data.yorosiku_voice_1);
            AddToDownloadList(assetBundle, "singleassets/", data.yorosiku_voice_2);
            AddToDownloadList(assetBundle, "singleassets/", data.thank_you_voice_1);
            AddToDownloadList(assetBundle, "singleassets/", data.thank_you_voice_2);
            AddToDownloadList(assetBundle, "singleassets/", data.yaruna_voice_1);
            AddToDownloadList(assetBundle, "singleassets/", data.yaruna_voice_2);
            AddToDownloadList(assetBundle, "singleassets/", data.happy_voice_1);
            AddToDownloadList(assetBundle, "singleassets/", data.happy_voice_2);
            AddToDownloadList(assetBundle, "singleassets/", data.sad_voice_1);
            AddToDownloadList(assetBundle, "singleassets/", data.sad_voice_2);
            return true;
        }

        // This returns false when the lord has no master row, and no assets are added.
        // CreateAssetList ignores the result.
        return false;
    }

    /// <summary>
    /// 必要なロードアセットリストを作成(Unit).
    /// </summary>
    /// <param name="unitId">Unitデータ</param>
    /// <param name="assetBundle">アセットバンドルリスト</param>
    /// <param name="notAssetBundle">アセットバンドルでないリスト</param>
    /// <returns>結果</returns>
    bool CreateNeedUnitAssetList(int unitId, HashSet<string> assetBundle, HashSet<string> notAssetBundle)
    {
        // This returns false, and adds nothing, when the unit has no master row.
        UnitMasterData data = UnitMasterData.GetMaster(unitId);
        if (data == null)
        {
            return false;
        }

        // A unit that generates another unit also pulls in that unit's assets, recursively. A
        // chain A→B→C collects assets for all three.
        if (data.generate_unit_id != 0)
        {
            // The recursive result is ignored, so a generated unit with no master row only skips
            // its own assets.
            CreateNeedUnitAssetList(data.generate_unit_id, assetBundle, notAssetBundle);
        }

        // The file names are built from the id. Unit 1234 gives "singleassets/thumb_1234" and
        // "singleassets/card_1234_s", and these two are added whenever the master row exists.
        AddToDownloadList(assetBundle, "singleassets/", "thumb_" + unitId);
        AddToDownloadList(assetBundle, "singleassets/", "card_" + unitId + "_s");
        AddToDownloadList(assetBundle, "singleassets/", data.prefab_name);
        AddToDownloadList(assetBundle, "singleassets/", data.voice01_id);
        AddToDownloadList(assetBundle, "singleassets/", data.voice02_id);
        AddToDownloadList(assetBundle, "singleassets/", data.voice03_id);
        AddToDownloadList(assetBundle, "singleassets/", data.voice04_id);
        AddToDownloadList(assetBundle, "singleassets/", data.voice05_id);
        AddToDownloadList(assetBundle, "singleassets/", data.voice06_id);
        AddToDownloadList(assetBundle, "singleassets/", data.voice07_id);
        AddToDownloadList(assetBundle, "singleassets/", data.voice08_id);
        AddToDownloadList(assetBundle, "singleassets/", data.attack_motion_se_path);
        AddToDownloadList(assetBundle, "singleassets/", data.attack_hit_se_path);
        AddToDownloadList(assetBundle, "singleassets/", data.camp_break_voice);
        AddToDownloadList(assetBundle, "singleassets/", data.spawn_voice);
        AddToDownloadList(assetBundle, "singleassets/", data.spawn_se);
        AddToDownloadList(assetBundle, "singleassets/", data.move_se);
        AddToDownloadList(assetBundle, "singleassets/", data.attack_voice);
        AddToDownloadList(assetBundle, "singleassets/", data.attack_se);
        AddToDownloadList(assetBundle, "singleassets/", data.ability_voice);
        AddToDownloadList(assetBundle, "singleassets/", data.ability_se);
        AddToDownloadList(assetBundle, "singleassets/", data.dead_se);
        // This is the only non-bundle entry, a .usm movie under "Ingame/cutin/". The extension is
        // appended before the empty check, so the value is never empty. An empty or null
        // finish_movie still adds "Ingame/cutin/.usm".
        AddToDownloadList(notAssetBundle, "Ingame/cutin/", data.finish_movie + ".usm");
        return true;
    }

    /// <summary>
    /// アセットリスト作成.
    /// </summary>
    /// <param name="abList">アセットバンドルリスト</param>
    /// <param name="notAbList">アセットバンドルでないリスト</param>
    /// <returns>コルーチン</returns>
    IEnumerator CreateAssetList(List<string> abList, List<string> notAbList)
    {
        // The connecting overlay stays up across both API calls and is hidden once they finish.
        Menu_NowLoading.Instance.Setup_Connecting();
        // ライフトで送ってもらった見習いデッキ前提
        yield return Apis.Api_GetUserDecks();
        // Decks and cards are fetched and awaited first because the deck and its cards below are
        // read from ServerDataPool.
        yield return Apis.Api_GetUserCards(0);
        Menu_NowLoading.Instance.Deactive_Connecting(true);

        ServerDataPool pool = ServerDataPool.Instance;

        UserMyDeckList deckList = pool.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;

        // Only deck 1 is read, the apprentice deck the tutorial battle also plays
        // (FSMCustomAction.GetBattleData); a null list or deck would throw here.
        AbstractUserDeckData deck = deckList.GetDeck(1);

        // Each card id in deck 1 adds its unit's assets, and any generated units' assets with
        // them.
        UserCardData[] card = deck.GetCardList();
        HashSet<string> abHashSet = new HashSet<string>();
        HashSet<string> notAbHashSet = new HashSet<string>();

        // 現状のプレイヤーデータから必要ユニットを取得し、アセットバンドル/通常アセットに分けて格納
        for (int i = 0; i < card.Length; i++)
        {
            CreateNeedUnitAssetList(card[i].card_id, abHashSet, notAbHashSet);
        }

        // チュートリアル戦相手のユニットを加える
        TutorialDeckSettings tutorial = AssetManager.Instance.GetAsset("multiassets/TutorialEnemyDeck", typeof(ScriptableObject)) as TutorialDeckSettings;
        // The tutorial enemy units come from the TutorialEnemyDeck asset, so assets for both sides
        // of the tutorial battle are listed.
        TutorialUnitSetting[] unitId = tutorial.m_deckData.m_unitData;
        for (int i = 0; i < unitId.Length; i++)
        {
            CreateNeedUnitAssetList(unitId[i].m_id, abHashSet, notAbHashSet);
        }

        // ロードリストにLordデータも追加
        CreateNeedLordAssetList(deck.lord_id, abHashSet, notAbHashSet);

        // ハッシュセットからリストへ移行し、テンポラリを削除
        abList.AddRange(abHashSet.ToArray());
        // The hash sets have already removed duplicates, so a unit in both decks gives one entry.
        // List order follows set enumeration, not the order in which items were added.
        notAbList.AddRange(notAbHashSet.ToArray());

        // アセットバンドルリストから拡張子をつけるために変換
        for (int i = 0; i < abList.Count; i++)
        {
            // Bundle names are converted to paths in place, and any name that converts to null or
            // empty is removed in the next loop. Non-bundle entries stay as folder plus file name.
            abList[i] = AssetManager.Instance.AssetnameToPath(abList[i]);
        }

        // nullのものは削除
        for (int i = abList.Count-1; i >= 0; i--)
        {
            // Walking backwards lets RemoveAt delete items without shifting entries that are still
            // to be checked.
            if (string.IsNullOrEmpty(abList[i]))
            {
                abList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// ダウンロード二段階目.
    /// </summary>
    /// <returns>ダウンロードのコルーチン</returns>
    IEnumerator DownloadSecond()
    {
        List<string> abList = new List<string>();
        List<string> notAbList = new List<string>();

        // Waiting on CreateAssetList fills both lists before phase two starts.
        yield return StartCoroutine(CreateAssetList(abList, notAbList));

        DownloadPattern.StartDownloadPhaseSecond(this, abList, notAbList, () =>
        {
            // "Next" is sent only from the completion callback, so the FSM advances only after the
            // second download finishes.
            m_FSM.SendEvent("Next");
        });
    }


    /// <summary>
    /// チュートリアルの終了処理.
    /// </summary>
    public void FSM_EndPowerUpTutorial()
    {
        // Close also deactivates this GameObject and restores the play-mode option.
        Close();
    }
    // <FSM関数>----------------------------------------------

    /// <summary>
    /// Metaps解析用通知.
    /// </summary>
    /// <param name="eventName">イベント名</param>
    public void FSMCall_SendMetaps(string eventName)
    {
        // The category is always "tutorial"; only the event name comes from the FSM.
        MetapsAnalyticsScript.TrackEvent("tutorial", eventName);
    }

    // @Add v1.1.0
    /// <summary>
    /// チュートリアル状態を戻り値として更新.
    /// </summary>
    /// <returns>チュートリアル状態</returns>
    public eTutorialState GetNowTutorialState()
    {
        UserData ud = UserData.GetData();
        if (ud != null)
        {
            // The state is only ever raised, never lowered. If 200 is stored and the user data
            // says 100, it stays 200; if the user data says 300, it becomes 300. Without user data
            // the stored state is returned as it is.
            if ((int)ud.TutorialState_enum > (int)m_NowTutorialState)
            {
                m_NowTutorialState = ud.TutorialState_enum;
            }
        }

        return m_NowTutorialState;
    }

    /// <summary>
    /// チュートリアルを行っているかどうか.
    /// </summary>
    /// <returns>結果</returns>
    public bool isTutorialing()
    {
        // The stored state is checked first, so a finished tutorial never reads user data.
        // Otherwise the refreshed state decides.
        if (m_NowTutorialState >= eTutorialState.TUTORIAL_ALLEND)
        {
            return false;
        }

        if (GetNowTutorialState() >= eTutorialState.TUTORIAL_ALLEND)
        {
            return false;
        }

        return true;
    }

    // @Add Ver1.1.0 >
    /// <summary>
    /// 初回チュートリアル中か
    /// </summary>
    /// <returns>結果</returns>
    public bool isFirstTutorialing()
    {
        // This becomes true only when StartFirstTutorial instantiates an FSM prefab, not when it
        // opens tips, and stays true until Close resets it.
        return m_firstTutorial;
    }


    /// <summary>
    /// 指定したTipsが終了しているか.
    /// </summary>
    /// <param name="tips">指定のTips</param>
    /// <returns>結果</returns>
    public bool IsEndFirstTutorial(eTips tips)
    {
        // The saved list is reloaded on every call, which replaces the in-memory copy.
        // StartFirstTutorial depends on this load before it adds to the list.
        TutorialViewFlagLoad();
        return m_FirstViewData.m_isViewTutorialList.Contains((int)tips);
    }

    /// <summary>
    /// 初回チュートリアル表示.
    /// </summary>
    /// <param name="tips">指定のTips</param>
    /// <param name="questButton">特殊ボタン(クエスト)</param>
    /// <param name="deckButton">特殊ボタン(デッキ)</param>
    public void StartFirstTutorial(eTips tips, System.Action questButton = null, System.Action deckButton = null)
    {
        // One-time tutorials run only after the main tutorial has ended and while no one-time FSM
        // prefab is running.
        if (isTutorialing() == true)
        {
            return;
        }
        else if (isFirstTutorialing() == true)
        {
            return;
        }

        // An empty "TUTORIAL" setting means nothing has been recorded yet. The start analytics
        // event is then sent on each call, including calls that go on to show nothing.
        string value = SettingOnStrage.instance.GetValue("TUTORIAL");
        if (value == null || value.Length == 0)
        {
            // 最初のチュートリアルの開始Metapsイベント
            MetapsAnalyticsScript.TrackEvent("tutorial", "start");
        }

        // 既に閲覧済みなら出さない
        if (IsEndFirstTutorial(tips))
        {
            // The check above also loads m_FirstViewData, which the Add at the end writes to.
            return;
        }

        int[] ids;
        // The tips table is checked first, and only keys missing from it fall through to the FSM
        // prefab table.
        if (m_firstTutoriaTipsIdDic.TryGetValue((int)tips, out ids))
        {
            // Tipsを出す.
            TutorialTipsManager.Open(ids);
        }
        else
        {
            FirstTutorialData data;
            if (m_firstTutorialFsmNameDic.TryGetValue((int)tips, out data))
            {
                // If the prefab asset is missing, the method returns without recording the entry,
                // so it is tried again on a later call.
                GameObject go = AssetManager.Instance.GetAsset("multiassets/" + data.m_fsmName, typeof(GameObject)) as GameObject;

                if (go == null)
                {
                    return;
                }

                m_firstTutorialObj = Instantiate(go, fsmRootTrans);
                // The main FSM is disabled while the one-time prefab runs, and this object is
                // activated with it. StartTutorial re-enables the FSM.
                m_FSM.enabled = false;
                m_firstTutorialObj.SetActive(true);
                gameObject.SetActive(true);

                // @Add Ver2.5.2
                if (data.m_startingMask)
                {
                    // タッチでのFSM遷移をオフビジュアルにする
                    tutorialUIView.colorMask.SetColorMask(Vector2.zero, Vector2.zero, new Color32(0, 0, 0, 0), true);
                    // The mask is set up fully transparent, as the Japanese comment above it says;
                    // then SetFadeOut(0) is called on it.
                    tutorialUIView.colorMask.SetFadeOut(0);
                }
                
                // Close deactivates this object again.
                backEventObject.SetActive(true);

                // This blocks further one-time tutorials until Close clears it.
                m_firstTutorial = true;
            }
            else
            {
                // An eTips in neither table, such as POWER_UP, returns here unrecorded and is
                // checked again on every call.
                return;
            }
        }
        // 既読情報の登録
        m_FirstViewData.m_isViewTutorialList.Add((int)tips);
        // The entry is recorded when it is shown, not when the user finishes it, and the whole
        // list is saved right away.
        TutorialViewFlagSave();
    }

    /// <summary>
    /// チュートリアルの確認セーブデータロード.
    /// </summary>
    private void TutorialViewFlagLoad()
    {
        string value = SettingOnStrage.instance.GetValue("TUTORIAL");
        if (value == null || value.Length == 0)
        {
            // The capacity is the number of eTips names (26), used only to preallocate the list.
            m_FirstViewData = new StrageSaveDataFirstView((System.Enum.GetNames(typeof(eTips)).Length));
        }
        else
        {
            // The stored text is the JsonUtility form of the struct, for example
            // {"m_isViewTutorialList":[0,17]} once QUEST and HOME have been shown.
            m_FirstViewData = JsonUtility.FromJson<StrageSaveDataFirstView>(value);
        }
    }

    /// <summary>
    /// チュートリアルの確認セーブデータセーブ.
    /// </summary>
    private void TutorialViewFlagSave()
    {
        // The whole list is written over the previous value each time.
        string json = JsonUtility.ToJson(m_FirstViewData);
        SettingOnStrage.instance.SetValue("TUTORIAL", json);
    }
    // @Add Ver1.1.0 <

    /// <summary>
    /// チュートリアル終了破棄.
    /// </summary>
    public void DestroyTutorial()
    {
        // Close already deactivates this object.
        Close();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// チュートリアルが終わった時の処理.
    /// </summary>
    public void Close()
    {
        // Only the instantiated one-time prefab is destroyed; other children of the roots below
        // are just deactivated and stay in the hierarchy.
        if (m_firstTutorialObj != null)
        {
            Destroy(m_firstTutorialObj);
            m_firstTutorialObj = null;
        }

        if (tutorialUIView != null)
        {
            tutorialUIView.Close();
        }

        if (fsmRootTrans != null)
        {
            for (int i = 0; i < fsmRootTrans.childCount; i++)
            {
                fsmRootTrans.GetChild(i).gameObject.SetActive(false);
            }
        }

        if (EffectRootTrans != null)
        {
            for (int i = 0; i < EffectRootTrans.childCount; i++)
            {
                EffectRootTrans.GetChild(i).gameObject.SetActive(false);
            }
        }

        // The play-mode option is restored before this object is deactivated.
        WritebackPlayMode();
        gameObject.SetActive(false);
        // Clearing this lets StartFirstTutorial start another one-time tutorial.
        m_firstTutorial = false;

        // Back-key permission is reset, so IsIgnoreBackKey blocks the key again while the main
        // tutorial runs.
        EnableBackKey = false;
        backEventObject.SetActive(false);
    }

    // @Add Ver1.1.0 >   
    /// <summary>
    /// 初心者用のチュートリアル開始.
    /// </summary>
    public void StartBeginnerQuest()
    {
        // Unlike StartTutorial, this activates the object but leaves the FSM disabled and sends no
        // event.
        gameObject.SetActive(true);
        m_FSM.enabled = false;
    }

    /// <summary>
    /// プレイモードを状態変化させて設定.
    /// </summary>
    /// <param name="isActive">Active?</param>
    public void SetPlayMode(bool isActive)
    {
        // It acts only on a real change. m_playmodeSet records that a change was made and
        // m_playmodeActive records the value set. With the option false, SetPlayMode(true) saves
        // true and sets both fields; calling SetPlayMode(true) again then does nothing.
        if (OptionSettings.Data.m_playModeActive != isActive)
        {
            OptionSettings.Data.m_playModeActive = isActive;
            OptionSettings.Save();

            m_playmodeActive = isActive;
            m_playmodeSet = true;
        }
    }

    /// <summary>
    /// プレイモードを元に戻す.
    /// </summary>
    public void WritebackPlayMode()
    {
        if (m_playmodeSet)
        {
            // The option is flipped back only if it still holds the value SetPlayMode wrote. If
            // something else has changed it since, it is left alone. For example, after
            // SetPlayMode(true) the option goes back to false and is saved.
            if (OptionSettings.Data.m_playModeActive == m_playmodeActive)
            {
                OptionSettings.Data.m_playModeActive = !OptionSettings.Data.m_playModeActive;
                OptionSettings.Save();
            }

            // The flag is cleared either way, so later calls to this method do nothing until
            // SetPlayMode changes the option again.
            m_playmodeSet = false;
        }
    }
    // @Add Ver1.1.0 < 

    /// <summary>
    /// Backキーを許可するか.
    /// </summary>
    public bool EnableBackKey { private get; set; }

    /// <summary>
    /// Backキーを無視するか.
    /// </summary>
    /// <returns>結果</returns>
    public bool IsIgnoreBackKey()
    {
        // The back key is ignored only while the main tutorial runs, and only if EnableBackKey has
        // not been set. One-time tutorials never block it here.
        if (Instance.isTutorialing() && EnableBackKey == false)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// インスタンスチェック.
    /// </summary>
    /// <returns>結果</returns>
    bool CheckInstance()
    {
        // Reading Instance already caches the component found at "Other/TutorialRoot" when nothing
        // is cached. This branch is therefore reached only when that lookup gives no
        // TutorialManager, and the next branch covers this object being the one at that path.
        if (Instance == null)
        {
            m_inst = this;
            return true;
        }
        else if (Instance == this)
        {
            return true;
        }

        SingletonError.MultipleError(this, true);
        return false;
    }
}
