using UnityEngine;


namespace Scramble.InGame.Controller
{
	/// <summary>
	/// 空っぽのステート.
	/// </summary>
	public class InGameStateNull : InGameStateBase
	{
		/// <summary>
		/// A state that does nothing and returns another empty state, so the machine idles while it
		/// is active.
		/// </summary>
		public InGameStateNull()
		{

		}


		/// <summary>
		/// 初期化処理.
		/// </summary>
		public override void StateInitialize( InGameController igc )
		{
		}


		/// <summary>
		/// 更新処理.
		/// </summary>
		public override void StateUpdate( InGameController igc )
		{
		}


		/// <summary>
		/// 終了処理.
		/// </summary>
		public override void StateTerminate( InGameController igc )
		{
		}


		/// <summary>
		/// 次のステートを取得する.
		/// </summary>
		public override InGameStateBase GetNextState( InGameController igc )
		{
			return new InGameStateNull();
		}


	}

}
