/*
 * A polygon collision area, given by its array of fixed-point points.
 */
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Collision
{
	/// <summary>
	/// 多角形の当たり判定
	/// </summary>
	public interface PolyRect2DInterface : Area2DInterface
	{
		F32Vector2[] points { get; }
	}
}
