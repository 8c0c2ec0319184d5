using PRIVAVO;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterDataModel;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model.Ability
{
	/// <summary>
	/// 能力値アビリティ (回復効果上昇)
	/// </summary>
	public class UnitAbilityHealUp : UnitAbilityBase
	{
		/// <summary>
		/// 能力値上昇率
		/// </summary>
		PRIVAVO.Unity.FixedPoint.FFloat64 m_HealUpRate;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="abilityRecord">アビリティデータ</param>
		/// <param name="owner">所有者</param>
		public UnitAbilityHealUp(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
			// アビリティ設定
			this.m_HealUpRate = (abilityRecord.GetParameterFx(0) / 100) + 1;
		}

		/// <summary>
		/// アビリティの効果処理
		/// </summary>
		/// <param name="owner">所有者</param>
		/// <param name="controller">コントローラー</param>
		public override void SolveAbility(Unit owner, InGameController controller)
		{
			// Only the heal amounts in buffs applied on attack are raised; no such buff means no
			// effect.
			if (owner.unitAttack.addBuffData == null)
			{
				return;
			}
			//付与Buffの情報処理をし直す
			foreach (UnitBuff.BuffContentData itemBuff in owner.unitAttack.addBuffData.contents)
			{
				if (itemBuff.targetStatusType == BuffTargetStatus.HEAL)
				{
					// Multiplies in place, so every call compounds it, e.g. parameter 20 gives
					// 1.2, then 1.44.
					itemBuff.quantity *= m_HealUpRate;
				}
			}

		}

	}
}
