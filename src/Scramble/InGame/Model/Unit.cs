/// ユニットベースFSMクラス
/// 
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Unity.IL2CPP.CompilerServices;

using PRIVAVO.Unity.FixedPoint;
using Scramble.Lib.Util;
using Scramble.InGame.Controller;
using Scramble.InGame.View;
using Scramble.Stub;


using eUnitType = Scramble.Game.Master.UnitMasterData.UnitType;

using eCardRarity = Scramble.Game.Master.CardMasterData.eRarity;


namespace Scramble.InGame.Model {
    /// <summary>
    /// Abstract base for one board unit. The constructor builds its health, movement, body, attack,
    /// ability, buff and sound parts. SetupView must run before OnSpawn, because OnSpawn uses the
    /// view that SetupView stores. ThinkingUnit and UpdateUnit then step the unit once per tick.
    /// IL2CPP emits no null checks for this class.
    /// </summary>
    [Il2CppSetOption(Option.NullChecks, false)]
    public abstract class Unit {
        /// <summary>
        /// Set to the record's name in the constructor.
        /// </summary>
        string aname;

        //===========================================
        // 変数
        //===========================================
        int m_sortieSpawnSubTime; // 出撃時の差し引き時間
        /// <summary>
        /// Record the unit was built from; unitId and the UI height are read from it on every call.
        /// </summary>
        Stub.MasterAccessor.UnitRecord m_master; // master
        /// <summary>
        /// Taken from the record at construction and replaceable through resurrectUnitId.
        /// </summary>
        int m_resurrectUnitId; // 蘇生には必要なユニットID
        /// <summary>
        /// Starts as an idle state and is replaced only by what ChangeState returns, or through the
        /// public setter.
        /// </summary>
        UnitStateBase m_currentState; // 
        /// <summary>
        /// Milliseconds since construction; ThinkingUnit adds one TimeManager.RESOLUTION_MSEC per
        /// call, including while waiting to spawn and after death.
        /// </summary>
        int m_timeCount; // 経過時間
        /// <summary>
        /// Board time in milliseconds, written by Die.
        /// </summary>
        int m_deadTime; // ユニット死亡時
        /// <summary>
        /// Raw wait before appearing; GetSpawnWaitTime subtracts the spawn delay from it.
        /// </summary>
        int m_spawnWaitTime; // 出現までの時間
        /// <summary>
        /// Only read and written through isAttackPrepar here.
        /// </summary>
        bool m_isAttackPrepar; // 攻撃手続き中フラグ

        /// <summary>
        /// Defaults to true; when false, Die skips recording the killer, the DIE abilities and the
        /// death SE, but still leaves its groups and records the death.
        /// </summary>
        bool m_isCallDie = true;

        /// <summary>
        /// Defaults to 1 and is only stored and returned here.
        /// </summary>
        FFloat64 m_spawnAnimationSpeed = new FFloat64(1);

        // 固有
        //-----------
        UnitHelth m_unitHelth; // hp
        /// <summary>
        /// Built from the record, owner, controller and unit argument; MoveAllUnits calls its Move
        /// each tick.
        /// </summary>
        UnitMove m_unitMove; // 移動管理
        /// <summary>
        /// Lane under the body position, refreshed only by UpdateLane: once in OnSpawn and after
        /// every move.
        /// </summary>
        BoardLane.LaneType m_nowLane; // 今いるレーン
        /// <summary>
        /// Holds position and weight; Compare sorts by its weight and GetUIPosition falls back to
        /// its position.
        /// </summary>
        UnitBody m_unitBody; // 体管理
        
        /// <summary>
        /// Concrete attack type is chosen by UnitAttackFactory from the record and argument.
        /// </summary>
        UnitAttackBase m_unitAttack; // 攻撃管理

        /// <summary>
        /// Null until SetupView runs, so anything that touches views must come after it.
        /// </summary>
        UnitViewInfo m_unitViewInfo; // viewの情報
        /// <summary>
        /// Owner, unit type, rarity and createId for this unit, fixed at construction.
        /// </summary>
        UnitCreateInfo m_unitCreateInfo; // 生成時情報

