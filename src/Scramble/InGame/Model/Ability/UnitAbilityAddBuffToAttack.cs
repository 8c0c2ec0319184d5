/*
 * Builds one buff for the owner's side from ability parameter 0 (a buff ID, read at the ability's
 * level) and parameter 1 (an effect type), and on each solve hands it to the owner's attack as the
 * buff its hits add.
 */
using Scramble.Stub.MasterAccessor;
using Scramble.Stub.MasterDataModel;
using Scramble.Game.Master;
using Scramble.InGame.Controller;

using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.View;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityAddBuffToAttack : UnitAbilityBase
    {
        UnitBuff.BuffData m_buff;
        int m_effectType;



        public UnitAbilityAddBuffToAttack(AbilityRecord abilityRecord, Unit owner)
            : base(abilityRecord)
        {
            var buffId = abilityRecord.GetParameterFx(0).IntValue;
            m_effectType = abilityRecord.GetParameterFx(1).IntValue;
            var tempRecord = BuffRecord.Create(buffId, abilityRecord.GetLevel());
            m_buff = new UnitBuff.BuffData(tempRecord, owner.unitCreateInfo.ownerType);

            // Effect type 1 replaces the effect bits the record gave with the freeze loop effect,
            // and any other value keeps them.
            if (m_effectType == 1) m_buff.buffEffectBits = 
                    UnitView.LoopBuffEffectBit.FREEZE;
        }

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            owner.unitAttack.addBuffData = m_buff;
        }
    }
}
