/*
 * Each solve only hands the owner to its view's SetRiseSpawn; no model state changes here.
 */
namespace Scramble.InGame.Model.Ability
{
    //絞首台対策
    public class UnitAbilityRiseSpawn : UnitAbilityBase
    {
		public UnitAbilityRiseSpawn( Stub.MasterAccessor.AbilityRecord abilityRecord , Unit owner ) : base( abilityRecord )
        {
        }

        public override void SolveAbility(Unit owner, Controller.InGameController controller)
        {
            owner.unitViewInfo.view.SetRiseSpawn(owner);
        }
    }

}