        /// <summary>
        /// Resolves abilities at SPAWN, STATE_CHANGE, INTERVAL, ALWAYS and DIE timings, each called
        /// from this class.
        /// </summary>
        Ability.UnitAbilityManager m_abilityManager;

        /// <summary>
        /// Buffs listed in the argument's initAttachBuff are added in OnSpawn and then recomputed
        /// by UpdateAllBuff.
        /// </summary>
        UnitBuff m_unitBuff; // バフ

        /// <summary>
        /// Supplies the spawn voice, spawn SE, first-play jingle and death SE.
        /// </summary>
        UnitSound m_unitSound; // サウンドクラス

        /// <summary>
        /// Only stored and returned here.
        /// </summary>
        bool m_showingRange; // 攻撃範囲をだしているかどうか
        /// <summary>
        /// Only stored and returned here.
        /// </summary>
        bool m_showingDetail; // 能力をだしているかどうか

        // 戦車専用
        //-------------------------------
        bool m_isAssaultUnit; // 戦車かどうか

        // 最後に殺したユニット
        Unit m_murderSuspect; // 殺した奴

        // チャージ時間
        FFloat32 m_chargeTimeCount; // チャージ中の時間

        // 出撃してから攻撃する間隔を制御するのに使う
        List<ICollection<Unit>> m_groupList;
        
        // Unitごとに使用できるフラグ
        bool m_isSpawnWait; // 出現中

        // 出現しない状態
        bool m_isSleeping; // 出現しない状態
        /// <summary>
        /// While the unit sleeps, a true value lets ThinkingUnit call WakeUp once the spawn wait is
        /// over; WakeUp clears it again.
        /// </summary>
        bool m_isWakeUp; // 出現準備OKかどうか

        // 蘇生用
        int m_afterWakeUpWaitTime; // 蘇生待ち時間
        //===========================================
        // クラス定義
        //===========================================
        public Unit(
            Player.ConnectionType ownerType,
            F32Vector3 pos,
            Stub.MasterAccessor.UnitRecord unitRecord,
            InGameController controller,
            UnitArgBase unitArg
        ) {
            // Every unit begins idle; ThinkingUnit moves it on when the state reports
            // IsChangeNext.
            m_currentState = new UnitStateIdle(this, controller);
            m_master = unitRecord;
            m_unitBuff = new UnitBuff();
            m_timeCount = 0;

            // Copied so that resurrectUnitId can later change it without touching the record.
            m_resurrectUnitId = unitRecord.GetResurrectUnitId();

            // An explicit wait from the argument wins. Otherwise the card's wait time is used.
            // With neither, the field keeps its default of 0 and the unit appears on its first
            // tick.
            if(unitArg.isUseWaitTime) {
                // 自陣設置の場合
                m_spawnWaitTime = unitArg.waitTime;
            }
            else {
                // ユニット使用の場合
                if(unitArg.cardRecord != null) {
                    m_spawnWaitTime = unitArg.cardRecord.GetWaitTime();
                }
            }
            // Every unit starts in spawn wait; ThinkingUnit clears the flag once m_timeCount
            // reaches GetSpawnWaitTime().
            m_isSpawnWait = true;

            m_unitCreateInfo = new UnitCreateInfo(
                ownerType,
                unitRecord,
                unitArg );

            m_unitMove = new UnitMove(
                unitRecord,
                ownerType,
                controller,
                unitArg);

            m_unitHelth = new UnitHelth(
                unitRecord,
                unitArg,
                controller,
                ownerType);

            m_unitBody = new UnitBody(
                unitRecord,
                pos,
                unitArg  );

            // The attack object receives this unit, so it can reach the other parts through the
            // properties.
            m_unitAttack = UnitAttackFactory.CreateUnitAttack(unitRecord, this, unitArg);

            m_abilityManager = new Ability.UnitAbilityManager(unitRecord, this);

            // Quest abilities are added on top of the record's abilities only when the
            // controller's isActiveQuestAbility flag is set.
            if (controller.isActiveQuestAbility) {
                m_abilityManager.SetQuestAbility(unitRecord, this, unitArg);
            }
            m_unitSound = new UnitSound(unitRecord, unitArg, ownerType);


            // Subtracted in GetSpawnWaitTime. For example, a wait of 3000 with a delay of 500
            // gives an effective wait of 2500 ms.
            m_sortieSpawnSubTime = unitArg.spawnDelay;
            aname = unitRecord.GetName();

            // Starts empty; OnSpawn appends the argument's groups and Die empties it again.
            m_groupList = new List<ICollection<Unit>>(1);
        }

