/*
 * Shows a wave-start cut-in: on entry it requests either a numbered wave banner or the final-wave
 * banner. It updates the cut-in manager each frame and finishes after more than 3 seconds, then
 * goes to the tutorial game state or the normal game state.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;


namespace Scramble.InGame.Controller
{
	/// <summary>
	/// ウェーブ開始ステート.
	/// </summary>
	public class InGameStateWaveStart : InGameStateBase
	{
		FFloat32 m_waitTimer = new FFloat32();


		public InGameStateWaveStart()
		{
		}


		/// <summary>
		/// 初期化処理.
		/// </summary>
		public override void StateInitialize( InGameController igc )
		{
			// The final-wave cut-in needs a wave index above 0, so a one-wave quest shows the
			// numbered banner instead. Wave numbers are 1-based: index 0 of 3 requests wave 1 of
			// 3.
			if (igc.IsLastWave () && igc.waveIndex > 0) {
				igc.cutinManager.RequestFinalWaveStart ();
			} else {
				int waveNo = igc.waveIndex + 1;
				int maxWave = igc.GetMaxWaveCount();
				igc.cutinManager.RequestWaveStart( waveNo, maxWave );
			}
		}


		/// <summary>
		/// 更新処理.
		/// </summary>
		public override void StateUpdate( InGameController igc )
		{
			igc.cutinManager.UpdateCutinManager();


			// 終了条件 時間.
			m_waitTimer += new FFloat32( Time.deltaTime );
			if( m_waitTimer > 3 )
			{
				m_stateFinish = true;
			}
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
			// Tutorials and beginner quests go to InGameStateGameTutorial; all other modes go to
			// InGameStateGame.
			if( igc.IsTutorial() == true || igc.IsBeginnerQuest() == true  )
			{
				return new InGameStateGameTutorial();
			}

			return new InGameStateGame();
		}


	}

}
