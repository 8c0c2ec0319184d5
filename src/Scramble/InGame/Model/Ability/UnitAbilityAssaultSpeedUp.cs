/*
 * Boosts the move-speed entries of the buff held by each assault ability on the same unit, using
 * the percentage in parameter 0 added to 1.
 */
using Scramble.Stub.MasterAccessor;
using Scramble.Stub.MasterDataModel;
using Scramble.Game.Master;
using Scramble.InGame.Controller;

using PRIVAVO.Unity.FixedPoint;
namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityAssaultSpeedUp : UnitAbilityBase
    {
        FFloat64 m_speedUp;

        public UnitAbilityAssaultSpeedUp(AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
        {
            m_speedUp = (abilityRecord.GetParameterFx(0) / 100) + 1;
        }

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            foreach(var ability in owner.abilityManager.m_abilitys)
            {
                if(ability.abilityType == UnitAbilityMasterData.AbilityType.ASSAULT)
                {
                    foreach (var content in (ability as UnitAbilityAssault).buff.contents)
                    {
                        // Only move-speed contents change, and the factor is applied again on
                        // every solve. With a parameter of 50, a single call turns a quantity of 2
                        // into 3.
                        if (content.targetStatusType == BuffTargetStatus.MOVE_SPEED)
                        {
                            content.quantity *= m_speedUp;
                        }
                    }
                }
            }
        }
    }

    
}
