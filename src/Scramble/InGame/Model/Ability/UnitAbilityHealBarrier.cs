/*
 * Gives barrier HP to allied servants inside the owner's attack range. The amount is a percentage,
 * parameter 0 divided by 100, of each unit's buffed max HP. A unit that receives it is added to
 * m_barrierdUnits and skipped on later calls, and nothing in this class removes units from that
 * collection. Nothing happens while the owner is in the isPrev state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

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
	/// 回復の壁アビリティ
	/// </summary>
	public class UnitAbilityHealBarrier : UnitAbilityBase
	{
		/// <summary>
		/// 回復量増加率
		/// </summary>
		F64 m_healIntegration;

		/// <summary>
		/// 「回復の壁」アビリティで既に回復済みのユニットが入る
		/// </summary>
		ICollection<Unit> m_barrierdUnits;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="abilityRecord">アビリティデータ</param>
		/// <param name="owner">所有者</param>
		public UnitAbilityHealBarrier(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
			// アビリティ設定
			this.m_healIntegration=abilityRecord.GetParameterFx(0)/100;
			// Membership is tested with Contains on a List, which scans the whole list.
			m_barrierdUnits = new List<Unit>(32);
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
				// Returning here adds no barrier and records no unit.
				return;
			}

			// 先駆けのキャンセル処理をしてもアビリティが継続するので、この先作用が起こってはいけない

			// 回復開始
			List<Unit> units = controller.board.GetUnits(Utility.GetBoardSide(owner.unitCreateInfo.ownerType));
			foreach(Unit unit in units)
			{

				// 召喚兵以外はヒールの壁に入らない
				if(unit.unitCreateInfo.unitType != UnitMasterData.UnitType.SERVANT)
				{
					// Only servants can receive the barrier. Towers and other types are skipped.
					continue;
				}
				
                // すでにバリアーでヒールを受けたユニットに、同じヒールをすぐに与えない
                if (m_barrierdUnits.Contains(unit))
                {
                    // A unit already given the barrier by this ability object gets no more from
                    // it.
                    continue;
                }

				if (UnitAttackBase.isHitUnit(owner, owner.unitAttack.attackRange, unit, unit.unitBody.GetCollision(), controller))
				{
					var heal = unit.unitHelth.GetMaxHpWithBuff(unit) * m_healIntegration;
					int healNum = heal.IntValue;
					// 小数点切り捨て回復量を0以下になる場合は１に強制する。0の場合は壁になる戦略性がおかしい為、強制させる
					if (PRIVAVO.Unity.FixedPoint.FFloat64.kZero < heal && healNum <= 0)
					{
						// Truncation is made up for: a max HP of 30 at 2% gives 0.6, which
						// truncates to 0 and is raised to 1. A zero rate still gives 0.
						healNum = 1;
					}
					unit.unitHelth.AddHealBarrierHp(unit, controller, healNum);
                    // The unit is recorded only after its barrier HP is added, so units out of
                    // range stay eligible on later calls.
                    m_barrierdUnits.Add(unit);
				}
			}
		}

	}
}
