/*
 * Moves a unit toward its attack target each tick. The direction points at the target, loses its x
 * part for camp targets, and under detour tracking across differing river areas may switch to a
 * pure sideways or pure vertical move. An active detour overrides it, and the result is scaled by
 * move power and queued unless a river jump is possible.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Controller;
using Scramble.InGame.Model.Ability;
using Scramble.Game.Master;
using Unity.IL2CPP;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
	[Il2CppSetOption(Option.NullChecks, false)]
	public class UnitStateTrack : UnitStateBase
	{
		private static readonly FFloat32 STOP_MOVE_X_DISTANCE = new FFloat32(0.2f);
		private static readonly FFloat32 X_MOVE_POSITION = new FFloat32(5) / 2;
		private bool m_isXMove;

		public UnitStateTrack(Unit owner, InGameController controller) : base(owner, controller)
		{

		}

		public override void ProcUnit(Unit owner, InGameController controller)
		{	
			Unit targetUnit = owner.unitAttack.targetUnit;
			//? 対象との向きを計算。
			F32Vector2 dir = (targetUnit.unitBody.position - owner.unitBody.position).Normalize();

			if ((targetUnit.unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP || targetUnit.unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP_WALL))
			{
				dir.x = FFloat32.kZero;
				dir = dir.Normalize();
			}

			if (owner.unitAttack.isDetourTrack)
			{
				River.Area    area           = owner.unitBody.inRiverArea;
				River.Area    targetUnitArea = targetUnit.unitBody.inRiverArea;
				if (area != targetUnitArea)
				{
					FFloat32 xDistance = PRIVAVO.Unity.FixedPoint.Math.Abs(owner.unitBody.position.x - targetUnit.unitBody.position.x);

					// Sideways movement starts beyond 0.5 of x distance and stops at 0.2 or less.
					// Between those values m_isXMove keeps its setting from earlier ticks.
					if(xDistance > FFloat32.kHalf) {
						m_isXMove = true;
					}else if(xDistance <= STOP_MOVE_X_DISTANCE){
						m_isXMove = false;
					}

					if(m_isXMove) {
						if(area == River.Area.GROUND_HOME || area == River.Area.GROUND_VISITOR){

							// On ground, the sideways move applies only while y is strictly
							// between -2.5 and 2.5; otherwise the direction stays aimed at the
							// target.
							if(owner.unitBody.position.y < X_MOVE_POSITION) {
								if(owner.unitBody.position.y > -X_MOVE_POSITION) {
									dir = new F32Vector2(targetUnit.unitBody.position.x - owner.unitBody.position.x, FFloat32.kZero).Normalize();
								}
							}
						}else{
							// Off the ground, the unit heads straight along y toward the side of
							// the center line where the target's y lies.
							dir = new F32Vector2(FFloat32.kZero, targetUnit.unitBody.position.y).Normalize();
						}
					}
				}
			}

			owner.unitMove.needMoveVector = dir;
			F32Vector2 moveDir = dir;
			
			if(owner.unitMove.IsDetour())
			{
				dir = owner.unitMove.detourVec;
				moveDir = owner.unitMove.detourDir;
			}

			owner.unitMove.direction = moveDir;

			FFloat32 moveDistance = owner.unitMove.GetMovePower(owner);
			dir *= moveDistance;

			// When a jump is possible, no movement is queued this tick, but needMoveVector and
			// direction have already been updated.
			if(owner.unitBody.isCanJump && UnitAbilityJumpRiver.IsCanJump(owner, controller))
			{
				return;
			}

			owner.unitMove.AddMoveVector(dir);
		}

		public override bool IsChangeNext() 
		{
			return true;
		}
	}
}
