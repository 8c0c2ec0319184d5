/*
 * Waits for all online players before the game starts: it enables synced battle, resends a ready
 * request about once per second, and finishes when the Photon command reports that everyone is
 * ready.
 */
using UnityEngine;


namespace Scramble.InGame.Controller
{
	/// <summary>
	/// プレイヤーの同期を取るモード.
	/// </summary>
	public class InGameStateSyncGame : InGameStateBase
	{
		/// <summary>
		/// Seconds accumulated since the last ready request.
		/// </summary>
		float m_readyTimer;


		public InGameStateSyncGame()
		{

		}


		/// <summary>
		/// 初期化処理.
		/// </summary>
		public override void StateInitialize( InGameController igc )
		{
			igc.EnableSyncBattle();
		}


		/// <summary>
		/// 更新処理.
		/// </summary>
		public override void StateUpdate( InGameController igc )
		{
			// Once the total passes 1 second it resets to 0 and sends a request. Any time beyond
			// the 1 second is dropped, so at 60 fps a request goes out about every 61 frames.
			m_readyTimer += Time.deltaTime;
			if( m_readyTimer > 1.0f )
			{
				m_readyTimer = 0;
				igc.photonCommand.PhotonRequestReadyToFadeIn();
			}


			// Checked every update, including updates that send no request.
			bool allReady = igc.photonCommand.IsReadyToFadeIn();
			if( allReady == true )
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
			return new InGameStateGameStart();
		}

	}

}
