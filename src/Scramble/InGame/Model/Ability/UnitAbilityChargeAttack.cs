/*
 * Makes the owner charge before it may attack, and reports the charge percentage to its view. The
 * charge counter lives on the owner; a stun clears it and it grows with attack speed. While the
 * counter is short of the charge time, the owner is pulled out of its attack state into idle
 * unless it is in its wait motion.
 */
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;
using Scramble.InGame.Controller;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Stub.MasterDataModel;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityChargeAttack : UnitAbilityBase
    {
        private int m_chargeTime;

        private int m_viewUpDateTime;



        public UnitAbilityChargeAttack(AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
        {
            m_chargeTime = abilityRecord.GetParameterFx(0).IntValue;
            m_viewUpDateTime = abilityRecord.GetParameterFx(1).IntValue;
            // The charge target is shortened by the attack's own pre-attack wait.
            m_chargeTime -= owner.unitAttack.waitBeforeAttack; //攻撃チャージと防御チャージが同時になくのを防ぐ。
            owner.chargeTimeCount = new FFloat32();
        }

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            if(owner.currentState is UnitStateAttack &&
                !(owner.currentState as UnitStateAttack).isWaitMotion &&
                owner.chargeTimeCount < m_chargeTime)
            {  
                // On a tick that forces idle, charging runs here and again below, so that tick
                // adds two steps.
                owner.currentState = UnitStateChanger.GetState(
                    owner, controller,
                    typeof(UnitStateIdle)
                );
                Charge(owner);
            }
            
            Charge(owner);
            // Example: a charge time of 2000 and a count of 500 give 25. The value is capped at
            // 100 and shown as 0 until the count reaches the view threshold from parameter 1.
            FFloat32 percent = owner.chargeTimeCount / m_chargeTime * 100;

            if (percent >= 100)
            {
                percent.IntValue = 100;
            }
            
            if(owner.chargeTimeCount < m_viewUpDateTime)
            {
                percent.IntValue = 0;
            }

            owner.unitViewInfo.view.SetChargeValue(percent.IntValue);
        }

        private void Charge(Unit owner)
        {
            //スタン中はチャージされない
            if (owner.unitBuff.IsStan())
            {
                owner.chargeTimeCount = FFloat32.kZero;
            }
            else
            {
                FFloat32 addTimeMilliSec = new FFloat32(TimeManager.RESOLUTION_MSEC);
                addTimeMilliSec *= owner.unitBuff.GetBuffQuantity(
                    BuffTargetStatus.ATTACK_SPEED,
                    BuffCalcOperator.INTEGRATION,
                    false
                );

                owner.chargeTimeCount += addTimeMilliSec;
            }
        }
    }
}
