/*
 * Each solve marks the owner's body as avoiding the river, and the ability reads none of its
 * parameters.
 */
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;
using Scramble.InGame.Controller;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityAvoidRiver : UnitAbilityBase
    {

        public UnitAbilityAvoidRiver(AbilityRecord abilityRecord, Unit owner)
            : base(abilityRecord)
        {
        }

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            owner.unitBody.isAvoidRiver = true;
        }
    }
}
