/*
 * Copies the owner's single ability level onto its interval and one-time spawn abilities, found by
 * abilityType; rush spawners are left alone. It assigns rather than adds, so solving again only
 * writes the same value.
 */
using PRIVAVO.Unity.FixedPoint;
using Norberex.BaseSystem.Sound;
using ExitGames.Client.Photon;
using Scramble.Game.Master;

namespace Scramble.InGame.Model.Ability
{
    //スポーン系アビリティに単体アビリティレベルを設定するスキル
    public class UnitAbilitySpawnSingleAbilityLevel : UnitAbilityBase
    {
        /// <summary>
        /// No parameters are read; the level comes from the owner's ability manager at solve time.
        /// </summary>
        public UnitAbilitySpawnSingleAbilityLevel( Stub.MasterAccessor.AbilityRecord abilityRecord , Unit owner ) : base( abilityRecord )
        {
        }

        public override void SolveAbility(Unit owner, Controller.InGameController controller)
        {
           foreach (UnitAbilityBase ability in owner.abilityManager.m_abilitys)
           {

               if (ability.abilityType == Scramble.Game.Master.UnitAbilityMasterData.AbilityType.SPAWN_UNIT_INTERVAL)
               {
                   (ability as UnitAbilityCreateInterVal).singleAbilityLevel = owner.abilityManager.singleAbilityLevel;
               }
               else if (ability.abilityType == Scramble.Game.Master.UnitAbilityMasterData.AbilityType.SPAWN_UNIT_ONETIME)
               {
                   (ability as UnitAbilityCreateOnce).singleAbilityLevel = owner.abilityManager.singleAbilityLevel;
               }
             
           }
        }
    }
}
