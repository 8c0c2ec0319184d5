/*
 * Sends and receives in-game network commands as int arrays through PhotonNetwork events.
 * Initialize stores the controller and subscribes the receive handler, and Terminate unsubscribes
 * it. Incoming UseCard commands are applied strictly in command-number order. A GetServerTime
 * reply records the server's latest command number and, once the client has caught up, sets the
 * board time limit. While the client lags behind, Update asks for the next missing command every
 * 0.3 seconds.
 */
using Scramble.InGame.Controller;
using System.Collections.Generic;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Lib.Photon;

namespace Scramble.InGame.PhotonCommand
{
	public class PhotonCommandManager
	{
		/// <summary>
		/// For this event code the real command type is read from slot 0 of the payload instead of
		/// from the event code.
		/// </summary>
		private const byte UNIVERSAL_EVENT_CODE = 5;

		private InGameController m_controller;
		/// <summary>
		/// Number of the last UseCard command applied here; it starts at 0, so the first accepted
		/// command is number 1.
		/// </summary>
		private int m_currentCommandNo;
		/// <summary>
		/// Ready-user count from the latest ReadyToFadeIn reply, replaced rather than added to.
		/// </summary>
		private int m_readyToFadeInCount;

		public bool IsReadyToFadeIn()
		{
			// When not connected there is nothing to wait for, so fade-in is allowed at once;
			// online it needs a reported count of at least 2.
			if (PhotonManager.Instance.IsConnected() == false)
				return true;
			return m_readyToFadeInCount >= 2;
		}

		/// <summary>
		/// Each applied UseCard is appended here in the order it was applied.
		/// </summary>
		private List<UseCard> m_useCommandList = new List<UseCard>();
		/// <summary>
		/// Latest command number reported by the server; while it is ahead of m_currentCommandNo,
		/// Update requests the gap.
		/// </summary>
		private int m_serverCurrentCommandNo;
		/// <summary>
		/// Seconds counted toward the next resend request in Update.
		/// </summary>
		private float m_requestCommandTimer;

		public void Initialize(InGameController igc)
		{
			m_controller = igc;
			// Each Initialize adds one subscription and each Terminate removes one.
			PhotonNetwork.OnEventCall += OnRecievePhotonCommand;
		}

		public void Terminate()
		{
			PhotonNetwork.OnEventCall -= OnRecievePhotonCommand;
		}

		//受け取り
		private void OnRecievePhotonCommand(byte photonCmdType , object content , int senderId)
		{
			int[] contentData = content as int[];
			// Payloads that are not int arrays, and empty arrays, are ignored.
			if (contentData == null || contentData.Length == 0)
				return;

			if (photonCmdType == UNIVERSAL_EVENT_CODE)
				photonCmdType = (byte)(PhotonCommandType.GetPhotonCommandType(
                                                          contentData
                                                          ));


			// Only UseCard, GetServerTime, ReadyToFadeIn and Emotion are handled; any other type
			// matches no case and is ignored.
			switch ((PhotonCommandType.CommandType)photonCmdType)
			{
				case PhotonCommandType.CommandType.UseCard: {
						// Each case checks the length first, because the wrapper properties index
						// the array directly.
						if (contentData.Length < 7)
							break;
						UseCard recieveData = contentData.ToUseCard();
						// Example: with m_currentCommandNo at 4, a command numbered 5 is applied
						// and becomes current; a repeated 4, or a 6 that arrives before 5, is
						// dropped.
						int currentreceid = recieveData.commandNo;
						
						//受け取ったコマンドNoが今クライアントが処理しているコマンドのNo直後であれば実行
						if (currentreceid == m_currentCommandNo + 1) {
							m_currentCommandNo = currentreceid;

							m_controller.SendUseCardOrder(recieveData.user ,
														  recieveData.cardIndex ,
														  recieveData.x ,
														  recieveData.z ,
														  recieveData.timeMsec);


							m_useCommandList.Add(recieveData);
						}
						break;
					}

				case PhotonCommandType.CommandType.GetServerTime:{
						if (contentData.Length < 4)
							break;

						GetServerTime recieveData = contentData.ToGetServerTime();

						// Stored even when the client is behind, so Update knows how far it has to
						// catch up.
						m_serverCurrentCommandNo = recieveData.lastCommandNo;

						//サーバーが保持しているコマンドNoに到達しているなら
						if (m_currentCommandNo == m_serverCurrentCommandNo) {
							//MSec更新
							m_controller.time.SetBoardUpdateLimmitMsec(recieveData.timeMsec);
						}else{//サーバー上に自分のデータが届いていなかったら再送されるはず
						}
					}
					break;


				case PhotonCommandType.CommandType.ReadyToFadeIn:
					{
						if (contentData.Length < 3)
							break;
						ReadyToFadeIn _recieveData = contentData.ToReadyToFadeIn();
						m_readyToFadeInCount = _recieveData.readyUserCount;
					}
					break;

				case PhotonCommandType.CommandType.Emotion:
					{
						if (contentData.Length < 3)
							break;
						// The user slot is cast straight to ConnectionType.
						Emotion _recieveData = contentData.ToEmotion();
						//とりあえずそのままオーダーに落とし込む
						m_controller.OpenEmotion((Scramble.InGame.Model.Player.ConnectionType) _recieveData.user,
													  _recieveData.emotionId
													  );
					}
					break;
			}
	
		}