        //===========================================
        // セットアップ
        //===========================================
        public void SetupView(InGameController controller, UnitView unitView, UnitUIView uiView, UnitArgBase unitArg) {
            // The owner from the create info is used for both the view's setup and its
            // orientation.
            Player.ConnectionType ownerTypeForView = m_unitCreateInfo.ownerType;

            unitView.InitView(
                m_master,
                controller.viewManager,
                ownerTypeForView,

                unitArg,

                controller);


            // Must be built before OnSpawn, which calls view.SpawnUnit through this object.
            m_unitViewInfo = new UnitViewInfo(
                m_master,
                unitView,
                uiView,
                this,
                ownerTypeForView,
                controller.viewManager,
                unitArg );

            // 拠点はY軸で回転させる
            if (m_unitCreateInfo.unitType == eUnitType.CAMP || m_unitCreateInfo.unitType == eUnitType.CAMP_WALL) {
                // CAMP and CAMP_WALL units on the NEGATIVE board side are turned 180 degrees about
                // Y; all other units keep the prefab's rotation.
                if (Utility.GetBoardAbsoluteLocation(ownerTypeForView) == Board.AbsoluteLocation.NEGATIVE) {
                    unitView.gameObject.transform.Rotate(new Vector3(0, 180, 0));
                }
            }
        }

        // 出撃時
        public void OnSpawn(InGameController controller, UnitArgBase unitArg) {
            // The attack animation is set up before abilities and buffs run, because those may
            // depend on the attack object.
            m_unitAttack.InitializeAttackAnimation(this);

            // 各ユニットを入れるグループを作る
            if (unitArg.groups != null && unitArg.groups.Any()) {
                // The caller's groups are appended rather than replacing the list, so groups set
                // earlier through groupList are kept.
                m_groupList.AddRange(unitArg.groups);
            }
            // そこに自らを追加する
            foreach (ICollection<Unit> group in m_groupList) {
                // The unit adds itself to every group it belongs to; Die removes it from the same
                // groups, so callers can count the living members.
                group.Add(this);
            }

            // SPAWN abilities are resolved before the initial buffs are applied and recomputed.
            m_abilityManager.SolveMatchAbility(Game.Master.UnitAbilityMasterData.AbilityTimming.SPAWN,
                this, controller);



            // 初期バフを付与
            if (unitArg.initAttachBuff != null) {
                // Each buff listed in initAttachBuff is added in order; a null list adds none.
                foreach (var buffData in unitArg.initAttachBuff) {
                    m_unitBuff.SetBuff(buffData);
                }
            }
            // Recomputes all buffs once, covering the SPAWN abilities and the initial buffs
            // together.
            m_unitBuff.UpdateAllBuff(this, controller);

            // A sleeping unit gets no spawn voice here; WakeUp plays it when the unit wakes.
            if (!this.m_isSleeping) {
                if (unitArg.isPlaySpawnVoice) {
                    unitSound.PlaySpawnVoice();
                }
            }
            // The spawn SE plays even for sleeping units.
            unitSound.PlaySpawnSe();

            // Tells the view to show the spawn, passing whether the attack range is shown and
            // whether this is the player's team.
            m_unitViewInfo.view.SpawnUnit(unitArg.isAttackRangeActive, m_unitCreateInfo.IsPlayerTeam());

            // 初回用のJingleを再生
            unitSound.PlayFirstPlayJingle(controller);
            

            // Sets nowLane from the starting position, since MoveAllUnits only updates it after a
            // move.
            UpdateLane(controller); // nowLaneを出す
        }

