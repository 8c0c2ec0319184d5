using PRIVAVO.Unity.FixedPoint;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.Controller;
using Scramble.Stub;
using Scramble.Stub.MasterAccessor;
using Unity.IL2CPP.CompilerServices;
using Norberex.BaseSystem.Sound;

namespace Scramble.InGame.Model
{
    /// <summary>
    /// 通常のユニットクラスの実装です.
    /// </summary>
	[Il2CppSetOption( Option.NullChecks, false )]
	public class NormalUnit : Unit
	{

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="ownerType">オーナーのプレイヤー種別</param>
		/// <param name="pos">ユニットポジション</param>
		/// <param name="unitRecord">ユニットレコード</param>
		public NormalUnit(Player.ConnectionType ownerType, F32Vector3 pos, UnitRecord unitRecord, UnitArgBase unitArg, InGameController controller)
			: base(ownerType, pos, unitRecord, controller, unitArg)
		{

		}
	}
}
