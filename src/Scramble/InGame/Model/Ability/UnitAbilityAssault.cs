/*
 * Lets a unit charge into an assault after it has moved at full power for long enough. Each solve
 * checks the owner's state. Full-power movement adds to a counter, and once the counter reaches
 * the threshold the assault buff is applied and the attack is flagged as an assault. Slowed
 * movement, or any state other than move, track or attack, ends the assault and removes its buff,
 * while attacking only resets the counter. The constructor marks the owner as an assault unit and
 * passes the assault damage time from parameter 2 to its attack.
 */
using Scramble.Stub.MasterAccessor;
using Scramble.Stub.MasterDataModel;
using Scramble.Game.Master;
using Scramble.InGame.Controller;

using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.View;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityAssault : UnitAbilityBase
    {
        /// <summary>
        /// Effective moving time in milliseconds, taken from parameter 0, that must build up before
        /// the assault starts.
        /// </summary>
        private int m_moveTime;
        private UnitBuff.BuffData m_buff;
        /// <summary>
        /// Moving time accumulated so far, scaled by speed buffs and by the river.
        /// </summary>
        private FFloat32 m_moveCount;
        /// <summary>
        /// Exposed so that other abilities on the unit can scale the assault buff's contents.
        /// </summary>
        public UnitBuff.BuffData buff
        {
            get { return m_buff; }
            set { m_buff = value; }
        }

        public UnitAbilityAssault(AbilityRecord abilityRecord, Unit owner)
            :base(abilityRecord)
        {
            m_moveTime = abilityRecord.GetParameterFx(0).IntValue;
            m_moveCount = FFloat32.kZero;

            owner.unitAttack.isAssault = false;
            owner.isAssaultUnit = true;

            {
                var buffId = abilityRecord.GetParameterFx(1).IntValue;
                var tempRecord = BuffRecord.Create(buffId, abilityRecord.GetLevel());
                m_buff = new UnitBuff.BuffData(tempRecord, owner.unitCreateInfo.ownerType);

                m_buff.isAssaultBuff = true;
                m_buff.buffEffectBits = UnitView.LoopBuffEffectBit.ASSAULT;
            }

            {
                var time = abilityRecord.GetParameterFx(2).IntValue;
                owner.unitAttack.assaultAttackDamageTime = time;
            }

        }


        public override void SolveAbility(Unit owner, InGameController controller)
        {
            if (IsCountUp(owner))
            {
                // A step counts for more or less than real time according to the move-speed
                // multiplier and the river slow-down. For example, a multiplier of 1.5 and a
                // threshold of 3000 start the assault after 2000 ms of full-power movement outside
                // the river.
                FFloat32 addTimeMilliSec = new FFloat32(TimeManager.RESOLUTION_MSEC);
                addTimeMilliSec *= owner.unitBuff.GetBuffQuantity(
                    BuffTargetStatus.MOVE_SPEED,
                    BuffCalcOperator.INTEGRATION,
                    false
                );

                if (owner.unitBody.isInRiver)
                    addTimeMilliSec *= River.moveSpeedDownRate;

                m_moveCount += addTimeMilliSec;

                if (m_moveCount >= m_moveTime)
                {

                    // The buff, sound and voice happen only on the tick the assault begins,
                    // because later ticks find isAssault already set.
                    if (!owner.unitAttack.isAssault)
                    {
                        owner.unitBuff.SetBuff(m_buff);

                        owner.unitAttack.isAssault = true;
                        if (owner.unitSound.isEndSpawnVoice)
                        {
                            Utility.PlayVoice(owner.unitSound.abilityVoice);
                        }
                        Utility.PlaySE(owner.unitSound.abilitySe);
                    }
                }
                else
                {
                    owner.unitAttack.isAssault = false;
                }
            }
            else if (IsStopAssault(owner))
            {
                m_moveCount = FFloat32.kZero;
                owner.unitAttack.isAssault = false;
                // Stopping clears the counter, the flag and the assault buff together, so the next
                // assault must build up again from zero.
                owner.unitBuff.DeleteAssaultBuff(owner, controller);
            }
            else if (IsResetCount(owner))
            {
                // While the unit attacks, the counter restarts but the assault flag and buff stay,
                // because IsStopAssault returns false in the attack state.
                m_moveCount = FFloat32.kZero;
            }
        }


        private bool IsCountUp(Unit owner)
        {
            if (owner.currentState is UnitStateMove ||
                owner.currentState is UnitStateTrack)
            {
                // Full power means the current move power is at least the base move power, so any
                // slowing drops it below and stops the count.
                if (owner.unitMove.GetMovePower(owner) >= owner.unitMove.movePower)
                {
                    return true;
                }
            }
            return false;
        }
        private bool IsStopAssault(Unit owner)
        {
            if (owner.currentState is UnitStateMove ||
                owner.currentState is UnitStateTrack)
            {
                if (owner.unitMove.GetMovePower(owner) < owner.unitMove.movePower)
                {
                    return true;
                }
            }
            else if (!(owner.currentState is UnitStateAttack))
            {
                return true;
            }
            return false;
        }
        private bool IsResetCount(Unit owner)
        {
            if (owner.currentState is UnitStateAttack)
            {
                return true;
            }
            return false; 
        }
    }
}
