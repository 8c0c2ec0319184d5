/*
 * Heals allied units inside the owner's attack range, then calls EmptyHpDirect on the owner.
 * Parameter 0 picks the mode. When it is 0, servants and towers get fixed amounts from parameters
 * 1 and 2. Otherwise they get percentages of their buffed max HP from parameters 3 and 4. Units at
 * or above their buffed max HP are skipped. No healing or emptying happens while the owner is in
 * the isPrev state.
 */
using System.Collections.Generic;

using PRIVAVO;
using Scramble.Game.Master;
using Scramble.InGame.Collision;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;

using F32 = PRIVAVO.Unity.FixedPoint.FFloat32;
using F64 = PRIVAVO.Unity.FixedPoint.FFloat64;
using F32V2 = PRIVAVO.Unity.FixedPoint.F32Vector2;
using F64V2 = PRIVAVO.Unity.FixedPoint.F64Vector2;

namespace Scramble.InGame.Model.Ability
{
	/// <summary>
	/// 回復のアビリティ
	/// </summary>
	public class UnitAbilityHeal : UnitAbilityBase
	{
		/// <summary>
		/// 味方召喚ユニットの回復率
		/// </summary>
		F64 m_servantHeal;

		/// <summary>
		/// 味方本体の回復率
		/// </summary>
		F64 m_artifactHeal;

		/// <summary>
		/// 固定回復か増加回復か
		/// </summary>
		bool m_isAdd;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="abilityRecord">アビリティデータ</param>
		/// <param name="owner">所有者</param>
		public UnitAbilityHeal(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
			// This compares the plain GetParameter value, not the Fx value: only 0 selects fixed
			// healing.
			this.m_isAdd = abilityRecord.GetParameter(0) == 0;

			// 召喚ユニットの回復
			if (this.m_isAdd)
			{
				// 固定回復
				this.m_servantHeal = abilityRecord.GetParameterFx(1);
			}
			else
			{
				//増加回復
				this.m_servantHeal = (abilityRecord.GetParameterFx(3) / 100);
			}

			// 本体の回復
			if (this.m_isAdd)
			{
				// 固定回復
				this.m_artifactHeal = abilityRecord.GetParameterFx(2);
			}
			else
			{
				//増加回復
				this.m_artifactHeal = (abilityRecord.GetParameterFx(4) / 100);
			}
		}
		
		/// <summary>
		/// アビリティの効果処理
		/// </summary>
		/// <param name="owner">所有者</param>
		/// <param name="controller">コントローラー</param>
		public override void SolveAbility(Unit owner, InGameController controller)
		{
			// 先駆け時は効果なし
			if (owner.unitCreateInfo.isPrev)
			{
				// Returning here also skips EmptyHpDirect, so the owner is left unchanged in this
				// state.
				return;
			}

			// 先駆けのキャンセル処理をしてもアビリティが継続するので、この先作用が起こってはいけない

			// 回復開始
			List<Unit> units = controller.board.GetUnits(Utility.GetBoardSide(owner.unitCreateInfo.ownerType));
			// The units come from the owner's own board side, so only allies are considered.
			foreach(Unit unit in units)
			{
				//////////////////////////////////////////////////
				// リジェネ回避
				//
				// 回復の対象条件に満たないユニットは回復しない
				if (unit.unitHelth.GetMaxHpWithBuff(unit) <= unit.unitHelth.hp)
				{
					// Units already at or above their buffed max HP are skipped before the range
					// test.
					continue;
				}


				// Only units whose collision is hit by the owner's attack range are healed. Units
				// of other types are ignored.
				if (UnitAttackBase.isHitUnit(owner, owner.unitAttack.attackRange, unit, unit.unitBody.GetCollision(), controller))
				{
					//さらに 召喚兵 or 本体 か判定
					if (unit.unitCreateInfo.unitType == UnitMasterData.UnitType.SERVANT)
					{
						int healNum = 0;
						//回復量の設定
						if (this.m_isAdd)
						{
							healNum = this.m_servantHeal.IntValue;
						}
						else
						{
							// Percentage mode scales by buffed max HP: a max of 1000 with
							// parameter 3 at 15 gives 1000 × 0.15 = 150.
							healNum = (unit.unitHelth.GetMaxHpWithBuff(unit) * this.m_servantHeal).IntValue;
						}
						unit.unitHelth.AddHeal(unit, controller, healNum);
					}
					else if (unit.unitCreateInfo.unitType == UnitMasterData.UnitType.TOWER)
					{
						// 本体の時は回復条件
						if (unit.unitHelth.GetMaxHpWithBuff(unit) <= unit.unitHelth.hp)
						{
							continue;
						}
						int healNum = 0; // ヒール量初期化
						//回復量の設定
						if (this.m_isAdd)
						{
							healNum = this.m_artifactHeal.IntValue;
						}
						else
						{
							// Towers use parameter 4. A buffed max of 2000 with parameter 4 at 10
							// gives 200.
							healNum = (unit.unitHelth.GetMaxHpWithBuff(unit) * this.m_artifactHeal).IntValue;
						}
						unit.unitHelth.AddHeal(unit, controller, healNum);
					}
				}
			}

			// This runs after the loop even when no unit was healed.
			owner.unitHelth.EmptyHpDirect(true);
		}

	}
}
