/*
 * Resets the match for the next wave on entry, then waits two seconds of fixed-point time before
 * handing over to InGameStateSetup.
 */
using UnityEngine;

namespace Scramble.InGame.Controller
{
	public class InGameStateFadeOut : InGameStateBase
	{
		/// <summary>
		/// Accumulates Time.deltaTime converted to FFloat32; the state finishes once it reaches
		/// 2.0, about 120 frames at 1/60 second.
		/// </summary>
		private PRIVAVO.Unity.FixedPoint.FFloat32 m_waitTimer;
		private PRIVAVO.Unity.FixedPoint.FFloat32 m_stateFinishTime = new PRIVAVO.Unity.FixedPoint.FFloat32(2.0f);

		/// @brief コンストラクタ
		public InGameStateFadeOut()
		{

		}

		/// <summary>
		/// 次のウェーブの準備: the clock, rule and mana start over and COM players take the new wave.
		/// </summary>
		public override void StateInitialize(InGameController igc)
		{
			igc.time.FullRepair();
			igc.SetupRule();
			foreach (Model.Player player in igc.board.GetAllPlayers())
			{
				player.mana.ResetWaveMana();
				// Every player gets its wave mana reset, but only COM-controlled players are set
				// up again for the new wave.
				if (player.IsComControl())
				{
					player.SetupCom(igc);
				}
			}
		}

		public override void StateUpdate(InGameController igc)
		{
			m_waitTimer += new PRIVAVO.Unity.FixedPoint.FFloat32(Time.deltaTime);
			if (m_waitTimer < m_stateFinishTime)
			{
				return;
			}

			m_stateFinish = true;
		}

		public override void StateTerminate(InGameController igc)
		{

		}

		public override InGameStateBase GetNextState(InGameController igc)
		{
			return new InGameStateSetup();
		}

		
	}
} // ns Scramble.InGame.Controller
