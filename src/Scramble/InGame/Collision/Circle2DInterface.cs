/*
 * A circle collision area, given by a centre point and a fixed-point radius.
 */
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Collision
{
	/// <summary>
	/// 円の当たり判定
	/// </summary>
	public interface Circle2DInterface : Area2DInterface
	{
		F32Vector2 center { get; }
		FFloat32 radius { get; }
	}
}
