/*
 * EndBattle command in three int slots: command type, user and end count. The user constructor
 * leaves the end count at 0. The array constructor wraps the given array without copying it, and
 * GetArray returns that same array.
 */
namespace Scramble.InGame.PhotonCommand
{
	public class EndBattle
	{
		private const int INDEX_COMMAND_TYPE = 0;
		private const int INDEX_USER = 1;
		private const int INDEX_RESULT_ENDCOUNT = 2;
		private const int INDEX_LENGTH = 3;

		private int[] m_data;

		public EndBattle(int user)
		{
			m_data = new int[INDEX_LENGTH];

			this.commandType = PhotonCommandType.CommandType.EndBattle;
			this.user = user;
		}

		public EndBattle(int[] data)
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
		public int endCount
		{
			get { return m_data[INDEX_RESULT_ENDCOUNT]; }
			set { m_data[INDEX_RESULT_ENDCOUNT] = value; }
		}

		public int[] GetArray()
		{
			return m_data;
		}
	}
}
