/*
 * Enlarges the damageRange shapes of missile or range attackers by multiplying each entry's width
 * and height by parameter 0 divided by 100. Other attack kinds are left as they are.
 */
using PRIVAVO;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model.Ability
{
	/// <summary>
	/// 能力値アビリティ (攻撃終了判定幅の拡大)
	/// </summary>
	public class UnitAbilityExpansionDamageRange : UnitAbilityBase
	{
		/// <summary>
		/// 拡張率
		/// </summary>
		PRIVAVO.Unity.FixedPoint.FFloat64 m_expansionRate;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="abilityRecord">アビリティデータ</param>
		/// <param name="owner">所有者</param>
		public UnitAbilityExpansionDamageRange(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
			// アビリティ設定
			this.m_expansionRate = (abilityRecord.GetParameterFx(0) / 100);
		}

		/// <summary>
		/// アビリティの効果処理
		/// </summary>
		/// <param name="owner">所有者</param>
		/// <param name="controller">コントローラー</param>
		public override void SolveAbility(Unit owner, InGameController controller)
		{
			// This stays null unless the attack is one of the two kinds below.
			AttackRangeRecord range = null;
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
				// Other attack kinds have no damageRange here, so nothing changes.
				return;
			}
			// This guards against a missile or range attack whose damageRange is not set.
			if (range == null)
			{
				return;
			}
			//終了判定幅を拡張する
			for(int i=0; i < range.GetAttackRangeList().Count; i++)
			{
				// A parameter of 150 gives a rate of 1.5, so a width of 2 becomes 3. Entries are
				// changed in place on each call.
				range.GetAttackRangeList()[i].m_width *= m_expansionRate;
				range.GetAttackRangeList()[i].m_height *= m_expansionRate;
			}
		}
	}
}