        //===========================================
        // プロパティ
        //===========================================
        public Stub.MasterAccessor.UnitRecord master {
            get { return m_master; }
        }
        public int unitId {
            // Read from the record on each access, not cached.
            get { return m_master.GetUnitId(); }
        }
        public int resurrectUnitId {
            get { return m_resurrectUnitId; }
            set { m_resurrectUnitId = value; }
        }
        public UnitStateBase currentState {
            get { return m_currentState; }
            set { m_currentState = value; }
        }
        public int timeCount {
            get { return m_timeCount; }
            set { m_timeCount = value; }
        }
        public int deadTime {
            get { return m_deadTime; }
        }
        public bool isCallDie {
            get { return m_isCallDie; }
            set { m_isCallDie = value; }
        }

        /// <summary>
        /// ユニットが出撃するまでのまち時間
        /// </summary>
        public int spawnWaitTime {
            get { return m_spawnWaitTime; }
            set { m_spawnWaitTime = value; }
        }
        /// <summary>
        /// ユニットが出撃するまでの実質的なウェイト時間。
        /// 出撃してきた時のフワフワエフェクトの時間に使用します。
        /// </summary>
        public int GetSpawnWaitTime() {
            // Effective wait counted from creation. With m_spawnWaitTime 3000 and a spawn delay of
            // 500 it returns 2500, and both ThinkingUnit and UpdateUnit compare m_timeCount
            // against it.
            return m_spawnWaitTime - m_sortieSpawnSubTime;
        }
        public FFloat64 spawnAnimationSpeed
        {
            get { return m_spawnAnimationSpeed; }
            set { m_spawnAnimationSpeed = value; }
        }

        public bool isAttackPrepar {
            get { return m_isAttackPrepar; }
            set { m_isAttackPrepar = value; }
        }
        public UnitHelth unitHelth {
            get { return m_unitHelth;}
        }
        public UnitMove unitMove {
            get { return m_unitMove; }
        }

        public BoardLane.LaneType nowLane {
            // Read-only; only UpdateLane changes it.
            get { return m_nowLane; }
        }
        public UnitBody unitBody {
            get { return m_unitBody; }
        }

        public UnitAttackBase unitAttack {
            get { return m_unitAttack; }
        }

        public UnitViewInfo unitViewInfo {
            get { return m_unitViewInfo; }
        }


        public UnitCreateInfo unitCreateInfo {
            get { return m_unitCreateInfo; }
        }

        public Ability.UnitAbilityManager abilityManager {
            get { return m_abilityManager;}
        }

        public UnitBuff unitBuff {
            get { return m_unitBuff; }
        }

        public UnitSound unitSound {
            get { return m_unitSound; }
        }
        public bool showingRange {
            get { return m_showingRange; }
            set { m_showingRange = value; }
        }
        public bool showingDetail {
            get { return m_showingDetail; }
            set { m_showingDetail = value; }
        }
        public bool isAssaultUnit {
            get {
                return m_isAssaultUnit;
            }
            set {
                m_isAssaultUnit = value;
            }
        }
        public Unit murderSuspect {
            get {
                // The attacker last passed to Die while isCallDie was true; otherwise the default
                // null.
                return m_murderSuspect;
            }
        }
        public FFloat32 chargeTimeCount {
            get { return m_chargeTimeCount; }
            set { m_chargeTimeCount = value; }
        }
        public List<ICollection<Unit>> groupList {
            get {
                // Die walks whatever list is current at that moment, so replacing it changes which
                // groups the unit leaves.
                return m_groupList;
            }

            set {
                m_groupList = value;
            }
        }

        public bool isSpawnWait {
            get
            {
                // Cleared only by ThinkingUnit; nothing sets it back to true after construction.
                return m_isSpawnWait;
            }
        }

        public bool isSleeping
        {
            get { return m_isSleeping; }
            set { m_isSleeping = value; }
        }

        public bool isWakeUp
        {
            get { return m_isWakeUp; }
            set { m_isWakeUp = value; }
        }

        public int afterWakeUpWaitTime
        {
            get { return m_afterWakeUpWaitTime; }
            set { m_afterWakeUpWaitTime = value; }
        }

        //===========================================
        // 思考処理
        //===========================================

        public void UpdateBuff(InGameController controller) {
            // Recomputes every buff with this unit and the controller; UnitPool.CalcAllUnitsBuff
            // calls it for live units.
            m_unitBuff.UpdateAllBuff(this, controller); ;
        }

