/*
 * Three-slot command holding type, user and ready-user count. Built from a user, the count stays 0
 * for sending. A received array is wrapped as it is, and the manager copies readyUserCount to
 * decide when fade-in may start.
 */
namespace Scramble.InGame.PhotonCommand
{
	public class ReadyToFadeIn
	{
		private const int INDEX_COMMAND_TYPE = 0;
		private const int INDEX_USER = 1;
		private const int INDEX_RESULT_READY_USER_COUNT = 2;
		private const int INDEX_LENGTH = 3;

		private int[] m_data;

		public ReadyToFadeIn(int user)
		{
			m_data = new int[INDEX_LENGTH];

			this.commandType = PhotonCommandType.CommandType.ReadyToFadeIn;
			this.user = user;
		}
		public ReadyToFadeIn(int[] data)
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
		public int readyUserCount
		{
			get { return m_data[INDEX_RESULT_READY_USER_COUNT]; }
			set { m_data[INDEX_RESULT_READY_USER_COUNT] = value; }
		}
		public int[] GetArray()
		{
			return m_data;
		}
	}
}
