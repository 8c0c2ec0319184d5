/*
 * Replaces the unit ID the owner resurrects as with ability parameter 0, which is rounded to an
 * integer rather than truncated, and repeats that assignment on every solve.
 */
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;
using Scramble.InGame.Controller;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityChangeResurrectUnitId : UnitAbilityBase
    {
        private int m_changeId;

        public UnitAbilityChangeResurrectUnitId(AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
        {
            m_changeId = abilityRecord.GetParameterFx(0).Round();
        }

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            owner.resurrectUnitId = m_changeId;
        }
    }
}
