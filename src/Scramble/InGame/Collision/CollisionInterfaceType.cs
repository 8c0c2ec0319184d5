namespace Scramble.InGame.Collision
{
	/// <summary>
	/// 当たり判定の形状 (GetInterfaceType)
	/// </summary>
	public enum CollisionInterfaceType
	{
		CIRCLE,
		RECT,
		POLY,
	}
}
