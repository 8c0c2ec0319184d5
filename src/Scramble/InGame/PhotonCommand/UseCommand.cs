/*
 * Seven-slot layout shared by UseCard, UseUs and GetCommand: type, user, use id, x, z, command
 * number and time in milliseconds. The value constructor fills the first five and leaves the last
 * two at 0. The manager reads them from received UseCard commands.
 */
namespace Scramble.InGame.PhotonCommand
{
	public class UseCommand
	{
		private const int INDEX_COMMAND_TYPE = 0;
		private const int INDEX_USER = 1;
		private const int INDEX_USE_ID = 2;
		private const int INDEX_X = 3;
		private const int INDEX_Z = 4;
		/// <summary>
		/// The command number decides order: the manager applies a received command only when it is
		/// one past the last applied number.
		/// </summary>
		private const int INDEX_RESULT_COMMAND_NO = 5;
		private const int INDEX_RESULT_TIME_MSEC = 6;
		private const int INDEX_LENGTH = 7;

		private int[] m_data;

		public UseCommand(PhotonCommandType.CommandType commandType , int user , int use_id , int x , int z)
		{
			m_data = new int[INDEX_LENGTH];

			this.commandType = commandType;
			this.user = user;
			this.useId = use_id;
			this.x = x;
			this.z = z;
		}

		/// <summary>
		/// Wraps the array without copying it or checking its length; the manager requires at least
		/// seven ints before it wraps a UseCard.
		/// </summary>
		public UseCommand(int[] data)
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

		public int useId
		{
			get { return m_data[INDEX_USE_ID]; }
			set { m_data[INDEX_USE_ID] = value; }
		}

		public int x
		{
			get { return m_data[INDEX_X]; }
			set { m_data[INDEX_X] = value; }
		}

		public int z
		{
			get { return m_data[INDEX_Z]; }
			set { m_data[INDEX_Z] = value; }
		}

		public int commandNo
		{
			get { return m_data[INDEX_RESULT_COMMAND_NO]; }
			set { m_data[INDEX_RESULT_COMMAND_NO] = value; }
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
