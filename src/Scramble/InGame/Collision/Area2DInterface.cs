/*
 * A collision area of any shape: it exposes its centre and shape kind, and tests overlap against
 * another area or a single point.
 */
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Collision
{
	/// <summary>
	/// 当たり判定の領域
	/// </summary>
	public interface Area2DInterface
	{
		/// <summary>図形の中央座標</summary>
		F32Vector2 weightPoint { get; }

		CollisionInterfaceType GetInterfaceType();

		/// <summary>指定したInterfaceとの判定を行う</summary>
		bool IsHit(Area2DInterface target);

		/// <summary>指定した座標との判定を行う</summary>
		bool IsHit(F32Vector2 position);
	}
}
