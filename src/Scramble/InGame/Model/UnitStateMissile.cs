/*
 * Flies a missile unit from its start position to its target over a time derived from distance and
 * move power. The constructor fixes the start, the initial target, the flight time and the height
 * of the arc's control point. Each tick advances elapsed time and recomputes the target with
 * offsets. It interpolates a point between start and target, pushes the body toward it, and sets
 * the 3D view direction and height, optionally along a Bezier curve. Owners that are not missiles
 * leave the state doing nothing per tick.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Controller;
using Unity.IL2CPP;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
	[Il2CppSetOption(Option.NullChecks, false)]
	public class UnitStateMissile : UnitStateBase
	{
		private F32Vector3 m_startPos;
		private F32Vector3 m_targetPos;

		private int m_moveTime;
		private int m_nowTime;
		private FFloat32 bezierY;
		
		private bool m_isUseViewPosition;
		private F32Vector3 m_viewStartPosition;
		
		private bool m_isMissile;
		
		public UnitStateMissile(Unit owner, InGameController controller) : base(owner, controller)
		{
			MissileUnit missileUnit = owner as MissileUnit;
			if(missileUnit == null)
			{
				return;
			}

			m_isMissile = true;

			m_startPos =  missileUnit.startPosition;

			if(missileUnit.isUseViewPosition)
			{
				m_isUseViewPosition = true;
				m_viewStartPosition = missileUnit.viewPosition;
			}
			var target = owner.unitAttack.targetUnit;
			// Points use x for ground x, y for view height and z for ground y, and this layout
			// holds throughout the flight.
			m_targetPos = new F32Vector3(target.unitBody.position.x, target.unitBody.viewPositionY, target.unitBody.position.y);

			var moveDistanceVec = m_targetPos - m_startPos;
			FFloat32 moveLength = new F32Vector2(moveDistanceVec.x, moveDistanceVec.z).GetMagnitude();

			var moveDistance = owner.unitMove.GetMovePower(owner);
			// Flight time comes from horizontal distance over move power. A length of 3 and a move
			// power of 0.05 give 3600, consumed by RESOLUTION_MSEC each tick.
			m_moveTime = (moveLength / moveDistance * 60).IntValue;
			m_nowTime = 0;

			FFloat32 subAngle = new FFloat32(GameDefines.CurveShotY);
			// Short shots flatten the arc proportionally: at length 1 the lift is half of
			// CurveShotY. A negative lift is clamped to zero.
			if(moveLength < 2) {
				subAngle = subAngle * moveLength / 2;
			}

			if(subAngle < 0){
				subAngle.IntValue = 0;
			}

			bezierY =  (m_startPos.y + m_targetPos.y) / 2 + subAngle;
		}

		public override void ProcUnit(Unit owner, InGameController controller)
		{
			if(!m_isMissile)
			{
				return;
			}
			MissileUnit missileUnit = owner as MissileUnit;

			m_nowTime += TimeManager.RESOLUTION_MSEC;

			// Clamping keeps rate from exceeding 1, so the last tick lands exactly on the target
			// point.
			if(m_nowTime >= m_moveTime)
				m_nowTime  = m_moveTime;

			var target = owner.unitAttack.targetUnit;
			FFloat32 targetScaleRatio = target.master.GetScaleRatio();
			m_targetPos = new F32Vector3(target.unitBody.position.x + missileUnit.targetOffset.x,
				target.unitBody.viewPositionY + MissileUnit.TARGET_OFFSET_Y * targetScaleRatio,
				target.unitBody.position.y + missileUnit.targetOffset.y);

			// Rate runs from 0 to 1 over the flight; at rate 0.5 the point is midway between start
			// and the current target.
			FFloat32 rate = new FFloat32(m_nowTime)/m_moveTime;
			F32Vector3 position = m_targetPos * rate + m_startPos * (1 - rate);
			// The move vector is the gap between the body and the interpolated point, not a unit
			// step.
			F32Vector2 direction = new F32Vector2(position.x, position.z) - owner.unitBody.position;

			owner.unitMove.direction = direction;
			owner.unitMove.direction.Normalize();
			
			owner.unitMove.AddMoveVector(direction);

			//viewPositionの計算
			if(m_isUseViewPosition)
			{
				// With a separate view start, the view point is interpolated from that start
				// instead. Its horizontal direction is measured from the missile's current view
				// position.
				position = m_targetPos * rate + m_viewStartPosition * (1 - rate);
        direction = new F32Vector2(position.x, position.z) - new F32Vector2(missileUnit.viewPosition.x, missileUnit.viewPosition.z);
			}

			if((owner as MissileUnit).isShotCurve){
				// For curved shots, height follows a quadratic Bezier from m_viewStartPosition.y
				// through bezierY to the target height at the same rate.
				position.y = CalcCurve.GetBezierCurvePoint( m_viewStartPosition.y , bezierY, m_targetPos.y, rate);
			}

			F32Vector3 viewDirection = new F32Vector3(direction.x, position.y - owner.unitBody.viewPositionY, direction.y);
			viewDirection.Normalize();

			(owner as MissileUnit).direction = viewDirection;
			
			if(m_isUseViewPosition) {
				missileUnit.viewPosition = position;
			}
			owner.unitBody.viewPositionY = position.y;
		}

		public override bool IsChangeNext() 
		{
			if(m_nowTime >= m_moveTime)
				return true;

			return false;
		}
	}
}
