/*
 * Abstract base for one state of the in-game controller: subclasses implement initialize,
 * per-frame update, terminate and next-state selection, each given the controller. The base keeps
 * an initialized flag that callers may set and a finish flag only subclasses can set.
 */
using UnityEngine;

namespace Scramble.InGame.Controller
{
	/// <summary>
	/// InGameControllerのステート基底クラス
	/// </summary>
	/// <remarks>
	/// InGameControllerのUpdate関数はステートクラスに変わり
	/// 以下のステートがUpdateするようになる
	/// </remarks>
	public abstract class InGameStateBase
	{
		bool m_initialized = false;
		protected bool m_stateFinish = false;

		public abstract void StateInitialize(InGameController igc);
		public abstract void StateUpdate(InGameController igc);
		public abstract void StateTerminate(InGameController igc);
		public abstract InGameStateBase GetNextState(InGameController igc);

		public bool initialized { get{ return m_initialized; } set{ m_initialized = value; } }
		public bool stateFinish { get { return m_stateFinish; } }
	}

}	// Scramble.InGame.Controller
