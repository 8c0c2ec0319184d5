/*
 * Melts the board's river for a time read from parameter 0 whenever any shape in the owner's
 * attack range touches it. SolveAbility builds each range collision in list order and stops at the
 * first hit, so SetMelt runs at most once per call.
 */
namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityMeltRiver : UnitAbilityBase
    {
        private int m_meltTime;

        public UnitAbilityMeltRiver(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
        {
            m_meltTime = abilityRecord.GetParameterFx(0).IntValue;
        }

        public override void SolveAbility(Unit owner, Scramble.InGame.Controller.InGameController controller)
        {
            // 攻撃範囲に川があるなら溶かす
            Stub.MasterAccessor.AttackRangeRecord attackRange = owner.unitAttack.attackRange;

            // An empty attack range list means no check runs and nothing melts.
            for (int i = 0; i < attackRange.GetAttackRangeList().Count; i++)
            {
                // 範囲に川があるかどうか
                if (controller.board.river.IsHit(UnitAttackBase.CreateRangeCollision(owner, attackRange, i)) == true)
                {
                    controller.board.river.SetMelt(m_meltTime, controller.board);
                    break;
                }
            }
        }
    }
}
