/*
 * Fixed, read-only description of one pending unit spawn: where it appears, which unit, for which
 * owner, with which spawn argument, and from which board time it may be made.
 */
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Model
{
	/// <summary>
	/// ユニット生成リクエスト: spawnTime (board milliseconds) 以降に UnitSpawner が生成する
	/// </summary>
	public class UnitSpawnRequest
	{
		public readonly F32Vector3 position;
		public readonly int unitId;
		public readonly Player.ConnectionType ownerType;
		public readonly UnitArgBase unitArg;
		public readonly int spawnTime;

		/// <summary>
		/// spawnTime defaults to 0, so UnitSpawnPool hands such a request out at any board time of
		/// zero or later.
		/// </summary>
		public UnitSpawnRequest(F32Vector3 position, int unitId, Player.ConnectionType ownerType, UnitArgBase unitArg, int spawnTime = 0)
		{
			this.position = position;
			this.unitId = unitId;
			this.ownerType = ownerType;
			this.unitArg = unitArg;
			this.spawnTime = spawnTime;
		}

		/// <summary>
		/// Reads through to unitArg, so the request needs a non-null argument before this is used.
		/// </summary>
		public FFloat32 reductionMana { get { return unitArg.reductionMana; } }
	}
}
