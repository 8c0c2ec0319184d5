/*
 * Drives one attack of a unit. The constructor resets the attack-time countdown and, when the
 * attack component is an AerialTargetUnit, sets up the unit used as the aim point. ProcUnit then
 * runs once per update and adds a speed-scaled step to both m_waitCount and attackTimeCount. The
 * attack fires once m_waitCount reaches the pre-attack wait, unless a cancel, a target warp or a
 * stun ends the state first. After firing, m_isWaitMotion holds the state in its motion phase
 * until the animation wait or the attack-time countdown runs out, which sets isCoolTime.
 * IsChangeNext reports m_isEndAttack, which each ending path sets.
 */
using UnityEngine;
using Norberex.BaseSystem.Sound;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.InGame.Model.Ability;
using Scramble.Stub.MasterDataModel;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
    [Il2CppSetOption (Option.NullChecks, false)]
    public class UnitStateAttack : UnitStateBase
    {
        // 攻撃してからの待ち時間(mSec)
        private int m_waitCount;
        // モーションが再生中なら true になる
        private bool m_isWaitMotion;
        // 攻撃を行えないのでキャンセル
        private bool m_isEndAttack;
        // attackPrepareを発動してから攻撃可能になるまでのフレーム数
        private int m_attackPreparCount;
        // コンストラクタ
        public UnitStateAttack(Unit owner, InGameController controller) : 
                base(owner, controller)
        {
            // Restarting the countdown at entry lets the motion phase end when attackTimeCount
            // reaches zero. Both ProcUnit and UnitStateChanger.NextState lower this count.
            owner.unitAttack.attackTimeCount = owner.unitAttack.attackTime;
            // 攻撃してからの経過時間(mSec)
            m_waitCount = 0;
            // モーションが再生中なら true になる
            m_isWaitMotion = false;
            // 攻撃を行えないのでキャンセル
            m_isEndAttack = false;

            // 防空ユニットだったら特殊処理
            if (owner.unitAttack is AerialTargetUnit) {
                // The aim-point unit chosen here is what ProcUnit later passes to
                // GetTargetPosition for the line effect.
                AerialTargetUnit airBase = owner.unitAttack as AerialTargetUnit;
                // With isUseAerialTarget set, a separate NormalUnit is built on the target's
                // position. So targetUnit must be non-null here, and the rival team must have at
                // least one player, because rivals[0] supplies the connection type.
                if (airBase.isUseAerialTarget) {
                    // 空中か地上かわからんから、とりあえず空のestimate作って、プレイヤーのユニットの作り方から再現
                    
                    F32Vector3 fourDimPosition = new F32Vector3(
                            owner.unitAttack.targetUnit.unitBody.position.x,
                            FFloat32.kZero,
                            owner.unitAttack.targetUnit.unitBody.position.y
                    );
                    
                    // The unit is given a 3D vector, so the board's x and y become its x and z,
                    // with height zero. An empty UnitArgBase and the target's master data complete
                    // the copy.
                    UnitArgBase args = new UnitArgBase();
                    Player[] rivals = controller.board.GetPlayers(owner.unitCreateInfo.rivalTeam);
                    Unit aerialTarget = new NormalUnit(
                            rivals[0].connectionType,
                            fourDimPosition,
                            owner.unitAttack.targetUnit.master,
                            args,
                            controller
                    );
                    // view は攻撃確定でつけられるので、ここではつけない
                    // 射つ前に殺されたら敵からのダメージが意味不明なことになる

                    airBase.aerialTargetUnit = aerialTarget;
                }
                else {
                    // Without isUseAerialTarget the real target itself is the aim point, so both
                    // fields refer to the same unit.
                    airBase.aerialTargetUnit = owner.unitAttack.targetUnit;
                }
            }


            // 攻撃開始DEBUGログ
            if( InGameDebugLog.enable && InGameDebugLog.isUnitAttackStartLog)
            {
                // The debug line is tab separated: label, board time in milliseconds, createId,
                // view name, owner connection type and position as x,y. Then come the target label
                // and either NULL or the target's createId, optional view name, connection type
                // and position.
                string str = "攻撃開始\t\t";
                str += controller.time.boardTime.milliSec.ToString() + "\t";
                str += owner.unitCreateInfo.createId + "\t";
                str += owner.unitViewInfo.name + "\t";
                // Any connection type other than HOME and VISITOR_1 to VISITOR_3 is written as
                // NEUTRAL. The same mapping recurs for the target and in both log helpers.
                if( owner.unitCreateInfo.ownerType == Player.ConnectionType.HOME ) {
                    str += "HOME\t";
                }
                else if( owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_1 ) {
                    str += "VISITOR_1\t";
                }
                else if( owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_2 ) {
                    str += "VISITOR_2\t";
                }
                else if( owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_3 ) {
                    str += "VISITOR_3\t";
                }
                else {
                    str += "NEUTRAL\t";
                }
                str += owner.unitBody.position.x + ",";
                str += owner.unitBody.position.y;
                str += "\t";
                str += "攻撃目標\t";
                if(owner.unitAttack.targetUnit == null) {
                    str += "NULL";
                }
                else {
                    str += owner.unitAttack.targetUnit.unitCreateInfo.createId + "\t";
                    if( owner.unitAttack.targetUnit.unitViewInfo != null ) {
                        str += owner.unitAttack.targetUnit.unitViewInfo.name + "\t";
                    }
                    if (owner.unitAttack.targetUnit.unitCreateInfo.ownerType == Player.ConnectionType.HOME) {
                        str += "HOME\t";
                    }
                    else if (owner.unitAttack.targetUnit.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_1) {
                        str += "VISITOR_1\t";
                    }
                    else if (owner.unitAttack.targetUnit.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_2) {
                        str += "VISITOR_2\t";
                    }
                    else if (owner.unitAttack.targetUnit.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_3) {
                        str += "VISITOR_3\t";
                    }
                    else {
                        str += "NEUTRAL\t";
                    }
                    str += owner.unitAttack.targetUnit.unitBody.position.x + ",";
                    str += owner.unitAttack.targetUnit.unitBody.position.y;
                }
                str += "\n";
                InGameDebugLog.PutLog(str);
            }
        }

        // モーションが再生中
        public bool isWaitMotion
        { 
            // Becomes true on the update where Attack runs and never goes back to false within
            // this instance.
            get { return m_isWaitMotion; }
        }

        /// <summary>
        /// ユニットを更新
        /// </summary>
        /// <param name="owner">自分</param>
        /// <param name="controller">ゲーム処理</param>
        public override void ProcUnit(Unit owner, InGameController controller)
        {
            // ロックオン中ならターゲットに向く
            if( owner.unitAttack.IsLockOn(owner, controller) && owner.unitAttack.rotateFace ) {
                // The facing vector is the raw difference from this unit to its target and is not
                // normalized here.
                F32Vector2 differ = owner.unitAttack.targetUnit.unitBody.position - owner.unitBody.position;
                owner.unitMove.direction = differ;
            }

            // ポイントへのエフェクト表示
            // レーザー継続系と、射程エフェクト攻撃
            if( owner.master.GetAttackType() == UnitMasterData.AttackKind.DISTANCE_CREATE
             && owner.unitAttack.targetUnit != null ) {

                // Only DISTANCE_CREATE attacks with a non-null target move the line effect.
                // Aerial-target units aim at their aim-point unit instead of targetUnit, and
                // nothing is drawn when the unit has no view.
                F32Vector3 targetPos;
                // 防空ユニットだったら特殊処理
                if (owner.unitAttack is AerialTargetUnit) {
                    targetPos = owner.unitAttack.GetTargetPosition(owner, (owner.unitAttack as AerialTargetUnit).aerialTargetUnit);
                }
                else {
                    targetPos = owner.unitAttack.GetTargetPosition(owner, owner.unitAttack.targetUnit);

                }
                if (owner.unitViewInfo.view != null) {
                    owner.unitViewInfo.view.SetLineEffectPosition(targetPos);
                }

            }

            FFloat32 attackSpeed = owner.unitAttack.GetAttackSpeed(owner);
            // Example: an attack speed of 1.5 gives Round(90) = 90, so each update adds 90 to
            // m_waitCount and takes 90 from attackTimeCount. With a pre-attack wait of 300, the
            // attack fires on the fourth update (90, 180, 270, 360).
            int roundCount = (60*attackSpeed).Round();

            // m_waitCount is never reset, so both the pre-attack wait and the animation wait below
            // are measured from state entry.
            m_waitCount += roundCount;

            // This countdown keeps running in both phases. UnitStateChanger.NextState lowers it
            // again while isCoolTime is set.
            owner.unitAttack.attackTimeCount -= roundCount;

            if (m_isWaitMotion) {
                // Without a view there is no motion to wait for, so the state ends at once and
                // cooldown starts.
                if(owner.unitViewInfo.view == null) {
                    owner.unitAttack.isCoolTime = true;
                    m_isEndAttack = true;
                    return;
                }
                
                int waitAnimationTime = owner.unitAttack.waitAnimationTime;

                // A speed above 1 shortens the animation threshold by a fixed 30. For example, a
                // waitAnimationTime of 500 at speed 1.5 ends once m_waitCount reaches 470.
                if (attackSpeed > 1) {
                    waitAnimationTime -= 30;
                }
                
                // The motion phase ends on the animation wait or the attack-time countdown,
                // whichever comes first. Both set isCoolTime, so NextState picks Idle for an
                // in-range locked target until the cooldown clears.
                if( m_waitCount >= waitAnimationTime
                    || owner.unitAttack.attackTimeCount <= 0) {

                    owner.unitAttack.isCoolTime = true;
                    
                    m_isEndAttack = true;
                }
                // Nothing else happens in the motion phase, so Attack cannot run twice in one
                // instance.
                return;
            } else {
                // 抜ける
                m_isEndAttack = owner.unitAttack.IsCancelAttack(owner, controller);
                // ワープキルは絶対抜ける
                if (owner.unitAttack.isTargetWarp) {
                    // A target warp ends the attack even when IsCancelAttack returned false. The
                    // flag is consumed here, so it affects only this attack.
                    m_isEndAttack = true;
                    owner.unitAttack.isTargetWarp = false;
                }
                // スタン中は抜ける
                if (owner.unitBuff.IsStan()) {
                    // Stun drops the lock-on as well as ending the state. Unlike the motion-phase
                    // exits, a cancel does not set isCoolTime, so the unit may start a fresh
                    // attack as soon as the state changes.
                    owner.unitAttack.UnLock();
                    m_isEndAttack = true;
                }
                // Cancel is checked before the wait on every update, so a unit can still be
                // cancelled on the very update its wait would have completed.
                if (m_isEndAttack) {
                    if( InGameDebugLog.enable ) {
                        DebugLogAttackCancel(controller, owner);
                    }
                    return;
                }

				// Assault attacks use assaultAttackDamageTime as the wait before the hit;
				// otherwise waitBeforeAttack applies.
				int waitBeforeAttack = 0;
				if (owner.unitAttack.isAssault) {
					waitBeforeAttack = owner.unitAttack.assaultAttackDamageTime;
				} else {
					waitBeforeAttack = owner.unitAttack.waitBeforeAttack;
				}
                
                // ダメージ判定までの時間
                if (m_waitCount < waitBeforeAttack) {
                    // 弾ユニットが攻撃していない場合
                    if( InGameDebugLog.enable && InGameDebugLog.isUnitStateChangeLog ) {
                        // This line is written only for SHOT and SIDE_SHOT units that reach this
                        // wait, marking them as not firing immediately.
                        if(owner.unitCreateInfo.unitType == UnitMasterData.UnitType.SHOT
                            || owner.unitCreateInfo.unitType == UnitMasterData.UnitType.SIDE_SHOT ) {
                            string str = "弾ユニットが即時攻撃していない!!!";
                            str += controller.time.boardTime.milliSec.ToString() + "\t";
                            str += owner.unitCreateInfo.createId + "\t";
                            if( owner.unitViewInfo != null ) {
                                str += owner.unitViewInfo.name + "\t";
                            }
                            if (owner.unitCreateInfo.ownerType == Player.ConnectionType.HOME) {
                                str += "HOME\t";
                            }
                            else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_1) {
                                str += "VISITOR_1\t";
                            }
                            else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_2) {
                                str += "VISITOR_2\t";
                            }
                            else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_3) {
                                str += "VISITOR_3\t";
                            }
                            else {
                                str += "NEUTRAL\t";
                            }
                            str += "\n";
                            InGameDebugLog.PutLog(str);
                        }
                    }
                    // Once the wait is met, the code below runs on this single update: Attack,
                    // ATTACK-timed abilities, the motion flag, removal of the assault buff, a
                    // charge reset, then voice, SE and log.
                    return;
                }

                // 攻撃
                owner.unitAttack.Attack(owner, controller);
                // ミサイルUnit用
                owner.abilityManager.SolveMatchAbility(UnitAbilityMasterData.AbilityTimming.ATTACK, owner, controller);

                // モーションが再生中なる
                m_isWaitMotion = true;

				// アサルトボーナスは攻撃したら持続時間に関係なく解除
				owner.unitBuff.DeleteAssaultBuff(owner, controller);

                // チャージ解除
                owner.chargeTimeCount = FFloat32.kZero;

                // 攻撃中
                if( owner.unitSound.isEndSpawnVoice ) {
                    // 攻撃時声
                    if (owner.unitAttack.attackVoiceCount % owner.unitSound.attackVoiceIntervalCount == 0 && !string.IsNullOrEmpty(owner.unitSound.attackVoice)) {
                        // The voice plays on every attackVoiceIntervalCount-th attack, counting
                        // only once the spawn voice has ended.
                        Utility.PlayVoice(owner.unitSound.attackVoice, null);
                    }
                    // SEだと被っちゃって楽しくないのでボイスを使っている
                    ++owner.unitAttack.attackVoiceCount;
                }

                // 攻撃時SE
                if (!string.IsNullOrEmpty(owner.unitSound.attackSe)) {
					// The SE plays on each attack whenever one is set, independent of the
					// spawn-voice check. The voice instead plays when the count is a multiple of
					// attackVoiceIntervalCount, so an interval of 3 voices the attacks counted 0,
					// 3 and 6.
					Utility.PlaySE(owner.unitSound.attackSe);
                }
                // 攻撃中DEBUGログ
                if( InGameDebugLog.enable ) {
                    DebugLogAttack(controller, owner);
                }
            }
        }

        /// <summary>
        /// 現在の状態から次の状態に遷移出来るかを取得
        /// </summary>
        /// <returns>遷移出来る場合はTrue</returns>
        public override bool IsChangeNext()
        {
            // 攻撃中は抜けてくる
            if (m_isEndAttack)
            {
                // True after a cancel, after a missing view in the motion phase, or when the
                // animation or attack-time wait ends. False while waiting to fire and during the
                // motion.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 攻撃中DEBUGログ
        /// </summary>
        private void DebugLogAttack(InGameController controller, Unit owner)
        {
            // Called only when InGameDebugLog.enable is set, and writes nothing unless
            // isUnitAttackLog is also set.
            if( !InGameDebugLog.isUnitAttackLog ) {
                return;
            }
            
            // Uses the same layout as the start log with a different label, and is written on the
            // update where the attack fires.
            string str = "攻撃確定\t\t";
            str += controller.time.boardTime.milliSec.ToString() + "\t";
            str += owner.unitCreateInfo.createId + "\t";
            str += owner.unitViewInfo.name + "\t";
            if(owner.unitCreateInfo.ownerType == Player.ConnectionType.HOME) {
                str += "HOME\t";
            }
            else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_1) {
                str += "VISITOR_1\t";
            }
            else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_2) {
                str += "VISITOR_2\t";
            }
            else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_3) {
                str += "VISITOR_3\t";
            }
            else {
                str += "NEUTRAL\t";
            }
            str += owner.unitBody.position.x + ",";
            str += owner.unitBody.position.y;
            str += "\t";
            str += "攻撃目標\t";
            if (owner.unitAttack.targetUnit == null) {
                str += "NULL";
            }
            else {
                str += owner.unitAttack.targetUnit.unitCreateInfo.createId + "\t";
                if (owner.unitAttack.targetUnit.unitViewInfo != null) {
                    str += owner.unitAttack.targetUnit.unitViewInfo.name + "\t";
                }
                if (owner.unitAttack.targetUnit.unitCreateInfo.ownerType == Player.ConnectionType.HOME) {
                    str += "HOME\t";
                }
                else if (owner.unitAttack.targetUnit.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_1) {
                    str += "VISITOR_1\t";
                }
                else if (owner.unitAttack.targetUnit.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_2) {
                    str += "VISITOR_2\t";
                }
                else if (owner.unitAttack.targetUnit.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_3) {
                    str += "VISITOR_3\t";
                }
                else {
                    str += "NEUTRAL\t";
                }
                str += owner.unitAttack.targetUnit.unitBody.position.x + ",";
                str += owner.unitAttack.targetUnit.unitBody.position.y;
            }
            str += "\n";
            InGameDebugLog.PutLog(str);
        }

        /// <summary>
        /// 攻撃中キャンセルDEBUGログ
        /// </summary>
        private void DebugLogAttackCancel(InGameController controller, Unit owner)
        {
            if( !InGameDebugLog.isUnitAttackLog ) {
                return;
            }
            
            // Unlike the other two logs, a null target leaves out the target label entirely
            // instead of writing NULL.
            string str = "攻撃キャンセル\t";
            str += controller.time.boardTime.milliSec.ToString() + "\t";
            str += owner.unitCreateInfo.createId + "\t";
            str += owner.unitViewInfo.name + "\t";
            if (owner.unitCreateInfo.ownerType == Player.ConnectionType.HOME) {
                str += "HOME\t";
            }
            else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_1) {
                str += "VISITOR_1\t";
            }
            else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_2) {
                str += "VISITOR_2\t";
            }
            else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_3) {
                str += "VISITOR_3\t";
            }
            else {
                str += "NEUTRAL\t";
            }
            str += owner.unitBody.position.x + ",";
            str += owner.unitBody.position.y;
            str += "\t";
            if (owner.unitAttack.targetUnit != null) {
                str += "攻撃目標\t";
                str += owner.unitAttack.targetUnit.unitCreateInfo.createId + "\t";
                if (owner.unitAttack.targetUnit.unitViewInfo != null) {
                    str += owner.unitAttack.targetUnit.unitViewInfo.name + "\t";
                }
                if (owner.unitAttack.targetUnit.unitCreateInfo.ownerType == Player.ConnectionType.HOME) {
                    str += "HOME\t";
                }
                else if (owner.unitAttack.targetUnit.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_1) {
                    str += "VISITOR_1\t";
                }
                else if (owner.unitAttack.targetUnit.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_2) {
                    str += "VISITOR_2\t";
                }
                else if (owner.unitAttack.targetUnit.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_3) {
                    str += "VISITOR_3\t";
                }
                else {
                    str += "NEUTRAL\t";
                }
                str += owner.unitAttack.targetUnit.unitBody.position.x + ",";
                str += owner.unitAttack.targetUnit.unitBody.position.y;
            }
            str += "\n";
            InGameDebugLog.PutLog(str);
        }
    }
}
