using System;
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
	/// 自分の周辺を吹き飛ばすアビリティ
	/// </summary>
	public class UnitAbilityForcedMovement : UnitAbilityBase
	{
		/// <summary>
		/// 移動力
		/// </summary>
		F32 m_movePower;

		/// <summary>
		/// ダメージ（0以下の場合はダメージなし）
		/// </summary>
		int m_damage;

		/// <summary>
		/// 移動インターバル
		/// </summary>
		int m_interval;

		/// <summary>
		/// 移動インターバルカウント
		/// </summary>
		int m_intervalCount;
		
		/// <summary>
		/// ダメージアビリティ作用
		/// </summary>
		bool m_isAttack;

		/// <summary>
		/// The move power is converted into movement units once, when the ability is built.
		/// </summary>
		public UnitAbilityForcedMovement(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
			this.m_movePower = UnitMove.ConvertMovePower((F32)abilityRecord.GetParameterFx(0));
			this.m_damage = abilityRecord.GetParameterFx(1).IntValue;
			this.m_interval = abilityRecord.GetParameterFx(2).IntValue;
			this.m_intervalCount = m_interval;
			this.m_isAttack = m_damage > 0;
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
				// No effect while the unit is a forerunner.
				return;
			}
			
			// 移動処理
			m_intervalCount -= TimeManager.RESOLUTION_MSEC;
			
			// Every unit in range is pushed on every call, and damage is dealt only when the
			// interval has run out.
			List<Unit> targetUnits = controller.board.GetUnits(owner.unitAttack.targetTeam);
			List<Unit> units = UnitAttackBase.GetHitUnits(targetUnits, owner, owner.unitAttack.attackRange, controller);
			bool isDamage = m_isAttack && m_intervalCount <= 0 && units.Count > 0;
			if ( isDamage )
			{
				m_intervalCount += m_interval;
			}
			foreach(var unit in units)
			{
				// 所有者との位置関係から移動ベクトルを加える
				var v = unit.unitBody.position - owner.unitBody.position;
				// The vector points from the owner toward the unit, so units are pushed away from the
				// owner.
				v = v.Normalize();
				v *= this.m_movePower;
				unit.unitMove.AddMoveVector(v);

				if ( isDamage )
				{
					// The interval was refilled once before the loop, so every unit in range takes
					// damage in this call.
					var data = new Scramble.InGame.Model.DamageData(
							this.m_damage,
							controller.time.boardTime.milliSec,
							null, // ヒットしてない
							controller.time.boardTime.milliSec,
							owner);
					unit.unitHelth.AddDamage(unit, controller, data);
				}
			}
		}
	}
}