        /// <summary>
        /// ユニット単位での思考および各コンポーネントの更新
        /// </summary>
        /// <param name="controller"></param>
        public virtual void ThinkingUnit(InGameController controller) {
            // One tick of time is added before any check, so the first call already counts one
            // tick.
            m_timeCount += TimeManager.RESOLUTION_MSEC;

			// For example, with an effective wait of 2500 the flag clears on the first call at
			// which m_timeCount reaches 2500 or more.
			if( m_isSpawnWait && m_timeCount >= GetSpawnWaitTime() ) {
                m_isSpawnWait = false;
            }

            // A sleeping unit wakes only after isWakeUp is set and the spawn wait has ended; a
            // sleeping unit never counts down the after-wake-up wait.
            if(m_isSleeping) {
                if(m_isWakeUp && !m_isSpawnWait) {
                    WakeUp(controller);
                }
            }
            else {
                // Counts down by whole ticks while positive; the last step can leave it below
                // zero, after which it stays there.
                if(m_afterWakeUpWaitTime > 0) {
                    m_afterWakeUpWaitTime -= TimeManager.RESOLUTION_MSEC;
                }
            }


            // 川の中にいるか
            m_unitBody.UpDateIsInRiver(controller, this);
            // River and bridge flags are refreshed before the state change, so the next state sees
            // where the body is now.
            m_unitBody.UpDateIsOnBridge(controller, this);

            // Counts down the movement cool time in the same way, possibly ending below zero.
            if (unitMove.moveCoolTimeCount > 0) {
                unitMove.moveCoolTimeCount -= TimeManager.RESOLUTION_MSEC;
            }


            // Kept so that a state change can be detected after ChangeState.
            UnitStateBase prevState = m_currentState;
            // A dead unit calls ChangeState on every tick, even when its state does not ask for a
            // change.
            if (m_currentState.IsChangeNext() || unitHelth.isDead ) {
                m_currentState = ChangeState(controller);
            }

            // 死んだら実行しない
            if (unitHelth.isDead)
					return;
            // Runs only on calls where the state actually changed; NextState hands back the same
            // instance while the state type stays.
            if (m_currentState != prevState) {
                abilityManager.SolveMatchAbility(Game.Master.UnitAbilityMasterData.AbilityTimming.STATE_CHANGE,
                    this, controller);
            }
        }

        /// <summary>
        /// Runs for live units and for units in the pool's dead list.
        /// </summary>
        public void UpdateUnit(InGameController controller) {
            // spawn waitでもintervalが発生してしまうのを修正
            if ( m_timeCount >= GetSpawnWaitTime() && unitHelth.isDead == false ) {

                // INTERVAL and ALWAYS abilities fire only once the effective spawn wait has passed
                // and the unit is alive.
                abilityManager.SolveMatchAbility(Game.Master.UnitAbilityMasterData.AbilityTimming.INTERVAL,
                    this, controller);

                abilityManager.SolveMatchAbility(Game.Master.UnitAbilityMasterData.AbilityTimming.ALWAYS,
                    this, controller);

            }

            // The current state's ProcUnit and the body update run on every call, including during
            // spawn wait and after death.
            m_currentState.ProcUnit(this, controller);

            m_unitBody.UpdateBody(this);
        }

        /// <summary>
        /// レーンに所属したらレーンの情報をアップデートする。1.2.3どこに存在するか。
        /// </summary>
        public void UpdateLane(InGameController controller) {
            // Looks up the lane type under the body's current position on the board.
            m_nowLane = controller.board.boardLane.GetLaneType(unitBody.position);
        }

        /// <summary>
        /// Unitが状態遷移しなければならないときに行う。
        /// </summary>
        UnitStateBase ChangeState(InGameController controller) {
            // UnitStateChanger decides the next state; ThinkingUnit stores the instance it returns
            // as the current state.
            return UnitStateChanger.NextState(this, controller);

        }


