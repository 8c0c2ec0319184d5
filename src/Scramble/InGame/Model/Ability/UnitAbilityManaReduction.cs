/*
 * Adds a fixed part of parameter 0 to the owner player's mana each time it resolves, e.g. 50 adds
 * 0.5, as long as the player's mana is below its limit.
 */
namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityManaReduction : UnitAbilityBase
    {
        private PRIVAVO.Unity.FixedPoint.FFloat64 m_reductionMana;

        public UnitAbilityManaReduction( Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner ) : base(abilityRecord)
        {
            m_reductionMana = abilityRecord.GetParameterFx(0) / 100;
        }

        public override void SolveAbility( Unit owner, Scramble.InGame.Controller.InGameController controller )
        {
            // 準備ユニットは効果発揮しない
            if (owner.unitCreateInfo.isPrev == true)
            {
                return;
            }
            
            Player p = controller.board.GetPlayer(owner.unitCreateInfo.ownerType);
            // The only gate is being below the limit; the amount itself is not trimmed here.
            if (p.mana.manaValue < p.mana.limit)
            {
                p.mana.AddMana((PRIVAVO.Unity.FixedPoint.FFloat32)m_reductionMana);
            }
        }
    }
}
