/*
 * Freezes the board's river for m_frozenTime, read from parameter 0, when any of the owner's
 * attack-range areas overlaps it.
 */
using PRIVAVO;
using Scramble.Game.Master;
using Scramble.InGame.Collision;
using Scramble.InGame.Controller;
using F32 = PRIVAVO.Unity.FixedPoint.FFloat32;
using F64 = PRIVAVO.Unity.FixedPoint.FFloat64;
using F32V2 = PRIVAVO.Unity.FixedPoint.F32Vector2;
using F64V2 = PRIVAVO.Unity.FixedPoint.F64Vector2;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model.Ability
{
	/// <summary>
	/// 川フリーにアビリティ
	/// </summary>
	public class UnitAbilityFrozenRiver : UnitAbilityBase
	{
		/// <summary>
		/// フリーにしてる時間
		/// </summary>
		int m_frozenTime;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="abilityRecord">アビリティデータ</param>
		/// <param name="owner">所有者</param>
		public UnitAbilityFrozenRiver(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
			// アビリティ設定
			this.m_frozenTime = abilityRecord.GetParameterFx(0).IntValue;
		}

		/// <summary>
		/// アビリティの効果処理
		/// </summary>
		/// <param name="owner">所有者</param>
		/// <param name="controller">コントローラー</param>
		public override void SolveAbility(Unit owner, InGameController controller)
		{
			AttackRangeRecord range = owner.unitAttack.attackRange;
			//氷結処理
			for (int i =0; i < range.GetAttackRangeList().Count; i++)
			{
				// Each area's collision is built from its index in the owner's attack range and
				// tested against the river.
				if (controller.board.river.IsHit(UnitAttackBase.CreateRangeCollision(owner, range, i)))
				{
					controller.board.river.SetFrozen(m_frozenTime, controller.board);
					// The loop stops at the first hit, so SetFrozen is called at most once per
					// call.
					break;
				}
			}
		}

	}
}