        //===========================================
        // デリート処理
        //===========================================
        public virtual void Die(InGameController controller, Unit attacker) {
            // DIE abilities run only when isCallDie is true.
            if (isCallDie) {
                // 死亡エフェクトにつかう
                m_murderSuspect = attacker;
                // The killer is stored first, so DIE abilities can read murderSuspect.
                abilityManager.SolveMatchAbility(Game.Master.UnitAbilityMasterData.AbilityTimming.DIE,
                                    this, controller);
                //SE
                Utility.PlaySE(this.unitSound.deadSe);
            }

            // 自分を消す
            foreach (ICollection<Unit> group in m_groupList) {
                    // The unit leaves every group, and the list is cleared, so a repeated Die
                    // finds no groups to leave.
                    group.Remove(this);
            }
            m_groupList.Clear();


            //  死んだ時間
            m_deadTime = controller.time.boardTime.milliSec;

            // 自分の下僕のラストロストに登録
            Player master = controller.board.GetPlayer(m_unitCreateInfo.ownerType);
            // The owning player records this unit as its most recently dead servant.
            master.SetLastDeadServant(this);

            // unitログ: DIE
            if( InGameDebugLog.enable && InGameDebugLog.isUnitDeadLog ) { 
                // Writes one tab-separated line: label, board time in ms, createId, view name,
                // owner, then position as "x,y". Owners other than HOME and VISITOR_1 to VISITOR_3
                // are written as NEUTRAL.
                string log = "ユニット死亡\t";
                log += controller.time.boardTime.milliSec.ToString() + "\t";
                log += unitCreateInfo.createId + "\t";
                log += unitViewInfo.name + "\t";
                if( unitCreateInfo.ownerType == Player.ConnectionType.HOME ) {
                    log += "HOME\t";
                }
                else if( unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_1 ) {
                    log += "VISITOR_1\t";
                }
                else if( unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_2 ) {
                    log += "VISITOR_2\t";
                }
                else if( unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_3 ) {
                    log += "VISITOR_3\t";
                }
                else {
                    log += "NEUTRAL\t";
                }
                log += unitBody.position.x.ToString() + ",";
                log += unitBody.position.y.ToString();
                log += "\n";
                InGameDebugLog.PutLog( log );
            }
        }
        
        /// <summary>
        /// Called by UnitPool only after the death animation ends; the views are returned to the
        /// pool before the log line is built.
        /// </summary>
        public void DeleteUnit(InGameController controller) {
            DeleteView( controller.viewManager.objectPool );

            // unitログ: DELETE
            if( InGameDebugLog.enable && InGameDebugLog.isUnitDeleteLog ) { 
                // Same layout as the death log in Die, with a different label.
                string log = "ユニット削除\t";
                log += controller.time.boardTime.milliSec.ToString() + "\t";
                log += unitCreateInfo.createId + "\t";
                log += unitViewInfo.name + "\t";
                if( unitCreateInfo.ownerType == Player.ConnectionType.HOME ) {
                    log += "HOME\t";
                }
                else if( unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_1 ) {
                    log += "VISITOR_1\t";
                }
                else if( unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_2 ) {
                    log += "VISITOR_2\t";
                }
                else if( unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_3 ) {
                    log += "VISITOR_3\t";
                }
                else {
                    log += "NEUTRAL\t";
                }
                log += unitBody.position.x.ToString() + ",";
                log += unitBody.position.y.ToString();
                log += "\n";
                InGameDebugLog.PutLog( log );
            }
        }

        public void Terminate() {
            // Ends the current state; UnitPool.TerminateUnits calls this for units in the live
            // list only.
            currentState.EndState();
        }

        public void DeleteView(ObjectPoolManager pool) {
            // viewのオブジェクトプールを使って消す
            if (m_unitViewInfo.view != null) {
                // Each view is terminated and then handed to the pool's DestroyObject; a null view
                // or UI view is skipped.
                m_unitViewInfo.view.Terminate(pool);
                pool.DestroyObject( m_unitViewInfo.view.gameObject );
            }

            if (m_unitViewInfo.uiView != null) {
                m_unitViewInfo.uiView.Terminate(pool);
                pool.DestroyObject( m_unitViewInfo.uiView.gameObject );
            }
        }

