/*
 * A rectangle collision area, given by a centre point plus a fixed-point width and height.
 */
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Collision
{
	/// <summary>
	/// 矩形の当たり判定 (軸に沿った矩形)
	/// </summary>
	public interface Rect2DInterface : Area2DInterface
	{
		F32Vector2 center { get; }
		FFloat32 width { get; }
		FFloat32 height { get; }
	}
}
