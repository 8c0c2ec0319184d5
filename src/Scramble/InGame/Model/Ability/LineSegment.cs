using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Model.Ability
{
	/// <summary>
	/// 配置候補の線分: used が false のものは候補から外れる
	/// </summary>
	public struct LineSegment
	{
		public F32Vector2 start;
		public F32Vector2 end;
		public bool used;
	}
}