        /// <summary>
        /// IDを加味してユニットをソートする
        /// 重さ => create_id順
        /// </summary>
        public static int Compare(Unit a, Unit b) {
            // Heavier units sort first. For example, weights 5 and 3 give +2, so a comes first
            // (-1).
            int weightCheak = a.unitBody.weight - b.unitBody.weight;
            if ( weightCheak < 0 ) {
                return 1;
            }
            if ( weightCheak > 0 ) {
                return -1;
            }

            // With equal weight, the lower createId comes first; when the createIds are also equal
            // the result is 1, never 0.
            int createIdCheck = a.unitCreateInfo.createId - b.unitCreateInfo.createId;
            if ( createIdCheck < 0 ) {
                return -1;
            }
            return 1;
        }

        public eCardRarity rarity {
            get {
                return m_unitCreateInfo.rarity;
            }
        }



        public bool IsSpecialRarity() {
            // True only for ULTIMATERARE and SUPERRARE.
            if (rarity == eCardRarity.ULTIMATERARE ||
                rarity == eCardRarity.SUPERRARE) {
                return true;
            }

            return false;
        }



        /// <summary>
        /// 頭上のUI位置を返す
        /// </summary>
        /// <returns></returns>
        public Vector3 GetUIPosition() {
            Vector3 vpos;

            // image_transformがあるならそこをreturnする
            if (unitViewInfo.view.image) {
                // When the view has an image, its world position is the base point.
                vpos = unitViewInfo.view.image.position;
            }
            else {
                // Without an image, board x becomes world X, board y becomes world Z, and the
                // height is 0.
                vpos = new Vector3(
                unitBody.position.x.FloatValue,
                0,
                unitBody.position.y.FloatValue);
            }

            // The record's UI height is added on Y. For example, a body at (2,5) with height 1.5
            // gives (2,1.5,5).
            vpos.y += master.GetUIHeight();

            return vpos;
        }

        public bool IsCannnotMovable() {
            // Returns false when the movement or create info is missing.
            if (unitMove == null || unitCreateInfo == null) { return false; }

            // True only for a unit that cannot move and is either a FORT on the BASE side or a
            // TOWER of any side.
            if (!unitMove.isMovable &&

                //自陣 ● 砦中央のライン
                ((unitCreateInfo.unitType == Game.Master.UnitMasterData.UnitType.FORT &&
                    Utility.GetBoardSide(unitCreateInfo.ownerType) == Board.Side.BASE) ||
                    //塔のライン
                unitCreateInfo.unitType == Game.Master.UnitMasterData.UnitType.TOWER)) {
                return true;
            }

            return false;
        }

        public void WakeUp(InGameController controller)
        {
            // Both flags are cleared, so ThinkingUnit does not call WakeUp again, and the
            // countdown of m_afterWakeUpWaitTime starts.
            m_isSleeping = false;
            m_isWakeUp = false;
            unitSound.PlaySpawnVoice();
            // Tells the view the unit has woken, using the view manager.
            unitViewInfo.view.SetWakeUp(controller.viewManager);
        }
    }
    /// <summary>
    /// Keeps live units in one list and dead units waiting for their death animation to end in
    /// another; each method below says which list it walks.
    /// </summary>
    public class UnitPool {

        /// <summary>
        /// Units added by AddUnit; DamageAllUnits moves dead ones out.
        /// </summary>
        List<Unit> m_units = new List<Unit>();
        /// <summary>
        /// Dead units stay here, still thinking, updating and drawing, until DeleteUnit finds
        /// isEndDeadAnimation set.
        /// </summary>
        List<Unit> m_deadUnits = new List<Unit>();


        public UnitPool() {
        }


        //===========================================
        // プロパティ
        //===========================================
        public List<Unit> units { get { return m_units; } }
        public List<Unit> deadUnits { get { return m_deadUnits; } }

        /// <summary>
        /// ユニットのバフを更新する
        /// </summary>
        /// <param name="controller"></param>
        public void  CalcAllUnitsBuff(InGameController controller) { 
            // Buffs are recomputed for live units only.
            foreach ( var unit in m_units ) {
                unit.UpdateBuff(controller);
            }
        }

