/*
 * Drains the owner's HP on every solve so that it empties over a set number of calls, and can
 * shorten the owner's attack buff to match the time left. Fractional damage is kept between calls
 * and only whole points are dealt.
 */
using PRIVAVO.Unity.FixedPoint;
using Norberex.BaseSystem.Sound;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilitySelfDamage : UnitAbilityBase
    {
        //稼動時間
        private int m_runningTime;
        //1フレームで減らすHP割合
        private FFloat64 m_rate;
        //ダメージの積み立てを保持
        private FFloat64 m_damageStorage;

        /// <summary>
        /// Set when parameter 1 is positive; it enables capping the attack buff's duration.
        /// </summary>
        private bool m_isBuffTime;


		public UnitAbilitySelfDamage( Stub.MasterAccessor.AbilityRecord abilityRecord , Unit owner ) : base( abilityRecord )
        {
            //パラメータ１から稼動時間取得
            m_runningTime = abilityRecord.GetParameterFx(0).IntValue;
            m_damageStorage.IntValue = 0;
            if (abilityRecord.GetParameterFx(1).IntValue > 0) m_isBuffTime = true;
        }

        /// <summary>
        /// Writable from outside; the next solve recomputes the rate from the new value.
        /// </summary>
        public int runningTime
        {
            get { return m_runningTime; }
            set { m_runningTime = value; }
        }

        public override void SolveAbility(Unit owner, Controller.InGameController controller)
        {
            var survaLateRate = owner.unitBuff.GetBuffQuantity(Stub.MasterDataModel.BuffTargetStatus.SURVIVE_TIME, Stub.MasterDataModel.BuffCalcOperator.INTEGRATION);
            var survaLateValue = owner.unitBuff.GetBuffQuantity(Stub.MasterDataModel.BuffTargetStatus.SURVIVE_TIME, Stub.MasterDataModel.BuffCalcOperator.ADDITION);
            // Share of max HP lost per call. With running time 6000, no added time and a
            // multiplier of 1 it is 0.01, so HP is gone after 100 calls.
            m_rate = 60 / ((m_runningTime + survaLateValue )* survaLateRate);

            //ダメージを計算
            m_damageStorage += owner.unitHelth.GetTotalMaxHpWithBuff(owner) * m_rate;
            // Only whole points are dealt: max HP 500 at rate 0.003 stores 1.5, deals 1 and keeps
            // 0.5, so the next call deals 2.
            int damage = m_damageStorage.IntValue;
            //桁落ち考慮してHP更新
            owner.unitHelth.DamageDirect(damage, true);
            //ダメージを積み立てから減算
            m_damageStorage -= damage;

            //自分のHPが減った分だけスキル効果時間が短くなる
            if (m_isBuffTime)
            {
                // Without an attack buff there is nothing to shorten.
                if (owner.unitAttack.addBuffData == null) { return; }
                FFloat64 actualHp = (FFloat64)new FFloat32(owner.unitHelth.totalHp);
                actualHp -= m_damageStorage;
                // Calls left before HP runs out, times 60: HP 300 minus 0.5 stored, over 10 per
                // call, is 29.95, which gives 29 and 1740, so the buff is capped at 1790.
                int showTime = ((actualHp / (owner.unitHelth.GetTotalMaxHpWithBuff(owner) * m_rate)).IntValue * 60);
                if (owner.unitAttack.addBuffData.originTime > showTime + 50)
                {
                    owner.unitAttack.addBuffData.originTime = showTime +50;
                }
            }
        }
    }
}
