/**
 * UseCardChecker.cs
 */

using Unity.IL2CPP.CompilerServices;

using Scramble.Game.Master;
using Scramble.InGame;
using Scramble.InGame.Model;
using Scramble.Stub.MasterAccessor;

using FFloat32 = PRIVAVO.Unity.FixedPoint.FFloat32;
using U32      = System.UInt32;

namespace Scramble.InGame.Model
{
	[Il2CppSetOption(Option.NullChecks, false)]
	public class UseCardChecker
	{
		// constructor
		public UseCardChecker()
		{
		}

		#region static function

		/// <summary>
		/// Returns 1 when unlimit is set. Otherwise it returns
		/// GameDefines.SPAWN_AREA_RATIO_DEFAULT, swapped for SPAWN_AREA_RATIO_FORT when the
		/// looked-up encampment has no fort on the isLeft side.
		/// </summary>
		static public FFloat32 CalcLaneLength( Board board, Board.Side side, bool isLeft, bool unlimit, bool preCheck )
		{
			if( unlimit )
			{
				// 制限をかけない
				return new FFloat32(1);
			}

			// 城から占拠した側(砦がある方向)への配置可能ラインを変更
			var fRatio = new FFloat32(GameDefines.SPAWN_AREA_RATIO_DEFAULT);
		
			// The encampment looked up is (Board.Side)1 when side is HOME and (Board.Side)0 for
			// any other side.
			var  encampment = board.GetEncampmentInfo( (Board.Side)((side==Board.Side.HOME)?1:0) );
			bool has_fort   = encampment.HasFortSide( isLeft );
			if( !has_fort )
			{
				// 砦がなかったら
				fRatio = new FFloat32(GameDefines.SPAWN_AREA_RATIO_FORT);
			}

			return fRatio;
		}

		#endregion
	}
}
