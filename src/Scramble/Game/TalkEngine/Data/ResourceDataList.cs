/*
 * Builds a label-to-resource dictionary from resource lines. CHARA entries take their data from
 * the character table, keyed by their label. Every other entry has its label and data replaced by
 * define values when those match a define key. A later line with the same final label overwrites
 * an earlier one.
 */
using System.Collections.Generic;
using Scramble.Game.TalkEngine.Common;
using Scramble.Game.TalkEngine.Const;
using Scramble.Lib.File;

namespace Scramble.Game.TalkEngine.Data
{
	public class ResourceDataList : AbstractTalkEngineDataList
	{
		private Dictionary<string, ResourceData> m_list;
		private Dictionary<string, string> m_defiens;
		private Dictionary<string, string> m_characters;

		public ResourceDataList (string[] datas, Dictionary<string, string> defines, Dictionary<string, string> characters)
		{
			m_list = new Dictionary<string, ResourceData> ();
			m_defiens = defines;
			m_characters = characters;
			// A null array gives an empty list instead of an exception.
			if (datas == null) {
				return;
			}
			TextToData (datas);
		}
		
		public Dictionary<string, ResourceData> list{
			get{ return m_list; }
		}

		protected override void AddLineData (string str)
		{
			ResourceData buffer = new ResourceData (str);
			
			if (buffer.dataType == ResourceData.DataType.CHARA) {
				// Throws KeyNotFoundException if the character table has no entry for the label.
				buffer.SetTextData (buffer.label, buffer.dataType, m_characters[buffer.label]);
				m_list [buffer.label] = buffer;
			} else {
				// With the define "BG_A=bg/a01", the line "IMG(BG_A)" is stored under "bg/a01"
				// with "bg/a01" as its data.
				string label = (m_defiens.ContainsKey(buffer.label)) ? m_defiens[buffer.label] : buffer.label;
				string data = (m_defiens.ContainsKey(buffer.data)) ? m_defiens[buffer.data] : buffer.data;
				buffer.SetTextData (label, buffer.dataType, data);
				m_list [label] = buffer;
			}

			base.AddLineData (str);
		}

		public ResourceData GetData(string label)
		{
			// Throws KeyNotFoundException for an unknown label.
			return m_list[label];
		}
	}
}
