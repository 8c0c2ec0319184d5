/*
 * Four-slot command holding command type, user, last command number and time in milliseconds.
 * PhotonRequestBoardTimeLimit sends it with only type and user filled, so slots 2 and 3 are 0.
 * When the reply arrives, the manager reads lastCommandNo and timeMsec from it.
 */
namespace Scramble.InGame.PhotonCommand
{
	public class GetServerTime
	{
		private const int INDEX_COMMAND_TYPE = 0;
		private const int INDEX_USER = 1;
		private const int INDEX_RESULT_LAST_COMMAND_NO = 2;
		/// <summary>
		/// PhotonCommandManager passes this value to SetBoardUpdateLimmitMsec when the client has
		/// caught up.
		/// </summary>
		private const int INDEX_RESULT_TIME_MSEC = 3;
		private const int INDEX_LENGTH = 4;
		private int[] m_data;


		public GetServerTime(int user)
		{
			m_data = new int[INDEX_LENGTH];

			this.commandType = PhotonCommandType.CommandType.GetServerTime;
			this.user = user;
		}

		public GetServerTime(int[] data)
		{
			m_data = data;
		}

		public PhotonCommandType.CommandType commandType
		{
			get { return (PhotonCommandType.CommandType)m_data[INDEX_COMMAND_TYPE]; }
			set { m_data[INDEX_COMMAND_TYPE] = (int)value; }
		}
		public int user
		{
			get { return m_data[INDEX_USER]; }
			set { m_data[INDEX_USER] = value; }
		}
		public int lastCommandNo
		{
			get { return m_data[INDEX_RESULT_LAST_COMMAND_NO]; }
			set { m_data[INDEX_RESULT_LAST_COMMAND_NO] = value; }
		}

		public int timeMsec
		{
			get { return m_data[INDEX_RESULT_TIME_MSEC]; }
			set { m_data[INDEX_RESULT_TIME_MSEC] = value; }
		}

		public int[] GetArray()
		{
			return m_data;
		}
	}
}
