/*
 * Enlarges the owner's attack shapes. Every attack-range entry's width and height are multiplied
 * by parameter 0 divided by 100. For missile and range attackers, their damageRange entries are
 * then multiplied by parameter 1 divided by 100.
 */
using PRIVAVO;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model.Ability
{
	/// <summary>
	/// 能力値アビリティ (攻撃範囲、終了判定幅の拡大)
	/// </summary>
	public class UnitAbilityExpansionAttackEndDamageRange : UnitAbilityBase
	{
		/// <summary>
		/// 攻撃範囲拡大率
		/// </summary>
		PRIVAVO.Unity.FixedPoint.FFloat64 m_expansionAttackRate;

		/// <summary>
		/// 終了判定幅拡大率
		/// </summary>
		PRIVAVO.Unity.FixedPoint.FFloat64 m_expansionDamageRate;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="abilityRecord">アビリティデータ</param>
		/// <param name="owner">所有者</param>
		public UnitAbilityExpansionAttackEndDamageRange(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
			// アビリティ設定
			this.m_expansionAttackRate = (abilityRecord.GetParameterFx(0) / 100);
			// Both rates are percentages: 120 scales by 1.2, and 100 leaves the size unchanged.
			this.m_expansionDamageRate = (abilityRecord.GetParameterFx(1) / 100);
		}

		/// <summary>
		/// アビリティの効果処理
		/// </summary>
		/// <param name="owner">所有者</param>
		/// <param name="controller">コントローラー</param>
		public override void SolveAbility(Unit owner, InGameController controller)
		{
			//攻撃範囲の拡張
			AttackRangeRecord range = owner.unitAttack.attackRange;
			for (int i = 0; i < range.GetAttackRangeList().Count; i++)
			{
				// Entries are changed in place, so each call multiplies the current size again.
				range.GetAttackRangeList()[i].m_width *= m_expansionAttackRate;
				range.GetAttackRangeList()[i].m_height *= m_expansionAttackRate;
			}


			// The variable is cleared and reused for the damage range.
			range = null;
			//攻撃形態の取得
			if (owner.unitAttack is UnitAttackMissile)
			{
				range = ((UnitAttackMissile)owner.unitAttack).damageRange;
			}
			else if(owner.unitAttack is UnitAttackRange)
			{
				range = ((UnitAttackRange)owner.unitAttack).damageRange;
				
			}
			else
			{
				// Other attack kinds keep only the attack-range scaling.
				return;
			}

			if (range == null)
			{
				// A missile or range attacker without a damageRange also stops here.
				return;
			}
			//終了判定幅の拡張
			for (int i = 0;  i < range.GetAttackRangeList().Count; i++)
			{
				range.GetAttackRangeList()[i].m_width *= m_expansionDamageRate;
				range.GetAttackRangeList()[i].m_height *= m_expansionDamageRate;
			}
			
		}
	}
}
