/*
 * Periodically releases a burst of units from just ahead of the owner. One timer, slowed or sped
 * by attack speed, decides when a burst starts. A second timer then spawns one unit per elapsed
 * create interval until the burst's count is reached. Starting a burst plays the ability sound and
 * voice, and also puts a unit whose attack is UnitAttackNone into its attack state. The level and
 * single-ability level given to each spawn can be set from outside.
 */
using System;
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;
using Scramble.InGame.Controller;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Stub.MasterDataModel;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityCreateInterVal : UnitAbilityBase
    {
        private int m_abilityInterval;
        private int m_unitId;
        private int m_unitWaitTime;
        private int m_createNumber;
        private int m_level;
        private int m_singleAbilityLevel;
        private int m_createInterval;
        private FFloat32 m_abilityTimeCount;
        private FFloat32 m_createTimeCount;
        private int m_createNumCount;
        private bool m_isCreateMode;
        private int m_spawnPreparationTime;       //発動前摇の時間
        /// <summary>
        /// Counts solves, so only an activation on the very first solve skips the preparation
        /// delay.
        /// </summary>
        private int m_solveCount;

        public int level
        {
            get
            {
                return m_level;
            }
            set
            {
                m_level = value;
            }
        }
        /// <summary>
        /// Write-only; the value is passed to every spawned unit's arguments.
        /// </summary>
        public int singleAbilityLevel
        {
            set
            {
                m_singleAbilityLevel = value;
            }
        }

        public UnitAbilityCreateInterVal(AbilityRecord abilityRecord, Unit owner)
            : base(abilityRecord)
        {
            // 隙間生成要求
            m_unitId = abilityRecord.GetParameterFx(0).IntValue;
            // 隙間生成数量
            m_createNumber = abilityRecord.GetParameterFx(1).IntValue;
            // スポーン待機時間
            m_unitWaitTime = abilityRecord.GetParameterFx(2).IntValue;
            // 隙間発動時間
            m_abilityInterval = abilityRecord.GetParameterFx(3).IntValue;
            // 発動間隔
            m_createInterval = abilityRecord.GetParameterFx(4).IntValue;
            // 発動レベル
            m_level = abilityRecord.GetLevel();
            // レベル減算
            m_level += abilityRecord.GetParameterFx(5).IntValue;
            // 発動前摇の時間
            m_spawnPreparationTime = abilityRecord.GetParameterFx(6).IntValue;


            // The activation timer starts at 0, so the first solve already triggers a burst as
            // long as the attack-speed multiplier is positive.
            m_abilityTimeCount.IntValue = 0;
            // This value is replaced whenever a burst starts, before create mode reads it.
            m_createTimeCount = new FFloat32(m_createInterval);
            m_solveCount = 0;
            m_isCreateMode = false;
        }

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            // 発動
            FFloat32 buffRate = (FFloat32)owner.unitBuff.GetBuffQuantity(
                    BuffTargetStatus.ATTACK_SPEED,
                    BuffCalcOperator.INTEGRATION,
                    false
                    );
            m_abilityTimeCount -= TimeManager.RESOLUTION_MSEC * buffRate;
            if (m_abilityTimeCount < 0)
            {
                FFloat32 buffAdd = (FFloat32)owner.unitBuff.GetBuffQuantity(
                    BuffTargetStatus.ATTACK_SPEED,
                    BuffCalcOperator.ADDITION,
                    false
                    );

                int preparationTime=0;
                //でも、一つも生まれていない（発動回数が0)の場合、発動前摇の時間が無視される。
                if (m_solveCount <= 0)
                {
                    m_createTimeCount.IntValue = 0;
                    preparationTime = m_spawnPreparationTime;
                }
                else m_createTimeCount.IntValue = m_spawnPreparationTime;

                m_abilityTimeCount += m_abilityInterval - buffAdd - preparationTime;

                // A new burst restarts the spawned count, even when the previous burst had not
                // finished.
                m_isCreateMode = true;
                m_createNumCount = 0;
                if(owner.unitAttack is UnitAttackNone)
                {
                    owner.currentState = UnitStateChanger.GetState(
                        owner, controller, 
                        typeof(UnitStateAttack)
                    );
                }

                if (owner.unitSound.isEndSpawnVoice)
                {
                    Utility.PlayVoice(owner.unitSound.abilityVoice);
                }
                Utility.PlaySE(owner.unitSound.abilitySe);

            }

            // 隙間出現開始
            if (m_isCreateMode)
            {
                m_createTimeCount -= TimeManager.RESOLUTION_MSEC;
                // At most one unit spawns per solve. After each spawn the create interval is added
                // to the overshoot, so an interval of 300 spaces spawns about 300 ms apart.
                if (m_createTimeCount < 0)
                {
                    F32Vector2 ownerPosisiton = owner.unitBody.position;
                    F32Vector2 moveDir = owner.unitMove.direction;
                    // The spawn point sits 0.5 along the owner's normalized move direction.
                    F32Vector2 spawnRelativePosition = moveDir.Normalize() * new FFloat32(0.5f);
                    ownerPosisiton += spawnRelativePosition;

                    UnitArgBase unitArg = new UnitArgBase();
                    unitArg.nowLevel = m_level;
                    unitArg.SetWaitTime(m_unitWaitTime);
                    unitArg.reductionMana = new FFloat32(0);
                    unitArg.isPlaySpawnVoice = false;
                    unitArg.singleAbilityLevel = m_singleAbilityLevel;
                    unitArg.spawnOwner = owner;

                    // 復活
                    if (owner.unitHelth.isResurrect)
                    {
                        unitArg.SetResurrectHpRate(owner.unitHelth.resurrectHpRate);
                    }

                    // 復活:カードID 継承
                    var cardRecord = owner.unitCreateInfo.cardRecord;
                    if (cardRecord != null)
                    {
                        unitArg.SetCardID(cardRecord.GetID());
                    }

                    // Bursts of two or more mark each spawned unit as part of a herd.
                    if (m_createNumber >= 2)
                    {
                        unitArg.isHerd = true;
                    }
                    int spawnTime = controller.time.boardTime.milliSec;
                    var spawnRequest = new UnitSpawnRequest(
                            new F32Vector3(ownerPosisiton.x,
                                new FFloat32(0),
                                ownerPosisiton.y),
                            m_unitId,
                            owner.unitCreateInfo.ownerType,
                            unitArg,
                            spawnTime);

                    controller.spawner.RequestSpawn(spawnRequest);

                    m_createTimeCount += m_createInterval;
                    m_createNumCount++;
                    // Create mode ends once the burst's count is reached, and a count of 0 or less
                    // still spawns one unit before ending.
                    if (m_createNumCount >= m_createNumber)
                    {
                        m_isCreateMode = false;
                    }
                }
            }

            m_solveCount++;
            return;
        }
    }
}
