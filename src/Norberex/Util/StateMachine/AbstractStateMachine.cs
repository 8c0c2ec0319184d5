namespace Norberex.Util.StateMachine
{
	/// <summary>
	/// ステートマシン構造体
	/// </summary>
	public abstract class AbstractStateMachine
	{
		#region Private Field

		private OnEndStateMachine m_onEnd;
		private IState m_now;

		#endregion

		#region Protected Method

		/// <summary>
		/// 最初のSTATEを取得
		/// </summary>
		/// <returns></returns>
		protected abstract IState GetFirstState();

		#endregion

		#region Public Method

		/// <summary>
		/// Machineスタート
		/// </summary>
		public void StartMachine( OnEndStateMachine onEndStateMachine )
		{
			// Restarting replaces the current state and callback without calling the old callback.
			m_now = GetFirstState();
			m_onEnd = onEndStateMachine;
		}

		/// <summary>
		/// Machine更新
		/// </summary>
		/// <returns></returns>
		public bool UpdateMachine()
		{
			//Stateがnull
			if( m_now == null )
			{
				// Returns false both before StartMachine and after the machine has ended.
				return false;
			}

			//次のStateを指定
			m_now = m_now.Proc();

			//nullが返ればプロセス終了
			if( m_now == null )
			{
				//Machine終了処理
				if( m_onEnd != null )
				{
					m_onEnd();
					// Cleared so the callback fires only once per start.
					m_onEnd = null;
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// 全STATE終了時に呼ばれるDelegate
		/// </summary>
		public delegate void OnEndStateMachine();

		#endregion
	}
}
