/*
 * Deals fixed damage to enemy units inside an attack range when solved, with a one-off effect and
 * sounds. Base units take the break power from parameter 1, and other units take the attack power
 * from parameter 0. The range comes from parameter 2 and is flipped for owners on the NEGATIVE
 * side of the board.
 */
using PRIVAVO.Unity.FixedPoint;
using Norberex.BaseSystem.Sound;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model.Ability
{
    //自爆時に自身の範囲にいる敵にダメージを与えるスキル
    public class UnitAbilitySuicideAttack : UnitAbilityBase
    {
        //二つの倍率はFx型にしてはおかない
        //（Utilityクラスから近くの関数で、近くの倍率の計算にInt型の引数しかもたない関数があるため念のため）
        //ユニットへのダメージ量
        private int m_attackPower;
        //拠点に対してのダメージ量
        private int m_breakPower;
        //攻撃範囲ID
        private int m_rangeId;

        //攻撃範囲
        private AttackRangeRecord m_attackRange;
        //ターゲット条件
        private AttackTargetSelect m_attackSelecter;

		public UnitAbilitySuicideAttack( Stub.MasterAccessor.AbilityRecord abilityRecord , Unit owner ) : base( abilityRecord )
        {
            m_attackPower = abilityRecord.GetParameterFx(0).IntValue;
            m_breakPower = abilityRecord.GetParameterFx(1).IntValue;
            m_rangeId = abilityRecord.GetParameterFx(2).IntValue;
            // The range record is created once and kept for every solve.
            m_attackRange = AttackRangeRecord.Create(m_rangeId);
            //ターゲット指定は不本意な挙動を防止するため定数設定
            m_attackSelecter = new AttackTargetSelect(1, 1, 1, 1, true, true, true, false);
        }

        public override void SolveAbility(Unit owner, Controller.InGameController controller)
        {
            //攻撃範囲反転処置
            if (Utility.GetBoardAbsoluteLocation(owner.unitCreateInfo.ownerType) == Board.AbsoluteLocation.NEGATIVE) UnitAttackBase.ReverseAttackRange(m_attackRange);

            //特別演出再生
            InGame.View.UnitView.OnceBuffEffectType type = View.UnitView.OnceBuffEffectType.SUICIDE;
            owner.unitViewInfo.view.SetOnceBuffEffect(type, controller.viewManager);
            // The voice plays only after the spawn voice has ended; the sound effect always plays.
            if (owner.unitSound.isEndSpawnVoice)
            {
                Utility.PlayVoice(owner.unitSound.abilityVoice);
            }
            Utility.PlaySE(owner.unitSound.abilitySe);

            //敵ユニットすべて
            var enemyUnits = controller.board.GetUnits(owner.unitCreateInfo.rivalTeam);

            //対象となるユニットを取得
            var hitUnits = UnitAttackBase.GetHitUnits(enemyUnits, owner, m_attackRange, controller, false);
            // Each unit the range hits gets one damage entry.
            foreach (Unit targetUnit in hitUnits)
            {
                int damage = 0;

                // The damage lands 10 ms after the current board time.
                int flyingTime = controller.time.boardTime.milliSec + 10;
                // No buff rides on this damage.
                UnitBuff.BuffData buffData = null;

                // With attack power 500 and break power 2000, a base takes 2000 and any other unit
                // 500.
                if (targetUnit.unitCreateInfo.IsBaseUnit())
                {
                    damage = m_breakPower;
                }
                else
                {
                    damage = m_attackPower;
                }
            
                // The current board time is passed as well as the landing time.
                DamageData data = new DamageData(damage, flyingTime, buffData, controller.time.boardTime.milliSec, owner);
                //ダメージ追加
                targetUnit.unitHelth.AddDamage(targetUnit, controller, data);

                // Damage popups appear only when the debug damage log is on.
                if (InGameDebug.Instance.enableDamageLog)
                {
                    controller.viewManager.PopupDamage(data.damage, targetUnit.GetUIPosition());
                }

            }
        }
    }
}
