/*
 * Lets a sky-moving unit dive into the river and rise out of it. The constructor runs once and
 * gives the owner's unitAttack a swim search circle and a swim attack range, both scaled by a
 * percentage parameter. Each SolveAbility call then only switches the owner's state: it picks
 * UnitStateRise when a dived unit heads away from y = 0, and UnitStateDive when a moving or
 * tracking unit's next step lands in the river.
 */
using System;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.Controller;
using Scramble.Stub;
using Scramble.Stub.MasterAccessor;
using Norberex.BaseSystem.Sound;

namespace Scramble.InGame.Model.Ability
{
	public class UnitAbilitySwim : UnitAbilityBase
	{
		public UnitAbilitySwim(AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
			// 潜水状態で索敵できる
			owner.unitBody.isCanSwim = true;
			// Parameter 0 is a percentage. For example, 50 gives a rate of 0.5, so a search radius
			// of 4 becomes a swim radius of 2 and each swim range box is halved in width and
			// height.
			FFloat32 rate = abilityRecord.GetParameterFx( 0 ) / 100;
			if(abilityRecord.GetParameterFx( 1 ).IntValue >= 1 )
			{
				owner.unitAttack.isAttackSwimOnly = true;
			}
			owner.unitAttack.swimSearchCollision = new UnitCollisionCircle( owner.unitAttack.searchRadius * rate );
			owner.unitAttack.swimAttackRange = Stub.MasterAccessor.AttackRangeRecord.Create( owner.unitAttack.attackRange.GetRangeId() );
			if( Utility.GetBoardAbsoluteLocation( owner.unitCreateInfo.ownerType ) == Board.AbsoluteLocation.NEGATIVE && !owner.unitAttack.rotateArea )
			{
				UnitAttackBase.ReverseAttackRange( owner.unitAttack.swimAttackRange );      
			}
			for( int loop = 0; loop < owner.unitAttack.swimAttackRange.GetAttackRangeList().Count; loop++ )
			{
				owner.unitAttack.swimAttackRange.GetAttackRangeList()[loop].m_width*= rate;
				owner.unitAttack.swimAttackRange.GetAttackRangeList()[loop].m_height *= rate;
			}
		}

		public override void SolveAbility( Unit owner, InGameController controller )
		{
			if (owner.unitBody.isMoveSky)
			{
				if (owner.unitBody.isDived)
				{
					FFloat32 moveY = owner.unitMove.direction.y;
					
					// Rising needs the unit to be dived, not in the river and heading away from y
					// = 0. Because the state changes here first, the Move/Track check below no
					// longer matches and the unit cannot dive in the same call.
					if (CheckRiseVector(owner) && !owner.unitBody.isInRiver)
					{
						owner.currentState = UnitStateChanger.GetState(owner, controller, typeof(UnitStateRise));
					}
				}

				// 川へ飛び込む処理
				if (owner.currentState is UnitStateMove || owner.currentState is UnitStateTrack)
				{
					if( owner.unitBody.isDived )
						return;

					if (owner.unitAttack.targetUnit != null)
					{
						if (!owner.unitAttack.targetUnit.unitBody.isSwiming && owner.unitAttack.targetUnit.unitBody.isMoveSky)
						{
							return;
						}

						// ブリッジの上のユニットは沈めない
						if( owner.unitAttack.targetUnit.unitBody.isOnBridge )
						{
							return;
						}
					}

					F32Vector2 targetPos = new F32Vector2(owner.unitBody.position.x, owner.unitBody.position.y);
					// Only the sign of direction.y matters, because with x forced to zero,
					// normalising gives (0, 1) or (0, -1). A unit at y = 1 with direction.y = -3
					// therefore probes y = 1 - DIVE_WIDTH.
					F32Vector2 moveVec = new F32Vector2(FFloat32.kZero, owner.unitMove.direction.y ).Normalize();

					targetPos.y += moveVec.y * UnitStateDive.DIVE_WIDTH;

					if (owner.currentState is UnitStateMove)
					{
						if (owner.unitMove.baseDirection > 0 && moveVec.y < 0)
						{
							// 不正な移動なので、おかしいです
							return;
						}
						if ( owner.unitMove.baseDirection < 0 && moveVec.y > 0)
						{
							// 不正な移動なので、おかしいです
							return;
						}
					}

					// 川に入るかどうかの判定処理
					var isInRiver = controller.board.river.IsInRiver(targetPos);
					if (isInRiver )
					{
						// ターゲットが制限された川のタイプでなければ、川にはいることが出来ない
						if(owner.unitAttack.targetUnit != null )
						{
							// When there is a target, IsCanTarck must also accept the lane type
							// and river area at the probe point compared with those at the target.
							// When there is no target, any probe point inside the river starts the
							// dive.
							UnitAttackBase.LockOnLaneType ownerType = controller.board.river.GetLockOnLaneType( targetPos );
							UnitAttackBase.LockOnLaneType targetType = controller.board.river.GetLockOnLaneType( owner.unitAttack.targetUnit.unitBody.position );

							River.Area ownerArea = controller.board.river.GetRiverArea( targetPos );
							River.Area targetArea = controller.board.river.GetRiverArea( owner.unitAttack.targetUnit.unitBody.position );

							if( !UnitAttackBase.IsCanTarck( owner, ownerType, ownerArea, targetType, targetArea, controller ) )
							{
								return;
							}
						}
						owner.currentState = UnitStateChanger.GetState(owner, controller, typeof(UnitStateDive));
					}
				}
			}
		}

		/// <summary>
		/// 潜水してから、浮上すべきかどうか確認する処理
		/// </summary>
		private bool CheckRiseVector(Unit owner)
		{
			// Returns true only when position.y and direction.y share a sign. For example, y = 2
			// with direction 1 gives true, and y = 2 with direction -1 gives false. A zero
			// direction, or a unit exactly at y = 0, gives false.
			FFloat32 dirY = owner.unitMove.direction.y;

			if (PRIVAVO.Unity.FixedPoint.Math.Abs(dirY) <= 0)
				return false;

			if (owner.unitBody.position.y > 0 && dirY > 0 ||
				owner.unitBody.position.y < 0 && dirY < 0)
			{
				return true;
			}

			return false;
		}


	}
}
