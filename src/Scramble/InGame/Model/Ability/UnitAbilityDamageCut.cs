using PRIVAVO;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model.Ability
{
	/// <summary>
	/// 能力値アビリティ (ダメージカット)
	/// </summary>
	public class UnitAbilityDamageCut : UnitAbilityBase
	{
		/// <summary>
		/// カット率
		/// </summary>
		PRIVAVO.Unity.FixedPoint.FFloat64 m_cutRate;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="abilityRecord">アビリティデータ</param>
		/// <param name="owner">所有者</param>
		public UnitAbilityDamageCut(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
			// The parameter is the share of damage removed, so a parameter of 0.3 stores a rate of
			// 0.7, the share that still gets through.
			this.m_cutRate = PRIVAVO.Unity.FixedPoint.FFloat32.kOne - abilityRecord.GetParameterFx(0);
		}

		/// <summary>
		/// アビリティの効果処理
		/// </summary>
		/// <param name="owner">所有者</param>
		/// <param name="controller">コントローラー</param>
		public override void SolveAbility(Unit owner, InGameController controller)
		{
			// The rate is written again on every call, replacing any value set elsewhere.
			owner.unitHelth.damageCutRate = m_cutRate;
		}

	}
}
