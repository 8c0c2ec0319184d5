using PRIVAVO.Unity.FixedPoint;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model
{
	/// <summary>
	/// 出撃位置: a card's units stand evenly on a ring around the drop point, turned so that the
	/// ring's front edge is flat, and spaced so that bodies of the given radius do not overlap.
	/// </summary>
	public static class SortieUnitPosition
	{
		/// <summary>
		/// The body is drawn centred on its position, so the spacing radius is the collision width
		/// scaled by the unit's position correction.
		/// </summary>
		public static F32Vector2 GetSortiePositionOffset(int sortieCount, int index, UnitRecord unitRecord, bool isFriend)
		{
			return GetSortiePositionOffset(sortieCount, index, unitRecord.GetCollisionWidth() * unitRecord.GetPositionCorrection(), isFriend);
		}

		/// <summary>
		/// Offset on the board of unit index out of sortieCount. The friend side faces +y, the
		/// other side faces -y.
		/// </summary>
		public static F32Vector2 GetSortiePositionOffset(int sortieCount, int index, FFloat32 radius, bool isFriend)
		{
			if (sortieCount <= 1)
			{
				return F32Vector2.kZero;
			}

			// Neighbours on a ring of radius R are 2R sin(180/n) apart, which must be 2 radius.
			FFloat32 ringRadius = radius / FFloat32.SinDeg(new FFloat32(180) / sortieCount);
			FFloat32 step = new FFloat32(360) / sortieCount;
			FFloat32 degree = 90 + step / 2 + step * index;
			F32Vector2 offset = new F32Vector2(FFloat32.CosDeg(degree), FFloat32.SinDeg(degree)) * ringRadius;
			return isFriend ? offset : -offset;
		}
	}
}
