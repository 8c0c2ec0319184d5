/*
 * Raises the level of the owner's spawning abilities by parameter 0. Each solve walks every
 * ability the owner has and adds the bonus to the interval, one-time and rush spawn abilities. The
 * bonus is added again on every solve, so two solves with 2 raise a level-3 spawner to 7.
 */
using PRIVAVO.Unity.FixedPoint;
using Norberex.BaseSystem.Sound;
using ExitGames.Client.Photon;
using Scramble.Game.Master;

namespace Scramble.InGame.Model.Ability
{
    //スポーンユニットのレベルを指定値上昇させるスキル
    public class UnitAbilitySpawnLevelUp : UnitAbilityBase
    {
        //上昇レベル
        private int m_upLevel;

		public UnitAbilitySpawnLevelUp( Stub.MasterAccessor.AbilityRecord abilityRecord , Unit owner ) : base( abilityRecord )
        {
            m_upLevel = abilityRecord.GetParameterFx(0).IntValue;
        }

        public override void SolveAbility(Unit owner, Controller.InGameController controller)
        {
           foreach (UnitAbilityBase ability in owner.abilityManager.m_abilitys)
           {

               // abilityType alone decides the cast, so each of these types must be backed by the
               // matching class.
               if (ability.abilityType == Scramble.Game.Master.UnitAbilityMasterData.AbilityType.SPAWN_UNIT_INTERVAL)
               {
                   (ability as UnitAbilityCreateInterVal).level += m_upLevel;
               }
               else if (ability.abilityType == Scramble.Game.Master.UnitAbilityMasterData.AbilityType.SPAWN_UNIT_ONETIME)
               {
                   (ability as UnitAbilityCreateOnce).level += m_upLevel;
               }
               else if (ability.abilityType == Scramble.Game.Master.UnitAbilityMasterData.AbilityType.SPAWN_UNIT_RUSH)
               {
                   (ability as UnitAbilityCreateRush).level += m_upLevel;
               }
             
           }
        }
    }
}