        /// <summary>
        /// ユニットの思考を実行する
        /// </summary>
        /// <param name="controller"></param>
        public void ThinkAllUnits(InGameController controller)
        {
            // Dead units also think, so they keep counting time and changing state through their
            // death.
            foreach (var unit in m_units)
            {
                unit.ThinkingUnit(controller);
            }
            foreach (var unit in m_deadUnits)
            {
                unit.ThinkingUnit(controller);
            }
        }



        // idle
        public void UpdateAllUnits(InGameController controller)
        {
            // Dead units also run UpdateUnit; their INTERVAL and ALWAYS abilities are skipped
            // inside it.
            foreach (var unit in m_units)
            {
                unit.UpdateUnit(controller);
            }
            foreach (var unit in m_deadUnits)
            {
                unit.UpdateUnit(controller);
            }
        }


        // move
        public void MoveAllUnits(InGameController controller) {
            // 移動
            foreach ( var unit in m_units ) {
                // Only live units move, and each lane is refreshed right after that unit moves.
                unit.unitMove.Move(unit, controller);
                unit.UpdateLane(controller);
            }
        }


        // damage
        public void DamageAllUnits(InGameController controller) {

            // ダメージを与える
            foreach (var unit in m_units) {
                // Damage is applied to every live unit before any is moved, so a unit that dies
                // still takes part in this pass.
                unit.unitHelth.Damage(controller, unit);
            }

            // 死んだユニットはダメ―ジ与えちゃえば 死亡リストに入れる
            for( int i = m_units.Count - 1; i >= 0; i -- ) {
                if ( m_units[i].unitHelth.isDead) {
                    m_deadUnits.Add(m_units[i]);
                    m_units.Remove(m_units[i]);
                }
            }
        }

        public void DeleteUnit(InGameController controller) {
            // ユニットデリート
            for (int i = m_deadUnits.Count - 1; i >= 0; i--)
            {
                // Walks backward for the same reason; a unit is deleted only once its death
                // animation has ended.
                if (m_deadUnits[i].unitHelth.isEndDeadAnimation)
                {
                    m_deadUnits[i].DeleteUnit(controller);
                    m_deadUnits.Remove(m_deadUnits[i]);
                }
            }
        }

        public void UpdateAllUnitView(InGameController controller) {
            // Views of both live and dead units are updated.
            foreach (var unit in m_units) {
                unit.unitViewInfo.UpdateView(unit, controller);
            }
            foreach (var unit in m_deadUnits) {
                unit.unitViewInfo.UpdateView(unit, controller);
            }
        }

        public void InitializeUnitUI(ViewManager viewManager) {
            // UI is set up only for units in the live list.
            foreach (var unit in m_units) {
                unit.unitViewInfo.InitializeUI(unit, viewManager);
            }
        }

        public void TerminateUnits() {
            // Only units in the live list have their state ended; units in the dead list are not
            // touched.
            foreach (var unit in m_units) {
                unit.Terminate();
            }
        }


        public void AddUnit(Unit unit) {
            // Appends without checking for duplicates.
            m_units.Add(unit);
        }


        /// <summary>
        /// Counts by type over the live list without checking isDead.
        /// </summary>
        public int GetUnitCount(eUnitType unitType) {
            int count = 0;
            foreach (var unit in m_units) {
                if (unit.unitCreateInfo.unitType == unitType) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 指定したレーンに存在するユニットの数を取得する。
        /// </summary>
        public int GetLaneUnitCount(BoardLane.LaneType laneType, eUnitType unitType)
        {
            // Unlike GetUnitCount, dead units are skipped, and both the type and nowLane must
            // match.
            int count = 0;
            foreach ( var unit in m_units)
            {
                if (unit.unitHelth.isDead) { continue; }
                if (unit.unitCreateInfo.unitType == unitType && laneType == unit.nowLane) {
                    count++;
                }
            }
            return count;
        }


        // Damageをクリアする
        public void ClearAllDamage() {
            // Pending damage is cleared for live units only.
            foreach (var unit in m_units) {
                unit.unitHelth.DamageClear(unit);
            }
        }

        // プールをクリアする
        public void ClearPool() {
            // Empties only the live list; the dead list is left as it is.
            m_units.Clear();
        }
    }

}
