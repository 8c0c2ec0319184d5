/*
 * Chooses the unit's state for this call by fixed priority. Death states come first, then forced
 * removal, then Idle while the unit is spawning, sleeping, waiting after wake-up or stunned. Next
 * comes attacking a locked-on or newly found target in range, or tracking a found target out of
 * range. Last come missile or camp movement, with Idle as the fallback. Between the death check
 * and the rest it also runs the attack cooldown, and GetState reuses the current state when its
 * type matches, so its counters carry on.
 */
using System;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterDataModel;
using Unity.IL2CPP.CompilerServices;
using UnityEngine;

namespace Scramble.InGame.Model
{
    [Il2CppSetOption (Option.NullChecks, false)]
    public class UnitStateChanger
    {
        public UnitStateChanger()
        {
        }

        /// <summary>
        /// 次の状態を作成
        /// </summary>
        /// <param name="owner">自分</param>
        /// <param name="controller">ゲーム処理</param>
        /// <returns></returns>
        public static UnitStateBase NextState(Unit owner, InGameController controller) 
        {
            // 死んでた場合は死んでる
            if (owner.unitHelth.isDead)
            {
                // 強制死亡の場所に向かって明後日の方向に消し飛んで消えてしまう
                if (owner.unitHelth.isForcedDead)
                {
                    return GetState(owner, controller, typeof(UnitStateForcedDie));
                }
                else
                {
                    return GetState(owner, controller, typeof(UnitStateDie));
                }
            }

            // 攻撃中はクーリングしていく
            if (owner.unitAttack.isCoolTime) {
                // The cooldown step is 60 times the ATTACK_SPEED buff quantity, taken with
                // IntValue, so a quantity of 1 lowers attackTimeCount by 60 per call. Dead units
                // skip it because of the returns above.
                FFloat64 attackSpeed = owner.unitBuff.GetBuffQuantity(BuffTargetStatus.ATTACK_SPEED, BuffCalcOperator.INTEGRATION);
                int roundCount = (60*attackSpeed).IntValue;
                owner.unitAttack.attackTimeCount -= roundCount;
                // isCoolTime is never cleared while the current state is UnitStateAttack, so the
                // cooldown can only end after that state has been left.
                if (!(owner.currentState is UnitStateAttack) && owner.unitAttack.attackTimeCount <= 0) {
                    owner.unitAttack.isCoolTime = false;
                }
            }

            // Forced removal outranks spawn wait, sleep, stun and any attack.
            if (owner.unitBuff.HasForcedRemoval())
            {
                return GetState(owner, controller, typeof(UnitStateForcedRemoval));
            }

            // 沸いてる最中か
            var spawnWaitCount = owner.timeCount;

            if (spawnWaitCount < owner.GetSpawnWaitTime())
            {
                return GetState(owner, controller, typeof(UnitStateIdle));
            }

            // 寝てたら待機
            if (owner.isSleeping)
            {
                return GetState(owner, controller, typeof(UnitStateIdle));
            }

            // 覚醒の待ち時間中なら待機
            if (owner.afterWakeUpWaitTime > 0)
            {
                return GetState(owner, controller, typeof(UnitStateIdle));
            }
            
            // スタン中
            if (owner.unitBuff.IsStan ()) {
                return GetState (owner, controller, typeof(UnitStateIdle));
            }

            // ロックオン中なら攻撃する
            if( owner.unitAttack.IsLockOn(owner, controller)
                && owner.unitAttack.IsTargetAttackArea(owner, owner.unitAttack.targetUnit, controller) ) {
                // In range with a lock, cooldown forces Idle, continuation attackers get
                // UnitStateLaserAttack, and all others get UnitStateAttack.
                if( owner.unitAttack.isCoolTime ) {
                    return GetState(owner, controller, typeof(UnitStateIdle));
                }
                else if (owner.unitAttack.isContinuationAttack) {
                    return GetState(owner, controller, typeof(UnitStateLaserAttack));
                }
                else {
                    return GetState (owner, controller, typeof(UnitStateAttack));
                }
            }

            // ターゲットを探す
            if (owner.unitAttack.SearchTarget(controller, owner)) {
                
                // SEARCH_TARGET abilities run as soon as a search succeeds and before the range
                // check, so they run even when the unit ends up idle or tracking.
                owner.abilityManager.SolveMatchAbility(UnitAbilityMasterData.AbilityTimming.SEARCH_TARGET, owner, controller);

                if (owner.unitAttack.IsTargetAttackArea(owner, owner.unitAttack.targetUnit, controller)) {
                    if( owner.unitAttack.isCoolTime ) {
                        return GetState(owner, controller, typeof(UnitStateIdle));
                    }
                    else if (owner.unitAttack.isContinuationAttack) {
                        return GetState(owner, controller, typeof(UnitStateLaserAttack));
                    }
                    else {
                        return GetState (owner, controller, typeof(UnitStateAttack));
                    }
                }
                else {
                    // A found but out-of-range target leads to UnitStateTrack only when the unit
                    // may move now. Otherwise the movement checks below fail on the same
                    // condition, and the result is Idle.
                    if( owner.unitMove.isMovable && owner.unitMove.moveCoolTimeCount <= 0 ) {
                        return GetState (owner, controller, typeof(UnitStateTrack));
                    }
                }
            }

            // 独自の移動特性
            // ミサイルは別
            if(owner.unitMove.isMovable && owner.unitMove.moveCoolTimeCount <= 0) {
                // The MissileUnit check comes first, so a missile uses UnitStateMissile whatever
                // its target selector says.
                if(owner is MissileUnit) {
                    return GetState(owner, controller, typeof(UnitStateMissile));
                }
                else if (owner.unitAttack.targetSelecter.isAttackCamp()) {
                    return GetState(owner, controller, typeof(UnitStateMove));
                }
            }
            
            return GetState(owner, controller, typeof(UnitStateIdle));
        }

        /// <summary>
        /// 指定されたステートを取得する
        /// 現在のステートと一緒だったらユニットステートは生成しない
        /// </summary>
        /// <param name="owner">自分</param>
        /// <param name="controller">ゲーム処理</param>
        /// <param name="type">ユニットの状態型</param>
        /// <returns></returns>
        public static UnitStateBase GetState(Unit owner, InGameController controller, System.Type type)
        {
            // The match is on the exact runtime type. Returning the same instance keeps fields
            // such as UnitStateAttack's counters running across calls.
            if (owner.currentState.GetType().Equals(type))
            {
                return owner.currentState;
            }

            // EndState runs on the outgoing state before the new one is built.
            owner.currentState.EndState();
            // Every state type passed here needs a public constructor taking (Unit,
            // InGameController), because Activator.CreateInstance throws if none matches.
            return (UnitStateBase)Activator.CreateInstance(type, owner, controller);
        }
    }
}
