/*
 * Empties the owner's HP at once. It then plays the ability voice if the spawn voice has finished,
 * and always plays the ability sound effect.
 */
using PRIVAVO.Unity.FixedPoint;
using Norberex.BaseSystem.Sound;
using ExitGames.Client.Photon;

namespace Scramble.InGame.Model.Ability
{
    //自身のHPをすぐに０にして、通常の死亡スキルを使わせるスキル
    public class UnitAbilitySuicide : UnitAbilityBase
    {
		public UnitAbilitySuicide( Stub.MasterAccessor.AbilityRecord abilityRecord , Unit owner ) : base( abilityRecord )
        {
        }

        public override void SolveAbility(Unit owner, Controller.InGameController controller)
        {
            owner.unitHelth.EmptyHpDirect(true);

            if (owner.unitSound.isEndSpawnVoice)
            {
                Utility.PlayVoice(owner.unitSound.abilityVoice);
            }
            Utility.PlaySE(owner.unitSound.abilitySe);
        }
    }
}
