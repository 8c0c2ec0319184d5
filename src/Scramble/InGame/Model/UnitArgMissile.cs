/*
 * Holds the spawn arguments of a missile unit; the constructor sets only the target position, and
 * callers assign the other public fields directly.
 */
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Model
{
	/// <summary>
	/// 射出物の生成引数: 狙う位置と対象, 着弾位置のずらし, 撃ったユニット, 着弾時のダメージ
	/// </summary>
	public class UnitArgMissile : UnitArgBase
	{
		public F32Vector2 targetPosition;
		public Unit targetUnit;
		public F32Vector2 offset;
		public Unit owner;
		public DamageData damageData;

		public UnitArgMissile(F32Vector2 targetPosition)
		{
			this.targetPosition = targetPosition;
		}
	}
}
