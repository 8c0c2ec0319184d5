/*
 * Once per ability interval, gives one buff to each unit of the owner's target team whose
 * collision lies inside a circle around the owner. The buff comes from parameter 0 at the ability
 * level, the circle's radius from parameter 1 and the interval in milliseconds from parameter 2.
 */
using System.Collections.Generic;
using Scramble.Stub.MasterAccessor;
using Scramble.Stub.MasterDataModel;
using Scramble.Game.Master;
using Scramble.InGame.Controller;

using PRIVAVO.Unity.FixedPoint;

using Scramble.InGame.Collision;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityAroundBuff : UnitAbilityBase
    {
        UnitBuff.BuffData m_buff;
        UnitCollisionCircle m_buffCollision;
        int m_interval;
        int m_intervalCount;



        public UnitAbilityAroundBuff(AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
        {
            {
                var buffId = abilityRecord.GetParameterFx(0).IntValue;
                var tempRecord = BuffRecord.Create(buffId, abilityRecord.GetLevel());
                m_buff = new UnitBuff.BuffData(tempRecord, owner.unitCreateInfo.ownerType);
            }
            {
                // Parameter 1 is divided by 4 and then widened by the owner's body range, so 8
                // gives a radius of 2 plus the body range.
                FFloat32 range = abilityRecord.GetParameterFx(1) / 4;
                m_buffCollision = new UnitCollisionCircle(range + owner.unitBody.bodyRange);
            }
            {
                m_interval = abilityRecord.GetParameterFx(2).IntValue;
                m_intervalCount = m_interval;
            }
        }

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            // The countdown drops by one time step per call. Once it reaches zero or below, the
            // interval is added back and any overshoot is kept, so an interval no larger than the
            // step fires on every call.
            if ((m_intervalCount -= TimeManager.RESOLUTION_MSEC) > 0)
            {
                return;
            }

            m_intervalCount += m_interval;
            Area2DInterface buffArea = m_buffCollision.GetCollision(owner.unitBody.position);

            List<Unit> units = controller.board.GetUnits(owner.unitAttack.targetTeam);

            foreach (Unit unit in units)
            {
                // Only units of type UNIT are buffed, and other unit types on the team are
                // skipped.
                if (unit.unitCreateInfo.unitType != UnitMasterData.UnitType.UNIT)
                    continue;

                if (buffArea.IsHit(unit.unitBody.GetCollision()))
                {
                    unit.unitBuff.SetBuff(m_buff);
                }
            }


        }
    }
}
