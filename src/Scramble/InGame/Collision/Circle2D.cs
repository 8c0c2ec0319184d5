/*
 * Fixed-point circle collision shape that stores a center and radius, reports itself as CIRCLE and
 * passes every hit test to MathCollision.
 */
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Collision
{
	public class Circle2D : Circle2DInterface, Area2DInterface
	{
		private F32Vector2 m_center;
		private FFloat32 m_radius;

		public Circle2D ()
		{
			m_center = F32Vector2.kZero;
			// The default circle has a zero radius, written through IntValue.
			m_radius.IntValue = 0;
		}

		public Circle2D ( F32Vector2 center , FFloat32 radius )
		{
			m_center = center;
			m_radius = radius;
		}

		public F32Vector2 center
		{
			set { m_center = value; }
			get { return m_center; }
		}
		public FFloat32 radius
		{
			set { m_radius = value; }
			get { return m_radius; }
		}
		/// <summary>
		/// A circle's weight point is its center, so this follows any later change to center.
		/// </summary>
		public F32Vector2 weightPoint
		{
			get { return m_center; }
		}

		public CollisionInterfaceType GetInterfaceType()
		{
			return CollisionInterfaceType.CIRCLE;
		}

		/// <summary>
		/// Passes this circle as the first operand; MathCollision decides which test runs for the
		/// target.
		/// </summary>
		public bool IsHit( Area2DInterface target )
		{
			return MathCollision.IsHit( this , target );
		}

		public bool IsHitCircle( Circle2DInterface target )
		{
			return MathCollision.IsHitCircleCircle( this , target );
		}

		/// <summary>
		/// Uses the current center and radius properties.
		/// </summary>
		public bool IsHit( F32Vector2 position )
		{
            return MathCollision.CircleContainsPoint(center, radius, position);
		}

	}
}
