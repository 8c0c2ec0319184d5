/*
 * Applies a buff marked as an assault buff to its owner whenever solved.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Collision;

namespace Scramble.InGame.Model.Ability
{
    /// <summary>
    /// 自身に突撃バフを付与するスキル
    /// </summary>
    public class UnitAbilitySearchBuff : UnitAbilityBase
    {
        private UnitBuff.BuffData m_buff;

		public UnitAbilitySearchBuff( Stub.MasterAccessor.AbilityRecord abilityRecord , Unit owner ) : base( abilityRecord )
        {
            // The buff is built once, with parameter 0 as buff ID at this ability's level, so
            // every solve passes the same BuffData instance to SetBuff.
            int buffID = abilityRecord.GetParameterFx(0).IntValue;
            Stub.MasterAccessor.BuffRecord record = Stub.MasterAccessor.BuffRecord.Create(buffID, abilityRecord.GetLevel());
            m_buff = new UnitBuff.BuffData(record, owner.unitCreateInfo.ownerType);
            m_buff.isAssaultBuff = true;
        }

        public override void SolveAbility(Unit owner, Controller.InGameController controller)
        {
            owner.unitBuff.SetBuff(m_buff);
        }
    }
}
