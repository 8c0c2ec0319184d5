/*
 * Shows the connection error popup on entry and then waits, with an empty update. Closing the
 * popup sends the game home through the stored controller, and GetNextState returns
 * InGameStateNull.
 */
using CommonLib.UI.UGUILibrary;

using Norberex.BaseSystem.Sound;
using Scramble.InGame.View;

namespace Scramble.InGame.Controller
{
	public class InGameStateConnectError : InGameStateBase
	{
		private PopupAnim m_errorPopup;
		/// <summary>
		/// Kept from StateInitialize so the popup close callback, which takes no parameters, can
		/// reach the controller.
		/// </summary>
		InGameController m_ingame;

		/// @brief コンストラクタ
		public InGameStateConnectError()
		{
		}

		public override void StateInitialize(InGameController igc)
		{
			m_ingame = igc;
			m_errorPopup = igc.viewManager.OpenConnectErrorPopup();
			m_errorPopup.Open(null);
			m_errorPopup.OnCompleteCloseCallback = callBackGoHome;
		}

		public override void StateUpdate(InGameController igc)
		{
			
		}

		public override void StateTerminate(InGameController igc)
		{
	
		}

		private void callBackGoHome()
		{
			m_ingame.GoToHome();
		}

		public override InGameStateBase GetNextState(InGameController igc)
		{
			return new InGameStateNull();
		}
	}
} // ns Scramble.InGame.Controller
