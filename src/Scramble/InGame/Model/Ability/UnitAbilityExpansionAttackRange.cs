using PRIVAVO;
using Scramble.InGame.Controller;

namespace Scramble.InGame.Model.Ability
{
	/// <summary>
	/// 能力値アビリティ (攻撃範囲の拡大)
	/// </summary>
	public class UnitAbilityExpansionAttackRange : UnitAbilityBase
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
		public UnitAbilityExpansionAttackRange(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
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
			Scramble.Stub.MasterAccessor.AttackRangeRecord range = owner.unitAttack.attackRange;
			for (int i = 0; i < range.GetAttackRangeList().Count; i++)
			{
				// Width and height are multiplied in place, e.g. parameter 120 turns width 2 into
				// 2.4; each further call compounds the growth.
				range.GetAttackRangeList()[i].m_width *= m_expansionRate;
				range.GetAttackRangeList()[i].m_height *= m_expansionRate;
			}
		}
	}
}
