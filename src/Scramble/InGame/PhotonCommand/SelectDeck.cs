/*
 * Four-slot command holding type, user, deck number and static deck id, all set by the value
 * constructor. The array constructor wraps an existing array without copying it or checking its
 * length, so reading staticDeckId from an array shorter than four ints throws
 * IndexOutOfRangeException.
 */
namespace Scramble.InGame.PhotonCommand
{
	public class SelectDeck
	{
		private const int INDEX_COMMAND_TYPE = 0;
		private const int INDEX_USER = 1;
		private const int INDEX_DECK_NO = 2;
		private const int INDEX_STATIC_DECK_ID = 3;
		private const int INDEX_LENGTH = 4;

		private int[] m_data;

		public SelectDeck(int user, int deckNo,int staticDeckId)
		{
			m_data = new int[INDEX_LENGTH];

            this.commandType = PhotonCommandType.CommandType.SelectDeck;
			this.user = user;
			this.deckNo = deckNo;
			this.staticDeckId = staticDeckId;
		}

		public SelectDeck(int[] data)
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
		public int deckNo
		{
			get { return m_data[INDEX_DECK_NO]; }
			set { m_data[INDEX_DECK_NO] = value; }
		}
		public int staticDeckId
		{
			get { return m_data[INDEX_STATIC_DECK_ID]; }
			set { m_data[INDEX_STATIC_DECK_ID] = value; }
		}

		public int[] GetArray()
		{
			return m_data;
		}
	}
}
