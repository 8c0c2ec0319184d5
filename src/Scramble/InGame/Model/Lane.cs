/*
 * A lane across x: a wider rough band decides whether a position is in the lane, and a narrower
 * fairway band decides the steering direction.
 */
namespace Scramble.InGame.Model
{
	using PRIVAVO.Unity.FixedPoint;

	using UnityEngine;

	public class Lane
	{
		private LaneArea m_rough;
		private LaneArea m_fairway;

		public Lane(FFloat32 fairwayLeft, FFloat32 fairwayRight, FFloat32 roughLeft, FFloat32 roughRight)
		{
			m_fairway.left = fairwayLeft;
			m_fairway.right = fairwayRight;

			m_rough.left = roughLeft;
			m_rough.right = roughRight;
		}

		public bool IsInArea(F32Vector2 position)
		{
			if (position.x >= m_rough.left && position.x <= m_rough.right)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Inside the fairway, in the river or on a detour, the vector is straight ahead at (0, 1).
		/// Left of the fairway it is (1, 1) and right of it (-1, 1); neither is normalized.
		/// </summary>
		public F32Vector2 GetLaneVector(F32Vector2 position, bool isInRiver, bool isDetour)
		{
			if (position.x >= m_fairway.left && position.x <= m_fairway.right)
			{
				return new F32Vector2(0, 1);
			}
			if( isInRiver )
			{
				return new F32Vector2(0, 1);
			}
			if( isDetour )
			{
				return new F32Vector2(0, 1);
			}
			if (position.x < m_fairway.left)
			{
				return new F32Vector2(1, 1);
			}

			return new F32Vector2(-1, 1);
		}
	}
}
