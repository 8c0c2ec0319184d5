/*
 * One resource entry holding a label, a type and a data string. The constructor parses
 * "TYPE(label)", taking the type from the command name and using the first parameter as both label
 * and data. For example "IMG(bg01)" gives type IMG with label and data "bg01"; ResourceDataList
 * later replaces the label and data.
 */
using Scramble.Game.TalkEngine.Const;
using Scramble.Game.TalkEngine.Common;

namespace Scramble.Game.TalkEngine.Data
{
	public class ResourceData
	{
		public enum DataType
		{
			DEFINE = 0,
			TEXT,
			IMG,
			BGM,
			SE,
			MOVIE,
			CHARA,
			PREFAB,
			VOICE,
			DATA_COUNT
		}

		private string m_label;
		private DataType m_type;
		private string m_data;

		public ResourceData(string data)
		{
			string commandName;
			string[] list = TalkEngineUtility.ToScrpitList (data, out commandName);
			SetTextData (list [0], commandName, list [0]);
		}

		public string label{
			get{
				return m_label;
			}
		}

		public DataType dataType{
			get{
				return m_type;
			}
		}

		public string data{
			get{
				return m_data;
			}
		}
		
		/// <summary>
		/// The type text goes through Defines.GetTypeEnum, so an unknown type is stored as
		/// DATA_COUNT.
		/// </summary>
		public void SetTextData(string labelData, string typeData, string dataData) {
			m_label = labelData;
			m_type = Defines.GetTypeEnum (typeData);
			m_data = dataData;
		}

		public void SetTextData(string labelData, DataType typeData, string dataData) {
			m_label = labelData;
			m_type = typeData;
			m_data = dataData;
		}
	}
}