		//通信
		public void Update()
		{
			//request command 同期失敗したら再送する
			if (m_currentCommandNo < m_serverCurrentCommandNo) {
				// The timer advances only while the client is behind the server's command number.
				m_requestCommandTimer += UnityEngine.Time.deltaTime;
				// At 60 frames per second about 18 frames pass between requests, and each request
				// asks only for the single next number, m_currentCommandNo + 1.
				if (m_requestCommandTimer > 0.300f) {
					m_requestCommandTimer = 0;
					//他のプレイヤーのコマンドが来てない場合は送信
					PhotonRequestGetCommand(m_currentCommandNo + 1);
				}
			}
		}

		//送信用
		private void RaiseEvent( int[] data )
		{
			// Slot 0 becomes the event code, and the payload is sent reliably with default event
			// options.
			byte photonCmdType = (byte)PhotonCommandType.GetPhotonCommandType( data );

			PhotonNetwork.RaiseEvent( photonCmdType,
									  data ,
									  true ,
									  RaiseEventOptions.Default );
		}

		///////////////////////////////////////////////////
		// 送信
		public void PhotonRequestBoardTimeLimit()
		{
			// Only type and user are filled; the reply is handled in the GetServerTime case.
			GetServerTime getServerTime = new GetServerTime( (int)Utility.GetMyDeviceConnectionType() );

			this.RaiseEvent( getServerTime.GetArray() );
		}

		private void PhotonRequestGetCommand(int commandNo)
		{
			GetCommand getCommand = new GetCommand( (int)Utility.GetMyDeviceConnectionType() , commandNo );

			this.RaiseEvent( getCommand.GetArray() );
		}


		//カードを使用した時呼ぶ -> save to photon 
		public void PhotonRequestUseCard(int deckIndex , F32Vector3 pos)
		{
			// x and z are sent as raw fixed-point values; y is not sent, and the command number
			// and time slots stay 0.
			UseCard useCrad = new UseCard(
									   (int)Utility.GetMyDeviceConnectionType() ,
										deckIndex ,
										pos.x.GetValue() ,
										pos.z.GetValue()
									);
			//送信
			this.RaiseEvent( useCrad.GetArray() );
		}


		public void PhotonRequestStartReady()
		{
			ReadyToStart readyToStart = new ReadyToStart( (int)Utility.GetMyDeviceConnectionType() );
			//送信
			this.RaiseEvent( readyToStart.GetArray() );
		}

		public void PhotonRequestReadyToFadeIn()
		{
			ReadyToFadeIn readyToFadeIn = new ReadyToFadeIn( (int)Utility.GetMyDeviceConnectionType() );
			//送信
			this.RaiseEvent( readyToFadeIn.GetArray() );
		}
		public void PhotonRequestEmotion(int emoId)
		{
			//送信
			if (Utility.IsOnlineBattleMode()) {
				Emotion e = new Emotion( (int)Utility.GetMyDeviceConnectionType() , emoId );
				this.RaiseEvent( e.GetArray() );
			} else {
				m_controller.OpenEmotion( Utility.GetMyDeviceConnectionType() , emoId );
			}
		}
	}
}
