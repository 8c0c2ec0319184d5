/*
 * Emotion network command stored as an int array: slot 0 holds the command type, slot 1 the user
 * and slot 2 the emotion id. The user/id constructor allocates three slots and fills them. The
 * array constructor keeps the received array itself, so setters write into the caller's array.
 */
namespace Scramble.InGame.PhotonCommand
{
	public class Emotion
	{
		private const int INDEX_COMMAND_TYPE = 0;
		private const int INDEX_USER = 1;
		private const int INDEX_EMOTION_ID = 2;
		private const int INDEX_LENGTH = 3;

		private int[] m_data;

		public Emotion(int user,int emotioin_id)
		{
			m_data = new int[INDEX_LENGTH];

			this.commandType = PhotonCommandType.CommandType.Emotion;
			this.user = user;
			this.emotionId = emotioin_id;
		}

		public Emotion(int[] data)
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
		public int emotionId
		{
			get { return m_data[INDEX_EMOTION_ID]; }
			set { m_data[INDEX_EMOTION_ID] = value; }
		}

		public int[] GetArray()
		{
			// Returns the backing array itself, which PhotonCommandManager passes to RaiseEvent as
			// the payload.
			return m_data;
		}
	}
}
