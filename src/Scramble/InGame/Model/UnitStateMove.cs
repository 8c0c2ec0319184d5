/*
 * Moves a unit one tick along its path. The direction is straight along baseDirection when the
 * river has no bridge, toward a bridge when the unit must avoid the river, or otherwise the
 * board's lane vector. An active detour replaces that direction, and the result is scaled by move
 * power and queued. A countdown reduced by 60 times move speed plays the move sound at intervals,
 * and the state always reports it can change.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Unity.IL2CPP;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
	[Il2CppSetOption(Option.NullChecks, false)]
	public class UnitStateMove : UnitStateBase
	{
		private int m_seTimeCount;
		public UnitStateMove(Unit owner, InGameController controller) : base(owner, controller)
		{
			m_seTimeCount = owner.unitSound.moveSeDelay;
		}

		private enum AvoidRiverMoveType
		{
			NONE,
			HOME,
			VISITOR,
		}

		public override void ProcUnit(Unit owner, InGameController controller)
		{
			F32Vector2 vector = new F32Vector2() ;

			AvoidRiverMoveType avoidRiverType = GetAvoidRiverType(owner, controller);
			if( controller.board.river.IsNoBridge())
			{
				vector = new F32Vector2(0f, 1f);
				vector.y *= owner.unitMove.baseDirection;
			}
			else if(avoidRiverType != AvoidRiverMoveType.NONE)
			{
				if(avoidRiverType == AvoidRiverMoveType.HOME){
					F32Vector2 targetPos;
					// Units right of x = 0 head for bridge 0 and the rest for bridge 1. HOME aims
					// at y -1 and VISITOR at y +1, each at the bridge center's x.
					if(owner.unitBody.position.x > 0) {
						targetPos = new F32Vector2(controller.board.river.bridge[0].center.x , -FFloat32.kOne);
					}else{
						targetPos = new F32Vector2(controller.board.river.bridge[1].center.x , -FFloat32.kOne);
					}
					vector = (targetPos - owner.unitBody.position).Normalize();
				}else{
					F32Vector2 targetPos;
					if(owner.unitBody.position.x > 0) {
						targetPos = new F32Vector2(controller.board.river.bridge[0].center.x , FFloat32.kOne);
					}else{
						targetPos = new F32Vector2(controller.board.river.bridge[1].center.x , FFloat32.kOne);
					}
					vector = (targetPos - owner.unitBody.position).Normalize();
				}
			}
			else
			{
				vector = controller.board.boardLane.GetLaneVector(owner.unitBody.position, owner.unitBody.isInRiver, owner.unitMove.PrevDetour(), owner.unitCreateInfo.ownerType, owner.master.IsMoveSky());
				vector.y *= owner.unitMove.baseDirection;
			}

			// needMoveVector keeps the normalized intended direction even when a detour overrides
			// the actual movement below.
			owner.unitMove.needMoveVector = vector.Normalize();
			F32Vector2 dir = vector;

			if(owner.unitMove.IsDetour()){
				vector = owner.unitMove.detourVec;
				dir = owner.unitMove.detourDir;
			}

			owner.unitMove.direction = dir;
			FFloat32 moveDistance = owner.unitMove.GetMovePower(owner);

			vector *= moveDistance;
			owner.unitMove.AddMoveVector(vector);

			// Move speed 1 takes 60 off the countdown per tick. The interval is added rather than
			// reset, so any overshoot below zero carries into the next interval.
			int seTime = (60 * owner.unitMove.GetMoveSpeed(owner)).IntValue;
			m_seTimeCount -= seTime;
			if(m_seTimeCount <= 0){
				if(!string.IsNullOrEmpty(owner.unitSound.moveSe))
				{
					Utility.PlaySE(owner.unitSound.moveSe, 0);
				}
				m_seTimeCount += owner.unitSound.moveSeInterval;
			}
		}

		private AvoidRiverMoveType GetAvoidRiverType( Unit owner, InGameController controller )
		{
			// Returns NONE when the river is frozen, the unit does not avoid the river, or it
			// stands on a bridge. It returns HOME only for units heading toward positive y on home
			// ground, and VISITOR only for units heading toward negative y on visitor ground.
			if( controller.board.river.isFrozen ) return AvoidRiverMoveType.NONE;
			if( ! owner.unitBody.isAvoidRiver ) return AvoidRiverMoveType.NONE;

			River.Area area = controller.board.river.GetRiverArea(owner.unitBody.position);
			// The bridge test uses the unit's x with y set to zero, so only horizontal position
			// decides it.
			var ous = new F32Vector2(owner.unitBody.position.x, FFloat32.kZero);

			//? 橋の上なら、除外。
			if( controller.board.river.IsOnBridge( ous ) ) return AvoidRiverMoveType.NONE;

			if(area == River.Area.GROUND_HOME && owner.unitMove.baseDirection > 0){
				return AvoidRiverMoveType.HOME;
			}else if(area == River.Area.GROUND_VISITOR && owner.unitMove.baseDirection < 0){
				return AvoidRiverMoveType.VISITOR;
			}
			return AvoidRiverMoveType.NONE;
		}

		public override bool IsChangeNext() 
		{
			return true;
		}
	}
}
