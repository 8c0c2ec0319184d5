/*
 * Lengthens self-damage time by adding a SURVIVE_TIME buff to the owner. It adds one buff for each
 * SELF_DAMAGE ability in the owner's ability list, multiplying by 1 + parameter 0 divided by 100.
 */
using PRIVAVO;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterDataModel;

namespace Scramble.InGame.Model.Ability
{
	/// <summary>
	/// 能力値アビリティ (自傷時間延長)
	/// </summary>
	public class UnitAbilityExtensionRunning : UnitAbilityBase
	{
		/// <summary>
		/// 自傷延長率　1+α
		/// </summary>
		PRIVAVO.Unity.FixedPoint.FFloat64 m_timeUpRate;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="abilityRecord">アビリティデータ</param>
		/// <param name="owner">所有者</param>
		public UnitAbilityExtensionRunning(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
			// アビリティ設定
			this.m_timeUpRate = (abilityRecord.GetParameterFx(0) / 100) + 1;
		}


		/// <summary>
		/// アビリティの効果処理
		/// </summary>
		/// <param name="owner">所有者</param>
		/// <param name="controller">コントローラー</param>
		public override void SolveAbility(Unit owner, InGameController controller)
		{
			//自傷アビリティが持つ時間を変える
			foreach (var itemAbility in owner.abilityManager.m_abilitys)
			{
				// One buff is added per matching ability, so two SELF_DAMAGE abilities add two
				// buffs.
				if (itemAbility.abilityType == UnitAbilityMasterData.AbilityType.SELF_DAMAGE)
				{
					// The buff uses a large fixed value in the same constructor slot that
					// UnitAbilityCreateOnce fills with its move time.
					UnitBuff.BuffData conttentData = new UnitBuff.BuffData(0,10000000,owner.unitCreateInfo.ownerType);
					// With INTEGRATION the rate multiplies: a parameter of 50 gives a factor of
					// 1.5.
					UnitBuff.BuffContentData itemBuff = new UnitBuff.BuffContentData(BuffTargetStatus.SURVIVE_TIME, m_timeUpRate, BuffCalcOperator.INTEGRATION);
					conttentData.contents.Add(itemBuff);
					// The buff is hidden and counts as a BUFF kind.
					conttentData.isShowEffect = false;
					conttentData.buffKind = BuffKind.BUFF;
					owner.unitBuff.SetBuff(conttentData);
				}
			}
		}
	}
}
